/*
 * Stores received and sent fortunes in PlayerPrefs as one comma-separated string per fortune,
 * under keys "rf<n>" and "sf<n>", with the counts under TotalReceived and TotalSent. Awake creates
 * the collections and reads the counts. Start then loads every stored record into dictionaries
 * keyed by fortune ID, and received ones also into unread and read lists. The CFortune save
 * overloads write a new fortune at the next free slot or rewrite an old one at its stored index.
 * The ID overloads always write at the next free slot.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class FortuneBank : MonoBehaviour {

    /// <summary>
    /// One stored fortune. nIndex is its PlayerPrefs slot, and for received fortunes nPhase 0 means
    /// unread when loading.
    /// </summary>
    public class CFortune
    {
        public int nIndex;
		public int nID;
		public int nKarma;
		public int nPhase;
		public string sMsg;	
        public CFortune()
        {
        }
		public CFortune(int _ID, int _Karma, int _Phase, string _Msg)
		{
			nID = _ID;
			nKarma = _Karma;
			sMsg = _Msg;
			nPhase = _Phase;
		}
    }
    /// <summary>
    /// Slots run from 0 to count-1, so each count is also the next free slot.
    /// </summary>
    private int nTotalReceived;
    private int nTotalSent;

    public Dictionary<int, CFortune> dRFortunes;
    public Dictionary<int, CFortune> dSFortunes;

    public List<CFortune> lUnreadFortunes;
    public List<CFortune> lReadFortunes;
    public List<CFortune> lSentFortunes;
	
	// Use this for initialization
	void Awake () 
    {
        dRFortunes = new Dictionary<int, CFortune>();
        dSFortunes = new Dictionary<int, CFortune>();
        lUnreadFortunes = new List<CFortune>();
        lReadFortunes = new List<CFortune>();
        lSentFortunes = new List<CFortune>();

        if (!PlayerPrefs.HasKey("TotalReceived"))
        {
            PlayerPrefs.SetInt("TotalReceived", 0);
        }
        if (!PlayerPrefs.HasKey("TotalSent"))
        {
            PlayerPrefs.SetInt("TotalSent", 0);
        }

        nTotalReceived = PlayerPrefs.GetInt("TotalReceived");
        Debug.Log("Awake: Total Received Fortunes: " + nTotalReceived);

        nTotalSent = PlayerPrefs.GetInt("TotalSent");
        Debug.Log("Awake: Total Sent Fortunes: " + nTotalSent);
    }

    void Start()
    {
        LoadAllFortunes();
    }

    void Update()
    {
    }

    public void LoadAllFortunes()
    {
        //Parse all received fortunes
        for (int i = 0; i < nTotalReceived; i++)
        {
            // A record reads as index,id,karma,phase,message. For example, "3,17,2,0,Hi, you"
            // gives index 3, ID 17, karma 2, unread, and the message "Hi, you".
            string sData = PlayerPrefs.GetString("rf" + i);
            Debug.Log("Received: " + sData);
            //Split each fortune
            string[] split = sData.Split(new char[] { ',' });
            
			// Every field after the fourth is the message, rejoined with its commas.
			CFortune cFortune = new CFortune(System.Convert.ToInt32(split[1]), System.Convert.ToInt32(split[2]), System.Convert.ToInt32(split[3]), string.Join(",", split, 4, split.Length - 4));
		    cFortune.nIndex = System.Convert.ToInt32(split[0]);

		    try
            {
                // The indexer overwrites an earlier entry with the same ID, so the dictionary
                // keeps the last duplicate, while every record still lands in one of the lists
                // below.
                dRFortunes[cFortune.nID] = cFortune;
            }
            catch (System.Exception)
            {
                Debug.Log("error at : " + sData);
            }
			if(cFortune.nPhase == 0)
            	lUnreadFortunes.Add(cFortune);	
			else
				lReadFortunes.Add(cFortune);			
        }
        Debug.Log("Total Loaded: " + dRFortunes.Count);
		Debug.Log("Unread Count : "+lUnreadFortunes.Count);
		
		
		//Parse all sent fortunes
        for(int i = 0; i < nTotalSent; i++)		
        {
			string sData = PlayerPrefs.GetString("sf"+i);		
			Debug.Log("SENT: " + sData);
            //Split each fortune
            string[] split = sData.Split(new char[] { ',' });
			CFortune cFortune = new CFortune(System.Convert.ToInt32(split[1]), System.Convert.ToInt32(split[2]), System.Convert.ToInt32(split[3]), string.Join(",", split, 4, split.Length - 4));
			// Sent records take their slot number from the loop counter, not from the stored index
			// field.
			cFortune.nIndex = i;
		    try
            {
				// Add throws on a repeated ID, and the catch logs it. That fortune then joins
				// neither the dictionary nor lSentFortunes.
				dSFortunes.Add(cFortune.nID, cFortune);	
                lSentFortunes.Add(cFortune);
				
			}			
            catch (System.Exception)
            {
                Debug.Log("error at : " + sData);
            }
		}		
		Debug.Log("Total Loaded: " + dSFortunes.Count);
	}	
	/// <summary>
	/// With _New, the fortune gets the next slot and is written as unread whatever its nPhase. It
	/// joins lUnreadFortunes but not dRFortunes. Otherwise, its record at nIndex is rewritten with
	/// its current phase.
	/// </summary>
	public void SaveRFortune(CFortune _Fortune, bool _New)
	{
		int index;
		string sData;
		if(_New)
		{
			index = nTotalReceived;
			
			_Fortune.nIndex = index;
			
			sData = index + "," + _Fortune.nID + "," + _Fortune.nKarma + ",0," + _Fortune.sMsg;	
	        nTotalReceived++;			
	        PlayerPrefs.SetInt("TotalReceived", nTotalReceived);
            Debug.Log(nTotalReceived);
            lUnreadFortunes.Add(_Fortune);
		}
		else
		{
			index = _Fortune.nIndex;
			sData = _Fortune.nIndex + "," + _Fortune.nID + "," + _Fortune.nKarma + ","+_Fortune.nPhase +","+ _Fortune.sMsg;
		}
        Debug.Log("Adding to RFortune: " + sData);
        PlayerPrefs.SetString("rf" + index, sData);
        PlayerPrefs.Save();	
	}
    /// <summary>
    /// Works like the CFortune SaveRFortune on the sf slots and TotalSent, except that a new
    /// fortune joins no in-memory collection.
    /// </summary>
    public void SaveSFortune(CFortune _Fortune, bool _New)
    {
		int index;
        string sData;
        if (_New)
        {
			index = nTotalSent;
			
			_Fortune.nIndex = index;
			
            sData = index + "," + _Fortune.nID + "," + _Fortune.nKarma + ",0," + _Fortune.sMsg;
            nTotalSent++;
			
            PlayerPrefs.SetInt("TotalSent", nTotalSent);
            Debug.Log(nTotalSent);
        }
        else
        {
			index = _Fortune.nIndex;
            sData = _Fortune.nIndex + "," + _Fortune.nID + "," + _Fortune.nKarma + "," + _Fortune.nPhase + "," + _Fortune.sMsg;
        }
        Debug.Log("Adding to SFortune: " + sData);
        PlayerPrefs.SetString("sf" + index, sData);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Always writes at slot nTotalReceived as unread. Only with _New does the count advance and
    /// the fortune enter dRFortunes and lUnreadFortunes; without it, the next save reuses the same
    /// slot.
    /// </summary>
    public void SaveRFortune(int _ID, int _Karma, string _Fortune, bool _New)
    {
        Debug.Log("R: " + _ID + " " + _Karma + " " + _Fortune);
        int index = nTotalReceived;
        string sData = index + "," + _ID + "," + _Karma + ",0," + _Fortune;

        Debug.Log("adding to RFortune " + sData);
        PlayerPrefs.SetString("rf" + index, sData);

        if (_New)
        {
            nTotalReceived++;
            PlayerPrefs.SetInt("TotalReceived", nTotalReceived);
            Debug.Log(nTotalReceived);

            CFortune cFortune = new CFortune(_ID, _Karma,0, _Fortune);
			cFortune.nIndex = index;
            dRFortunes[_ID] = cFortune;
            lUnreadFortunes.Add(cFortune);
        }
        PlayerPrefs.Save();
        Debug.Log("Saved");
    }    
    /// <summary>
    /// Mirrors the ID overload above, using the sf slots, TotalSent, dSFortunes and lSentFortunes.
    /// </summary>
    public void SaveSFortune(int _ID, int _Karma, string _Fortune, bool _New)
    {
		int index = nTotalSent;
		
        string sData = index + "," + _ID + "," + _Karma + ",0," + _Fortune;

        Debug.Log("adding to SFortune " + sData);
        PlayerPrefs.SetString("sf" + index, sData);
        if (_New)
        {
            nTotalSent++;
            PlayerPrefs.SetInt("TotalSent", nTotalSent);
            Debug.Log(nTotalSent);

            CFortune cFortune = new CFortune(_ID, _Karma, 0, _Fortune);
			cFortune.nIndex = index;
            dSFortunes[_ID] = cFortune;
            lSentFortunes.Add(cFortune);
        }
        PlayerPrefs.Save();      
    }
}
