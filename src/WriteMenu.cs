/*
 * Runs the writing screen. Init builds a home button and a typewriter button, and Render draws
 * them and the keyboard while the menu is visible. StartAnimation plays a cookie and fortune
 * sequence that any touch can cut short. Named coroutines time the cookie shine against the
 * cookie's Full clip and hide the slip when it ends. Update rotates the shines and tears the
 * sequence down when it finishes or is interrupted; after an interruption, bInputEnable keeps the
 * buttons undrawn for one frame.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class WriteMenu : MonoBehaviour
{
	//VARIABLES
	public Rect			rWriteMenu;				//GUI
	/// <summary>
	/// Index 0 is home and index 1 is the typewriter; Render and ButtonPressed rely on this order.
	/// </summary>
	private List<CButton>	cWMButtons;
	private TextureBank	cTBank;					//PRIVATE
	private Keyboard	cKeyboard;
	public GameObject		prefabCookie;
	public GameObject		prefabFortune;
	public GameObject		goShineOne;
	public GameObject		goShineTwo;
	public GameObject		goTypeWriter;			//NEVER CHANGES
	public GameObject		goFCShineOne;
	public GameObject		goFCShineTwo;
	private GameObject		goCookie;				//CURRENT ANIMATED OBJECTS
	private GameObject		goFortune;
	public  bool			bVisible;
	private bool			bAnimating;
	private bool			bFCShine;
	private bool			bInactive;
	private float			fInActiveTimer;
	private AudioManager	SoundManager;
	private bool			bInputEnable=true;

	private float			fTimer = 0.0f;
	//INITIALIZATION
	public void Init()
	{
		cTBank = GetComponent<TextureBank>();
		cWMButtons = new List<CButton>();
		cKeyboard = GameObject.Find("Keyboard").GetComponent<Keyboard>();
		SoundManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		// Covers the whole screen; its y is the offset UpdateTransition adds to the buttons.
		rWriteMenu = new Rect(0,0,Screen.width,Screen.height);
		 
		CButton homeFC = new CButton(new Rect(5,Screen.height - (Screen.width * 0.15f + 5),Screen.width*0.15f, Screen.width*0.15f),
				        			cTBank.ttHomeSM);
		
		// On a 1000x800 screen the typewriter area is x 520, y 400, 400 wide and 160 high.
		CButton tWriterFC = new CButton(new Rect(Screen.width*0.52f,Screen.height*0.5f,Screen.width*0.4f, Screen.height*0.2f)
			                ,cTBank.ttTypeWriter);

		cWMButtons.Add(homeFC);
		cWMButtons.Add(tWriterFC);
		// Starts hidden, so Visible must be called before Render draws anything.
		Invisible();
	}
	public void UpdateTransition()
	{
		for (int i = 0; i < cWMButtons.Count; i++)
		{
			Rect temp = cWMButtons[i].rButton;
			// Adds rWriteMenu.y to each button's current y, so offsets build up: two calls with y
			// 10 move the buttons down 20.
			cWMButtons[i].rButton = new Rect(temp.x, rWriteMenu.y + temp.y, temp.width, temp.height);
		}
	}
	//ACCOUNT INACTIVITY
	public IEnumerator CheckForInactive()
	{
		// Waits about 3 seconds. ButtonPressed resets fInActiveTimer, which stretches the wait.
		while (fInActiveTimer < 3.0f)
		{
			fInActiveTimer += Time.deltaTime;
			yield return 0;
		}
		bInactive = true;
		// Started by name so Update's StopCoroutine with the same name can stop it.
		StartCoroutine("TurnOnShine");
	}
	private IEnumerator StopAnimation(float _Wait)
	{
		// With a tiny wait the loop runs once: fTimer passes the wait after one frame, so input
		// returns on the next frame. fTimer is reset for the next use.
		while (fTimer < _Wait)
		{
			fTimer += Time.deltaTime;
			yield return null;
		}
		fTimer = 0.0f;
		bInputEnable = true;
	}
	//UPDATE
	void Update()
	{
		if (PopUpManager.bActive)
			return;
		//Rotated fore shine
		if (bVisible)
		{
			goShineOne.transform.RotateAround(Vector3.forward, (0.75f) * Time.deltaTime);
			goShineTwo.transform.RotateAround(Vector3.forward, (-0.66f) * Time.deltaTime);
		}
		//Need to this animation top stop if player input is detected
		if (bAnimating)
		{
			// Any touch skips the sequence: both objects are destroyed, the write sound stops, and
			// pending shine and slip coroutines are stopped by name.
			if (Input.touchCount > 0)
			{
				Destroy(goCookie);
				Destroy(goFortune);
				bAnimating = false;
				bInputEnable = false;
				SoundManager.StopSound(AudioManager.eSounds.WRITE);
				StartCoroutine(StopAnimation(0.00001f));
				StopCoroutine("TurnOnShine");
				StopCoroutine("TurnOffShine");
				StopCoroutine("TurnSlipInvisible");
				// A shine already on is turned off here, since TurnOffShine no longer will.
				if (bFCShine)
					FCShineOff();
				return;
			}
			// Normal end, once the cookie animation stops.
			if (!goCookie.animation.isPlaying)
			{
				Destroy(goCookie);
				Destroy(goFortune);
				bAnimating = false;
			}
			if (bFCShine)
			{
				goFCShineOne.transform.RotateAround(Vector3.forward, (0.75f) * Time.deltaTime);
				goFCShineTwo.transform.RotateAround(Vector3.forward, (-0.66f) * Time.deltaTime);
			}
		}
	}
	//ANIMATE FORTUNE COOKIE SHINE
	private IEnumerator TurnOnShine()
	{
		// Waits until the Full clip reaches 6.2 seconds; TurnOffShine waits for 8.0, so the shine
		// lasts about 1.8 seconds.
		while (goCookie.animation["Full"].time < 6.2f)
		{
			yield return 0;
		}
		Debug.Log("TurnOn");
			FCShineOn();
	}
	private IEnumerator TurnOffShine()
	{
		while (goCookie.animation["Full"].time < 8.0f)
		{
			yield return 0;
		}
		Debug.Log("TurnOff");
		FCShineOff();
	}
	//BUTTON CLICK
	private void ButtonPressed(int _BtnIndex)
	{
		if (PopUpManager.bActive)
			return;
		
		// Presses are ignored while the keyboard is shown; any accepted press restarts the
		// inactivity count.
		if (cKeyboard.bDisplay)
			return;
		fInActiveTimer = 0.0f;
		switch(_BtnIndex)
		{
		//BACK TO MAIN
		case 0:
			SoundManager.PlaySound(AudioManager.eSounds.MENU_PRESS, 0, false);
			GetComponent<Menu>().ChangeMenu(Menu.eMenus.Main);
			cKeyboard.HideKeyboard();
			break;
		//SHOW KEYBOARD
		case 1:
			cKeyboard.ShowKeyboard();
			break;
		default: break;
		}
	}
	//SHOW MENU
	public void Visible()
	{
		bVisible = true;
		goShineOne.renderer.enabled = true;
		goShineTwo.renderer.enabled = true;
		goTypeWriter.renderer.enabled = true;
	}
	//HIDE MENU
	public void Invisible()
	{
		bVisible = false;
		goShineOne.renderer.enabled = false;
		goShineTwo.renderer.enabled = false;
		goTypeWriter.renderer.enabled = false;
	}
	//FC SHINES
	private void FCShineOn()
	{
		goFCShineOne.GetComponent<ScaleAnim>().TurnOnCookieFX();
		goFCShineTwo.GetComponent<ScaleAnim>().TurnOnCookieFX();
		goFCShineOne.renderer.enabled = true;
		goFCShineTwo.renderer.enabled = true;
		bFCShine = true;
	}
	private void FCShineOff()
	{
		goFCShineOne.GetComponent<ScaleAnim>().TurnOffCookieFX();
		goFCShineTwo.GetComponent<ScaleAnim>().TurnOffCookieFX();
		bFCShine = false;
	}
	//RENDERER
	public void Render()
	{
		// Skipped in the frame after an interruption. While animating, the buttons are drawn but
		// their clicks are ignored.
		if (bVisible && bInputEnable)
		{
			if (!cKeyboard.bDisplay)
			{
				//TYPEWRITER IS ALWAYS ALONG BACK ACROSS EVERY MENU
				if (GUI.Button(cWMButtons[1].rButton, string.Empty) && !bAnimating)
				{
					
					ButtonPressed(1);
				}
				if (GUI.Button(cWMButtons[0].rButton, string.Empty) && !bAnimating)
				{
					ButtonPressed(0);
				}
	            GUI.DrawTexture(cWMButtons[0].rButton, cWMButtons[0].ttImage);
			}
			cKeyboard.Render();
		}
	}
	//START WRITERMENU ANIMATIONS
	public void StartAnimation()
	{
		bAnimating = true;
		goCookie = Instantiate(prefabCookie) as GameObject;
		goFortune = Instantiate(prefabFortune) as GameObject;
		goFortune.GetComponentInChildren<Renderer>().enabled = true;
		goFortune.animation.Play("Full");
		goCookie.animation.Play("Full");
		Debug.Log("Animation Played");
		SoundManager.PlaySound(AudioManager.eSounds.WRITE, 0, false);
		// All three are started by string so Update can stop each by name.
		StartCoroutine("TurnOnShine");
		StartCoroutine("TurnOffShine");
		StartCoroutine("TurnSlipInvisible");
	}
	private IEnumerator TurnSlipInvisible()
	{
		// Hides the slip once its animation stops.
		while (goFortune.animation.isPlaying)
		{
			yield return 0;			
		}
		goFortune.GetComponentInChildren<Renderer>().enabled = false;
	}
}
