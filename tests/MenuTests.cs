/*
 * Drives the main menu through the Host helpers: each test loads the scene, types button names or
 * calls handlers directly, then checks the printed sound log, saved PlayerPrefs, mixer parameters,
 * screen mode and active scene. Mixer levels are checked in decibels, 20·log10 of the slider
 * value, so 0.5 reads about -6.02, 0.75 about -2.5 and 0.1 exactly -20.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using TMPro;

using static Host;

public class MenuTests
{
    /// <summary>
    /// Reads a parameter of the settings manager's mixer, returning its value and dropping the bool
    /// that GetFloat returns.
    /// </summary>
    static float Mixer(string parameter)
    {
        SettingsManager.instance.MainMixer.GetFloat(parameter, out float value);
        return value;
    }

    [Fact]
    public void StartAppliesTheSavedSettings()
    {
        // Settings are written first and Load is told to keep them, so they must come from storage
        // rather than defaults. SFX is left unsaved and is expected at the 0.75 default.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetFloat("MusicVolume", 0.5f);
        PlayerPrefs.SetInt("Fullscreen", 0);
        Load("Main Menu", true);

        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.StartsWith("Sound: Music", Printed);
        Assert.Equal("v" + Application.version, Named<TMP_Text>("Version").text);
        Assert.Equal(-6.02f, Mixer("MusicVolume"), 2);
        Assert.Equal(20 * System.Math.Log10(0.75), Mixer("SFXVolume"), 3);
        // A saved Fullscreen of 0 gives the 960 by 540 window.
        Assert.Equal((960, 540, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void SettingsDragToggleSaveAndReset()
    {
        Load("Main Menu");

        Type("SFX 0.1");
        Assert.Equal(-20f, Mixer("SFXVolume"), 3);
        // Fullscreen starts on, so one toggle switches to the windowed size at once, before any
        // save.
        Type("Fullscreen");
        Assert.Equal((960, 540, false), (Screen.width, Screen.height, Screen.fullScreen));
        Type("Save");
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.Equal(0.75f, PlayerPrefs.GetFloat("MusicVolume"));
        // The fallback of 1 makes this fail if Save never wrote the key.
        Assert.Equal(0, PlayerPrefs.GetInt("Fullscreen", 1));

        // Reset writes the defaults back to PlayerPrefs and also moves the slider, the mixer and
        // the screen back to 1920 by 1080 fullscreen.
        Type("Reset");
        Assert.Equal(0.75f, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.Equal(1, PlayerPrefs.GetInt("Fullscreen"));
        Assert.Equal(0.75f, Named<Slider>("SFX").value);
        Assert.Equal(20 * System.Math.Log10(0.75), Mixer("SFXVolume"), 3);
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void TheToggleHidesOnAMobilePlatform()
    {
        // The flag is static, so it is set only around Load, while the scene starts, and cleared
        // again so later tests see a desktop.
        Application.isMobilePlatform = true;
        Load("Main Menu");
        Application.isMobilePlatform = false;

        Assert.False(SettingsManager.instance.FullscreenToggle.gameObject.activeSelf);
    }

    [Fact]
    public void PlayFadesThenLoadsTheGameAndTheMusicGoesOn()
    {
        Load("Main Menu");
        AudioManager kept = AudioManager.instance;

        Type("Play");
        // Play only starts the fade; the scene is still the menu after 0.7 s and becomes Game by
        // 0.9 s.
        Assert.Equal(1, Named<Animator>("Fader").parameters["Fade In"]);
        Run(0.7f);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Run(0.2f);

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // The menu's AudioManager carries over, and it is the only one left in the Game scene.
        Assert.Same(kept, AudioManager.instance);
        Assert.Same(kept, Object.FindObjectsOfType<AudioManager>().Single());
    }

    [Fact]
    public void QuitFadesAndEndsTheProgram()
    {
        Load("Main Menu");

        Type("Quit");
        Assert.Equal(1, Named<Animator>("Fader").parameters["Fade In"]);
        // Quitting waits for the fade, so nothing has ended right after the button.
        Assert.False(Application.isQuitting);
        Run(1);

        Assert.Contains("Quitting Game...", Printed);
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void UISoundsSkipAnEmptyNameAndANonInteractableButton()
    {
        Load("Main Menu");
        Button play = Named<Button>("Play");
        UIAudio sounds = play.GetComponent<UIAudio>();

        // Handlers are called with null event data. The Play button has an empty enter sound, so
        // only the down sound, Click, prints.
        sounds.OnPointerEnter(null);
        Assert.DoesNotContain("Sound: Click", Printed);
        sounds.OnPointerDown(null);
        Assert.Contains("Sound: Click", Printed);

        sounds.OnMouseEnter = "Win";
        // While the button is not interactable, neither handler plays, even with the Win name just
        // set.
        play.interactable = false;
        sounds.OnPointerEnter(null);
        sounds.OnPointerDown(null);
        Assert.DoesNotContain("Sound: Win", Printed);
        play.interactable = true;
        sounds.OnPointerEnter(null);
        Assert.Contains("Sound: Win", Printed);
    }

    [Fact]
    public void PlayVariesVolumeAndPitchAndWarnsOnAnUnknownName()
    {
        Load("Main Menu");
        Sound win = AudioManager.instance.sounds.Single(sound => sound.name == "Win");

        // Fifty plays sample the random variation: each must stay within 5% of Win's 0.75 base
        // volume and of a pitch of 1.
        for (int i = 0; i < 50; i++)
        {
            AudioManager.instance.Play("Win");
            Assert.InRange(win.source.volume, 0.75f * 0.95f, 0.75f * 1.05f);
            Assert.InRange(win.source.pitch, 0.95f, 1.05f);
        }

        AudioManager.instance.Play("Nope");
        Assert.Contains("Sound: Nope not found!", Printed);
    }
}
