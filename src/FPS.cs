using UnityEngine;

public class FPS : MonoBehaviour {

	// Use this for initialization
	void Start () {	
    }
	
	// Update is called once per frame
	void Update () {
        // Reciprocal of the frame time, e.g. 0.016 seconds gives 62.5; a zero deltaTime would show
        // Infinity.
        guiText.text = (1f / Time.deltaTime).ToString();
	}
}
