/*
 * Drives the game from the console: Main registers the scene builders and loads the main menu,
 * then echoes each line read from standard input, acts on it through Handle and steps the engine
 * again. RunUntilIdle advances PlayerLoop in half-second batches and prints Draw's text snapshot
 * whenever it differs from the last one printed. Handle and Draw both look controls up by object
 * name among active objects, so any name Draw lists can be typed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TMPro;

/// <summary>
/// Does the engine player's part: loads the first scene, steps the frames, sends the typed input
/// and prints the screen.
/// </summary>
public static class Program
{
    /// <summary>
    /// Thirty frames of 1/60 s put consecutive snapshots half a second of game time apart.
    /// </summary>
    const float FrameTime = 1 / 60f;
    const int FramesPerPrint = 30;

    /// <summary>
    /// Shared across all calls to RunUntilIdle, so a command that changes nothing on screen prints
    /// nothing.
    /// </summary>
    static string lastScreen;

    public static void Main()
    {
        // Invariant culture makes slider values parse and print with a dot, as in "Music 0.5",
        // whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadScene("Main Menu");
        RunUntilIdle();

        string line;
        // Stops at end of input as well as after Application.Quit.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Handle(line.Trim());
            RunUntilIdle();
        }
    }

    /// <summary>
    /// Steps frames, printing the screen every half second of game time when it changed, until
    /// nothing waits and the screen stays the same.
    /// </summary>
    static void RunUntilIdle()
    {
        while (!Application.isQuitting)
        {
            for (int i = 0; i < FramesPerPrint; i++)
            {
                PlayerLoop.Step(FrameTime);
            }

            string screen = Draw();
            // Only an unchanged snapshot with no coroutine, Invoke or scene load waiting ends the
            // loop, so each return comes at least one quiet batch after the last change.
            if (screen != lastScreen)
            {
                Console.Write(screen);
                lastScreen = screen;
            }
            else if (!PlayerLoop.busy)
            {
                return;
            }
        }
    }

    /// <summary>
    /// a or d presses that key; a shown button's or the toggle's name clicks it; a slider's name
    /// and a value drags it.
    /// </summary>
    public static void Handle(string line)
    {
        // The last space splits name from value, so "Music 0.5" gives slider "Music" and value
        // 0.5; a single word such as "play" has no space and falls through to the button and
        // toggle cases.
        int space = line.LastIndexOf(' ');
        if (line == "a" || line == "d")
        {
            Input.Press(line == "a" ? KeyCode.A : KeyCode.D);
        }
        else if (space > 0 && float.TryParse(line.Substring(space + 1), out float value) && Find<Slider>(line.Substring(0, space)) is Slider slider)
        {
            slider.value = value;
            SettingsManager settings = SettingsManager.instance;
            // The slider's position in volumeOptions goes to SelectSlider; FindIndex gives -1 if
            // no option holds this slider.
            settings.SelectSlider(Array.FindIndex(settings.volumeOptions, option => option.VolSlider == slider));
            settings.SetSelectedVolume(slider.value);
        }
        else if (Find<Button>(line) is Button button)
        {
            Click(button);
            // Pointer events reach even a button that is not interactable, but only an
            // interactable one runs its listeners.
            if (button.interactable)
            {
                button.onClick.Invoke();
            }
        }
        else if (Find<Toggle>(line) is Toggle toggle)
        {
            Click(toggle);
            toggle.isOn = !toggle.isOn;
        }
        else
        {
            Console.WriteLine("Nothing shown is called \"" + line + "\": type a, d, a button's name, or a slider's name and a value.");
        }
    }

    static T Find<T>(string name) where T : Behaviour
    {
        // Names match case-insensitively, so "play" finds "Play"; only enabled behaviours on
        // active, undestroyed objects count, and the first match wins.
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(control => control.isActiveAndEnabled && string.Equals(control.name, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Pointer enter and down go to the control's handlers, as an event system sends them.
    /// </summary>
    static void Click(Component control)
    {
        control.GetComponent<IPointerEnterHandler>()?.OnPointerEnter(new PointerEventData());
        control.GetComponent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData());
    }

    static string Draw()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("== " + SceneManager.GetActiveScene().name + " == window " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + (UnityEngine.Screen.fullScreen ? " full screen" : " windowed"));
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(text => text.text != ""))
        {
            // Line breaks become " | " so each text stays on one line of the snapshot.
            screen.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " | "));
        }
        screen.AppendLine("  buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Where(button => button.isActiveAndEnabled).Select(button => button.name)));

        string controls = string.Join("  ", UnityEngine.Object.FindObjectsOfType<Toggle>().Select(toggle => toggle.name + ": " + (toggle.isOn ? "on" : "off"))
            .Concat(UnityEngine.Object.FindObjectsOfType<Slider>().Select(slider => slider.name + ": " + slider.value.ToString("0.00"))));
        if (controls != "")
        {
            screen.AppendLine("  " + controls);
        }

        CardObject[] cards = UnityEngine.Object.FindObjectsOfType<CardObject>();
        foreach (bool dealer in new[] { true, false })
        {
            // Dealer's hand first, then the player's, each ordered by Index; positions print to
            // one decimal, so a card moving from 1.96 to 1.99 still shows 2.0 and does not count
            // as a change.
            CardObject[] hand = cards.Where(card => card.DealersHand == dealer).OrderBy(card => card.Index).ToArray();
            if (hand.Length > 0)
            {
                screen.AppendLine((dealer ? "  dealer: " : "  player: ") + string.Join(" | ", hand.Select(card =>
                    card.GfxRenderer.sprite?.name + " #" + card.GfxRenderer.sortingOrder + " (" + card.transform.position.x.ToString("0.0") + ", " + card.transform.position.y.ToString("0.0") + ")")));
            }
        }

        // Animators with no parameter set yet are left out.
        foreach (Animator animator in UnityEngine.Object.FindObjectsOfType<Animator>().Where(animator => animator.parameters.Count > 0))
        {
            screen.AppendLine("  " + animator.name + " animator: " + string.Join(", ", animator.parameters.Select(parameter => parameter.Key + " " + parameter.Value)));
        }
        return screen.ToString();
    }
}
