/*
 * Runs one round of the fortune screen as a state machine. A button in START opens a text prompt,
 * and the entered text is posted to a web service. While the request runs, the player drags the
 * spawned "Left" and "Right" halves apart with two fingers. The reply's fortune is then shown with
 * buttons to tweet, post to Facebook or vote. ChangeState does the one-time work on entering a
 * state, UpdateState does per-frame work, and OnGUI draws the buttons that trigger transitions.
 * Start wires plugin events for the prompt and the social logins, and these call back into
 * ChangeState.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class Gameplay : MonoBehaviour 
{
    /// <summary>
    /// States follow this order: START, WRITING, OPENING, OPENED; ERROR is entered when the service
    /// returns id -1 or the post fails.
    /// </summary>
    private enum eState
    {
        START,OPENING,OPENED,WRITING,POST_TWEET,POST_FB,ERROR
    }
    public GameObject prefabFC;    
    
    private Server scriptFortune;
    
    private GameObject goFCookie;
    private GameObject goFCLeft;
    private GameObject goFCRight;
    
    private List<Touch> lTouches;
    private eState eCurrState;
    
    /// <summary>
    /// Position and frame-to-frame movement for the first two touches, filled by PlayerInput before
    /// UpdateState reads them each frame.
    /// </summary>
    private Vector2[] touchPos;
    private Vector2[] touchDelta;

    private WWW wPost;

    private bool bLoggedInTwitter = false;
    private bool bLoggedInFB = false;
    
    private Server cServer;
    private string sFortune = string.Empty;
    /// <summary>
    /// Selects how the fortune opens. Start sets 0, the only value with behaviour, which spawns
    /// prefabFC and lets its halves be dragged.
    /// </summary>
    private int nOpenType = -1;
    
	private int nMessageID = -1;
	
    void Awake()
    {
        lTouches = new List<Touch>();
        touchPos = new Vector2[2];
        touchDelta = new Vector2[2];
    }
	
    void Start () 
    {
        // Needs a scene object named Fortune with a Server component among its children. Vote
        // calls that component.
        scriptFortune = GameObject.Find("Fortune").GetComponentInChildren<Server>();
		
		nOpenType = 0;	
				
        // Confirmed prompt text goes to FinishWriting, and cancelling the prompt quits the
        // application.
        EtceteraManager.singleFieldPromptTextEntered += (string _Text) => FinishWriting(_Text);
        EtceteraManager.promptCancelled += () => CancelWriting();	
        TwitterAndroidManager.loginDidSucceedEvent += (string _User) => LogInTwitter();
        FacebookAndroidManager.authDidSucceedEvent += LogInFacebook;

        ChangeState(eState.START);
	}
    void ChangeState(eState _NewState)
    {
        eCurrState = _NewState;
        switch(eCurrState)
        {
            case eState.START:
                Debug.Log("Phase State");
                break;
            case eState.OPENING:
                Debug.Log("Phase Opening");
                switch(nOpenType)
                {
                    case 0:
                        // GameObject.Find searches the whole scene, so the names Left and Right
                        // should belong only to the halves in the spawned prefab.
                        goFCookie = (GameObject)Instantiate(prefabFC);
                        goFCLeft = GameObject.Find("Left");
                        goFCRight = GameObject.Find("Right");
                    break;
                    case 1:
                    break;
                    case 2:
                    break;                    
                }
                
                break;
            case eState.OPENED:
                Debug.Log("Phase Opened");
                // The response is read as "fortune,id"; the id follows the last comma, since a
                // fortune may hold commas. A failed post leaves no text, and reads as id -1.
                int nComma = wPost.text.LastIndexOf(',');
                nMessageID = nComma < 0 ? -1 : System.Convert.ToInt32(wPost.text.Substring(nComma + 1));
				
                if (nMessageID == -1)
                {
                    ChangeState(eState.ERROR);
                    return;
                }
                // For a reply "Be kind, always,42", the last comma gives id 42 and the fortune "Be
                // kind, always".
                sFortune = wPost.text.Substring(0, nComma);

                break;
            case eState.WRITING:
                
                Debug.Log("Phase Writing");
                EtceteraBinding.showPromptWithOneField("Write a fortune!", null, null, false);

                break;
            case eState.POST_TWEET:
                // Signing in returns to OPENED through LogInTwitter; the next press posts.
                if (!bLoggedInTwitter)
                {
                    TwitterAndroid.showLoginDialog();
                    break;
                }
                TwitterAndroid.postUpdate(sFortune);
                // Returning to OPENED straight away keeps the buttons on screen, since OnGUI draws
                // nothing in the POST states.
                ChangeState(eState.OPENED);
                break;
            case eState.POST_FB:
                // As with Twitter, a successful sign-in returns to OPENED through LogInFacebook,
                // and the message is posted on the next press.
                if (!bLoggedInFB)
                {
                    FacebookAndroid.showLoginDialog();
                    break;
                }
                FacebookBinding.postMessage(sFortune);
                ChangeState(eState.OPENED);
                break;
            case eState.ERROR:
                Debug.Log("Error, Bad Fortune!");
                break;
        }
    }
    void UpdateState()
    {
        switch(eCurrState)
        {
            case eState.START:
                break;
            case eState.OPENING:
                // Leaving OPENING needs both a finished reply and the left half pulled past x =
                // -3, whichever comes last.
                if (wPost.isDone && wPost.text != null)
                {
                    if (goFCLeft.transform.position.x < -3f)
                    {                        
						Debug.Log(wPost.text);
                        ChangeState(eState.OPENED);
                    }
                }
                
                switch(nOpenType)
                {
                    case 0:
                        // With one finger touchDelta[1] is zero, so neither sign test below passes
                        // and nothing moves.
                        if (Input.touchCount > 0)
                        {
                            if (Input.GetTouch(0).phase == TouchPhase.Moved)
                            {
                                // Only opposite horizontal movement of the two fingers counts as a
                                // pull. For deltas of -30 and +50 pixels, each half moves
                                // (30+50)/200 = 0.4 units outward.
                                if(touchDelta[0].x < 0f && touchDelta[1].x > 0f ||
                                   touchDelta[0].x > 0f && touchDelta[1].x < 0f)
                                {
                                    float fDiff= Mathf.Abs(touchDelta[0].x) + Mathf.Abs(touchDelta[1].x);
                                    fDiff /= 200f;
                                    Vector3 vLeft = goFCLeft.transform.position;
                                    Vector3 vRight = goFCRight.transform.position;
                                    
                                    goFCLeft.transform.position = new Vector3(vLeft.x-fDiff, vLeft.y, vLeft.z);
                                    goFCRight.transform.position = new Vector3(vRight.x+fDiff, vRight.y, vRight.z);             
                                }                               
                            }   
                        }
                    break;
                    case 1:

                    break;
                    case 2:

                    break;
                }
                break;
            case eState.OPENED:
                
                break;
            case eState.WRITING:
                
                break;
            case eState.POST_TWEET:
                
                break;
            case eState.POST_FB:               
                break;
            case eState.ERROR:
                break;
        }
    }
    
    void OnGUI()
    {
        switch(eCurrState)
        {
            case eState.START:
			
                // Opens the writing prompt; a fortune arrives only in reply to posting the typed
                // text.
                if (GUI.Button(new Rect(Screen.width * 0.5f - 100f, Screen.height * 0.4f, 200f, Screen.height * 0.2f), "Get Fortune"))
                    ChangeState(eState.WRITING);
                break;
            case eState.OPENED:
                
                if (GUI.Button(new Rect(Screen.width * 0.4f, 0f, Screen.width * 0.15f, Screen.width * 0.15f), "Twitter"))
                    ChangeState(eState.POST_TWEET);
                if (GUI.Button(new Rect(Screen.width * 0.6f, 0f, Screen.width * 0.15f, Screen.width * 0.15f), "Facebook"))
                    ChangeState(eState.POST_FB);
                if (GUI.Button(new Rect(Screen.width * 0.8f, 0f, Screen.width * 0.10f, Screen.width * 0.15f), "Vote Up"))
                    Vote(true);
                if (GUI.Button(new Rect(Screen.width * 0.9f, 0f, Screen.width * 0.10f, Screen.width * 0.15f), "Vote Down"))
                    Vote(false);
                GUI.Box(new Rect(Screen.width * 0.1f, Screen.height * 0.3f, Screen.width * 0.8f, Screen.height * 0.105f), sFortune);
                
                break;
        }
    }
    /// <summary>
    /// Posts the text as msg, postMsg as 1 and the device identifier as id. The WWW request runs in
    /// the background while OPENING polls it each frame.
    /// </summary>
    void FinishWriting(string _Text)
    {
        Debug.Log("WRITING : " + _Text);
        WWWForm wForm = new WWWForm();
        wForm.AddField("msg", _Text);
        wForm.AddField("postMsg", 1);
        wForm.AddField("id", EtceteraBinding.uniqueDeviceIdentifier());
        wPost = new WWW("http://fortune-server.example/games/fortuneCookie/webservice.php", wForm);
        ChangeState(eState.OPENING);
    }
    void CancelWriting()
    {
        Application.Quit();
    }
    void PlayerInput()
    {
        // Only one or two touches are tracked, matching the two-slot arrays; with three or more,
        // last frame's values stay as they were.
        if (Input.touchCount > 0 && Input.touchCount < 3)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                // The delta is taken against last frame's position before that position is
                // replaced; a finger that has just touched down has not moved.
                touchDelta[i] = Input.GetTouch(i).phase == TouchPhase.Began ? new Vector2(0f, 0f) : Input.GetTouch(i).position - touchPos[i];
                touchPos[i] = Input.GetTouch(i).position;
            }

            if (Input.touchCount == 1)
            {
                // Clears the second slot so a lifted second finger leaves no stale movement.
                touchDelta[1] = new Vector2(0f, 0f);
            }            
        }
    }
    void Update()
    {
        // Input is read first so UpdateState sees this frame's deltas.
        PlayerInput();
        UpdateState();
    }
    void Vote(bool bUp)
    {
        // The server gets the current message id with 1 for an up vote and 0 for a down vote.
        scriptFortune.Vote(nMessageID, bUp ? 1 : 0);
    }
    //TWITTER*************************//
    void LogInTwitter()
    {
        // Reached through the plugin login event wired in Start.
        Debug.Log("Logged into Twitter");
        bLoggedInTwitter = true;
        ChangeState(eState.OPENED);
    }
    void LogInFacebook()
    {
        Debug.Log("Logged into facebook");
        bLoggedInFB = true;
        ChangeState(eState.OPENED);
    }
}
