/*
 * Extends the base button with a five-slot row of textures that shows a karma value, plus symbol,
 * text, delete-flag and state fields. Both constructors and UpdateKarma find the TextureBank
 * component on the object named Manager and copy textures from its digit array into the slots. The
 * constructors seed the row, and UpdateKarma rewrites it by magnitude and sign, with the last slot
 * holding an up or down arrow.
 */
using UnityEngine;

public class CScrollBtn : CButton
{
	public Rect[] rKarma;
	public Texture[] ttKarma;

	public Rect rSymbol;
	public Texture ttSymbol;

    public bool bReadyToDelete;

    public string sText;
    public Rect rText;

    public int nState;

    public CScrollBtn()
    {
        // Slots 0 to 3 hold digit textures and slot 4 an arrow; every branch below writes only
        // within these five indices.
        rKarma = new Rect[5];
        ttKarma = new Texture[5];
        ttKarma[0] = GameObject.Find("Manager").GetComponent<TextureBank>().ttGoldNumbers[0];
		ttKarma[1] = GameObject.Find("Manager").GetComponent<TextureBank>().ttGoldNumbers[0];
		ttKarma[2] = GameObject.Find("Manager").GetComponent<TextureBank>().ttGoldNumbers[0];
		ttKarma[3] = GameObject.Find("Manager").GetComponent<TextureBank>().ttGoldNumbers[0];
		ttKarma[4] = GameObject.Find("Manager").GetComponent<TextureBank>().ttUpArrow;
    }
    
	public CScrollBtn(Rect _Button, Texture _BG, int nKarma, bool _Delete)
	{
		rKarma = new Rect[5];
		ttKarma = new Texture[5];

		rButton = _Button;
		ttImage = _BG;

		Texture[] texNums = GameObject.Find("Manager").GetComponent<TextureBank>().ttGoldNumbers;

		// Takes the thousands, hundreds, tens and units digits in turn; for 2047 the slots get
		// indices 2, 0, 4 and 7.
		ttKarma[0] = texNums[(nKarma % 10000) / 1000];
		ttKarma[1] = texNums[(nKarma % 1000) / 100];
		ttKarma[2] = texNums[(nKarma % 100) / 10];
		ttKarma[3] = texNums[(nKarma % 10)];
        
		bReadyToDelete = _Delete;
	}

    /// <summary>
    /// Updates the karma numbers displayed on the button, checks for overflow
    /// </summary>
    public void UpdateKarma(int _Karma)
    {
        Texture[] texNums = GameObject.Find("Manager").GetComponent<TextureBank>().ttGoldNumbers;

        // For 123456 the slots show digits 1, 2 and 3, then the index 10 texture, keeping the top
        // three digits of a six-digit value.
        if (_Karma >= 100000)
        {
            ttKarma[0] = texNums[(_Karma % 1000000) / 100000];
            ttKarma[1] = texNums[(_Karma % 100000) / 10000];
            ttKarma[2] = texNums[(_Karma % 10000) / 1000];
            ttKarma[3] = texNums[10];
            ttKarma[4] = GameObject.Find("Manager").GetComponent<TextureBank>().ttUpArrow;
        }
        else if (_Karma >= 10000)
        {
            // For 45678 the first slot is blank, followed by digits 4 and 5 and the index 10
            // texture.
            ttKarma[0] = GameObject.Find("Manager").GetComponent<TextureBank>().ttBlank;
            ttKarma[1] = texNums[(_Karma % 100000) / 10000];
            ttKarma[2] = texNums[(_Karma % 10000) / 1000];
            ttKarma[3] = texNums[10];
			ttKarma[4] = GameObject.Find("Manager").GetComponent<TextureBank>().ttUpArrow;
        }
        else if (_Karma >= 0)
        {
            ttKarma[0] = texNums[(_Karma % 10000) / 1000];
            ttKarma[1] = texNums[(_Karma % 1000) / 100];
            ttKarma[2] = texNums[(_Karma % 100) / 10];
            ttKarma[3] = texNums[(_Karma % 10)];
			ttKarma[4] = GameObject.Find("Manager").GetComponent<TextureBank>().ttUpArrow;
        }
		else
        {
            // The value is negated before taking digits because the C# remainder keeps the sign,
            // and a negative index would throw; for -42 the slots become blank, the index 11
            // texture, 4 and 2.
            if (_Karma > -10)
            {
                ttKarma[0] = GameObject.Find("Manager").GetComponent<TextureBank>().ttBlank;
                ttKarma[1] = GameObject.Find("Manager").GetComponent<TextureBank>().ttBlank;
                ttKarma[2] = texNums[11];
                ttKarma[3] = texNums[(_Karma * (-1)) % 10];
            }
            else if (_Karma > -100)
            {
                ttKarma[0] = GameObject.Find("Manager").GetComponent<TextureBank>().ttBlank;
                ttKarma[1] = texNums[11];
                ttKarma[2] = texNums[((_Karma * (-1)) % 100) /10];
                ttKarma[3] = texNums[(_Karma*(-1)) % 10];
            }
            else if (_Karma > -1000)
            {
                ttKarma[0] = texNums[11];
                ttKarma[1] = texNums[((_Karma*(-1)) % 1000) / 100];
                ttKarma[2] = texNums[((_Karma * (-1)) % 100 )/ 10];
                ttKarma[3] = texNums[(_Karma * (-1)) % 10];
            }
			// Set after whichever negative branch ran above.
			ttKarma[4] = GameObject.Find("Manager").GetComponent<TextureBank>().ttDownArrow;
        }
    }

	public void Render()
	{
    }
}
