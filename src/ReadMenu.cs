/*
 * Drives the fortune-reading sequence as a state machine held in eCurState. A tap on the fortune
 * ball shakes and breaks it, a leftward swipe brings in the message strip, and the reader can then
 * like, dislike, report, share or move on. ChangeState runs one-time setup on entering a state,
 * Update polls animations and touches to decide when to advance, and OnGUI draws the buttons
 * allowed in the current state plus the message text. The fortune being read is taken from index 0
 * of the bank's unread list, and finishing it moves it to the read list and updates the badge
 * count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Handles strictly the Read Fortune portion

public class ReadMenu : MonoBehaviour
{
	//PRIVATE VARS
	public enum eState
	{
		/// <summary>
		/// Init waits for a tap on the ball, ShakeBreak for the Shake animation to end, Swipe for a
		/// left swipe, and Appear for MoveIn to end. Read and Slide show buttons, and Restart waits
		/// for the exit animations before returning to Init.
		/// </summary>
		Init,
		ShakeBreak,
		Swipe,
		Appear,
		Read,
		Slide,
		Restart
	};
	private eState eCurState;
	public  GameObject		prefabFortune;			//CURRENT FORTUNE BEING READ
	public GameObject 		prefabStrip;			//CURRENT FORTUNE STRIP
	public GameObject 		prefabBreak;			//BREAK ANIMATION
	public GameObject		goLike;					//! WRITE PART
	public GameObject		goDislike;				//! WRITE PART
	public GameObject		goGong;					//SLIPMASTER
	public GameObject		goSlider;				//SLIP
	private GameObject 		goCurFortune;			//Currently Displayed GO's
	private GameObject		goCurFStrip;
	private GameObject		goCurFBreak;
	private TextureBank		cTBank;					//ID OBJECT
	private FortuneBank		cFBank;
	private AudioManager	SoundManager;
	private Vector3			vOriginalSliderPos;	
	private Rect			rFortune;				//Tap Area for Fortune Ball
	public GUISkin			guiSkin;
	private WWW				wPost;
	private Server			cServer;
	/// <summary>
	/// Indices are 0 Facebook post, 1 Twitter post, 2 like, 3 dislike, 4 continue, 5 report and 6
	/// home; ButtonPressed switches on these same numbers.
	/// </summary>
	private CButton[]		cButtons;				//All buttons internal to this menu
	private FortuneBank.CFortune currFortune;		//CURRENT FORTUNE DATA
	//ONCE VARS -> NEEDLESS TO RESET
	private bool			bOnce;
	/// <summary>
	/// Picks the service AlertPressed posts to when the answer is Post: 1 for Facebook, 2 for
	/// Twitter, and any other value posts nothing.
	/// </summary>
	private int				nPost;
	public Rect				rText;
	//[LOOK UP LIST OF TEXTFIELD COLORS]
	public Font				fFont10;
	public Font				fFont14;//!< Two types of font colors for each different type of device.

	private bool			bFBLogin;
	private bool			bTWLogin;
	private GUIStyle		gsFortune;
	private TextMesh		tmFortune;

	
	
	//INITIALIZATION
	void Awake()
	{
		eCurState = eState.Init;
		cButtons = new CButton[7];
		// Objects named Server, FortuneBank and AudioManager must exist in the scene, or
		// GetComponent is called on null and throws.
		cServer = GameObject.Find("Server").GetComponent<Server>();
		cFBank = GameObject.Find("FortuneBank").GetComponent<FortuneBank>();
		SoundManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		// Used only on phones; word wrap and centring keep a long message inside rText.
		gsFortune = new GUIStyle();
		gsFortune.wordWrap = true;
		gsFortune.alignment = TextAnchor.MiddleCenter;
	}
	//SETUP AFTER AWAKE COMPLETE
	void Start()
	{
		// Device type picks the font, and any other type leaves the style's font unset.
		if (Menu.nDeviceType == Menu.devices.Phone)
			gsFortune.font = fFont10;
		else if (Menu.nDeviceType == Menu.devices.Tablet)
			gsFortune.font = fFont14;
		
		cTBank = GetComponent<TextureBank>();
        // Rects are fractions of the screen taken once here. On a 1000x800 screen the tap area is
        // x 300, y 560, 500 wide and 200 high.
        rFortune = new Rect(Screen.width * 0.3f, Screen.height * 0.7f, Screen.width * 0.5f, Screen.height * 0.25f);
        cButtons[0] = new CButton(new Rect(0, Screen.height * 0.42f, Screen.width * 0.15f, Screen.width * 0.15f), cTBank.ttBlank);
        cButtons[1] = new CButton(new Rect(0, Screen.height * 0.52f, Screen.width * 0.15f, Screen.width * 0.15f), cTBank.ttBlank);
        cButtons[2] = new CButton(new Rect(0, Screen.height * 0.625f, Screen.width * 0.25f, Screen.height * 0.25f), cTBank.ttBlank);
        cButtons[3] = new CButton(new Rect(Screen.width * 0.775f, Screen.height * 0.625f, Screen.width * 0.25f, Screen.height * 0.25f), cTBank.ttBlank);
        cButtons[4] = new CButton(new Rect(Screen.width * 0.875f, Screen.height * 0.28f, Screen.width * 0.10f, Screen.width * 0.10f), cTBank.ttX);
        // Report and home sit in the bottom corners with a 5 pixel margin. On a 1000x800 screen
        // the side is 150, so report is at (845, 645) and home at (5, 645).
        cButtons[5] = new CButton(new Rect(Screen.width * 0.85f - 5, Screen.height - (Screen.width * 0.15f + 5), Screen.width * 0.15f, Screen.width * 0.15f), cTBank.ttReport);
        cButtons[6] = new CButton(new Rect(5, Screen.height - (Screen.width * 0.15f + 5), Screen.width * 0.15f, Screen.width * 0.15f), cTBank.ttHomeSM);

		// Login and alert events are answered by the handler methods at the end of the class.
		FacebookAndroidManager.authDidSucceedEvent += FBLoginSuccess;
		FacebookAndroidManager.authDidFailEvent += FBLoginFail;
		TwitterAndroidManager.loginDidFailEvent += TWLoginFail;
		TwitterAndroidManager.loginDidSucceedEvent += TWLoginSuccess;
		EtceteraManager.alertButtonClickedEvent += AlertPressed;
		// Kept so ChangeState(Init) can return the slider to the same x and z when no fortune is
		// left.
		vOriginalSliderPos = goSlider.transform.position;
		LightOff();
		goGong.renderer.enabled = false;
		goSlider.renderer.enabled = false;
	}
	private void ResetSlider()
	{
		// Fixed start point for the slider; Slide raises it from y -2.1 toward 1.76.
		goSlider.transform.position = new Vector3(-3.9f, -2.1f, 8.5f);
	}
	private void GetUnreadFortune()
	{
		// Takes the first unread entry. The list must not be empty here, because indexing an empty
		// list throws.
		currFortune = cFBank.lUnreadFortunes[0];
	}

	//ALWAYS UPDATE LOOP
	void Update()
	{
		switch(eCurState)
		{
			case eState.Init:
			{
				break;
			}
			//FIRST STATE AFTER CONTINUE CLICKED
			case eState.ShakeBreak:
			{
				// Shake was started by the tap in OnGUI; once it stops, the strip and break
				// objects are created by ChangeState(Swipe).
				if (!goCurFortune.animation.isPlaying)
				{
					ChangeState(eState.Swipe);
				}
				break;
			}
			//STATE AFTER BREAK ANIMATION DONE
			case eState.Swipe:
			{
				if (Input.touchCount > 0)
				{

					// Only a leftward move of more than 20 pixels in one frame counts. bOnce stops
					// later frames of the same gesture from restarting SwipeOff, and ChangeState
					// clears it for the next state.
					if (Input.GetTouch (0).deltaPosition.x<-20f && !bOnce && currFortune!=null)
					{
						goCurFStrip.animation.Play("SwipeOff");
						bOnce = true;

						SoundManager.PlaySound(AudioManager.eSounds.SLIDE1, 0, false);
						// The coroutine waits for SwipeOff to finish before entering Appear, so
						// Update keeps polling only the touch meanwhile.
						StartCoroutine(PlaySwipe(goCurFStrip.animation,eState.Appear)); //wait for animation to end and change state
					}
				}
				break;

			}
			
			case eState.Appear:
			{
				// MoveIn was started by ChangeState(Appear); when it stops, Read begins.
				if (!goCurFStrip.animation.isPlaying && !bOnce)
				{
					Debug.Log("Animation Done");
					bOnce = true;
					ChangeState(eState.Read);
				}
				//Do text conversions
				Vector3 vTemp = GameObject.Find("FText").transform.position;
				// The text rect follows FText in screen space. At screen point (500, 400) on a
				// 1000x800 screen it is x 90, y 64, 800 wide and 84 high. Appear, Read and Slide
				// recompute it every frame from FText's current position.
				vTemp = Camera.main.WorldToScreenPoint(vTemp);
				rText = new Rect(vTemp.x - Screen.width * 0.41f, vTemp.y - Screen.height * 0.42f, Screen.width * 0.8f,	Screen.height * 0.105f); 
				break;
			}
			case eState.Read:
			{
				//Do text conversions
				Vector3 vTemp = GameObject.Find("FText").transform.position;
				vTemp = Camera.main.WorldToScreenPoint(vTemp);
				rText = new Rect(vTemp.x - Screen.width * 0.41f, 
				vTemp.y - Screen.height * 0.42f, 
				Screen.width * 0.8f, 
				Screen.height * 0.105f);
				break;
			}
			case eState.Slide:
			{
				// Raises the slider 4 units per second until y reaches 1.76. From the reset height
				// of -2.1 this takes about 0.97 seconds.
				if (goSlider.transform.position.y < 1.76f)
					goSlider.transform.position += new Vector3(0, (200.0f / 50.0f) * Time.deltaTime , 0);
				//Do text conversions
				Vector3 vTemp = GameObject.Find("FText").transform.position;
				vTemp = Camera.main.WorldToScreenPoint(vTemp);
				rText = new Rect(vTemp.x - Screen.width * 0.41f, vTemp.y - Screen.height * 0.42f, Screen.width * 0.8f,	Screen.height * 0.105f); 
				break;
			}
			case eState.Restart:
			{
				// Both exit animations were started by ChangeState(Restart). Objects are destroyed
				// only after both end, and Init then either spawns the next fortune or shows the
				// no-fortune popup.
				if (!goCurFStrip.animation.isPlaying && !goCurFBreak.animation.isPlaying)
				{
					Destroy(goCurFortune);
					Destroy(goCurFStrip);
					Destroy(goCurFBreak);
					ChangeState(eState.Init);
				}
				break;
			}
			default: break;
		}
	}
	/// <summary>
	/// Yields one frame at a time while the animation plays, then switches to nextState.
	/// </summary>
	private IEnumerator PlaySwipe(Animation anim, eState nextState)
	{
		while(anim.isPlaying)
		{
			yield return 0;
		}
		ChangeState(nextState);
	}
	//STATE CHANGE
	public void ChangeState(eState _NewState)
	{
		Debug.Log(_NewState.ToString());
		eCurState = _NewState;
		// Cleared on every change so each state's one-shot checks start fresh.
		bOnce = false;
		switch(eCurState)
		{
			case eState.Init:			//......INIT OBJECTS HERE
			{
				LightOff();
				// With nothing unread, the popup is shown and setup stops before any fortune
				// object is created. The slider is left lowered at its original x and z.
				if (cFBank.lUnreadFortunes.Count == 0)
				{
					GetComponent<PopUpManager>().ShowPopUp(PopUpManager.ePopUp.NOREAD);
					goSlider.transform.position = new Vector3(vOriginalSliderPos.x, -2.1f, vOriginalSliderPos.z);
					return;
				}
				goLike.GetComponent<FadeAlpha>().Reset();
				goDislike.GetComponent<FadeAlpha>().Reset();
				goCurFortune = Instantiate(prefabFortune) as GameObject;	//FORTUNE SO READERS CAN KNOW WHICH ONE IS BEING READ
				goCurFortune.animation.Play("Enter");
				// A zero rect clears the last message's position until Appear computes a new one.
				rText = new Rect(0.0f,0.0f,0.0f,0.0f);
				ResetSlider();
				goGong.renderer.enabled = true;
				goSlider.renderer.enabled = true;
				break;
			}
			case eState.Swipe:			//......CREATE ESSENTIAL OBJECTS
			{
				// The strip first shows the arrow texture; Appear swaps in the default texture
				// when the message moves in.
				goCurFStrip = Instantiate(prefabStrip) as GameObject;		//ANIMATE STRIP
				goCurFStrip.GetComponentInChildren<Renderer>().material.mainTexture = cTBank.ttArrowStrip;
				// FText is looked up once the strip exists, and later states look it up again by
				// name every frame.
				tmFortune = GameObject.Find("FText").GetComponent<TextMesh>();
				goCurFStrip.animation.Play("MoveToSwipe");
				// The unbroken ball is removed here and replaced by the break animation object.
				Destroy(goCurFortune);
				goCurFBreak = Instantiate(prefabBreak) as GameObject;
				goCurFBreak.animation.Play("Break");						//ANIMATE BREAK.. ONLY MESSAGE IS REALLY VISIBLE
				GetUnreadFortune();
				break;
			}
			
			case eState.Appear:
			{
				goCurFStrip.GetComponentInChildren<Renderer>().material.mainTexture = cTBank.ttDefaultStrip;
				goCurFStrip.animation.Play("MoveIn");

				break;
			}
			case eState.Read:
			{
				LightOn();
				break;
			}
			case eState.Restart:
			{
				// nPhase is set to 1 before the fortune is saved and moved to the read list.
				// RemoveAt(0) drops the entry GetUnreadFortune took, since both use index 0.
				currFortune.nPhase = 1;
				cFBank.SaveRFortune(currFortune, false);
				cFBank.lReadFortunes.Add(currFortune);

				Debug.Log("ASFJAKFSJ ADDED");
				cFBank.lUnreadFortunes.RemoveAt(0);
				ResetSlider();
				currFortune = null;

				goCurFBreak.animation.Play("Exit");
				goCurFStrip.animation.Play("ExitScreen");
				SoundManager.PlaySound(AudioManager.eSounds.WIPE, 0, false);
				
				// The badge shows the remaining unread count, and the same number is stored under
				// nBadge in PlayerPrefs.
				EtceteraBinding.setBadgeCount(cFBank.lUnreadFortunes.Count);
				PlayerPrefs.SetInt("nBadge", cFBank.lUnreadFortunes.Count);
				break;
			}
			default: break;
		}
	}
	public void AlertPressed(string _Button)
	{
		// Post sends the message to the service picked by nPost, then clears nPost.
		if (_Button == "Post")
		{
			if (nPost == 1)
				FacebookBinding.postMessage(currFortune.sMsg + " www." + Server.sLink);
			else if (nPost == 2)
				TwitterBinding.postStatusUpdate(currFortune.sMsg + " #FortuneIt");
			nPost = 0;
		}
		else if (_Button == "Continue" && GetComponent<Menu>().eCurMenu == Menu.eMenus.Read)
		{
			goGong.renderer.enabled = false;
			goSlider.renderer.enabled = false;

			//Destroy all render options
			Destroy(goCurFortune);
			Destroy(goCurFStrip);
			Destroy(goCurFBreak);
			GetComponent<Menu>().ChangeMenu(Menu.eMenus.Main);
		}
		// Report is checked on its own, not in the else chain. Its vote value 2 sits beside 1 for
		// like and 0 for dislike.
		if (_Button == "Report")
		{	
			Debug.Log("REPORTING");
			cServer.Vote(currFortune.nID,2);

		}

	}
	//BUTTON SHIT
	private void ButtonPressed(int _Index)
	{
		
		// Taps made while a popup is shown do nothing.
		if (PopUpManager.bActive)
			return;

		switch(_Index)
		{
			case 0:		//FB POST
				// Until a login succeeds, the login dialog is shown. FBLoginSuccess then opens the
				// post popup itself.
				if (bFBLogin == false)
				{
					FacebookAndroid.showLoginDialog();
				}
				else
					{
						GetComponent<PopUpManager>().ShowPopUp(PopUpManager.ePopUp.FBPOST);
					}
				break;
			case 1:		//TW POST
				if (bTWLogin == false)
				{
					TwitterAndroid.showLoginDialog();
				}
				else
				{
					GetComponent<PopUpManager>().ShowPopUp(PopUpManager.ePopUp.TWPOST);
				}
			break;
			
			case 2:		//LIKE
			{
				// Votes count only in Read. Moving to Slide at once removes like and dislike from
				// OnGUI, so each fortune gets at most one such vote.
				if (eCurState != eState.Read)
				{
					break;
				}

				ChangeState(eState.Slide);

				cServer.Vote(currFortune.nID,1);
				goLike.GetComponent<FadeAlpha>().AnimateFlash(3);
				goDislike.GetComponent<FadeAlpha>().FadeOff();
				// The gong sound is not restarted while it is still playing.
				if(SoundManager.IsSoundPlaying(AudioManager.eSounds.GONG_UP) == false)
					SoundManager.PlaySound(AudioManager.eSounds.GONG_UP, 0, false);
				break;

			}
			case 3:		//DISLIKE
			{
				if (eCurState != eState.Read)
				{
					break;
				}

				ChangeState(eState.Slide);
				cServer.Vote(currFortune.nID,0);
				goDislike.GetComponent<FadeAlpha>().AnimateFlash(3);
				goLike.GetComponent<FadeAlpha>().FadeOff();
				if(SoundManager.IsSoundPlaying(AudioManager.eSounds.GONG_DOWN) == false)
					SoundManager.PlaySound(AudioManager.eSounds.GONG_DOWN, 0, false);
				break;
				}
			case 4:		//BTN CONTINUE
				// Continue finishes this fortune through the Restart bookkeeping and exit
				// animations.
				ChangeState(eState.Restart);
				break;

			case 5:		//REPORT
				// Report also moves to Slide, which hides like and dislike. The alert's answer
				// comes back through AlertPressed.
				ChangeState(eState.Slide);
				EtceteraBinding.showAlertWithTitleMessageAndButtons ("Report", "Do you wish to report this fortune?","Back", "Report");
			break;

			case 6:		//MAIN
				SoundManager.PlaySound(AudioManager.eSounds.MENU_PRESS, 0, false);
				
				// Same bookkeeping as ChangeState(Restart), but the objects are destroyed at once.
				// eCurState is set directly, skipping Init's setup, so no new fortune is spawned.
				// Disabling the component stops its Update and OnGUI calls.
				currFortune.nPhase = 1;
				cFBank.SaveRFortune(currFortune, false);
				cFBank.lUnreadFortunes.RemoveAt(0);
				cFBank.lReadFortunes.Add(currFortune);
				currFortune = null;
				Destroy(goCurFortune);
				Destroy(goCurFStrip);
				Destroy(goCurFBreak);
			
				EtceteraBinding.setBadgeCount(cFBank.lUnreadFortunes.Count);
				PlayerPrefs.SetInt("nBadge", cFBank.lUnreadFortunes.Count);
				LightOff();
			goGong.renderer.enabled = false;
			ResetSlider();
			goSlider.renderer.enabled =false;
				eCurState = eState.Init;
				enabled = false;
				GetComponent<Menu>().ChangeMenu(Menu.eMenus.Main);

				break;
			default : break;
		}
	}
	//RENDER
	void OnGUI()
	{
		// Nothing is drawn or clickable while a popup is shown.
		if (PopUpManager.bActive)
			return;
		GUI.skin = guiSkin;
		switch(eCurState)
		{
			case eState.Init:			//......INIT BUTTONS HERE
			{
				// An invisible button covers the ball; a click shakes it and starts the break.
				if (GUI.Button(rFortune,string.Empty))
					
				{
						goCurFortune.animation.Play("Shake");
						SoundManager.PlaySound(AudioManager.eSounds.CRACK, 0, false);
						ChangeState(eState.ShakeBreak);
				}
				break;
			}
			
			case eState.Swipe:			      //......INIT BUTTONS HERE
			{
				
				break;
			}
			
			case eState.Read:
			{
				// Read offers all seven buttons, then redraws the report and home textures on top.
				for (int i=0; i<7; i++)
				{if (GUI.Button(cButtons[i].rButton, cButtons[i].ttImage))
						ButtonPressed(i);
				}
				for (int i = 5; i < 7; i++)
				{
					GUI.DrawTexture(cButtons[i].rButton, cButtons[i].ttImage);
				}
				break;
			}
			case eState.Slide:
			{
				// Slide offers only share, continue, report and home; like and dislike (2 and 3)
				// are left out.
				for (int i = 0; i < 2; i++)
				{
					if (GUI.Button(cButtons[i].rButton, cButtons[i].ttImage))
						ButtonPressed(i);
				}
				if (GUI.Button(cButtons[4].rButton, cButtons[4].ttImage))
					ButtonPressed(4);

				for (int i = 5; i < 7; i++)
				{
					if (GUI.Button(cButtons[i].rButton, cButtons[i].ttImage))
						ButtonPressed(i);
					GUI.DrawTexture(cButtons[i].rButton, cButtons[i].ttImage);
				}
				break;
			}
			default: break;
		}
		//DRAW TEXT
		if (currFortune != null)
		{


			// Phones use the wrapped, centred style with the small font; other devices use the
			// skin's box style.
			if (Menu.nDeviceType == Menu.devices.Phone)
				GUI.Box(rText, currFortune.sMsg, gsFortune);
			else
				GUI.Box(rText, currFortune.sMsg);
		}
	}
	//LIGHT
	private void LightOn()
	{
		// Like and dislike visuals are shown from Read onward and hidden again by Init and the
		// home button.
		goLike.renderer.enabled = true;
		goDislike.renderer.enabled = true;
	}
	private void LightOff()
	{
		goLike.renderer.enabled = false;
		goDislike.renderer.enabled = false;
	}
	//PURE LOGIN FUNCTIONS; USES ANDROID ONLY
	private void LogInTwitter()
	{
		
	}
	private void LogInFacebook()
	{

	}
	public void AFBPost()
	{
		// Opens the Facebook post dialog with a fixed link, caption and image plus the current
		// message, so currFortune must be set.
		FacebookAndroid.showPostMessageDialogWithOptions("http://cynono.com/", "FortuneIt - For Android and IOS", "http://www.cynono.com/games/fortuneCookie/FortuneIt_Icon_LARGE.png", currFortune.sMsg);
	}
	public void ATWPost()
	{
		TwitterAndroid.postUpdate(currFortune.sMsg + " #FortuneIt");
	}
	//ANDROID USES ALL THESE
	private void FBLoginSuccess() {
			// Records the login so later share taps go straight to the post popup, then opens that
			// popup now.
			bFBLogin = true;
			GetComponent<PopUpManager>().ShowPopUp(PopUpManager.ePopUp.FBPOST);
				
	}
	private void FBLoginFail(string _sMsg) {
		Debug.Log ("Login Error: " + _sMsg);
		// A failed login leaves the flag false, so the next tap shows the login dialog again.
		bFBLogin = false;
	}
	private void TWLoginSuccess(string _sMsg) {
		bTWLogin = true;
		GetComponent<PopUpManager>().ShowPopUp(PopUpManager.ePopUp.TWPOST);
	}
	private void TWLoginFail(string _sMsg) {
		Debug.Log ("Login Error: " + _sMsg);
		bTWLogin = false;
	}
}
