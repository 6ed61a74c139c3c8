/*
 * Shows one of six fixed image pop-ups over the screen and routes their button clicks. Awake
 * allocates one CPopUp slot per ePopUp value, and Start lays out each slot's frame and buttons
 * from the screen size. ShowPopUp marks a slot visible and sets the shared bActive flag. OnGUI
 * draws every visible slot and passes a click to ButtonPressed, which acts through ReadMenu or
 * quits, then hides the slot. Start must have filled the rectangles and textures before OnGUI
 * draws a pop-up that has been shown.
 */
using UnityEngine;

public class PopUpManager : MonoBehaviour {

	/// <summary>
	/// Static, so every instance shares it; ShowPopUp sets it and any button click clears it.
	/// </summary>
	public static bool bActive = false;

	public Texture2D ttPostFB;
	public Texture2D ttPostTW;
	public Texture2D ttFLong;
	public Texture2D ttFShort;
	public Texture2D ttNetwork;
	public Texture2D ttNoRead;

	public GUISkin guiSkin;

	/// <summary>
	/// Each value cast to int is the index of its slot in lPopUps, so this order must match the
	/// slot order filled in Start.
	/// </summary>
	public enum ePopUp{ FBPOST, TWPOST, FLONG, FSHORT, NETWORK, NOREAD }

	public class CPopUp
	{
		public Rect rBound;
		public Rect[] rButtons;
		public Texture2D ttImage;
		public bool bVisible;
	}

	CPopUp[] lPopUps;

	void Awake()
	{
		// NOREAD is the last value, so NOREAD+1 is the slot count, six.
		lPopUps = new CPopUp[(int)ePopUp.NOREAD+1];

		for(int i = 0; i < (int)ePopUp.NOREAD+1; i++)
		{
			lPopUps[i] = new CPopUp();
			lPopUps[i].bVisible = false;
		}
	}

	void Start ()
	{
		//FB
		lPopUps[0].rBound = new Rect(Screen.width*0.1f,Screen.height*0.35f,Screen.width*0.8f,Screen.height*0.2f);
		lPopUps[0].ttImage = ttPostFB;
		// Every pop-up uses the same frame: 10% in from the left, 35% down, 80% wide and 20% high.
		// On a 1000 by 2000 screen that is x 100, y 700, 800 by 400. It is worked out once here,
		// so a later change of screen size does not move it.
		Rect rTempForButton = lPopUps[0].rBound;
		lPopUps[0].rButtons = new Rect[2];
		// Both buttons sit in the lower part of the frame, each 40% of its width with a 5% margin.
		// In the example the left one is at x 140, y 920, 320 by 160, and the right one is at x
		// 540.
		lPopUps[0].rButtons[0] = new Rect(rTempForButton.x + rTempForButton.width*0.05f, rTempForButton.y + rTempForButton.height*0.55f,
		                                  rTempForButton.width*0.4f, rTempForButton.height*0.4f);
		lPopUps[0].rButtons[1] = new Rect(rTempForButton.x + rTempForButton.width*0.55f, rTempForButton.y + rTempForButton.height*0.55f,
		                                  rTempForButton.width*0.4f, rTempForButton.height*0.4f);
		
		//TW
		lPopUps[1].rBound = new Rect(Screen.width*0.1f,Screen.height*0.35f,Screen.width*0.8f,Screen.height*0.2f);
		lPopUps[1].ttImage = ttPostTW;
		rTempForButton = lPopUps[1].rBound;
		lPopUps[1].rButtons = new Rect[2];
		lPopUps[1].rButtons[0] = new Rect(rTempForButton.x + rTempForButton.width*0.05f, rTempForButton.y + rTempForButton.height*0.55f,
		                                  rTempForButton.width*0.4f, rTempForButton.height*0.4f);
		lPopUps[1].rButtons[1] = new Rect(rTempForButton.x + rTempForButton.width*0.55f, rTempForButton.y + rTempForButton.height*0.55f,
		                                  rTempForButton.width*0.4f, rTempForButton.height*0.4f);

		//FLONG
		lPopUps[2].rBound = new Rect(Screen.width*0.1f,Screen.height*0.35f,Screen.width*0.8f,Screen.height*0.2f);
		lPopUps[2].ttImage = ttFLong;
		rTempForButton = lPopUps[2].rBound;		
		lPopUps[2].rButtons = new Rect[1];
		// A single button 70% wide starting 15% in, so it is centred with 15% on each side.
		lPopUps[2].rButtons[0] = new Rect(rTempForButton.x + rTempForButton.width*0.15f, rTempForButton.y + rTempForButton.height*0.55f,
		                                  rTempForButton.width*0.7f, rTempForButton.height*0.4f);

		//FSHORT
		lPopUps[3].rBound = new Rect(Screen.width*0.1f,Screen.height*0.35f,Screen.width*0.8f,Screen.height*0.2f);
		lPopUps[3].ttImage = ttFShort;
		rTempForButton = lPopUps[3].rBound;		
		lPopUps[3].rButtons = new Rect[1];
		lPopUps[3].rButtons[0] = new Rect(rTempForButton.x + rTempForButton.width*0.15f, rTempForButton.y + rTempForButton.height*0.55f,
		                                  rTempForButton.width*0.7f, rTempForButton.height*0.4f);

		//NETWORK
		lPopUps[4].rBound = new Rect(Screen.width*0.1f,Screen.height*0.35f,Screen.width*0.8f,Screen.height*0.2f);
		lPopUps[4].ttImage = ttNetwork;
		rTempForButton = lPopUps[4].rBound;		
		lPopUps[4].rButtons = new Rect[1];
		// The network button is narrower, 40% wide from 30% in, and still centred.
		lPopUps[4].rButtons[0] = new Rect(rTempForButton.x + rTempForButton.width*0.3f, rTempForButton.y + rTempForButton.height*0.55f,
		                                  rTempForButton.width*0.4f, rTempForButton.height*0.4f);

		//NOREAD
		lPopUps[5].rBound = new Rect(Screen.width*0.1f,Screen.height*0.35f,Screen.width*0.8f,Screen.height*0.2f);
		lPopUps[5].ttImage = ttNoRead;
		rTempForButton = lPopUps[5].rBound;		
		lPopUps[5].rButtons = new Rect[1];
		lPopUps[5].rButtons[0] = new Rect(rTempForButton.x + rTempForButton.width*0.15f, rTempForButton.y + rTempForButton.height*0.55f,
		                                  rTempForButton.width*0.7f, rTempForButton.height*0.4f);
	}

