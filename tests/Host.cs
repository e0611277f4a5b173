using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the host's part as the example does: builds the scenes, steps frames, types lines.
/// </summary>
static class Host
{
    static StringWriter output;

    public static string Printed
    {
        get { return output.ToString(); }
    }

    public static GameManager Game
    {
        get { return GameManager.instance; }
    }

    public static int? State
    {
        get { return Game.resultAnimator.parameters.TryGetValue("State", out int state) ? state : null; }
    }

    /// <summary>
    /// Loads a scene afresh: the kept AudioManager goes, and the saved settings too unless kept.
    /// </summary>
    public static void Load(string scene, bool keepPrefs = false)
    {
        if (!keepPrefs)
        {
            PlayerPrefs.DeleteAll();
        }
        if (AudioManager.instance != null)
        {
            Object.Destroy(AudioManager.instance.gameObject);
            AudioManager.instance = null;
        }
        output = new StringWriter();
        System.Console.SetOut(output);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Run(0.1f);
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < System.Math.Round(seconds * 60); i++)
        {
            PlayerLoop.Step(1 / 60f);
        }
    }

    public static void Type(string line)
    {
        Program.Handle(line);
    }

    public static T Named<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().Single(component => component.name == name);
    }

    public static GameManager.Card Card(int value)
    {
        Sprite sprite = new Sprite { name = "Card " + value };
        return value == 1 ? new GameManager.Card(sprite, 1, 11) : new GameManager.Card(sprite, value);
    }

    /// <summary>
    /// Every card left has this value, so the order of the draws does not matter.
    /// </summary>
    public static void Deck(int value)
    {
        Game.cardsLeft = Enumerable.Range(0, 12).Select(i => Card(value)).ToList();
    }

    public static void Draw(bool dealer, params int[] values)
    {
        foreach (int value in values)
        {
            Game.cardsLeft = new List<GameManager.Card> { Card(value) };
            Game.SpawnRandomCard(dealer);
        }
    }

    /// <summary>
    /// Deals with the Deal button, one known card ready for each of the four draws.
    /// </summary>
    public static void Deal(int dealerHidden, int player1, int dealer2, int player2)
    {
        Game.cardsLeft = new List<GameManager.Card> { Card(dealerHidden) };
        Type("Deal");
        foreach (int value in new[] { player1, dealer2, player2 })
        {
            Game.cardsLeft = new List<GameManager.Card> { Card(value) };
            Run(0.5f);
        }
    }

    public static void RunUntilResult()
    {
        for (int i = 0; i < 600 && State == null; i++)
        {
            PlayerLoop.Step(1 / 60f);
        }
    }
}
