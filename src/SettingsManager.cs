/*
 * Loads, applies, saves and resets volume and fullscreen settings. Each VolumeOption ties a
 * PlayerPrefs key, a mixer parameter and a slider, and slider values are converted to decibels on
 * the shared AudioMixer. Start hides the fullscreen toggle on mobile, hooks it to ToggleFullscreen
 * and then applies stored values through LoadSettings. SaveSettings writes the current slider and
 * toggle states back.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

using TMPro;

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager instance;


    /// <summary>
    /// DefaultValue's range starts above zero, which keeps the logarithm in SetVolume finite.
    /// </summary>
    [System.Serializable]
    public class VolumeOption
    {
        public string PlayerPrefsName;
        public string MixerName;
        [Range(0.0001f, 1f), Space]
        public float DefaultValue;
        [Space]
        public Slider VolSlider;
    }

    public TMP_Text versionText;

    [Header("Volume")]
    public AudioMixer MainMixer;
    public VolumeOption[] volumeOptions;

    [Header("Graphics")]
    public Toggle FullscreenToggle;

    /// <summary>
    /// Captured in Awake; switching back to fullscreen restores this resolution.
    /// </summary>
    Vector2Int startResolution;

    /// <summary>
    /// Index into volumeOptions used by SetSelectedVolume and set by SelectSlider.
    /// </summary>
    private int selectedSlider = 0;

    private void Awake()
    {
        instance = this;
        startResolution = new Vector2Int(Screen.currentResolution.width, Screen.currentResolution.height);
    }

    void Start()
    {

        if (FullscreenToggle != null)
        {
            if(Application.isMobilePlatform)
            {
                FullscreenToggle.gameObject.SetActive(false);
            }

            FullscreenToggle.onValueChanged.AddListener(i => { ToggleFullscreen(FullscreenToggle.isOn); });
        }

        LoadSettings();
    }

    public void ToggleFullscreen(bool fullscreen)
    {
        if(!fullscreen)
        {
            // Windowed mode halves the current resolution in each dimension, so 1920x1080 becomes
            // 960x540.
            Screen.SetResolution(Screen.currentResolution.width/2, Screen.currentResolution.height / 2, false);
        }
        else
        {
            Screen.SetResolution(startResolution.x,startResolution.y,true);
        }
    }

    public void LoadSettings()
    {
        versionText.text = "v" + Application.version;

        for (int i = 0; i < volumeOptions.Length; i++)
        {
            VolumeOption option = volumeOptions[i];
            // A key with no saved value falls back to the option's default.
            float value = PlayerPrefs.GetFloat(option.PlayerPrefsName, option.DefaultValue);
            SetVolume(i, value);

            if (option.VolSlider != null)
            {
                // The slider range matches DefaultValue's range, so the lowest setting maps to -80
                // dB.
                option.VolSlider.minValue = 0.0001F;
                option.VolSlider.maxValue = 1;
                option.VolSlider.value = value;
            }
        }

        // Fullscreen is stored as 1 or 0 and defaults to 1 when unset.
        bool fullscreen = System.Convert.ToBoolean(PlayerPrefs.GetInt("Fullscreen", 1));
        ToggleFullscreen(fullscreen);
        if (FullscreenToggle != null)
        {
            FullscreenToggle.isOn = fullscreen;
        }
    }

    public void SaveSettings()
    {
        for (int i = 0; i < volumeOptions.Length; i++)
        {
            VolumeOption option = volumeOptions[i];

            // Reads every option's slider, so each option needs one here, although LoadSettings
            // skips null sliders.
            PlayerPrefs.SetFloat(option.PlayerPrefsName, option.VolSlider.value);
        }

        if (FullscreenToggle != null)
        {
            PlayerPrefs.SetInt("Fullscreen", System.Convert.ToInt16(FullscreenToggle.isOn));
        }
    }
    public void ResetSettings()
    {
        for (int i = 0; i < volumeOptions.Length; i++)
        {
            VolumeOption option = volumeOptions[i];

            PlayerPrefs.SetFloat(option.PlayerPrefsName, option.DefaultValue);
        }
        PlayerPrefs.SetInt("Fullscreen", System.Convert.ToInt16(true));
        // Reloading applies the defaults to the mixer, sliders and screen at once.
        LoadSettings();
    }

    public void SetVolume(int i, float volume)
    {

        // Converts a linear 0.0001..1 value to decibels: 1 gives 0 dB, 0.5 about -6 dB and 0.0001
        // gives -80 dB.
        MainMixer.SetFloat(volumeOptions[i].MixerName, Mathf.Log10(volume) * 20);
    }


    /// <summary>
    /// SelectSlider then SetSelectedVolume let one callback serve whichever option was picked; the
    /// value is stored only when SaveSettings runs.
    /// </summary>
    public void SelectSlider(int i)
    {
        selectedSlider = i;
    }

    public void SetSelectedVolume(float volume)
    {
        MainMixer.SetFloat(volumeOptions[selectedSlider].MixerName, Mathf.Log10(volume) * 20);
    }
}
