/*
 * An on-screen text keyboard, drawn with Unity's immediate-mode GUI, that slides up from the
 * bottom of the screen and collects a typed message in the static sMessage. Start picks an iPad or
 * iPhone layout by screen height, places every key at the resting position and then parks the
 * keyboard below the screen. ShowKeyboard and HideKeyboard only set transition flags; Update moves
 * the keyboard each frame and turns input on once it rests. Render draws textures with invisible
 * buttons over them that call the per-key handlers. Each edit refreshes a counter of the message
 * length against the 126-character limit that FinishWriting enforces, and two coroutines add a
 * blinking cursor and repeating backspace.
 */
using System;
using System.Collections;
using UnityEngine;

public class Keyboard : MonoBehaviour {
	public Texture2D ttIpadKeyboard;
	public Texture2D ttIpadCapKeyboard;
	public Texture2D ttIphoneKeyboard;
	public Texture2D ttIphoneCapKeyboard;
	public Texture2D ttIphoneNumber;
	public Texture2D ttIphoneCapNumber;
	public Texture2D ttNUM;
	public Texture2D ttSLASH;
	/// <summary>
	/// Set by the init methods from the iPad or iPhone textures; Render shows ttCapKeyboard while
	/// shift or caps lock is on.
	/// </summary>
	Texture2D ttCapKeyboard;
	Texture2D ttKeyboard;
	public GUISkin guiSkin;
	AudioManager SoundManager;
	TextureBank cTBank;

	/// <summary>
	/// Whole keyboard area in screen pixels. Its y changes during slides, but the key rectangles
	/// stay at the resting position, so keys are drawn only once bActive is set.
	/// </summary>
	public Rect rKeyboard;
	/// <summary>
	/// Index i types the digit i + 1, except index 9, which types 0.
	/// </summary>
	public Rect[] rNumbers;
	/// <summary>
	/// Index i is the letter with code 65 + i, so rChar[0] is A and rChar[16] is Q. The init
	/// methods place keys in keyboard row order, not index order.
	/// </summary>
	Rect[] rChar;
	Rect[] rSymbols;
	/// <summary>
	/// Slots sent to CommandPressed: 0 and 4 toggle shift, 1 hides, 2 adds a space, 3 submits and 5
	/// clears. Slot 6 is the held backspace key, drawn as a repeat button.
	/// </summary>
	Rect[] rCommands;
	Rect rSwap;
	/// <summary>
	/// Seven counter cells, recomputed from rKeyboard on every slide frame so they travel with the
	/// keyboard.
	/// </summary>
	Rect[] rCounters;
	Texture[] ttCounters;
	public Rect rDisplay;

	/// <summary>
	/// -1 when idle and 0 while sliding up; any other value makes Update slide the keyboard down.
	/// </summary>
	int nTransition = -1;
	bool bShift;
	bool bCapsLock;
	bool bNumPad;
	/// <summary>
	/// True only while the keyboard rests fully shown; it gates the buttons, the counters, the
	/// message box and the cursor coroutine.
	/// </summary>
	bool bActive;
	bool bTransition;
	/// <summary>
	/// True from ShowKeyboard until the slide down ends; Update and Render do nothing while it is
	/// false.
	/// </summary>
	public bool bDisplay;

	bool bIphone;

	int nKeyboardHeight = -1;
	/// <summary>
	/// Slide speed in pixels per second, scaled by Time.deltaTime.
	/// </summary>
	float fSpeed = 1000f;	

	/// <summary>
	/// Set by FinishWriting when a message is accepted; Awake is the only place in this class that
	/// clears it.
	/// </summary>
	public static bool bMsgReady;
	/// <summary>
	/// Static, so it outlives this component and can be read by other code. The blinking cursor
	/// appends a '|' to it for a while.
	/// </summary>
	public static string sMessage = string.Empty;
	GUIStyle gsFortune;
	public Font fFont;

	/// <summary>
	/// Time since the last repeated deletion; it starts negative to delay the first repeat.
	/// </summary>
	float fBSTimer;
	bool bBackspaceDown;
	bool bBSRoutine;

	float fCursorTimer;
	bool bCursorAnimate;
	bool bCursorVisible;
	bool bCursorRoutine;

