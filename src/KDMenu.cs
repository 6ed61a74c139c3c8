/*
 * Draws and scrolls a two-tab list of fortunes with Unity's immediate-mode GUI: one tab lists the
 * sent fortunes from FortuneBank, the other the read ones. Init builds ten stacked rows per tab
 * and fills them newest-first with message text and karma. Render, called from outside, draws the
 * shown tab and handles tab and home presses, while Update passes touch drags to CheckInput
 * whenever the Karma menu is current. Only row 0 of each list holds a real position: scrolling
 * moves it, and UpdateKDButtons stacks every later row under it. Reaching the bottom calls
 * AddToList, which appends rows and refreshes text and karma.
 */
using UnityEngine;
using System.Collections.Generic;

public class KDMenu : MonoBehaviour {
	TextureBank cTBank;
	FortuneBank cFBank;
	Server cServer;
	Menu cMenu;
	
	/// <summary>
	/// Selects the tab: true shows the sent list (lWriteBtns) and false the read list (lReadBtns);
	/// Render, CheckInput, AddToList and UpdateKDButtons all branch on it.
	/// </summary>
	public bool bViewCreated = true;
	
	public bool bActive;
	
	/// <summary>
	/// rVisible is the scroll viewport, 10% in from the left, 20% down, 80% wide and 60% tall; row
	/// sizes come from it and scrolling is clamped to it.
	/// </summary>
	Rect rVisible, rBackground;
	/// <summary>
	/// Vertical origin of the whole menu; InitKarmaMenu sets it one screen height above the top,
	/// and every button and first-row rect adds its y.
	/// </summary>
	public Rect rKarmaMenu;
	
	List<Rect> rKDLabels;
	List<Texture> ttKDLabels;
	
	/// <summary>
	/// Tab and home buttons in a fixed order that Render relies on: 0 sent on, 1 sent off, 2
	/// received on, 3 received off, 4 home.
	/// </summary>
	List<CButton> cKDButtons;
	/// <summary>
	/// Row lists for the read and sent tabs; each starts with ten rows and grows only through
	/// AddToList.
	/// </summary>
	List<CScrollBtn> lReadBtns;
	List<CScrollBtn> lWriteBtns;
	
	/// <summary>
	/// Set by the home button; while true, Render draws only the first five rows of the shown list.
	/// </summary>
	public bool bTransition;
	
	/// <summary>
	/// Fill counters reset at the start of UpdateText and UpdateKDKarma; afterwards they hold how
	/// many rows received a fortune.
	/// </summary>
	int nWriteIndex, nReadIndex;
	
	AudioManager SoundManager;
	
	public Font fFont10;
	public Font fFont14;
	
	GUIStyle gsFortune;
	
	/// <summary>
	/// Finds the server, fortune bank and audio manager by object name, and TextureBank on this
	/// object; the lists exist from here on but stay empty until Init.
	/// </summary>
	void Awake() {
		gsFortune = new GUIStyle();
		gsFortune.wordWrap = true;
		gsFortune.alignment = TextAnchor.MiddleCenter;
		rKDLabels = new List<Rect>();
		ttKDLabels = new List<Texture>();
		cKDButtons = new List<CButton>();
		lReadBtns = new List<CScrollBtn>();
		lWriteBtns = new List<CScrollBtn>();
		cTBank = GetComponent<TextureBank>();
		cServer = GameObject.Find("Server").GetComponent<Server>();
		cFBank = GameObject.Find("FortuneBank").GetComponent<FortuneBank>();
		SoundManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
	}
	
