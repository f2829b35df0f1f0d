/*
 * Holds player settings (sound-effects volume, music volume, UI scale, language) as properties
 * cached over PlayerPrefsManager. Each getter loads its value on first use, marked by a -1
 * sentinel. Each setter writes through to the store, applies the value to Wwise RTPCs or the Unity
 * audio mixer, and updates the cache. ReloadSettings is hooked to PlayerPrefsManager.OnDataLoaded
 * in Awake; it clears the volume and scale caches and reapplies the volumes after each load.
 * Setters change only the in-memory store, and writing it out is left to PlayerPrefsManager.Save.
 */
using AK.Wwise;
using Rewired;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary> 
/// Used to set and retrieve various player settings.
/// All settings should be stored here or at least accessed through here to avoid other classes having to reach out to PlayerPrefs themself,
/// in contingency to an extra layer of secured and well maintained prefs.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    /// <summary>
    /// masterVolume and sfxVolume share the values of music and sfx, so the switches below treat
    /// them the same.
    /// </summary>
    public enum Setting { sfx, music, uiScale, masterVolume = music, sfxVolume = sfx }

    public UnityEngine.Audio.AudioMixer videoAudioMixerGroup;

    public static Action<Language> OnNewLanguage;
    public static Action onSettingsReloaded;

    public static SettingsManager instance;

    /// <summary>
    /// Prefix for the volume and scale keys; being empty, the keys are used as written, e.g.
    /// "effects".
    /// </summary>
    private string SwitchOperationMode {
        get {
            return "";
        }
    }

    /// <summary>
    /// -1 means not loaded yet; any negative value makes the next get reload from the store.
    /// </summary>
    private float _sfxVolume = -1;
    public float sfxVolume
    {
        get
        {
            if (_sfxVolume < 0)
            {
                _sfxVolume = PlayerPrefsManager.GetFloat(SwitchOperationMode + "effects", 1.0f);
            }
            return _sfxVolume;
        }
        set
        {
            PlayerPrefsManager.SetFloat(SwitchOperationMode + "effects", value);
            Audio.Rtpc("rtpc_menu_sfx", value);
            float mixgroup;
            // Converts linear volume to decibels for the mixer: 1 gives 0 dB and 0.5 about -6 dB.
            // Log10(0) is negative infinity, so zero is set to -144 dB instead.
            if (value != 0)
            {
                mixgroup = (20 * Mathf.Log10(value));
            }
            else
            {
                mixgroup = -144;
            }
            videoAudioMixerGroup.SetFloat("Volume", mixgroup);

            _sfxVolume = value;
        }
    }

    private float _musicVolume = -1;
    public float musicVolume
    {
        get
        {
            if (_musicVolume < 0)
            {
                _musicVolume = PlayerPrefsManager.GetFloat(SwitchOperationMode + "music", 1.0f);
            }
            return _musicVolume;
        }
        set
        {
            PlayerPrefsManager.SetFloat(SwitchOperationMode + "music", value);
            Audio.Rtpc("rtpc_menu_music", value);
            _musicVolume = value;
        }
    }

    private float _UiScale = -1;
    public float UiScale
    {
        get
        {
            if (_UiScale < 0)
            {
                // Defaults to 2 when the store holds no scale.
                _UiScale = PlayerPrefsManager.GetFloat(SwitchOperationMode + "ui_scale", 2.0f);
            }
            return _UiScale;
        }
        set
        {
            PlayerPrefsManager.SetFloat(SwitchOperationMode + "ui_scale", value);
            _UiScale = value;
            if (OnUiScaleChanged != null)
                OnUiScaleChanged();
        }
    }
    public event Action OnUiScaleChanged;


    /// <summary>
    /// A cast of -1 marks the language as not loaded; the stored int uses the same -1 when none was
    /// chosen.
    /// </summary>
    private Language _language = (Language)(-1);
    public Language language
    {
        get
        {
            if (_language == (Language)(-1))
            {
                _language = (Language)PlayerPrefsManager.GetInt("language", -1);

                // Default language if none is selected
                if (_language == (Language)(-1))
                {
                    // Picks from the system language, and every language not listed falls back to
                    // English. The choice is only cached, not stored, so nothing is saved until
                    // the setter runs.
                    switch (Application.systemLanguage)
                    {

                        case SystemLanguage.English:
                            _language = Language.en;
                            break;
                        case SystemLanguage.Danish:
                            _language = Language.da;
                            break;
                        case SystemLanguage.German:
                            _language = Language.de;
                            break;
                        case SystemLanguage.Spanish:
                            _language = Language.es;
                            break;
                        case SystemLanguage.French:
                            _language = Language.fr;
                            break;
                        case SystemLanguage.Korean:
                            _language = Language.ko;
                            break;
                        case SystemLanguage.Portuguese:
                            _language = Language.pt_BR;
                            break;

                        default:
                            // Default to english for all other languages
                            _language = Language.en;
                            break;
                    }
                }
            }

            return _language;
        }
        set
        {
            // Listeners receive the new language after it is stored and cached.
            PlayerPrefsManager.SetInt("language", (int)value);
            _language = value;

            if (OnNewLanguage != null)
            {
                OnNewLanguage(_language);
            }
        }
    }

    #region Function
    private void Awake()
    {
        instance = this;
        // Subscribing here refreshes settings after each data load; it has to happen before
        // PlayerPrefsManager loads for the first load to be seen.
        PlayerPrefsManager.OnDataLoaded += ReloadSettings;
    }

    /// <summary>
    /// Language is not reset here, so a language cached before a load stays in use.
    /// </summary>
    public void ReloadSettings()
    {
        _musicVolume = -1;
        _sfxVolume = -1;
        _UiScale = -1;

        // Load the stuff
        Audio.Rtpc("rtpc_menu_sfx", sfxVolume);
        float mixgroup;
        // Reading sfxVolume reloads it from the store, because its cache was just reset.
        if (sfxVolume != 0)
        {
            mixgroup = (20 * Mathf.Log10(sfxVolume));
        }
        else
        {
            mixgroup = -144;
        }
        videoAudioMixerGroup.SetFloat("Volume", mixgroup);


        Audio.Rtpc("rtpc_menu_music", musicVolume);

        if (onSettingsReloaded != null)
            onSettingsReloaded();
    }

    public void SetFloatSetting(Setting setting, float value)
    {
        switch (setting)
        {
            case Setting.sfx:
                sfxVolume = value;
                break;
            case Setting.music:
                musicVolume = value;
                break;
            case Setting.uiScale:
                UiScale = value;
                break;
        }
    }

    public float GetFloatSetting(Setting setting)
    {
        switch (setting)
        {
            case Setting.sfx:
                return sfxVolume;
            case Setting.music:
                return musicVolume;
            case Setting.uiScale:
                return UiScale;
        }
        // Reached only by values that match no case; the alias values map to the cases above.
        return -1;
    }

    /// <summary>
    /// Goes through the setters, so the store, the audio and the OnUiScaleChanged listeners all
    /// update.
    /// </summary>
    public void ResetSettings()
    {
        sfxVolume = 1f;
        musicVolume = 1f;
        UiScale = 2f;
    }
    #endregion
}