	/// <summary>
	/// Blinks a '|' at the end of sMessage every 0.4 seconds while the keyboard is active and no
	/// finger is down. bCursorRoutine stops Update from starting a second copy, and the exit strips
	/// the cursor so the message never keeps it.
	/// </summary>
	IEnumerator ShowCursor() {
		bCursorRoutine = true;
		while (bCursorAnimate && bActive) {
			fCursorTimer += Time.deltaTime;
			if (fCursorTimer > .4f) {
				fCursorTimer = 0f;
				bCursorVisible = !bCursorVisible;
				if (bCursorVisible) {
					sMessage += '|';
				} else {
					// Replace removes every '|' in the message; no key can type one, so only the
					// cursor goes.
					sMessage = sMessage.Replace("|", string.Empty);
				}
			}
			yield return 0;
		}
		bCursorRoutine = false;
		sMessage = sMessage.Replace("|", string.Empty);
	}	

	/// <summary>
	/// Sizes the key arrays and finds the AudioManager and Manager objects by name. GameObject.Find
	/// returns null when an object is missing, and the GetComponent call then throws.
	/// </summary>
	void Awake() {
		rNumbers = new Rect[10];
		rChar = new Rect[26];
		rSymbols = new Rect[3];
		rCommands = new Rect[7];
		rCounters = new Rect[7];
		ttCounters = new Texture[7];
		bMsgReady = false;
		SoundManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		cTBank = GameObject.Find("Manager").GetComponent<TextureBank>();
		gsFortune = new GUIStyle();
		gsFortune.wordWrap = true;
		gsFortune.alignment = TextAnchor.MiddleCenter;
		gsFortune.font = fFont;
	}

	void Start () {
		// Only a screen exactly 1024 pixels high gets the iPad layout; every other height gets the
		// iPhone layout.
		if (Screen.height == 1024)
			InitIpadKeyboard();
		else
			InitIphoneKeyboard();

		// Fills the counter textures before Render first draws them. Shift is armed, so the first
		// letter typed is a capital.
		UpdateCounter();
		bShift = true;
	}

