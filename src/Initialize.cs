/*
 * Stretches the Menu object's GUI texture over the whole screen and draws two unlabelled buttons
 * over it. The upper one loads scene index 2, and the lower one does nothing.
 */
using UnityEngine;

public class Initialize : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
        GameObject.Find("Menu").guiTexture.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
    void OnGUI()
    {
        if (GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.63f,
            Screen.width * 0.5f, Screen.height * 0.1f), string.Empty))
        {
            Application.LoadLevel(2);
        }
        if (GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.73f,
            Screen.width * 0.5f, Screen.height * 0.10f), string.Empty))
        {
        }
    }
}