	/// <summary>
	/// Must run before Update, since cMenu is assigned only here, and before Render or CheckInput,
	/// which index rows and buttons that InitKarmaMenu creates.
	/// </summary>
	public void Init() {
		// Phone and Tablet pick a font for the wrapped style. Type 2 keeps no custom font, and
		// Render draws its text with the default box style.
		if (Menu.nDeviceType == Menu.devices.Phone) {
			gsFortune.font = fFont10;
		}else if (Menu.nDeviceType == Menu.devices.Tablet) {
			gsFortune.font = fFont14;
		}
		InitKarmaMenu();
		
		// Text and karma are filled after the rows exist, and both use the same newest-first
		// order, so each row gets one fortune's message and karma.
		UpdateText();
		UpdateKDKarma();
		Debug.Log(lWriteBtns.Count + " " + lReadBtns.Count);
		Debug.Log(cFBank.lReadFortunes.Count + " " + cFBank.lSentFortunes.Count);
		cMenu = GetComponent<Menu>();
		rBackground = new Rect(0, 0, Screen.width, Screen.height);
	}
	
	void Update () {
		// Touch scrolling runs only while the Karma menu is current, so drags on other menus leave
		// these rows in place.
		if (cMenu.eCurMenu == Menu.eMenus.Karma) {
			CheckInput();
		}
	}
	