	/// <summary>
	/// Lays out the iPhone keys as fractions of a keyboard 62.5% of the screen high. The letter pad
	/// and the number pad share the same area.
	/// </summary>
	void InitIphoneKeyboard() {
		bIphone = true;
		ttKeyboard = ttIphoneKeyboard;
		ttCapKeyboard = ttIphoneCapKeyboard;
		// Example: on a 640-pixel-high screen the keyboard is 400 pixels tall and rests at y 240.
		// Keys are 60 pixels high, and the first letter row sits at 240 + 128 = 368.
		nKeyboardHeight = (int)(Screen.height * .625f);
		rKeyboard = new Rect(0, Screen.height - nKeyboardHeight, Screen.width, nKeyboardHeight);

		rDisplay = new Rect(rKeyboard.width * .15f, rKeyboard.y + rKeyboard.height * .01f, rKeyboard.width * .68f, rKeyboard.height * .175f);

		float fRow1, fRow2, fRow3, fRow4;
		float fSizeX = rKeyboard.width * .1f, fSizeY = rKeyboard.height * .15f;
		fRow1 = rKeyboard.y + rKeyboard.height * .32f;
		fRow2 = rKeyboard.y + rKeyboard.height * .48f;
		fRow3 = rKeyboard.y + rKeyboard.height * .65f;
		fRow4 = rKeyboard.y + rKeyboard.height * .81f;

		// Each key starts at the previous key's xMax, so widening one key shifts the rest of its
		// row.
		rChar[16] = new Rect(0, fRow1, fSizeX, fSizeY);
		rChar[22] = new Rect(rChar[16].xMax, fRow1, fSizeX, fSizeY);
		rChar[4] = new Rect(rChar[22].xMax, fRow1, fSizeX, fSizeY);
		rChar[17] = new Rect(rChar[4].xMax, fRow1, fSizeX, fSizeY);
		rChar[19] = new Rect(rChar[17].xMax, fRow1, fSizeX, fSizeY);
		rChar[24] = new Rect(rChar[19].xMax, fRow1, fSizeX, fSizeY);
		rChar[20] = new Rect(rChar[24].xMax, fRow1, fSizeX, fSizeY);
		rChar[8] = new Rect(rChar[20].xMax, fRow1, fSizeX, fSizeY);
		rChar[14] = new Rect(rChar[8].xMax, fRow1, fSizeX, fSizeY);
		rChar[15] = new Rect(rChar[14].xMax, fRow1, fSizeX, fSizeY);

		rChar[0] = new Rect(rKeyboard.width * .05f, fRow2, fSizeX, fSizeY);
		rChar[18] = new Rect(rChar[0].xMax, fRow2, fSizeX, fSizeY);
		rChar[3] = new Rect(rChar[18].xMax, fRow2, fSizeX, fSizeY);
		rChar[5] = new Rect(rChar[3].xMax, fRow2, fSizeX, fSizeY);
		rChar[6] = new Rect(rChar[5].xMax, fRow2, fSizeX, fSizeY);
		rChar[7] = new Rect(rChar[6].xMax, fRow2, fSizeX, fSizeY);
		rChar[9] = new Rect(rChar[7].xMax, fRow2, fSizeX, fSizeY);
		rChar[10] = new Rect(rChar[9].xMax, fRow2, fSizeX, fSizeY);
		rChar[11] = new Rect(rChar[10].xMax, fRow2, fSizeX, fSizeY);

		rChar[25] = new Rect(rKeyboard.width * .15f, fRow3, fSizeX, fSizeY);
		rChar[23] = new Rect(rChar[25].xMax, fRow3, fSizeX, fSizeY);
		rChar[2] = new Rect(rChar[23].xMax, fRow3, fSizeX, fSizeY);
		rChar[21] = new Rect(rChar[2].xMax, fRow3, fSizeX, fSizeY);
		rChar[1] = new Rect(rChar[21].xMax, fRow3, fSizeX, fSizeY);
		rChar[13] = new Rect(rChar[1].xMax, fRow3, fSizeX, fSizeY);
		rChar[12] = new Rect(rChar[13].xMax, fRow3, fSizeX, fSizeY);

		// Shift sits left of the third letter row. rSwap, the number pad toggle, exists only in
		// this layout.
		rCommands[0] = new Rect(rKeyboard.x, fRow3, fSizeX*1.4f, fSizeY);
		rSwap = new Rect(0, fRow4, fSizeX*1.7f, fSizeY);
		rCommands[2] = new Rect(rSwap.xMax, fRow4, fSizeX*3.4f, fSizeY);
		rCommands[1] = new Rect(rCommands[2].xMax, fRow4, fSizeX*2.5f, fSizeY);
		rCommands[3] = new Rect(rCommands[1].xMax, fRow4, fSizeX*2.5f, fSizeY);
		rCommands[5] = new Rect(rKeyboard.xMax - rKeyboard.width * .16f, rKeyboard.y + rKeyboard.height * .21f, rKeyboard.width * .2f, rKeyboard.height * .08f);
		rCommands[6] = new Rect(rChar[12].xMax, fRow3, fSizeX*1.7f, fSizeY);

		// Number and symbol keys are 1.575 letter widths wide, so six digits fill the first row
		// and four the second.
		fSizeX *= 1.575f;
		rNumbers[0] = new Rect(rKeyboard.x + rKeyboard.width * .03f, fRow1, fSizeX, fSizeY);
		rNumbers[1] = new Rect(rNumbers[0].xMax, fRow1, fSizeX, fSizeY);
		rNumbers[2] = new Rect(rNumbers[1].xMax, fRow1, fSizeX, fSizeY);
		rNumbers[3] = new Rect(rNumbers[2].xMax, fRow1, fSizeX, fSizeY);
		rNumbers[4] = new Rect(rNumbers[3].xMax, fRow1, fSizeX, fSizeY);
		rNumbers[5] = new Rect(rNumbers[4].xMax, fRow1, fSizeX, fSizeY);
		rNumbers[6] = new Rect(rKeyboard.width * .19f, fRow2, fSizeX, fSizeY);
		rNumbers[7] = new Rect(rNumbers[6].xMax, fRow2, fSizeX, fSizeY);
		rNumbers[8] = new Rect(rNumbers[7].xMax, fRow2, fSizeX, fSizeY);
		rNumbers[9] = new Rect(rNumbers[8].xMax, fRow2, fSizeX, fSizeY);

		rSymbols[0] = new Rect(rKeyboard.width * .19f, fRow3, fSizeX, fSizeY);
		rSymbols[1] = new Rect(rSymbols[0].xMax, fRow3, fSizeX, fSizeY);
		rSymbols[2] = new Rect(rSymbols[1].xMax, fRow3, fSizeX, fSizeY);
		UpdateCounterTransition();
		// Only rKeyboard is parked one keyboard height below the screen; keys keep their resting
		// positions for when ShowKeyboard slides it in.
		rKeyboard = new Rect(0, Screen.height + nKeyboardHeight, Screen.width, nKeyboardHeight);
	}

