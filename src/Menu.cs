/*
 * Menu runs on the Manager object and routes the player between the main, write, read and karma
 * screens. Awake caches the sibling scripts and looks up Server, FortuneBank, Keyboard and
 * AudioManager by name. Start builds the three main buttons and makes the first server requests.
 * Update forwards a finished keyboard message to the server. ChangeMenu tears down the screen
 * being left and sets up the new one, and OnGUI draws the main screen itself or hands Write and
 * Karma to their own Render methods.
 */
using UnityEngine;

//The hub on the Manager: draws the main menu and switches between the menus

public class Menu : MonoBehaviour
{
	public enum eMenus
	{
		Main,
		Write,
		Read,
		Karma
	};
	/// <summary>
	/// Device types as KDMenu and ReadMenu compare them; KDMenu's 2 uses the skin's own box style.
	/// </summary>
	public static class devices
	{
		public const int Phone = 0;
		public const int Tablet = 1;
	}
	/// <summary>
	/// This is static so other scripts can read it without a reference; it is only set in Awake, so
	/// a read before any Menu has woken gives 0, Phone.
	/// </summary>
	public static int		nDeviceType;
	public eMenus			eCurMenu = eMenus.Main;
	private TextureBank		cTBank;
	private KDMenu			cKDMenu;
	private ReadMenu		cReadMenu;
	private WriteMenu		cWriteMenu;
	private Server			cServer;
	private FortuneBank		cFBank;
	private Keyboard		cKeyboard;
	private AudioManager	SoundManager;
	private CButton[]		cButtons;				//Read, Create, Karma
	private int				nUnread;
	private int				nKarma;
	private int				nDeltaKarma;

