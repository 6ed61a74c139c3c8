/*
 * Talks to one web service by posting forms that carry the device's unique identifier, then writes
 * the replies into the FortuneBank and the menus. Each request method stores its WWW in a field
 * and clears a matching flag. Update polls the pending requests each frame and, once one is done,
 * sets its flag so the reply is parsed only once. Replies are plain text, with fields split by '&'
 * and records by ';'. A push notification starts a fetch that is handled by a coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Server : MonoBehaviour 
{

	/// <summary>
	/// Each field holds the latest request of its kind; a new call replaces it, and the older reply
	/// is no longer read.
	/// </summary>
	WWW wGetAllReceivedFortunes;
	WWW wGetAllPostedFortunes;
	WWW wPost;
	WWW wGetKarma;
	WWW wGetFortuneByID;
	WWW wVote;
	WWW wGetURL;
	WWW wGetFirstFtn;
	WWW wGetSingleFtn;

	/// <summary>
	/// Static, so the redirect link read from the service is shared by all instances.
	/// </summary>
	public static string sLink = string.Empty;
	public List<FortuneBank.CFortune> lFortunes;

	KDMenu 		cKDMenu;
	WriteMenu 	cWriteMenu;
	FortuneBank cFBank;
	FortuneBank.CFortune cSendFortune = null;
	/// <summary>
	/// Each flag is false while a reply waits to be handled by Update and true once it has been;
	/// while its WWW is still null, the false start value does nothing.
	/// </summary>
	public bool bGetAllReceivedFortunes 	= false;
	public bool bGetAllSentFortunes 		= false;
	public bool bSendFortune 				= false;
	public bool bGetKarma 					= false;
	public bool bGetFortuneByID 			= false;
	public bool bGetURL 					= false;
	public bool bGetFirstFtn 				= false;

	/// <summary>
	/// Set while a sent or received list fetch is running, so a second call returns early; Update
	/// clears them when the reply is handled.
	/// </summary>
	bool bUpdateKDSent = false;
	bool bUpdateKDReceived = false;
	/// <summary>
	/// Holds -1 until the first karma reply arrives.
	/// </summary>
	public int nKarma = -1;
	
	void Awake()
	{
		lFortunes = new List<FortuneBank.CFortune>();
		// Objects named FortuneBank and Manager must already exist in the scene when this runs.
		cFBank 		= GameObject.Find("FortuneBank").GetComponent<FortuneBank>();
		cKDMenu 	= GameObject.Find("Manager").GetComponent<KDMenu>();
		cWriteMenu 	= GameObject.Find("Manager").GetComponent<WriteMenu>();

		// Each push notification starts CatchPushNotif.
		EtceteraManager.remoteNotificationReceived += CatchPushNotif;
	}

	void FixedUpdate ()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

		if(bGetURL == false && wGetURL != null && wGetURL.isDone && wGetURL.text != null)
		{
			bGetURL = true;
			sLink = wGetURL.text;
			Debug.Log(wGetURL.text);
		}

	//Receive All
		if(bGetAllReceivedFortunes == false && wGetAllReceivedFortunes != null && wGetAllReceivedFortunes.isDone && wGetAllReceivedFortunes.text != null)
		{
			bGetAllReceivedFortunes = true;
			bUpdateKDReceived = false;
			
			Debug.Log("RFortunes: " + wGetAllReceivedFortunes.text);
			
			// Each record is 'id&fav&unfav' followed by ';', so the split leaves an empty last
			// piece that the loop skips. For example, '12&5&2;30&1&4;' gives fortune 12 karma 3
			// and fortune 30 karma -3.
			string[] sSplit = wGetAllReceivedFortunes.text.Split(';');
			Debug.Log("LOG ONE:  " + cFBank.lReadFortunes.Count);
			for(int i = 0; i < sSplit.Length-1; i++)
			{
				string[] sSplit2 = sSplit[i].Split('&');
				
				int nID 	= Convert.ToInt32(sSplit2[0]);
				int nFav 	= Convert.ToInt32(sSplit2[1]);
				int nUnfav 	= Convert.ToInt32(sSplit2[2]);

				// A fortune that this phone no longer holds is skipped.
				try{cFBank.dRFortunes[nID].nKarma = nFav - nUnfav;}catch{Debug.Log("Catch Received " + sSplit[i]); continue;}
				cFBank.SaveRFortune(cFBank.dRFortunes[nID],false);
			}
			cKDMenu.UpdateKDKarma();

			// The app badge and the saved nBadge both follow the count of unread fortunes.
			EtceteraBinding.setBadgeCount(cFBank.lUnreadFortunes.Count);
			PlayerPrefs.SetInt("nBadge", cFBank.lUnreadFortunes.Count);
			
			Debug.Log("LOG TWO:  " + cFBank.lReadFortunes.Count);
		}


	//Sent All
		if(bGetAllSentFortunes == false && wGetAllPostedFortunes != null && wGetAllPostedFortunes.isDone && wGetAllPostedFortunes.text != null)
		{
			bGetAllSentFortunes = true;
			bUpdateKDSent = false;

			lFortunes.Clear();
			
			Debug.Log("SFortunes: " + wGetAllPostedFortunes.text);
			
			// Uses the same record format as the received list, applied to the sent fortunes.
			string[] sSplit = wGetAllPostedFortunes.text.Split(';');
			for(int i = 0; i < sSplit.Length-1; i++)
			{
				string[] sSplit2 = sSplit[i].Split('&');
				
				int nID 	= Convert.ToInt32(sSplit2[0]);
				int nFav 	= Convert.ToInt32(sSplit2[1]);
				int nUnfav 	= Convert.ToInt32(sSplit2[2]);

				try{cFBank.dSFortunes[nID].nKarma = nFav - nUnfav;}catch{Debug.Log("Catch Sent" + sSplit[i]); continue;}
				cFBank.SaveSFortune(cFBank.dSFortunes[nID],false);
			}
			
			cKDMenu.UpdateKDKarma();

		}

	//Send
		if(bSendFortune == false && wPost != null && wPost.isDone && wPost.text != null)
		{
			Debug.Log("Sent-Returned Msg: " + wPost.text);
			bSendFortune = true;

			// A successful reply is '1&sentID&msg&msgID': the posted text is saved as a sent
			// fortune under sentID, and the fortune sent back is saved as a received one under
			// msgID.
			string[] sSplit = wPost.text.Split('&');
			// A failed post leaves no text; it and a reply without the four fields show as rejected.
			if(sSplit.Length > 3 && Convert.ToInt32(sSplit[0]) == 1)
			{
				cSendFortune.nID = Convert.ToInt32(sSplit[1]);
				cFBank.SaveSFortune(cSendFortune.nID, 0, cSendFortune.sMsg, true);
				cFBank.SaveRFortune(Convert.ToInt32(sSplit[3]),0,sSplit[2],true);
				PlayerPrefs.Save();
				
				cWriteMenu.StartAnimation();
			}
			else{Debug.Log("Fortune Has been Rejected");
				EtceteraBinding.showAlertWithTitleMessageAndButton("Fortune Rejected", "The fortune has been rejected", "Continue");}
			
			// The unread count and the badge are refreshed whether the post succeeded or not.
			GameObject.Find("Manager").GetComponent<Menu>().UpdateUnreadFortune();
			
			EtceteraBinding.setBadgeCount(cFBank.lUnreadFortunes.Count);
			PlayerPrefs.SetInt("nBadge", cFBank.lUnreadFortunes.Count);
		}


	//Karma
		if(bGetKarma == false && wGetKarma != null && wGetKarma.isDone && wGetKarma.text != null)
		{
			Debug.Log("Got Karma: " + wGetKarma.text);
			bGetKarma = true;
			
			// The reply is 'fav&unfav', so '10&3' gives karma 7.
			string[] sSplit = wGetKarma.text.Split('&');
			nKarma = Convert.ToInt32(sSplit[0]) - Convert.ToInt32(sSplit[1]);
			
			GameObject.Find("Manager").GetComponent<Menu>().UpdateKarma(nKarma);
			Debug.Log("Karma : " + nKarma);
			
			// When a value was saved, the menu gets the change since then, so 7 after a stored 4
			// shows 3; the first reply only stores the value.
			if(PlayerPrefs.HasKey("Karma"))
			{
				int nPrevKarma = PlayerPrefs.GetInt("Karma");
				GameObject.Find("Manager").GetComponent<Menu>().UpdateDeltaKarma(nKarma - nPrevKarma);
				PlayerPrefs.SetInt("Karma",nKarma);
				PlayerPrefs.Save();
			}
			else
				PlayerPrefs.SetInt("Karma",nKarma);
		}


	//FtnByID
		if(bGetFortuneByID == false && wGetFortuneByID != null && wGetFortuneByID.isDone && wGetFortuneByID.text != null)
		{
			Debug.Log("FortuneByID: " + wGetFortuneByID.text);
			bGetFortuneByID = true;
		}

		if(bGetFirstFtn == false && wGetFirstFtn != null && wGetFirstFtn.isDone && wGetFirstFtn.text != null)
		{
			Debug.Log("First Fortune: " + wGetFirstFtn.text);
			bGetFirstFtn = true;

			// The reply is 'msg&id&fav&unfav', so 'Hi&7&4&1' saves fortune 7 with karma 3.
			string[] sSplit = wGetFirstFtn.text.Split('&');
			string sMsg = sSplit[0];
			int nID = Convert.ToInt32(sSplit[1]);
			int nFtnKarma = Convert.ToInt32(sSplit[2]) - Convert.ToInt32(sSplit[3]);

			cFBank.SaveRFortune(nID,nFtnKarma,sMsg,true);

			
			GameObject.Find("Manager").GetComponent<Menu>().UpdateUnreadFortune();
			Debug.Log("SAVED");
		}

	}

	public void GetURL()
	{
		Debug.Log("Getting URL");
		bGetURL = false;

		WWWForm dForm = new WWWForm();
		// Asks for the redirect link with droid set to 1 and apple to 0; Update stores the reply
		// text in sLink.
		dForm.AddField("getRedirectLink",1);
		dForm.AddField("apple",0);
		dForm.AddField("droid",1);

		wGetURL = new WWW("http://fortune-service.example/games/fortuneCookie/webservice.php",dForm);	
	}

	public void GetFirstFtn()
	{
		Debug.Log("Getting First Fortune");
		bGetFirstFtn = false;
		
		WWWForm dForm = new WWWForm();
		dForm.AddField("id", SystemInfo.deviceUniqueIdentifier);
		dForm.AddField("getFirstFortune",1);

		wGetFirstFtn = new WWW("http://fortune-service.example/games/fortuneCookie/webservice.php",dForm);
	}

	public void GetAllReceivedFortunes()
	{
		// Returns while an earlier fetch is still unhandled.
		if(bUpdateKDReceived)
			return;

		Debug.Log("Getting RFortunes");
		bUpdateKDReceived = true;
		bGetAllReceivedFortunes = false;

		WWWForm dForm = new WWWForm();
		dForm.AddField("id", SystemInfo.deviceUniqueIdentifier);
		dForm.AddField("getReceivedFortunes",1);
		dForm.AddField("start",0);
		// Asks from index 0 for one more than the saved TotalReceived count.
		dForm.AddField("count",(PlayerPrefs.GetInt("TotalReceived")+1));
		
		wGetAllReceivedFortunes = new WWW("http://fortune-service.example/games/fortuneCookie/webservice.php",dForm);	
	}

	public void GetAllSentFortunes()
	{
		if(bUpdateKDSent)
			return;

		Debug.Log("Getting SFortunes");
		bUpdateKDSent = true;
		bGetAllSentFortunes = false;

		WWWForm dForm = new WWWForm();
		dForm.AddField("id", SystemInfo.deviceUniqueIdentifier);
		dForm.AddField("getUserPostedFortunes",1);
		dForm.AddField("start",0);
		dForm.AddField("count",(PlayerPrefs.GetInt("TotalSent")+1));
		
		wGetAllPostedFortunes = new WWW("http://fortune-service.example/games/fortuneCookie/webservice.php",dForm);
	}

	public void SendFortune(string _Text)
	{
		Debug.Log("Sent fortune request");
		Debug.Log("Writing Fortune");
		bSendFortune = false;
		
		WWWForm dForm = new WWWForm();
		dForm.AddField("id", SystemInfo.deviceUniqueIdentifier);
		dForm.AddField("postMsg",1);
		dForm.AddField("msg",_Text);
		
		// The fortune is built before the reply arrives, so Update can give it the ID that the
		// service returns.
		cSendFortune = new FortuneBank.CFortune();
		cSendFortune.nKarma = 0;
		cSendFortune.sMsg = _Text;
		
		wPost = new WWW("http://fortune-service.example/games/fortuneCookie/webservice.php",dForm);
	}

	public void GetKarma()
	{
		Debug.Log("Getting Karma");
		bGetKarma = false;
		
		WWWForm dForm = new WWWForm();
		dForm.AddField("id", SystemInfo.deviceUniqueIdentifier);
		dForm.AddField("getKarma",1);
		
		wGetKarma = new WWW("http://fortune-service.example/games/fortuneCookie/webservice.php",dForm);	
	}

	public void Vote(int _ID, int _Vote)
	{
		WWWForm dForm = new WWWForm();
		dForm.AddField("fortuneId",_ID);
		dForm.AddField("like", 1);
		dForm.AddField("isLiked",_Vote);
		dForm.AddField("id", SystemInfo.deviceUniqueIdentifier);
		
		wVote = new WWW("http://fortune-service.example/games/fortuneCookie/webservice.php",dForm);
		
		Debug.Log("Vote Recorded");
	}

	public void GetFortuneByID(int _ID)
	{
		Debug.Log("Getting Fortune by ID");
		// Update only logs this reply.
		bGetFortuneByID = false;
		
		WWWForm dForm = new WWWForm();
		dForm.AddField("getFortuneById",1);
		dForm.AddField("fortuneId",_ID);
		dForm.AddField("DeviceId",SystemInfo.deviceUniqueIdentifier);
		
		wGetFortuneByID = new WWW("http://fortune-service.example/games/fortuneCookie/webservice.php",dForm);		
	}

	/// <summary>
	/// The notification text is only logged; the fortune itself is fetched from the service.
	/// </summary>
	public void CatchPushNotif(string _Msg)
	{
		Debug.Log("Caught Notif: " + _Msg);

		WWWForm dForm = new WWWForm();
		dForm.AddField("getFortune", 1);
		dForm.AddField("id", SystemInfo.deviceUniqueIdentifier);
		wGetSingleFtn = new WWW("http://fortune-service.example/games/fortuneCookie/webservice.php", dForm);
		StartCoroutine(GetNewFortune());
	}

	IEnumerator GetNewFortune()
	{
		// Waits one frame at a time until the request finishes.
		while(!wGetSingleFtn.isDone)
			yield return 0;

		// The reply has the same 'msg&id&fav&unfav' format as the first-fortune reply and is saved
		// as a new received fortune.
		string[] sSplit = wGetSingleFtn.text.Split('&');
		
		Debug.Log("Got Single Fortune" + wGetSingleFtn.text);

		string sMsg = sSplit[0];
		int nID = Convert.ToInt32(sSplit[1]);
		int nFtnKarma = Convert.ToInt32(sSplit[2]) - Convert.ToInt32(sSplit[3]);

        cFBank.SaveRFortune(nID, nFtnKarma, sMsg, true);
        GameObject.Find("Manager").GetComponent<Menu>().UpdateUnreadFortune();
        Debug.Log("SAVED");
	}
}