	/// <summary>
	/// Toggles the iPhone number pad and resizes the shift and backspace keys that both pads share.
	/// Its button is drawn only while bActive, so rKeyboard.y is at rest and fRow3 matches the row
	/// InitIphoneKeyboard used.
	/// </summary>
	void SwitchKeyboard() {
		bNumPad = !bNumPad;
			float fRow1, fRow2, fRow3, fRow4;
			fRow1 = rKeyboard.y + rKeyboard.height * .275f;
			fRow2 = rKeyboard.y + rKeyboard.height * .455f;
			fRow3 = rKeyboard.y + rKeyboard.height * .65f;
			fRow4 = rKeyboard.y + rKeyboard.height * .81f;

			float fSizeX = rKeyboard.width * .1f, fSizeY = rKeyboard.height * .15f;

			if (bNumPad) {
				// On the number pad, backspace follows the last symbol key and widens to three
				// letter widths.
				rCommands[0] = new Rect(rKeyboard.x, fRow3, fSizeX * 1.8f, fSizeY);
				rCommands[6] = new Rect(rSymbols[2].xMax, fRow3, fSizeX * 3f, fSizeY);
			}
			else {
				rCommands[0] = new Rect(rKeyboard.x, fRow3, fSizeX * 1.4f, fSizeY);
				rCommands[6] = new Rect(rChar[12].xMax, fRow3, fSizeX * 1.7f, fSizeY);
			}
	}

	/// <summary>
	/// Lays out the iPad keys as squares 8% of the screen width, with rows one key plus a 1% gap
	/// apart. The keyboard height is taken from the iPad texture.
	/// </summary>
	void InitIpadKeyboard() {
		bIphone = false;
		ttKeyboard = ttIpadKeyboard;
		ttCapKeyboard = ttIpadCapKeyboard;
		nKeyboardHeight = ttIpadKeyboard.height;
		rKeyboard = new Rect(0, Screen.height - nKeyboardHeight, Screen.width, nKeyboardHeight);

		rDisplay = new Rect(rKeyboard.width * .2f, rKeyboard.y + rKeyboard.height * .01f, rKeyboard.width * .63f, rKeyboard.height * .22f);

		float fRow1 = rKeyboard.y + rKeyboard.height * .3f;
		float fSize = rKeyboard.width * .08f;
		// Example: on a 768-pixel-wide screen a key is 61.44 pixels and the spacing is 69.12; the
		// last two rows use 87.5% of that spacing.
		float fOffset = fSize + rKeyboard.width * .01f;
		float fBuffer = rKeyboard.width * .01f;

		float fRow2 = fRow1 + fOffset;
		float fRow3 = fRow2 + fOffset;
		float fRow4 = fRow3 + fOffset * .875f;
		float fRow5 = fRow4 + fOffset * .875f;

		// The 5-pixel shift moves every key placed from rKeyboard.x, but the rows were already
		// computed from the unshifted y.
		rKeyboard = new Rect(rKeyboard.x + 5, Screen.height - nKeyboardHeight + 5, rKeyboard.width, rKeyboard.height);

		rNumbers[0] = new Rect(rKeyboard.x + rKeyboard.width * .05f, fRow1, fSize, fSize);
		rNumbers[1] = new Rect(rNumbers[0].x + fOffset, fRow1, fSize, fSize);
		rNumbers[2] = new Rect(rNumbers[1].x + fOffset, fRow1, fSize, fSize);
		rNumbers[3] = new Rect(rNumbers[2].x + fOffset, fRow1, fSize, fSize);
		rNumbers[4] = new Rect(rNumbers[3].x + fOffset, fRow1, fSize, fSize);
		rNumbers[5] = new Rect(rNumbers[4].x + fOffset, fRow1, fSize, fSize);
		rNumbers[6] = new Rect(rNumbers[5].x + fOffset, fRow1, fSize, fSize);
		rNumbers[7] = new Rect(rNumbers[6].x + fOffset, fRow1, fSize, fSize);
		rNumbers[8] = new Rect(rNumbers[7].x + fOffset, fRow1, fSize, fSize);
		rNumbers[9] = new Rect(rNumbers[8].x + fOffset, fRow1, fSize, fSize);

		rChar[16] = new Rect(rKeyboard.x, fRow2, fSize, fSize);
		rChar[22] = new Rect(rChar[16].x + fOffset, fRow2, fSize, fSize);
		rChar[4] = new Rect(rChar[22].x + fOffset, fRow2, fSize, fSize);
		rChar[17] = new Rect(rChar[4].x + fOffset, fRow2, fSize, fSize);
		rChar[19] = new Rect(rChar[17].x + fOffset, fRow2, fSize, fSize);
		rChar[24] = new Rect(rChar[19].x + fOffset, fRow2, fSize, fSize);
		rChar[20] = new Rect(rChar[24].x + fOffset, fRow2, fSize, fSize);
		rChar[8] = new Rect(rChar[20].x + fOffset, fRow2, fSize, fSize);
		rChar[14] = new Rect(rChar[8].x + fOffset, fRow2, fSize, fSize);
		rChar[15] = new Rect(rChar[14].x + fOffset, fRow2, fSize, fSize);

		rChar[0] = new Rect(rKeyboard.x + rKeyboard.width * .04f, fRow3, fSize, fSize);
		rChar[18] = new Rect(rChar[0].x + fOffset, fRow3, fSize, fSize);
		rChar[3] = new Rect(rChar[18].x + fOffset, fRow3, fSize, fSize);
		rChar[5] = new Rect(rChar[3].x + fOffset, fRow3, fSize, fSize);
		rChar[6] = new Rect(rChar[5].x + fOffset, fRow3, fSize, fSize);
		rChar[7] = new Rect(rChar[6].x + fOffset, fRow3, fSize, fSize);
		rChar[9] = new Rect(rChar[7].x + fOffset, fRow3, fSize, fSize);
		// These steps use 95% of the spacing, which packs the row ends slightly tighter.
		rChar[10] = new Rect(rChar[9].x + fOffset * .95f, fRow3, fSize, fSize);
		rChar[11] = new Rect(rChar[10].x + fOffset * .95f, fRow3, fSize, fSize);

		rChar[25] = new Rect(rKeyboard.x + fOffset, fRow4, fSize, fSize);
		rChar[23] = new Rect(rChar[25].x + fOffset, fRow4, fSize, fSize);
		rChar[2] = new Rect(rChar[23].x + fOffset, fRow4, fSize, fSize);
		rChar[21] = new Rect(rChar[2].x + fOffset, fRow4, fSize, fSize);
		rChar[1] = new Rect(rChar[21].x + fOffset * .95f, fRow4, fSize, fSize);
		rChar[13] = new Rect(rChar[1].x + fOffset * .95f, fRow4, fSize, fSize);
		rChar[12] = new Rect(rChar[13].x + fOffset * .95f, fRow4, fSize, fSize);

		rSymbols[0] = new Rect(rChar[12].x + fOffset * .95f, fRow4, fSize, fSize);
		rSymbols[1] = new Rect(rSymbols[0].x + fOffset, fRow4, fSize, fSize);
		rSymbols[2] = new Rect(rChar[12].x + fOffset * .95f, fRow5, fSize, fSize);

		rCommands[0] = new Rect(rKeyboard.x, fRow4, fSize, fSize);
		rCommands[1] = new Rect(rKeyboard.x, fRow5, fSize * 3.2f, fSize);
		rCommands[2] = new Rect(rCommands[1].xMax, fRow5, fSize * 5.5f, fSize);
		rCommands[3] = new Rect(rSymbols[2].xMax, fRow5, fSize * 2.5f, fSize);
		// Slot 4, a second shift key, is placed only in this layout.
		rCommands[4] = new Rect(rSymbols[1].xMax, fRow4, fSize * 1.5f, fSize);
		rCommands[5] = new Rect(rKeyboard.xMax - rKeyboard.width * .16f, rKeyboard.y + rKeyboard.height * .05f, rKeyboard.width * .16f, rKeyboard.height * .2f);
		rCommands[6] = new Rect(rChar[11].xMax, fRow3, fSize * 1.8f, fSize);

		UpdateCounterTransition();
		rKeyboard = new Rect(0, Screen.height + nKeyboardHeight, Screen.width, nKeyboardHeight);
	}

