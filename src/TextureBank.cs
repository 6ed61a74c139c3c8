/*
 * Holds texture references in one Unity component so other scripts can read them from a single
 * object. Unity serializes public fields on a MonoBehaviour, so each one can be set in the
 * Inspector. Nothing in this class loads, assigns or changes any texture.
 */
using UnityEngine;

public class TextureBank : MonoBehaviour {
	public Texture ttGameTitle;
	public Texture ttBackground;
	public Texture ttLDragon;
	public Texture ttRDragon;
	public Texture ttCookie;
	public Texture ttReadBtn;
	public Texture ttCreateBtn;
	public Texture ttKarmaBtn;
	public Texture ttOptionsBtn;
	public Texture ttMore;
	public Texture ttUpArrow;
	public Texture ttDownArrow;
	public Texture ttTag;
	public Texture ttKarma;
	/// <summary>
	/// Each On/Off pair holds two states of one control; choosing which one to show is left to
	/// whoever reads them.
	/// </summary>
	public Texture ttCreditsOn;
	public Texture ttCreditsOff;
	public Texture ttNotifOn;
	public Texture ttNotifOff;
	public Texture ttSoundOn;
	public Texture ttSoundOff;
	public Texture ttTutorialOn;
	public Texture ttTutorialOff;
	public Texture ttOptionsLogo;
	public Texture ttReport;
	public Texture ttHome;
	public Texture ttHomeSM;
	public Texture ttX;
	public Texture ttBlank;
	public Texture ttArrowStrip;
	public Texture ttDefaultStrip;
	public Texture ttFortuneStrip;
	public Texture ttSentOn;
	public Texture ttSentOff;
	public Texture ttReceivedOn;
	public Texture ttReceivedOff;
	public Texture ttScrollBorder;
	public Texture ttWriteBG;
	public Texture ttReadBG;
	public Texture ttTypeWriter;
	public Texture ttGlowOne;
	public Texture ttGlowTwo;
	public Texture ttTutorial1;
	public Texture ttTutorial2;
	public Texture ttTutorial3;
	public Texture ttNext;
	public Texture ttPrev;
	/// <summary>
	/// These arrays get no size here, so their length is whatever they are filled with, and callers
	/// should check bounds before indexing.
	/// </summary>
	public Texture[] ttGoldNumbers;
	public Texture[] ttWhiteNumbers;
	public Texture[] ttCharCounter;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
}