	//INITIALIZATION
	void Awake()
	{
		cTBank = GetComponent<TextureBank>();
		cKDMenu = GetComponent<KDMenu>();
		cReadMenu = GetComponent<ReadMenu>();
		cWriteMenu = GetComponent<WriteMenu>();
		cServer = GameObject.Find("Server").GetComponent<Server>();
		cFBank = GameObject.Find("FortuneBank").GetComponent<FortuneBank>();
		cKeyboard = GameObject.Find("Keyboard").GetComponent<Keyboard>();
		SoundManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		// The tablet layout is picked the way Keyboard picks it.
		if (Screen.height == 1024)
			nDeviceType = devices.Tablet;
		else
			nDeviceType = devices.Phone;
	}
	//SETUP AFTER THE FORTUNE BANK HAS LOADED
	void Start()
	{
		cButtons = new CButton[3];
		// Each button is half the screen wide, starts at a quarter of the width and is a tenth of
		// the height tall, with tops at 35%, 47% and 59%; at 640x960 the first is at (160, 336),
		// sized 320x96.
		cButtons[0] = new CButton(new Rect(Screen.width * 0.25f, Screen.height * 0.35f, Screen.width * 0.5f, Screen.height * 0.1f), cTBank.ttReadBtn);
		cButtons[1] = new CButton(new Rect(Screen.width * 0.25f, Screen.height * 0.47f, Screen.width * 0.5f, Screen.height * 0.1f), cTBank.ttCreateBtn);
		cButtons[2] = new CButton(new Rect(Screen.width * 0.25f, Screen.height * 0.59f, Screen.width * 0.5f, Screen.height * 0.1f), cTBank.ttKarmaBtn);
		cWriteMenu.Init();
		cKDMenu.Init();
		cServer.GetURL();
		cServer.GetKarma();
		// The first fortune is requested only when the bank holds none at all, read or unread.
		if (cFBank.lUnreadFortunes.Count + cFBank.lReadFortunes.Count == 0)
			cServer.GetFirstFtn();
		// The unread count is refreshed only here and on returning to Main, not every frame.
		UpdateUnreadFortune();
	}
	void Update()
	{
		// ReadMenu only runs on the Read screen; its Start has run on the first frame.
		if (eCurMenu != eMenus.Read)
			cReadMenu.enabled = false;
		if (Keyboard.bMsgReady)
		{
			cServer.SendFortune(Keyboard.sMessage);
			// The flag is static, so clearing it right after sending keeps the same message from
			// being sent again next frame.
			Keyboard.bMsgReady = false;
			cKeyboard.ResetKeyboard();
		}
	}
	public void ChangeMenu(eMenus _NewMenu)
	{
		// The old screen is torn down before eCurMenu changes: Write is hidden, and the karma
		// panel is moved one screen height above the view. Changing to the current menu runs both
		// the teardown and the setup.
		if (eCurMenu == eMenus.Write)
			cWriteMenu.Invisible();
		if (eCurMenu == eMenus.Karma)
		{
			cKDMenu.rKarmaMenu = new Rect(0, -Screen.height, Screen.width, Screen.height);
			cKDMenu.UpdateKDTransition();
		}
		eCurMenu = _NewMenu;
		switch (eCurMenu)
		{
			case eMenus.Main:
				cServer.GetKarma();
				UpdateUnreadFortune();
				break;
			case eMenus.Write:
				cWriteMenu.Visible();
				break;
			case eMenus.Read:
				cReadMenu.enabled = true;
				cReadMenu.ChangeState(ReadMenu.eState.Init);
				break;
			case eMenus.Karma:
				cKDMenu.rKarmaMenu = new Rect(0, 0, Screen.width, Screen.height);
				cKDMenu.UpdateKDTransition();
				cKDMenu.UpdateText();
				cKDMenu.UpdateKDKarma();
				cKDMenu.bTransition = false;
				cServer.GetAllSentFortunes();
				cServer.GetAllReceivedFortunes();
				break;
		}
	}
	public void UpdateUnreadFortune()
	{
		nUnread = cFBank.lUnreadFortunes.Count;
	}
	public void UpdateKarma(int _Karma)
	{
		nKarma = _Karma;
	}
	public void UpdateDeltaKarma(int _Delta)
	{
		nDeltaKarma = _Delta;
	}
	private void ButtonPressed(int _Index)
	{
		// A press is ignored while a popup is open, so no sound plays and the screen doesn't
		// change.
		if (PopUpManager.bActive)
			return;
		SoundManager.PlaySound(AudioManager.eSounds.MENU_PRESS, 0, false);
		switch (_Index)
		{
			case 0: ChangeMenu(eMenus.Read); break;
			case 1: ChangeMenu(eMenus.Write); break;
			case 2: ChangeMenu(eMenus.Karma); break;
		}
	}
	//RENDER
	void OnGUI()
	{
		// Read has no case here, so Menu draws nothing on that screen.
		switch (eCurMenu)
		{
			case eMenus.Main:
			{
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), cTBank.ttBackground);
				GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.05f, Screen.width * 0.8f, Screen.height * 0.25f), cTBank.ttGameTitle);
				for (int i = 0; i < 3; i++)
				{
					if (GUI.Button(cButtons[i].rButton, cButtons[i].ttImage))
						ButtonPressed(i);
				}
				GUI.Box(new Rect(Screen.width * 0.77f, Screen.height * 0.35f, Screen.width * 0.1f, Screen.height * 0.05f), "Unread " + nUnread);
				GUI.Box(new Rect(Screen.width * 0.25f, Screen.height * 0.72f, Screen.width * 0.4f, Screen.height * 0.08f), "Karma " + nKarma + " (" + nDeltaKarma + ")");
				// Only a negative delta shows the down arrow; a delta of zero shows the up arrow,
				// beside text such as "Karma 12 (0)".
				GUI.DrawTexture(new Rect(Screen.width * 0.67f, Screen.height * 0.72f, Screen.width * 0.08f, Screen.height * 0.08f), nDeltaKarma < 0 ? cTBank.ttDownArrow : cTBank.ttUpArrow);
				break;
			}
			case eMenus.Write:
				cWriteMenu.Render();
				break;
			case eMenus.Karma:
				cKDMenu.Render();
				break;
		}
	}
}
