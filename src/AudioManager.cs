/*
 * Loads the music and sound-effect on/off settings from PlayerPrefs in Awake. Missing or
 * unrecognised values are reset to "True". In Start it plays looping background music if music is
 * on, then sets the options-panel toggles to match. The option methods update the stored pref and
 * the cached bool together, and the music ones also start or stop the shared gameAudioSource.
 * PlaySFX plays one of three clips on a source the caller passes in and does not check SoundFXBool
 * itself, so the caller decides, as BatManager's hit path does.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour {

    /// <summary>
    /// PlayerPrefs keys; their values are stored as the strings "True" or "False", not as ints.
    /// </summary>
    private const string Music = "Music";
    private const string SFX = "SFX";

    public AudioSource gameAudioSource;

    public AudioClip bgAudioClip;
    public AudioClip crowdAudioClip;
    public AudioClip hitAudioClip;
    public AudioClip booAudioClip;
    /// <summary>
    /// Cached copies of the two prefs, resolved in Awake and kept in step by the Set methods; other
    /// components read them through the properties below.
    /// </summary>
    private bool musicBool;
    private bool soundFXBool;
    public bool MusicBool {
        get {
            return musicBool;
        }
    }
    public bool SoundFXBool {
        get {
            return soundFXBool;
        }
    }
    /// <summary>
    /// One ON and one OFF toggle per setting; SetOptionPanel only ever turns one of each pair on
    /// and never turns any off.
    /// </summary>
    public Toggle musicTBtn_ON, sfxTBtn_ON, musicTBtn_OFF, sfxTBtn_OFF;
    private void Awake()
    {
        // GetString returns an empty string for a missing key, so on first run music defaults to
        // on and "True" is written back; a single space is treated the same way.
        if (PlayerPrefs.GetString(AudioManager.Music).Equals(string.Empty) || PlayerPrefs.GetString(AudioManager.Music).Equals(" "))
        {
            PlayerPrefs.SetString(AudioManager.Music, "True");
            musicBool = true;
        }
        else if (PlayerPrefs.GetString(AudioManager.Music).Equals("True"))
        {
            musicBool = true;
        }
        else if (PlayerPrefs.GetString(AudioManager.Music).Equals("False"))
        {
            musicBool = false;
        }
        else
        {
            // Any other stored value is overwritten with "True", so music falls back to on.
            PlayerPrefs.SetString(AudioManager.Music, "True");
            musicBool = true;
        }
        // Same rules for the sound-effect setting.
        if (PlayerPrefs.GetString(AudioManager.SFX).Equals(string.Empty) || PlayerPrefs.GetString(AudioManager.SFX).Equals(" "))
        {
            PlayerPrefs.SetString(AudioManager.SFX, "True");
            soundFXBool = true;
        }
        else if (PlayerPrefs.GetString(AudioManager.SFX).Equals("True"))
        {
            soundFXBool = true;
        }
        else if (PlayerPrefs.GetString(AudioManager.SFX).Equals("False"))
        {
            soundFXBool = false;
        }
        else
        {
            PlayerPrefs.SetString(AudioManager.SFX, "True");
            soundFXBool = true;
        }
    }
    // Start is called before the first frame update
    void Start () {
        if (musicBool)
        {
            PlayBGMusic();
        }
        // Start runs after Awake, so both bools are already resolved when the music and toggles
        // are set here.
        SetOptionPanel();
    }

    public void PlayBGMusic()
    {
        // Stopping first restarts the clip rather than layering it; PlayDelayed(1f) begins
        // playback one second later.
        StopBgMusic();
        gameAudioSource.loop = true;
        gameAudioSource.clip = bgAudioClip;
        gameAudioSource.PlayDelayed(1f);
    }
    public void StopBgMusic()
    {
        if (gameAudioSource.isPlaying)
        {
            gameAudioSource.Stop();
        }
        // Looping is cleared so the source can be reused for non-looping sounds.
        gameAudioSource.loop = false;
    }

    /// <summary>
    /// Stop any previously playing audiosource and play new AudioClip
    /// </summary>
    /// <param name="_audioSource">AudioSource to play the clip on</param>
    /// <param name="_sfx">Types of SFX we have</param>
    public void PlaySFX(AudioSource _audioSource, SFXEnum _sfx)
    {
        if (_audioSource.isPlaying)
        {
            _audioSource.Stop();
        }
        switch (_sfx)
        {
            case SFXEnum.Hit:
                _audioSource.PlayOneShot(hitAudioClip);
                break;
            case SFXEnum.Out:
                _audioSource.PlayOneShot(booAudioClip);
                break;
            case SFXEnum.Crowd:
                _audioSource.PlayOneShot(crowdAudioClip);
                break;
            // Any other enum value plays nothing, though the source has already been stopped
            // above.
            default:
                break;
        }
    }


    //********** Options Panel Methods******************

    /// <summary>
    /// Set Music Boolean to true
    /// </summary>
    public void SetMusicON()
    {
        // Compares against the stored pref rather than musicBool, so calling this while music is
        // already on does not restart it.
        if (!PlayerPrefs.GetString(AudioManager.Music).Equals("True"))
        {
            PlayerPrefs.SetString(AudioManager.Music, "True");
            musicBool = true;
            //execute music playing attribute
            PlayBGMusic();
        }
    }
    /// <summary>
    /// Set Music Boolean to false
    /// </summary>
    public void SetMusicOFF()
    {
        if (!PlayerPrefs.GetString(AudioManager.Music).Equals("False"))
        {
            PlayerPrefs.SetString(AudioManager.Music, "False");
            musicBool = false;
            //execute music playing attribute
            StopBgMusic();
        }
        
    }
    /// <summary>
    /// SFXBool true
    /// </summary>
    public void SetSFXON()
    {
        // Only state changes here; no audio is started or stopped, and the effect shows up where
        // callers check SoundFXBool.
        if (!PlayerPrefs.GetString(AudioManager.SFX).Equals("True"))
        {
            PlayerPrefs.SetString(AudioManager.SFX, "True");
            soundFXBool = true;
        }
    }
    /// <summary>
    /// SFXBool false
    /// </summary>
    public void SetSFXOFF()
    {
        if (!PlayerPrefs.GetString(AudioManager.SFX).Equals("False"))
        {
            PlayerPrefs.SetString(AudioManager.SFX, "False");
            soundFXBool = false;
        }
    }
    /// <summary>
    /// when options panel is called toggles should be turned wrt players setting after last visit
    /// </summary>
    private void SetOptionPanel()
    {
        if (musicBool)
        {
            musicTBtn_ON.isOn = true;
        }
        else
        {
            musicTBtn_OFF.isOn = true;
        }
        if (soundFXBool)
        {
            sfxTBtn_ON.isOn = true;
        }
        else
        {
            sfxTBtn_OFF.isOn = true;
        }
    }
}
