/*
 * Keeps one persistent audio object that plays sound through AudioSources on fixed child indices:
 * child 0 for music, 2 for button clicks, 3 for level fail or complete, and 4 for effects. The
 * effects slider sets children 2, 3 and 4, and the music slider sets child 0. Both values are
 * saved to PlayerPrefs and restored in Awake, so the children must stay in this order.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager_Script : MonoBehaviour
{

    public static SoundManager_Script _instance;

    public Slider volumeSilder;
    public Slider musicSilder;

    public AudioClip mmSound;
    public AudioClip gpSound, buttonClick, enemyDeath, levelFail, levelComplete;

    void Awake()
    {
        //### implemeneting Singleton Instance to Play Background Music ####        
        if (_instance == null)
        {
            // Unlike the store, a newer instance replaces the older one and destroys it, so the
            // sliders wired in the newest scene stay bound.
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(_instance.gameObject);
            _instance = this;
        }
        DontDestroyOnLoad(this.gameObject);

        //#### Setting Previously Saved Volume
        set_AudioListinerVolume(PlayerPrefs.GetFloat(MyGameConstants.fxVolume, 0.8f));    // Default Volume
        // With nothing saved, effects start at 0.8 and music at 0.4.
        set_AudioListinerMusic(PlayerPrefs.GetFloat(MyGameConstants.musicVolume, 0.4f));    // Default Volume
    }


    public void changeVolume()
    {
        // Saves the slider value first, then applies it to all three effect sources.
        PlayerPrefs.SetFloat(MyGameConstants.fxVolume, volumeSilder.value);

        this.transform.GetChild(2).GetComponent<AudioSource>().volume = volumeSilder.value;
        this.transform.GetChild(4).GetComponent<AudioSource>().volume = volumeSilder.value;
        this.transform.GetChild(3).GetComponent<AudioSource>().volume = volumeSilder.value;
    }

    public void changeMusic_Vol()
    {
        this.transform.GetChild(0).GetComponent<AudioSource>().volume = musicSilder.value;
        PlayerPrefs.SetFloat(MyGameConstants.musicVolume, musicSilder.value);
    }

    public void set_AudioListinerVolume(float volume)
    {
        // Moves the slider to match the saved value, so the UI shows the restored level.
        volumeSilder.value = volume;
        this.transform.GetChild(2).GetComponent<AudioSource>().volume = volumeSilder.value;
        this.transform.GetChild(3).GetComponent<AudioSource>().volume = volumeSilder.value;
        this.transform.GetChild(4).GetComponent<AudioSource>().volume = volume;
    }

    //##### Change the back ground Music
    public void set_AudioListinerMusic(float volume)
    {
        // Music volume goes only to child 0.
        this.transform.GetChild(0).GetComponent<AudioSource>().volume = volume;
        musicSilder.value = volume;
    }
    //##################### Feb 12 2017 for playing multiple Sounds ###################


    //#### PLaying Background Music
    public void playMusic_Sound(AudioClip clip)
    {
        // Swapping the clip and calling Play restarts music from the start of the new clip.
        this.transform.GetChild(0).GetComponent<AudioSource>().clip = clip;
        this.transform.GetChild(0).GetComponent<AudioSource>().Play();
    }
    //#### Stop Music On GAme PLay
    public void gp_Sound_Stop()
    {
        // Stop resets playback, so gp_Sound_Resume starts the clip from its beginning.
        this.transform.GetChild(0).GetComponent<AudioSource>().Stop();
    }

    //#### Resume
    public void gp_Sound_Resume()
    {
        this.transform.GetChild(0).GetComponent<AudioSource>().Play();
    }
    //#### one Sound At A PLay
    public void buttonClickSound()
    {
        // Click sounds share child 2, so a new click cuts off the one still playing.
        this.transform.GetChild(2).GetComponent<AudioSource>().clip = buttonClick;
        this.transform.GetChild(2).GetComponent<AudioSource>().Play();
    }

    public void levelFail_Or_CompleteSound(AudioClip clip)
    {
        // Level fail and complete sounds share child 3, which Stop_levelFail_Or_CompleteSound
        // silences.
        this.transform.GetChild(3).GetComponent<AudioSource>().clip = clip;
        this.transform.GetChild(3).GetComponent<AudioSource>().Play();
    }
    //#### one Sound At A PLay
    public void Stop_levelFail_Or_CompleteSound()
    {
        this.transform.GetChild(3).GetComponent<AudioSource>().Stop();
    }
    //#### one Sound At A PLay
    public void PlayFX(AudioClip clip)
    {
        this.transform.GetChild(4).GetComponent<AudioSource>().clip = clip;
        // PlayFX and PlayFX_Death share child 4, so each cuts off the other.
        this.transform.GetChild(4).GetComponent<AudioSource>().Play();
    }
    public void PlayFX_Death()
    {
        this.transform.GetChild(4).GetComponent<AudioSource>().clip = enemyDeath;
        this.transform.GetChild(4).GetComponent<AudioSource>().Play();
    }
}