	/// <summary>
	/// Rebuilds the seven counter cells in one row from the current rKeyboard, each starting at the
	/// previous cell's xMax. Update calls it after every move.
	/// </summary>
	void UpdateCounterTransition() {
		if (bIphone) {
			rCounters[0] = new Rect(rKeyboard.x + rKeyboard.width * .02f, rKeyboard.y + rKeyboard.height * .2225f, rKeyboard.width * .02f, rKeyboard.height * .05f);
			rCounters[1] = new Rect(rCounters[0].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
			rCounters[2] = new Rect(rCounters[1].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
			rCounters[3] = new Rect(rCounters[2].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
			rCounters[4] = new Rect(rCounters[3].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
			rCounters[5] = new Rect(rCounters[4].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
			rCounters[6] = new Rect(rCounters[5].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
		}
		else {
			rCounters[0] = new Rect(rKeyboard.x + rKeyboard.width * .02f, rKeyboard.y + rKeyboard.height * .15f, rKeyboard.width * .014f, rKeyboard.height * .05f);
			rCounters[1] = new Rect(rCounters[0].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
			rCounters[2] = new Rect(rCounters[1].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
			rCounters[3] = new Rect(rCounters[2].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
			rCounters[4] = new Rect(rCounters[3].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
			rCounters[5] = new Rect(rCounters[4].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
			rCounters[6] = new Rect(rCounters[5].xMax, rCounters[0].y, rCounters[0].width, rCounters[0].height);
		}
	}
	/// <summary>
	/// Returns while a pop-up is open, which also freezes any slide in progress.
	/// </summary>
	void Update () {
		if (PopUpManager.bActive) return;
		if (!bDisplay) return;

		// Lifting every finger ends a held backspace and restarts the cursor blink. Any touch
		// stops the blink, and its coroutine then strips the cursor.
		if (Input.touchCount == 0) {
			bBackspaceDown = false;
			if (!bCursorRoutine) {
				bCursorAnimate = true;
				StartCoroutine("ShowCursor");
			}
		}
		else
			bCursorAnimate = false;

		if (bTransition) {
			if (nTransition == 0) {
				// Example: on a 640-pixel-high iPhone screen the keyboard starts at y 1040 and
				// stops at 240. At 1000 pixels per second that takes about 0.8 seconds, about 17
				// pixels per frame at 60 frames per second.
				rKeyboard = new Rect(rKeyboard.x, rKeyboard.y - fSpeed * Time.deltaTime, rKeyboard.width, rKeyboard.height);
				UpdateCounterTransition();
				// Overshoot is clamped to the resting y, the message box is placed again and input
				// turns on.
				if (rKeyboard.y < (Screen.height - nKeyboardHeight)) {
					rKeyboard = new Rect(rKeyboard.x, Screen.height - nKeyboardHeight, rKeyboard.width, rKeyboard.height);
					UpdateCounterTransition();
					if (bIphone)
						rDisplay = new Rect(rKeyboard.width * .15f, rKeyboard.y + rKeyboard.height * .01f, rKeyboard.width * .68f, rKeyboard.height * .175f);
					else
						rDisplay = new Rect(rKeyboard.width * .2f, rKeyboard.y + rKeyboard.height * .01f, rKeyboard.width * .63f, rKeyboard.height * .22f);

					bTransition = false;
					nTransition = -1;
					bActive = true;
				}
			}
			else {
				// Sliding down also moves the message box every frame.
				rKeyboard = new Rect(rKeyboard.x, rKeyboard.y + fSpeed * Time.deltaTime, rKeyboard.width, rKeyboard.height);
				if (bIphone)
					rDisplay = new Rect(rKeyboard.width * .15f, rKeyboard.y + rKeyboard.height * .01f, rKeyboard.width * .68f, rKeyboard.height * .175f);
				else
					rDisplay = new Rect(rKeyboard.width * .2f, rKeyboard.y + rKeyboard.height * .01f, rKeyboard.width * .63f, rKeyboard.height * .22f);
				UpdateCounterTransition();
				// Past the bottom edge the keyboard is pinned at Screen.height and bDisplay is
				// cleared, so Update and Render stay idle until ShowKeyboard.
				if (rKeyboard.y > Screen.height) {
					rKeyboard = new Rect(rKeyboard.x, Screen.height, rKeyboard.width, rKeyboard.height);
					UpdateCounterTransition();
					bTransition = false;
					nTransition = -1;
					bActive = false;
					bDisplay = false;
				}
			}
		}
	}

	/// <summary>
	/// Draws the keyboard and, while it rests, empty-label buttons over the key textures.
	/// GUI.Button only works during a GUI pass, so this must run from OnGUI.
	/// </summary>
	public void Render() {
		if (!bDisplay) return;
		if (bCapsLock || bShift)
			GUI.DrawTexture(rKeyboard, ttCapKeyboard);
		else
			GUI.DrawTexture(rKeyboard, ttKeyboard);

		if (bActive) {
			if (bIphone) {
				if (bNumPad) {
					if (bShift)
						GUI.DrawTexture(rKeyboard, ttIphoneCapNumber);
					else 
						GUI.DrawTexture(rKeyboard, ttIphoneNumber);
					for (int i = 0; i < rNumbers.Length; i++) {
						if (GUI.Button(rNumbers[i], string.Empty))
							NumPressed(i);
					}
					for (int i = 0; i < rSymbols.Length; i++) {
						if (GUI.Button(rSymbols[i], string.Empty))
							SymbolPressed(i);
					}
					// Stops one slot short, so slot 6 is handled only by the repeat button below.
					for (int i = 0; i < rCommands.Length - 1; i++) {
						if (GUI.Button(rCommands[i], string.Empty))
							CommandPressed(i);
					}
					// RepeatButton returns true on every GUI event while held. bBSRoutine limits
					// this to one BackspaceDown coroutine, and Update ends it once no touch
					// remains.
					if (GUI.RepeatButton(rCommands[6], string.Empty)) {
						bBackspaceDown = true;
						if (!bBSRoutine)
							StartCoroutine(BackspaceDown());
					}
				}
				else {
					for (int i = 0; i < rChar.Length; i++) {
						if (GUI.Button(rChar[i], string.Empty))
							CharPressed(i);
					}
					for (int i = 0; i < rCommands.Length - 1; i++) {
						if (GUI.Button(rCommands[i], string.Empty))
							CommandPressed(i);
					}
					if (GUI.RepeatButton(rCommands[6], string.Empty)) {
						bBackspaceDown = true;
						if (!bBSRoutine)
							StartCoroutine(BackspaceDown());
					}
				}
				if (GUI.Button(rSwap, string.Empty))
					SwitchKeyboard();
			}
			else {
				for (int i = 0; i < rNumbers.Length; i++) {
					if (GUI.Button(rNumbers[i], string.Empty))
						NumPressed(i);
				}
				for (int i = 0; i < rChar.Length; i++) {
					if (GUI.Button(rChar[i], string.Empty))
						CharPressed(i);
				}
				for (int i = 0; i < rSymbols.Length; i++) {
					if (GUI.Button(rSymbols[i], string.Empty))
						SymbolPressed(i);
				}
				for (int i = 0; i < rCommands.Length - 1; i++) {
						if (GUI.Button(rCommands[i], string.Empty))
							CommandPressed(i);
				}
				if (GUI.RepeatButton(rCommands[6], string.Empty)) {
					bBackspaceDown = true;
					if (!bBSRoutine)
						StartCoroutine(BackspaceDown());
				}
			}

			// The counter and the message box appear only when the keyboard rests.
			for (int i = 0; i < rCounters.Length; i++)
				GUI.DrawTexture(rCounters[i], ttCounters[i]);
			GUI.Box(rDisplay, sMessage);
		}
	}

	/// <summary>
	/// Deletes one character at once, then repeats while bBackspaceDown stays set. With the timer
	/// starting at -0.5 and the threshold at 0.125, the second deletion comes 0.625 seconds after
	/// the press and later ones every 0.125 seconds.
	/// </summary>
	IEnumerator BackspaceDown() {
		bBSRoutine = true;
		fBSTimer = -.5f;
		PlayTapSound();
		// Both deletions check for an empty message, so holding backspace on an empty message
		// changes nothing.
		if (sMessage.Length > 0) {
			sMessage = sMessage.Remove(sMessage.Length - 1);
			UpdateCounter();
		}
		while (bBackspaceDown) {
			fBSTimer += Time.deltaTime;
			if (fBSTimer > .125f) {
				fBSTimer = 0f;
				if (sMessage.Length > 0) {
					sMessage = sMessage.Remove(sMessage.Length - 1);
					UpdateCounter();
				}
			}
			yield return 0;
		}
		fBSTimer = 0f;
		bBSRoutine = false;
	}

	void NumPressed(int _Index) {
		if (PopUpManager.bActive) return;
		PlayTapSound();
		// Index 9 is the last digit key and types 0; other indices type index + 1, so index 4
		// types 5.
		if (_Index == 9)
			sMessage += "0";
		else
			sMessage += (_Index + 1).ToString();
		UpdateCounter();
	}

	void CharPressed(int _Index) {
		if (PopUpManager.bActive) return;
		PlayTapSound();
		// Shift takes priority over caps lock and lasts for one letter only. Example: index 2
		// gives 'C' (65 + 2) with shift and 'c' (97 + 2) without.
		if (bShift) {
			sMessage += Convert.ToChar(_Index + 65);
			bShift = false;
		}
		else if (bCapsLock)
			sMessage += Convert.ToChar(_Index + 65);
		else
			sMessage += Convert.ToChar(_Index + 97);
		UpdateCounter();
	}

	void SymbolPressed(int _Index) {
		if (PopUpManager.bActive) return;
		PlayTapSound();
		switch (_Index) {
			case 0: { if (bShift || bCapsLock) sMessage += '!'; else sMessage += ','; break; }
			case 1: { if (bShift || bCapsLock) sMessage += '?'; else sMessage += '.'; break; }
			case 2: { if (bShift || bCapsLock) sMessage += '"'; else sMessage += '\''; break; }
		}
		// Each symbol key has a plain and a shifted character, and shift lasts for one symbol just
		// as for a letter.
		if (bShift) bShift = false;
		UpdateCounter();
	}

	/// <summary>
	/// Each case ends by refreshing the counter, which also strips the cursor.
	/// </summary>
	void CommandPressed(int _Index) {
		if (PopUpManager.bActive) return;
		PlayTapSound();
		switch (_Index) {
			case 0: {
				bShift = !bShift; 
				break;
			}
			case 1: {
					// Unlike HideKeyboard, this also turns input off at once, so the keys vanish
					// before the slide starts.
					bActive = false;
					bTransition = true;
					nTransition = 1;
				break;
			}
			case 2: { sMessage += " "; break; }
			// The done sound plays even when FinishWriting rejects the message with a pop-up.
			case 3: { FinishWriting(); SoundManager.PlaySound(AudioManager.eSounds.TWDONE, 0, false); break; }
			case 4: { bShift = !bShift; break; }
			case 5: { sMessage = string.Empty; break; }
			case 6: { 
				if (sMessage.Length > 0) {
					sMessage = sMessage.Remove(sMessage.Length - 1); 
				} 
				break; }
		}
		UpdateCounter();
	}

	/// <summary>
	/// Starts the slide up from wherever rKeyboard is and arms shift so the message starts with a
	/// capital.
	/// </summary>
	public void ShowKeyboard() {
		UpdateCounter();
		bTransition = true;
		bShift = true;
		nTransition = 0;
		bDisplay = true;
		// Hidden on the number pad, the keyboard opens again with the letter pad's shift and
		// backspace keys.
		if (bNumPad) {
			rCommands[0].width = rKeyboard.width * .1f * 1.4f;
			rCommands[6] = new Rect(rChar[12].xMax, rCommands[6].y, rKeyboard.width * .1f * 1.7f, rCommands[6].height);
		}
		bNumPad = false;
	}

	/// <summary>
	/// Only starts the slide down. bActive keeps its value until Update clears it at the bottom
	/// edge.
	/// </summary>
	public void HideKeyboard() {
		bTransition = true;
		nTransition = 1;
	}

	/// <summary>
	/// Accepts 4 to 126 characters. A shorter or longer message opens a pop-up and leaves the
	/// keyboard up for editing; for example, a 3-letter message gets FSHORT.
	/// </summary>
	void FinishWriting() {
		if (sMessage.Length > 126) {	//Too long
			GameObject.Find("Manager").GetComponent<PopUpManager>().ShowPopUp(PopUpManager.ePopUp.FLONG);
		}
		else if (sMessage.Length < 4) {	//Too short
			GameObject.Find("Manager").GetComponent<PopUpManager>().ShowPopUp(PopUpManager.ePopUp.FSHORT);
		}
		else {
			// Input stops at once, as with the hide key, so the accepted message can't change.
			bActive = false;
			bTransition = true;
			nTransition = 1;
			// The static flag and sMessage let other code pick up the accepted message.
			bMsgReady = true;
		}
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so each of the five tap sounds has an
	/// equal chance.
	/// </summary>
	void PlayTapSound() {
		switch (UnityEngine.Random.Range(0, 5)) {
			case 0: {
				SoundManager.PlaySound(AudioManager.eSounds.TW1, 0, false);
				break;
			}
			case 1: {
				SoundManager.PlaySound(AudioManager.eSounds.TW2, 0, false);
				break;
			}
			case 2: {
				SoundManager.PlaySound(AudioManager.eSounds.TW3, 0, false);
				break;
			}
			case 3: {
				SoundManager.PlaySound(AudioManager.eSounds.TW4, 0, false);
				break;
			}
			case 4: {
				SoundManager.PlaySound(AudioManager.eSounds.TW5, 0, false);
				break;
			}
		}
	}

	public void ResetKeyboard() {
		// The counter keeps showing the old length until the next UpdateCounter call, for example
		// from ShowKeyboard.
		sMessage = string.Empty;
	}

	/// <summary>
	/// Fills the counter with three digits of the length, the glyph at index 10, and the fixed
	/// digits 1, 2 and 6 of the FinishWriting limit. ttCharCounter needs digit glyphs at indices 0
	/// to 9 and an entry at index 10.
	/// </summary>
	void UpdateCounter() {
		// The cursor is stripped first so it never counts toward the length; a later blink adds it
		// back.
		sMessage = sMessage.Replace("|", string.Empty);
		int nLenght = sMessage.Length;
		Debug.Log("Char length: " + nLenght);
		Texture[] ttCounterArray = cTBank.ttCharCounter;
		// Example: 57 characters give 0, 5 and 7. Lengths of 1000 or more wrap, so 1234 shows 234.
		ttCounters[0] = ttCounterArray[(nLenght % 1000) / 100];		// %1000 / 100
		ttCounters[1] = ttCounterArray[(nLenght % 100) / 10];		// %100 / 10
		ttCounters[2] = ttCounterArray[nLenght % 10];				// %10 / 1
		ttCounters[3] = cTBank.ttCharCounter[10];
		ttCounters[4] = ttCounterArray[1];							// 1
		ttCounters[5] = ttCounterArray[2];							// 2
		ttCounters[6] = ttCounterArray[6];							// 6
	}
}