	/// <summary>
	/// Draws the background, then the shown list, then the scroll border, and finally the tabs and
	/// home button; the border comes after the rows so it lies on top of them.
	/// </summary>
	public void Render() {
		int nWCount = lWriteBtns.Count;
		int nRCount = lReadBtns.Count;
		// The background starts a quarter screen above the top and is 1.25 screens tall; on a
		// 1000-pixel screen it spans y -250 to 1000.
		GUI.DrawTexture(new Rect(0, -Screen.height*0.25f, Screen.width, Screen.height*1.25f), cTBank.ttBackground);
		
		if(bViewCreated) {
			for (int i = 0; i < nWCount; i++) {
				if (bTransition) {
					// Index 4 is the last row drawn, so a transition shows at most five rows.
					if (i > 4) {
						break;
					}
				}
				GUI.Box(lWriteBtns[i].rButton, lWriteBtns[i].ttImage);
				if (Menu.nDeviceType == 2) {
					GUI.Box(lWriteBtns[i].rText, lWriteBtns[i].sText);
				}else {
					GUI.Box(lWriteBtns[i].rText, lWriteBtns[i].sText, gsFortune);
				}
				for (int j = 0; j < lWriteBtns[i].rKarma.Length; j++) {
					GUI.DrawTexture(lWriteBtns[i].rKarma[j], lWriteBtns[i].ttKarma[j]);
				}
			}
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), cTBank.ttScrollBorder);
			// The active tab is drawn as a button, but its press is not checked; only the other
			// tab, index 3 here, switches to the read list.
			GUI.Button(cKDButtons[0].rButton, cKDButtons[0].ttImage);
			if (GUI.Button(cKDButtons[3].rButton, cKDButtons[3].ttImage)) {
				bViewCreated = false;
				SoundManager.PlaySound(AudioManager.eSounds.MENU_PRESS, 0, false);
			}
		}else {
			for (int i = 0; i < nRCount; i++) {
				if (bTransition) {
					if (i > 4) {
						break;
					}
				}
				GUI.Box(lReadBtns[i].rButton, lReadBtns[i].ttImage);
				if (Menu.nDeviceType == 2) {
					GUI.Box(lReadBtns[i].rText, lReadBtns[i].sText);
				}else {
					GUI.Box(lReadBtns[i].rText, lReadBtns[i].sText, gsFortune);
				}
				for(int j = 0; j < lReadBtns[i].rKarma.Length;j++) {
					GUI.DrawTexture(lReadBtns[i].rKarma[j], lReadBtns[i].ttKarma[j]);
				}
			}
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), cTBank.ttScrollBorder);
			GUI.Button(cKDButtons[2].rButton, cKDButtons[2].ttImage);
			if (GUI.Button(cKDButtons[1].rButton, cKDButtons[1].ttImage)) {
				bViewCreated = true;
				SoundManager.PlaySound(AudioManager.eSounds.MENU_PRESS, 0, false);
			}
		}
		
		// Home resets to the sent tab and sets bTransition before asking Menu to switch to Main,
		// so the menu starts on the sent tab when it is next drawn.
		if (GUI.Button(cKDButtons[4].rButton, cKDButtons[4].ttImage)) {
			bTransition = true;
			bViewCreated = true;
			SoundManager.PlaySound(AudioManager.eSounds.MENU_PRESS, 0, false);
			cMenu.ChangeMenu(Menu.eMenus.Main);
		}
	}
	
	/// <summary>
	/// Scrolls the shown list with the first touch by moving only row 0, then re-stacking the rest
	/// through UpdateKDButtons. It assumes the lists are not empty, which InitKarmaMenu ensures by
	/// creating ten rows for each.
	/// </summary>
	void CheckInput() {
		if (Input.touchCount > 0) {
			switch(cMenu.eCurMenu) {
				case Menu.eMenus.Karma:
					if(bViewCreated) {
						float fMaxY, fMove;
						// fMaxY lies one row height above the viewport bottom; the list may move
						// up only while its last row's bottom would stay below that line.
						fMaxY = rVisible.yMax - lWriteBtns[0].rButton.height;
						// Touch delta y grows upward on screen while GUI y grows downward, so
						// subtracting fMove moves rows up when the finger moves up. Example: a
						// delta of 10 at 0.02 s per frame gives fMove 10; on a 1000-pixel screen
						// fMaxY = 800 - 114 = 686.
						fMove = Input.GetTouch(0).deltaPosition.y * 50.0f * Time.deltaTime;
						if (lWriteBtns[lWriteBtns.Count-1].rButton.yMax - fMove > fMaxY) {
							lWriteBtns[0].rButton = new Rect(lWriteBtns[0].rButton.x, lWriteBtns[0].rButton.y - fMove,
							                                 lWriteBtns[0].rButton.width, lWriteBtns[0].rButton.height);
						}else {
							// Once the last row would pass fMaxY, the list stops moving and
							// AddToList tries to append more rows instead.
							AddToList();
						}
						// Clamps row 0 at the viewport top, so a downward drag cannot pull the
						// list below its start.
						if (lWriteBtns[0].rButton.y > rVisible.y) {
							lWriteBtns[0].rButton = new Rect(lWriteBtns[0].rButton.x, rVisible.y,
							                                 lWriteBtns[0].rButton.width, lWriteBtns[0].rButton.height);
						}
					}else{
						float fMaxY, fMove;
						fMaxY = rVisible.yMax - lReadBtns[0].rButton.height;
						fMove = Input.GetTouch(0).deltaPosition.y * 50.0f * Time.deltaTime;
						if (lReadBtns[lReadBtns.Count-1].rButton.yMax - fMove > fMaxY) {
							lReadBtns[0].rButton = new Rect(lReadBtns[0].rButton.x, lReadBtns[0].rButton.y - fMove,
							                                 lReadBtns[0].rButton.width, lReadBtns[0].rButton.height);
						}else {
							AddToList();
						}
						if (lReadBtns[0].rButton.y > rVisible.y) {
							lReadBtns[0].rButton = new Rect(lReadBtns[0].rButton.x, rVisible.y,
							                                 lReadBtns[0].rButton.width, lReadBtns[0].rButton.height);
						}
					}
					// Runs after the move or clamp, so every later row and every text and karma
					// rect follows row 0.
					UpdateKDButtons();
				break;
			}
		}
	}
	
	/// <summary>
	/// Builds the five buttons and ten rows per list, all offset by rKarmaMenu.y. That value starts
	/// at minus one screen height, so the menu begins above the visible area. Row 0 gets explicit
	/// rects, and each later row is placed directly under the one before.
	/// </summary>
	void InitKarmaMenu() {
		rVisible = new Rect(Screen.width*0.1f, Screen.height*0.2f, Screen.width*0.8f, Screen.height*0.6f);
		rKarmaMenu = new Rect(0, -Screen.height, Screen.width, Screen.height);
		rKDLabels.Add(new Rect(0, 0, Screen.width, Screen.height));
		ttKDLabels.Add(cTBank.ttScrollBorder);
		//KDMenu Buttons
		CButton cB1 = new CButton(new Rect(Screen.width*0.1f, rKarmaMenu.y + Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.1f), cTBank.ttSentOn);
		CButton cB2 = new CButton(new Rect(Screen.width*0.1f, rKarmaMenu.y + Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.1f), cTBank.ttSentOff);
		CButton cB3 = new CButton(new Rect(Screen.width*0.5f, rKarmaMenu.y + Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.1f), cTBank.ttReceivedOn);
		CButton cB4 = new CButton(new Rect(Screen.width*0.5f, rKarmaMenu.y + Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.1f), cTBank.ttReceivedOff);
		
		CButton cB5 = new CButton(new Rect(Screen.width*0.4f, rKarmaMenu.y + Screen.height*0.825f, Screen.width*0.16f, Screen.height*0.12f), cTBank.ttHome);
		
		cKDButtons.Add(cB1);
		cKDButtons.Add(cB2);
		cKDButtons.Add(cB3);
		cKDButtons.Add(cB4);
		cKDButtons.Add(cB5);
		
		for (int i = 0; i < 10; i++) {
			CScrollBtn newKD = new CScrollBtn();
			lReadBtns.Add(newKD);
			CScrollBtn newKDC = new CScrollBtn();
			lWriteBtns.Add(newKDC);
		}
		
		// A row is 19% of the viewport height, e.g. 114 pixels for a 600-pixel viewport; its text
		// rect sits 30% down and covers 40% of the row height.
		lWriteBtns[0].rButton = new Rect(rVisible.x, rKarmaMenu.y + rVisible.y + rVisible.height*0.001f, rVisible.width, rVisible.height*0.19f);
		lWriteBtns[0].ttImage = cTBank.ttFortuneStrip;
		Rect r = lWriteBtns[0].rButton;
		lWriteBtns[0].rText = new Rect(r.x + r.width*0.1f, r.y + r.height*0.3f, r.width*0.7f, r.height*0.4f);
		lWriteBtns[0].nState = 0;
		
		// Karma slots 0 to 3 are narrow rects at 85, 88, 91 and 94% of the row width, and slot 4
		// is a wider rect beneath them, so each rKarma array needs at least five entries.
		lWriteBtns[0].rKarma[0] = new Rect(r.x + r.width*0.85f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
		lWriteBtns[0].rKarma[1] = new Rect(r.x + r.width*0.88f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
		lWriteBtns[0].rKarma[2] = new Rect(r.x + r.width*0.91f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
		lWriteBtns[0].rKarma[3] = new Rect(r.x + r.width*0.94f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
		lWriteBtns[0].rKarma[4] = new Rect(r.x + r.width*0.865f, r.y + r.height*0.5f, r.width*0.1f, r.height*0.25f);

		lReadBtns[0].rButton = new Rect(rVisible.x, rKarmaMenu.y + rVisible.y + rVisible.height*0.01f, rVisible.width, rVisible.height*0.19f);
		lReadBtns[0].ttImage = cTBank.ttFortuneStrip;
		r = lReadBtns[0].rButton;
		lReadBtns[0].rText = new Rect(r.x + r.width*0.1f, r.y + r.height*0.3f, r.width*0.7f, r.height*0.4f);
		
		lReadBtns[0].rKarma[0] = new Rect(r.x + r.width*0.85f, r.y, r.width*0.05f, r.height);
		lReadBtns[0].rKarma[1] = new Rect(r.x + r.width*0.9f, r.y, r.width*0.05f, r.height);
		lReadBtns[0].rKarma[2] = new Rect(r.x + r.width*0.95f, r.y, r.width*0.05f, r.height);
		lReadBtns[0].rKarma[3] = new Rect(r.x + r.width*0.95f, r.y, r.width*0.05f, r.height);
		
		for(int i = 1; i < lWriteBtns.Count;i++) {
			
			Rect r2 = lWriteBtns[i-1].rButton;
			// Each row starts at the previous row's yMax with the same height, so rows stack with
			// no gap; row 1 begins 114 pixels below row 0 in the example above.
			lWriteBtns[i].rButton = new Rect(r2.x, r2.yMax, rVisible.width, r2.height);
			lWriteBtns[i].ttImage = cTBank.ttFortuneStrip;
			r = lWriteBtns[i].rButton;
			lWriteBtns[i].rText = new Rect(r.x + r.width*0.1f, r.y + r.height*0.3f, r.width*0.7f, r.height*0.4f);
			lWriteBtns[i].rKarma[0] = new Rect(r.x + r.width*0.85f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lWriteBtns[i].rKarma[1] = new Rect(r.x + r.width*0.88f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lWriteBtns[i].rKarma[2] = new Rect(r.x + r.width*0.91f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lWriteBtns[i].rKarma[3] = new Rect(r.x + r.width*0.94f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lWriteBtns[i].rKarma[4] = new Rect(r.x + r.width*0.865f, r.y + r.height*0.5f, r.width*0.1f, r.height*0.25f);
			
			r2 = lReadBtns[i-1].rButton;
			lReadBtns[i].rButton = new Rect(r2.x, r2.yMax, rVisible.width, r2.height);
			lReadBtns[i].ttImage = cTBank.ttFortuneStrip;
			r = lReadBtns[i].rButton;
			lReadBtns[i].rText = new Rect(r.x + r.width*0.1f, r.y + r.height*0.3f, r.width*0.7f, r.height*0.4f);
			
			lReadBtns[i].rKarma[0] = new Rect(r.x + r.width*0.85f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lReadBtns[i].rKarma[1] = new Rect(r.x + r.width*0.88f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lReadBtns[i].rKarma[2] = new Rect(r.x + r.width*0.91f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lReadBtns[i].rKarma[3] = new Rect(r.x + r.width*0.94f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lReadBtns[i].rKarma[4] = new Rect(r.x + r.width*0.865f, r.y + r.height*0.5f, r.width*0.1f, r.height*0.25f);
		}
		
		UpdateText();
		
	}
	
	/// <summary>
	/// Recomputes the buttons and both first rows from the current rKarmaMenu.y, so changing
	/// rKarmaMenu and then calling this moves the whole menu; it also returns both lists to their
	/// top scroll position.
	/// </summary>
	public void UpdateKDTransition() {
		//KDMenu Buttons
		cKDButtons[0].rButton = new Rect(Screen.width*0.1f, rKarmaMenu.y + Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.1f);
		cKDButtons[1].rButton = new Rect(Screen.width*0.1f, rKarmaMenu.y + Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.1f);
		cKDButtons[2].rButton = new Rect(Screen.width*0.5f, rKarmaMenu.y + Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.1f);
		cKDButtons[3].rButton = new Rect(Screen.width*0.5f, rKarmaMenu.y + Screen.height*0.05f, Screen.width*0.4f, Screen.height*0.1f);
		
		cKDButtons[4].rButton = new Rect(Screen.width*0.4f, rKarmaMenu.y + Screen.height*0.825f, Screen.width*0.16f, Screen.height*0.12f);
		
		lWriteBtns[0].rButton = new Rect(rVisible.x, rKarmaMenu.y + rVisible.y + rVisible.height*0.01f, rVisible.width, rVisible.height*0.19f);
		lReadBtns[0].rButton = new Rect(rVisible.x, rKarmaMenu.y + rVisible.y + rVisible.height*0.01f, rVisible.width, rVisible.height*0.19f);
		UpdateKDButtons();
		// UpdateKDButtons re-stacks the list shown, so the other one is re-stacked too.
		bViewCreated = !bViewCreated;
		UpdateKDButtons();
		bViewCreated = !bViewCreated;
	}

	/// <summary>
	/// Derives every rect of the shown list from its row 0. Row 0 keeps its button rect and gets
	/// new text and karma rects, and each later row is stacked under the one before. The text rect
	/// set here is taller than the one from InitKarmaMenu and AddToList: it sits 18% down and spans
	/// 60% of the row height.
	/// </summary>
	public void UpdateKDButtons() {
		Rect r, r2;
		if(bViewCreated) {
			r2 = lWriteBtns[0].rButton;
			lWriteBtns[0].rText = new Rect(r2.x + r2.width*0.1f, r2.y + r2.height*0.18f, r2.width*0.7f, r2.height*0.6f);
			lWriteBtns[0].rKarma[0] = new Rect(r2.x + r2.width*0.85f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
			lWriteBtns[0].rKarma[1] = new Rect(r2.x + r2.width*0.88f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
			lWriteBtns[0].rKarma[2] = new Rect(r2.x + r2.width*0.91f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
			lWriteBtns[0].rKarma[3] = new Rect(r2.x + r2.width*0.94f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
			lWriteBtns[0].rKarma[4] = new Rect(r2.x + r2.width*0.865f, r2.y + r2.height*0.5f, r2.width*0.1f, r2.height*0.25f);
			
			for(int i = 1; i < lWriteBtns.Count;i++) {
				r = lWriteBtns[i-1].rButton;
				lWriteBtns[i].rButton = new Rect(r.x, r.yMax, rVisible.width, r.height);
				r2 = lWriteBtns[i].rButton;
				lWriteBtns[i].rText = new Rect(r2.x + r2.width*0.1f, r2.y + r2.height*0.18f, r2.width*0.7f, r2.height*0.6f);
				lWriteBtns[i].rKarma[0] = new Rect(r2.x + r2.width*0.85f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
				lWriteBtns[i].rKarma[1] = new Rect(r2.x + r2.width*0.88f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
				lWriteBtns[i].rKarma[2] = new Rect(r2.x + r2.width*0.91f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
				lWriteBtns[i].rKarma[3] = new Rect(r2.x + r2.width*0.94f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
				lWriteBtns[i].rKarma[4] = new Rect(r2.x + r2.width*0.865f, r2.y + r2.height*0.5f, r2.width*0.1f, r2.height*0.25f);
			}
		}else{
			r = lReadBtns[0].rButton;
			lReadBtns[0].rText = new Rect(r.x + r.width*0.1f, r.y + r.height*0.18f, r.width*0.7f, r.height*0.6f);
			lReadBtns[0].rKarma[0] = new Rect(r.x + r.width*0.85f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lReadBtns[0].rKarma[1] = new Rect(r.x + r.width*0.88f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lReadBtns[0].rKarma[2] = new Rect(r.x + r.width*0.91f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lReadBtns[0].rKarma[3] = new Rect(r.x + r.width*0.94f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
			lReadBtns[0].rKarma[4] = new Rect(r.x + r.width*0.865f, r.y + r.height*0.5f, r.width*0.1f, r.height*0.25f);
			
			for(int i = 1; i < lReadBtns.Count;i++) {
				r2 = lReadBtns[i-1].rButton;
				lReadBtns[i].rButton = new Rect(r2.x, r2.yMax, rVisible.width, r2.height);
				r = lReadBtns[i].rButton;
				lReadBtns[i].rText = new Rect(r.x + r.width*0.1f, r.y + r.height*0.18f, r.width*0.7f, r.height*0.6f);
				lReadBtns[i].rKarma[0] = new Rect(r.x + r.width*0.85f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
				lReadBtns[i].rKarma[1] = new Rect(r.x + r.width*0.88f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
				lReadBtns[i].rKarma[2] = new Rect(r.x + r.width*0.91f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
				lReadBtns[i].rKarma[3] = new Rect(r.x + r.width*0.94f, r.y + r.height*0.15f, r.width*0.03f, r.height*0.35f);
				lReadBtns[i].rKarma[4] = new Rect(r.x + r.width*0.865f, r.y + r.height*0.5f, r.width*0.1f, r.height*0.25f);
			}
		}
	}
	
	/// <summary>
	/// Copies fortune messages into rows newest-first, so the last entry of each bank list goes to
	/// row 0. Example: with 13 sent fortunes and 10 rows, rows 0 to 9 get entries 12 down to 3.
	/// Rows beyond the number of fortunes keep whatever text they had.
	/// </summary>
	public void UpdateText() {
		nWriteIndex = 0;
		if (cFBank == null) {
			Debug.Log ("Bank");
		}else if (cFBank.lSentFortunes == null) {
			Debug.Log ("lSentFortunes");
		}
		Debug.Log("UpdateWrite" + cFBank.lSentFortunes.Count);
		for(int i = cFBank.lSentFortunes.Count-1; i > -1; i--) {
			// Stops once every row has text, so older fortunes wait until AddToList adds rows for
			// them.
			if (nWriteIndex == lWriteBtns.Count) {
				break;
			}
			lWriteBtns[nWriteIndex].sText = cFBank.lSentFortunes[i].sMsg;
			nWriteIndex++;
		}
		Debug.Log("UpdateRead" + cFBank.lReadFortunes.Count);
		nReadIndex = 0;
		for(int i = cFBank.lReadFortunes.Count-1; i > -1; i--) {
			if (nReadIndex == lReadBtns.Count) {
				break;
			}
			lReadBtns[nReadIndex].sText = cFBank.lReadFortunes[i].sMsg;
			Debug.Log("Adding::::" + lReadBtns[nReadIndex].sText);
			nReadIndex++;
		}
	}
	
	/// <summary>
	/// Appends rows to the shown list when scrolling reaches its bottom, at most ten per call and
	/// never beyond the number of fortunes in the bank. Example: 23 sent fortunes and 10 rows give
	/// nDiff 13, so ten rows are added; the next call sees 3 and adds three.
	/// </summary>
	void AddToList() {
		int nDiff = 0;
		if (bViewCreated) {
			nDiff = (cFBank.lSentFortunes.Count - lWriteBtns.Count);
			if (nDiff >= 10) {
				Debug.Log("Adding 10 new Created Buttons");
				for (int i = 0; i < 10; i++) {
					CScrollBtn newScroll = new CScrollBtn();
					Rect r = lWriteBtns[lWriteBtns.Count-1].rButton;
					// A new row stacks under the current last row, so it continues the list at its
					// current scroll position.
					newScroll.rButton = new Rect(r.x, r.yMax, rVisible.width, r.height);
					newScroll.ttImage = cTBank.ttFortuneStrip;
					Rect r2 = newScroll.rButton;
					newScroll.rText = new Rect(r2.x + r2.width*0.1f, r2.y + r2.height*0.3f, r2.width*0.7f, r2.height*0.4f);
					newScroll.rKarma[0] = new Rect(r2.x + r2.width*0.85f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[1] = new Rect(r2.x + r2.width*0.88f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[2] = new Rect(r2.x + r2.width*0.91f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[3] = new Rect(r2.x + r2.width*0.94f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[4] = new Rect(r2.x + r2.width*0.865f, r2.y + r2.height*0.5f, r2.width*0.1f, r2.height*0.25f);
					lWriteBtns.Add(newScroll);
				}
			}else {
				Debug.Log("Adding " + nDiff +" new Created Buttons");
				// When nDiff is zero or negative, this loop adds nothing.
				for (int i = 0; i < nDiff; i++) {
					CScrollBtn newScroll = new CScrollBtn();
					Rect r = lWriteBtns[lWriteBtns.Count-1].rButton;
					newScroll.rButton = new Rect(r.x, r.yMax, rVisible.width, r.height);
					newScroll.ttImage = cTBank.ttFortuneStrip;
					Rect r2 = newScroll.rButton;
					newScroll.rText = new Rect(r2.x + r2.width*0.1f, r2.y + r2.height*0.3f, r2.width*0.7f, r2.height*0.4f);
					newScroll.rKarma[0] = new Rect(r2.x + r2.width*0.85f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[1] = new Rect(r2.x + r2.width*0.88f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[2] = new Rect(r2.x + r2.width*0.91f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[3] = new Rect(r2.x + r2.width*0.94f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[4] = new Rect(r2.x + r2.width*0.865f, r2.y + r2.height*0.5f, r2.width*0.1f, r2.height*0.25f);
					lWriteBtns.Add(newScroll);
				}
			}
		}else {
			nDiff = (cFBank.lReadFortunes.Count - lReadBtns.Count);
			if (nDiff >= 10) {
				Debug.Log("Adding 10 new Read Buttons");
				for (int i = 0; i < 10; i++) {
					CScrollBtn newScroll = new CScrollBtn();
					Rect r = lReadBtns[lReadBtns.Count-1].rButton;
					newScroll.rButton = new Rect(r.x, r.yMax, rVisible.width, r.height);
					newScroll.ttImage = cTBank.ttFortuneStrip;
					Rect r2 = newScroll.rButton;
					newScroll.rText = new Rect(r2.x + r2.width*0.1f, r2.y + r2.height*0.3f, r2.width*0.7f, r2.height*0.4f);
					newScroll.rKarma[0] = new Rect(r2.x + r2.width*0.85f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[1] = new Rect(r2.x + r2.width*0.88f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[2] = new Rect(r2.x + r2.width*0.91f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[3] = new Rect(r2.x + r2.width*0.94f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[4] = new Rect(r2.x + r2.width*0.865f, r2.y + r2.height*0.5f, r2.width*0.1f, r2.height*0.25f);
					lReadBtns.Add(newScroll);
				}
			}else {
				Debug.Log("Adding " + nDiff + " new Read Buttons");
				for (int i = 0; i < nDiff; i++) {
					CScrollBtn newScroll = new CScrollBtn();
					Rect r = lReadBtns[lReadBtns.Count-1].rButton;
					newScroll.rButton = new Rect(r.x, r.yMax, rVisible.width, r.height);
					newScroll.ttImage = cTBank.ttFortuneStrip;
					Rect r2 = newScroll.rButton;
					newScroll.rText = new Rect(r2.x + r2.width*0.1f, r2.y + r2.height*0.3f, r2.width*0.7f, r2.height*0.4f);
					newScroll.rKarma[0] = new Rect(r2.x + r2.width*0.85f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[1] = new Rect(r2.x + r2.width*0.88f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[2] = new Rect(r2.x + r2.width*0.91f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[3] = new Rect(r2.x + r2.width*0.94f, r2.y + r2.height*0.15f, r2.width*0.03f, r2.height*0.35f);
					newScroll.rKarma[4] = new Rect(r2.x + r2.width*0.865f, r2.y + r2.height*0.5f, r2.width*0.1f, r2.height*0.25f);
					lReadBtns.Add(newScroll);
				}
			}
		}
		// Text and karma are refreshed whenever the bank has at least as many fortunes as there
		// were rows, even if nothing was added; a negative difference skips the refresh.
		if (nDiff >= 0) {
			UpdateKDKarma();
			UpdateText();
		}
	}
	
	/// <summary>
	/// Passes each fortune's karma to its row in the same newest-first order as UpdateText, so row
	/// i shows the text and karma of a single fortune.
	/// </summary>
	public void UpdateKDKarma() {
		nWriteIndex = 0;
		for(int i = cFBank.lSentFortunes.Count-1; i > -1; i--) {
			if (nWriteIndex == lWriteBtns.Count) {
				break;
			}
			lWriteBtns[nWriteIndex].UpdateKarma(cFBank.lSentFortunes[i].nKarma);
			nWriteIndex++;
		}
		nReadIndex = 0;
		for(int i = cFBank.lReadFortunes.Count-1; i > -1; i--) {
			if (nReadIndex == lReadBtns.Count) {
				break;
			}
			lReadBtns[nReadIndex].UpdateKarma(cFBank.lReadFortunes[i].nKarma);
			nReadIndex++;
		}
		Debug.Log(cFBank.lReadFortunes.Count + " " + cFBank.lSentFortunes.Count);
	}
}
