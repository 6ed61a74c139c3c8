/*
 * Gives each eSounds entry its own child GameObject with an AudioSource, built once in Awake from
 * the matching clip in aSounds, so several sounds can play at once. Callers pick a sound by enum
 * value, which is also its index into both arrays, then play, stop, query or mute it.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    
    public enum eSounds
    {
        MENU_PRESS = 0,
        GONG_UP,
        GONG_DOWN,
        TW1, TW2, TW3, TW4, TW5, TWDONE,
        SLIDE1, WIPE, CRACK, WRITE
    }
    /// <summary>
    /// Thirteen sounds. WRITE must stay the last member, since the count is derived from it and a
    /// member added after it would fall outside both arrays.
    /// </summary>
    private const int MAX_SOUNDS = (int)eSounds.WRITE+1;
	/// <summary>
	/// Clips are matched to sounds by position, so this array needs one clip per eSounds member, in
	/// enum order.
	/// </summary>
	public AudioClip[] aSounds = new AudioClip[MAX_SOUNDS];
	private GameObject[] goSounds = new GameObject[MAX_SOUNDS];
    private float fVolume = 1f;
	
	void Awake()
	{
		for(int i = 0; i < MAX_SOUNDS; i++)
		{ 
			goSounds[i] = new GameObject("SoundObject " + i);        
			AudioSource source = goSounds[i].AddComponent<AudioSource>(); 
			source.clip = aSounds[i];
			source.playOnAwake = false;                	
			goSounds[i].transform.parent = gameObject.transform;	
		}		
	}

    void Update()
    {
    }

	/// <summary>
	/// The fVolume parameter hides the field, so only this source's volume changes, and it replaces
	/// any level set by MuteAll.
	/// </summary>
	public void PlaySound(eSounds eSound, float fVolume, int nPriority, bool bLoop)
	{
        AudioSource source = goSounds[(int)eSound].audio;
        source.volume = fVolume;
        source.priority = nPriority;
        source.loop = bLoop;

		//Play the sound.
		source.Play();		
	}
    public void PlaySound(eSounds eSound, int nPriority, bool bLoop)
	{
        AudioSource source = goSounds[(int)eSound].audio;
        source.priority = nPriority;
        source.loop = bLoop;

		//Play the sound.
		source.Play();		
	}
    public void StopSound(eSounds eSound)
    {
        //Stop the sound
        goSounds[(int)eSound].audio.Stop();

        //Reset the clip
        goSounds[(int)eSound].audio.time = 0f;
    }
    public bool IsSoundPlaying(eSounds eSound)
    {
        return goSounds[(int)eSound].audio.isPlaying; 
    }

    public void MuteAll()
    {
        fVolume = 0f;
        for (int i = 0; i < MAX_SOUNDS; i++)
        {
            goSounds[i].audio.volume = fVolume;
        }
    }
    public void UnmuteAll()
    {
        fVolume = 1f;
        for (int i = 0; i < MAX_SOUNDS; i++)
        {
            goSounds[i].audio.volume = fVolume;
        }
    }
}
