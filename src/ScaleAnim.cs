/*
 * Grows or shrinks this object's scale each frame between zero and the scale it had at Start. It
 * counts finished half-cycles so that a run can stop after a set number. The public calls only set
 * flags, and Update does the motion.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviour {

	public Vector3 vOriginalScale;
	public bool bAnimating = false;
	public bool bRepeating = false;
	public bool bExpanding = true;

	public float fExpandSpeed = 1.0f;
	public float fShrinkSpeed = 2.0f;

	/// <summary>
	/// Counts in halves: it drops by 0.5 each time the scale passes the top, or reaches zero while
	/// repeating, and the run stops at 0. A value of 1 gives one grow and one shrink.
	/// </summary>
	float fRepitition = 0f; //+1 = Repeat once

	// Use this for initialization
	void Start () {
		vOriginalScale = transform.localScale;

	}

	public void TurnOnCookieFX()
	{
		// Starting from zero with 0.5 left gives one grow that stops just past the original scale.
		transform.localScale = new Vector3(0f,0f,0f);
		bAnimating = true;
		bExpanding = true;
		bRepeating = true;
		fRepitition = 0.5f;
	}

	public void TurnOffCookieFX()
	{
		bAnimating = true;
		bExpanding = false;
		bRepeating = true;
		// 0.5 gives a single shrink to zero, after which Update hides the renderer.
		fRepitition = 0.5f;
	}

	public void Animate(float _Reps, bool _Expand)
	{
		bAnimating = true;
		bExpanding = _Expand;
		bRepeating = true;
		fRepitition = _Reps;
	}

	/// <summary>
	/// Leaves bRepeating and fRepitition as they are; with repeating off, reaching zero turns
	/// straight back to growing.
	/// </summary>
	public void Animate(bool _Expand)
	{
		bAnimating = true;
		bExpanding = _Expand;
	}
	
	// Update is called once per frame
	void Update () 
	{	
		if(bAnimating)
		{
			if(bExpanding)
			{
				float fMove = fExpandSpeed*Time.deltaTime;
				transform.localScale += new Vector3(fMove,fMove,fMove);

				// Only the x axis is checked, and the last step can pass the original scale by up
				// to one frame's move.
				if(transform.localScale.x > vOriginalScale.x)
				{
					bExpanding = false;
					fRepitition -= 0.5f;
					if(fRepitition == 0f)
					{
						bAnimating = false;
						bRepeating = false;
					}
				}
			}
			else
			{
				float fMove = fShrinkSpeed*Time.deltaTime;
				transform.localScale -= new Vector3(fMove,fMove,fMove);

				if(transform.localScale.x <= 0f)
				{
					if(bRepeating)
					{
						fRepitition -= 0.5f;
						if(fRepitition == 0f)
						{
							bAnimating = false;
							bRepeating = false;
							// A run that ends at zero also disables the renderer.
							renderer.enabled = false;
						}
						else
							bExpanding = true;
					}
					else
					{
						bExpanding = true;
					}
				}
			}
		}
	}
}
