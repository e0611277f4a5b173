/*
 * Builds the menu and game scenes in code: Register gives SceneManager one builder per scene name,
 * and that builder runs each time the scene loads, after the previous scene's objects are removed.
 * Each builder creates its objects, wires the managers' fields to them and hooks buttons to
 * manager methods. Every control sits on its own GameObject, whose name is the word typed at the
 * console and printed in snapshots. The mixer, its groups and the name tables are static, so every
 * load shares them.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TMPro;

/// <summary>
/// Builds the two scenes in code, as their scene files would hold them.
/// </summary>
public static class Scenes
{
    static readonly AudioMixer Mixer = new AudioMixer { name = "Main Mixer" };
    static readonly AudioMixerGroup MusicGroup = new AudioMixerGroup { name = "Music" };
    static readonly AudioMixerGroup SfxGroup = new AudioMixerGroup { name = "SFX" };

    static readonly string[] SoundNames = { "Music", "Card 1", "Card 2", "Card 3", "Card 4", "ClearTable", "Win", "Lose", "Bust", "Blackjack", "Push", "Click" };
    static readonly string[] Ranks = { "Ace", "2", "3", "4", "5", "6", "7", "8", "9", "10", "Jack", "Queen", "King" };
    static readonly string[] Suits = { "Clubs", "Diamonds", "Hearts", "Spades" };

    public static void Register()
    {
        SceneManager.AddScene("Main Menu", BuildMainMenu);
        SceneManager.AddScene("Game", BuildGame);
    }

    static void BuildMainMenu()
    {
        AddAudioManager();
        TransitionManager transition = AddTransitionManager();

        // The sliders are named "Music" and "SFX", which is what a console line such as "sfx 0.3"
        // targets.
        SettingsManager settings = new GameObject("Settings").AddComponent<SettingsManager>();
        settings.versionText = Add<TMP_Text>("Version");
        settings.MainMixer = Mixer;
        settings.volumeOptions = new[]
        {
            new SettingsManager.VolumeOption { PlayerPrefsName = "MusicVolume", MixerName = "MusicVolume", DefaultValue = 0.75f, VolSlider = Add<Slider>("Music") },
            new SettingsManager.VolumeOption { PlayerPrefsName = "SFXVolume", MixerName = "SFXVolume", DefaultValue = 0.75f, VolSlider = Add<Slider>("SFX") }
        };
        settings.FullscreenToggle = Add<Toggle>("Fullscreen");
        AddUIAudio(settings.FullscreenToggle.gameObject);

        // The lambda captures this scene's TransitionManager, so Play calls its LoadScene rather
        // than SceneManager's.
        AddButton("Play", () => transition.LoadScene("Game"), true);
        AddButton("Save", settings.SaveSettings, true);
        AddButton("Reset", settings.ResetSettings, true);
        AddButton("Quit", transition.Quit, true);
    }

    static void BuildGame()
    {
        AddAudioManager();
        AddTransitionManager();

        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.dealerPos = AddAnchor("DealerPos", 0, 2);
        game.playerPos = AddAnchor("PlayerPos", 0, -2);
        game.deckOrigin = AddAnchor("Deck", 6, 0);

        // A prefab object stays out of the scene list, so it gets no Awake, Start or Update and
        // FindObjectsOfType never returns it.
        GameObject card = GameObject.Prefab("Card");
        CardObject cardObject = card.AddComponent<CardObject>();
        cardObject.GfxRenderer = card.AddComponent<SpriteRenderer>();
        game.CardObjectPrefab = cardObject;

        game.HiddenCard = new Sprite { name = "Card Back" };
        // Suits outer, ranks inner: 52 sprites from "00_Ace of Clubs" to "12_King of Spades"; the
        // prefix is the rank's index, so entry 13 is "00_Ace of Diamonds".
        game.cardGFX = Suits.SelectMany(suit => Ranks.Select((rank, i) => new Sprite { name = i.ToString("00") + "_" + rank + " of " + suit })).ToArray();
        // Runs the GameManager method marked with ContextMenu "SetCardsAuto", as the inspector
        // command would; GetMethods sees only public methods, and First throws if none carries
        // that item.
        typeof(GameManager).GetMethods().First(m => m.GetCustomAttribute<ContextMenuAttribute>()?.menuItem == "SetCardsAuto").Invoke(game, null);

        game.ValueText = AddText("Value");
        game.DealerValueText = AddText("DealerValue");
        game.WinStreakText = Add<TMP_Text>("WinStreak");

        // Deal and Stop start shown; Hit and Stand start inactive, so Draw leaves them out and
        // Handle cannot find them until they are activated.
        game.DealButton = AddButton("Deal", game.DealCards, true);
        game.StopButton = AddButton("Stop", game.Stop, true);
        game.HitButton = AddButton("Hit", game.Hit, false);
        game.StandButton = AddButton("Stand", () => game.Stand(false), false);

        game.HandsPosAnimator = Add<Animator>("HandsPos");
        game.resultAnimator = Add<Animator>("Result");
    }

    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static void AddAudioManager()
    {
        AudioManager audio = Add<AudioManager>("AudioManager");
        // Twelve sounds, each with a clip named after it; only Music loops and uses the music
        // group, all others go to SFX.
        audio.sounds = SoundNames.Select(name => new Sound
        {
            name = name,
            clip = new AudioClip { name = name },
            loop = name == "Music",
            mixerGroup = name == "Music" ? MusicGroup : SfxGroup
        }).ToArray();
    }

    static TransitionManager AddTransitionManager()
    {
        TransitionManager transition = Add<TransitionManager>("Fader");
        transition.animator = transition.gameObject.AddComponent<Animator>();
        return transition;
    }

    static Transform AddAnchor(string name, float x, float y)
    {
        Transform anchor = new GameObject(name).transform;
        anchor.position = new Vector3(x, y, 0);
        return anchor;
    }

    /// <summary>
    /// A value text with its background panel.
    /// </summary>
    static TMP_Text AddText(string name)
    {
        TMP_Text text = Add<TMP_Text>(name);
        // The panel gets its own object named after the text plus "Panel", such as "ValuePanel",
        // and its Image lives there.
        TMP_BG panel = Add<TMP_BG>(name + "Panel");
        panel.tmpText = text;
        panel.bg = panel.gameObject.AddComponent<Image>();
        return text;
    }

    static Button AddButton(string name, UnityAction onClick, bool shown)
    {
        Button button = Add<Button>(name);
        // The listener is added before hiding, so a hidden button already has it when shown.
        button.onClick.AddListener(onClick);
        AddUIAudio(button.gameObject);
        button.gameObject.SetActive(shown);
        return button;
    }

    static void AddUIAudio(GameObject control)
    {
        UIAudio audio = control.AddComponent<UIAudio>();
        audio.OnMouseEnter = "";
        // "Click" is one of the SoundNames entries.
        audio.OnMouseDown = "Click";
    }
}
