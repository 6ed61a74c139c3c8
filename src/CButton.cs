/*
 * Pairs a screen rectangle with a texture to describe a button.
 */
using UnityEngine;

public class CButton
{
	public Rect rButton;
	public Texture ttImage;

    public CButton(Rect _Btn, Texture _Image)
    {
        rButton = _Btn;
        ttImage = _Image;
    }

    public CButton()
    {

    }
}
