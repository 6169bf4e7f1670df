/*
 * Keeps the sound and control options in one scene component: music and sound effects on or off,
 * an integer difficulty and a joystick-versus-accelerometer flag. Each Set method stores a value
 * and applies it at once to its button sprite, the audio mixer, the slider or Utilities. Each Save
 * method calls its Set method and then writes all four values through SaveDataManager, and the
 * toggles save the inverted value. Static members reach the component through a lazily found
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class OptionManager : MonoBehaviour
{
    bool music = true, sfx = true;
    int difficulty = 1;

    public static OptionManager optionManager;
    /// <summary>
    /// Finds the first active OptionManager on first use and caches it; if there is none it logs an
    /// error and returns null, and the static members below then throw a NullReferenceException.
    /// </summary>
    public static OptionManager instance
    {
        get
        {
            if (!optionManager)
            {
                optionManager = FindObjectOfType(typeof(OptionManager)) as OptionManager;

                if (!optionManager)
                    Debug.LogError("No active instance of the OptionManager script found");
            }

            return optionManager;
        }
    }

    /// <summary>
    /// These static properties only read or write the fields; sprites, mixer and saved data stay
    /// unchanged until a Set or Save method runs.
    /// </summary>
    public static bool Music
    {
        get
        {
            return instance.music;
        }
        set
        {
            instance.music = value;
        }
    }
    public static bool Sfx
    {
        get
        {
            return instance.sfx;
        }
        set
        {
            instance.sfx = value;
        }
    }
    public static bool JoyStickControl
    {
        get
        {
            return instance.joystickControl;
        }
        set
        {
            instance.joystickControl = value;
        }
    }
    public static int Sensibility
    {
        get
        {
            return instance.difficulty;
        }
        set
        {
            instance.difficulty = value;
        }
    }

    public static AudioMixer AudioMixer
    {
        get
        {
            return instance.audioMixer;
        }
    }

    public AudioMixer audioMixer;

    public Sprite sfxOn, sfxOff;
    public Sprite musicOn, musicOff;
    public Sprite joystickControlSprite, accelerometerControlSprite;

    public bool joystickControl;

    public Slider slider;

    public Text versionText;

    // Use this for initialization
    void Start ()
    {
        SaveDataManager.instance.Init();
        versionText.text = "v" + Application.version;
    }

    /// <summary>
    /// Writes all four current values, not just the changed one.
    /// </summary>
    public void SaveMusic(bool _music)
    {
        SetMusic(_music);
        SaveOptions();
    }
    public void SaveSfx(bool _sfx)
    {
        SetSfx(_sfx);
        SaveOptions();
    }
    public void SaveSensibiliy(int _difficulty)
    {
        SetSensibility(_difficulty);
        SaveOptions();
    }
    public void SaveJoystickControl(bool _joystickControl)
    {
        SetJoystickControl(_joystickControl);
        SaveOptions();
    }
    public void SetMusic(bool _music)
    {
        music = _music;

        // GameObject.Find only returns active objects, so the object named "Music" must be active
        // when this runs.
        GameObject.Find("Music").GetComponent<Image>().sprite = music ? musicOn : musicOff;

        // 0 dB leaves the group at its mixer level and -80 dB is the mixer's lowest setting, so
        // off silences both music groups together.
        audioMixer.SetFloat("musicVol", music ? 0 : -80);
        audioMixer.SetFloat("soundTrackVol", music ? 0 : -80);
    }
    public void SetSfx(bool _sfx)
    {
        sfx = _sfx;

        GameObject.Find("Sfx").GetComponent<Image>().sprite = sfx ? sfxOn : sfxOff;

        audioMixer.SetFloat("sfxVol", sfx ? 0 : -80);
    }
    /// <summary>
    /// The float is truncated toward zero, so 2.9 becomes 2, and the slider is set back to that
    /// whole number before Utilities receives it.
    /// </summary>
    public void SetSensibility(float _difficulty)
    {
        difficulty = (int)_difficulty;
        slider.value = difficulty;
        Utilities.instance.SetDifficulty(difficulty);
    }
    public void SetJoystickControl(bool _joystickControl)
    {
        joystickControl = _joystickControl;
        GameObject.Find("JoystickControl").GetComponent<Image>().sprite = joystickControl ? joystickControlSprite : accelerometerControlSprite;
    }
    public static void SetOptions(bool _music, bool _sfx, int _difficulty, bool _joystickControl)
    {
        instance.SetMusic(_music);
        instance.SetSfx(_sfx);
        instance.SetSensibility(_difficulty);
        instance.SetJoystickControl(_joystickControl);
    }
    public void ToggleMusic()
    {
        SaveMusic(!music);
    }
    public void ToggleSfx()
    {
        SaveSfx(!sfx);
    }
    public void ToggleJoystickControl()
    {
        SaveJoystickControl(!joystickControl);
    }
    public void SaveOptions()
    {
        // SaveOptionData takes sfx before music, the reverse of the SetOptions order.
        SaveDataManager.instance.SaveOptionData(sfx, music, difficulty, joystickControl);
    }
}