	void Update ()
	{	
	}

	public void ShowPopUp(ePopUp _PopUp)
	{
		bActive = true;
		// The cast gives the slot index, and the pop-up appears on the next OnGUI pass.
		lPopUps[(int)_PopUp].bVisible = true;
	}

	void ButtonPressed(int _PopUp, int _BtnIndex)
	{
		// _PopUp arrives as the slot index from OnGUI and is cast back to choose the action;
		// _BtnIndex is the button's position in rButtons.
		switch((ePopUp)_PopUp)
		{
		case ePopUp.FBPOST:
			// Button 0 of a two-button pop-up only closes it, while button 1 posts through the
			// ReadMenu on this same object.
			if(_BtnIndex == 0)
			{}
			else //Post
			{
				GetComponent<ReadMenu>().AFBPost();
			}

			break;

		case ePopUp.TWPOST:
			if(_BtnIndex == 0)
			{}
			else //Post
			{
				GetComponent<ReadMenu>().ATWPost();
			}

			break;

		// Their single button only closes the pop-up.
		case ePopUp.FLONG:
			break;

		case ePopUp.FSHORT:
			break;

		case ePopUp.NETWORK:
			// The network pop-up's only button ends the application.
			Application.Quit();
			break;

		case ePopUp.NOREAD:
			GetComponent<ReadMenu>().AlertPressed("Continue");
			break;
		}

		// Whatever the case, the clicked pop-up is hidden and bActive cleared after the action.
		lPopUps[_PopUp].bVisible = false;
		bActive = false;

	}

	void OnGUI()
	{
		// The skin is applied on each pass, so the unlabelled buttons are drawn with its button
		// style.
		GUI.skin = guiSkin;
		// Pop-ups are drawn in enum order, so when several are visible a later one is drawn over
		// an earlier one.
		for(int i = 0; i < (int)(ePopUp.NOREAD)+1; i++)
		{
			if(lPopUps[i].bVisible)
			{
				GUI.DrawTexture(lPopUps[i].rBound,lPopUps[i].ttImage);
				for(int j = 0; j < lPopUps[i].rButtons.Length; j++)
				{
					// GUI.Button returns true when the button is clicked, and then ButtonPressed
					// runs for that slot and button.
					if(GUI.Button(lPopUps[i].rButtons[j],""))
					{
						ButtonPressed(i,j);
					}
				}
			}
		}
	}
}
