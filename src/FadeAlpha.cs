/*
 * Animates the alpha of the renderer material's _TintColor. AnimateFlash starts a coroutine that
 * pulses alpha between 0 and 0.5 for a given number of rises. FadeOff lowers alpha until it
 * reaches zero, and Reset restores the colour read in Start. Each frame moves alpha by
 * Time.deltaTime, so a swing of 0.5 takes about half a second. bAnimating is set while a coroutine
 * runs and cleared when it ends.
 */
using UnityEngine;
using System.Collections;

public class FadeAlpha : MonoBehaviour 
{   
    private Color cCurrent;
    private Color cOriginal;

    private bool bAnimating;

    /// <summary>
    /// Starts false, so a flash first fades down to zero before it rises. nLoop drops by one each
    /// time alpha tops out at 0.5.
    /// </summary>
    private bool bUp;
    private int nLoop;

	// Use this for initialization
	void Start () 
    {
        cOriginal = renderer.material.GetColor("_TintColor");
	}

    void Update()
    {
       
    }
    public void AnimateFlash(int _Loop)
    {
        bAnimating = true;
        nLoop = _Loop;
        StartCoroutine(Flash());
    }
    public void FadeOff()
    {
        bAnimating = true;
        StartCoroutine(FadeToClear());
    }
    IEnumerator FadeToClear()
    {
        while (renderer.material.GetColor("_TintColor").a > 0f)
        {
            cCurrent = renderer.material.GetColor("_TintColor");
            renderer.material.SetColor("_TintColor", new Color(cCurrent.r, cCurrent.g, cCurrent.b, cCurrent.a - Time.deltaTime));
            yield return 0;
        }
        bAnimating = false;
    }
	public void Reset()
    {
        renderer.material.SetColor("_TintColor", cOriginal);
    }

    IEnumerator Flash()
    {	
		while(nLoop > 0)
		{		
    		cCurrent = renderer.material.GetColor("_TintColor");	
			if(bUp)
			{
                if (cCurrent.a + Time.deltaTime > 0.5f)
				{
                    renderer.material.SetColor("_TintColor", new Color(cCurrent.r, cCurrent.g, cCurrent.b, 0.5f));
					bUp = false;
					nLoop--;
				}
				else			
                    renderer.material.SetColor("_TintColor", new Color(cCurrent.r, cCurrent.g, cCurrent.b, cCurrent.a + Time.deltaTime));	
			}
            else
            {
                if (cCurrent.a - Time.deltaTime <= 0f)
                {
                    renderer.material.SetColor("_TintColor", new Color(cCurrent.r, cCurrent.g, cCurrent.b, 0f));
                    bUp = true;
                }
                else
                {
                    renderer.material.SetColor("_TintColor", new Color(cCurrent.r, cCurrent.g, cCurrent.b, cCurrent.a - Time.deltaTime));
					
                }
            }

    		yield return 0;
		}
		bAnimating = false;
    }   
}
