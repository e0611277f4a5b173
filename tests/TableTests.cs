/*
 * Plays blackjack hands on the Game scene through Host. Each test fixes the coming cards by
 * replacing cardsLeft with known values before each draw, then steps frames and checks the hands,
 * totals, value texts, shown buttons, the result animator's State and the win streak. Card gives
 * aces the values 1 and 11, so a total counts an ace as 11 unless that passes 21. Timings follow
 * the game's delays: a card every half second on the deal, about a second before the result, and
 * then the table clears.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using static Host;

public class TableTests
{
    /// <summary>
    /// Picks one of the four table buttons by name and reports whether it is active and enabled; an
    /// unknown name makes Single throw.
    /// </summary>
    static bool Shown(string button)
    {
        Button[] buttons = { Game.DealButton, Game.StopButton, Game.HitButton, Game.StandButton };
        return buttons.Single(shown => shown.name == button).isActiveAndEnabled;
    }

    [Fact]
    public void DealGivesFourCardsHalfASecondApart()
    {
        Load("Game");
        Game.cardsLeft = new() { Card(10) };
        // Deal draws only the dealer's hidden card at once and hides Deal and Stop. The next cards
        // come at half-second steps, so the player has none at 0.4 s and one at 0.5 s.
        Type("Deal");
        Assert.False(Shown("Deal") || Shown("Stop"));
        Assert.True(Game.Dealershand.Single().hidden);
        Game.cardsLeft = new() { Card(1) };
        Run(0.4f);
        Assert.Empty(Game.playersHand);
        Run(0.1f);
        Assert.Single(Game.playersHand);
        Game.cardsLeft = new() { Card(10) };
        Run(0.5f);
        Game.cardsLeft = new() { Card(6) };
        Run(0.5f);

        Assert.Equal((2, 2), (Game.Dealershand.Count, Game.playersHand.Count));
        Assert.False(Game.Dealershand[1].hidden);
        // Ace and 6 show as 7/17, the total takes 17, and the dealer's 10 and 10 make 20. The
        // dealer text stays empty while a card is hidden.
        Assert.Equal("7/17", Game.ValueText.text);
        Assert.Equal(17, Game.TotalValue_Player);
        Assert.Equal(20, Game.TotalValue_Dealer);
        Assert.Equal("", Game.DealerValueText.text);
        Assert.True(Shown("Hit") && Shown("Stand"));
        // Each of the four draws prints one of the sounds Card 1 to Card 4.
        Assert.Equal(4, Regex.Matches(Printed, "Sound: Card [1-4]").Count);
    }

    [Fact]
    public void HitAddsACardAndTwentyOneEndsTheTurn()
    {
        Load("Game");
        // The dealer has 10 and 10, the player 5 and 6, so a 2 makes 13 and an 8 then makes 21.
        Deal(10, 5, 10, 6);

        Game.cardsLeft = new() { Card(2) };
        Type("Hit");
        Assert.Equal("13", Game.ValueText.text);
        Assert.True(Shown("Hit"));

        Game.cardsLeft = new() { Card(8) };
        Type("Hit");
        Assert.Equal(21, Game.TotalValue_Player);
        // Reaching 21 ends the turn without Stand: Hit and Stand hide and the dealer's 20 is
        // revealed.
        Assert.False(Shown("Hit") || Shown("Stand"));
        Assert.Equal("20", Game.DealerValueText.text);
    }

    [Fact]
    public void StandPlaysTheDealerThenShowsTheResultAndClearsTheTable()
    {
        Load("Game");
        // The dealer's hidden 10 and 7 make 17, so it stands at once; the player's 10 and 9 make
        // 19 and win, giving State 1.
        Deal(10, 10, 7, 9);

        Type("Stand");
        Assert.All(Game.Dealershand, card => Assert.False(card.hidden));
        Assert.Equal("17", Game.DealerValueText.text);
        Run(1.1f);
        Assert.Equal(1, State);
        Assert.Contains("Sound: Win", Printed);
        // Only the current streak rises on a win; the best stays 0 while playing.
        Assert.Equal("Best Streak: 0\nCurrent Streak: 1", Game.WinStreakText.text);
        Assert.Equal("", Game.ValueText.text + Game.DealerValueText.text);

        // A second after the result the clear starts with all four cards still there. They are
        // gone 0.8 s later, the totals are 0, and Deal and Stop are back.
        Run(1);
        Assert.Contains("Sound: ClearTable", Printed);
        Assert.Equal(1, Game.HandsPosAnimator.parameters["Clear"]);
        Assert.Equal(4, Object.FindObjectsOfType<CardObject>().Length);
        Run(0.8f);
        Assert.Empty(Object.FindObjectsOfType<CardObject>());
        Assert.Equal((0, 0), (Game.TotalValue_Player, Game.TotalValue_Dealer));
        Assert.True(Shown("Deal") && Shown("Stop"));
    }

    /// <summary>
    /// Each row gives the dealer's cards, the player's cards, the value of every later card, the
    /// dealer's final card count, the State and the streak after starting at 2. Ace and 6 still
    /// draws, so a soft 17 is not a stand, while 10, 6 draws a 10 and busts at 26. State 1 is a
    /// player win and raises the streak to 3, 2 a higher dealer and 3 a player over 21, both
    /// resetting it to 0, 4 the ace and 10 row, which raises it to 3, and 5 a tie at 17, which
    /// keeps 2.
    /// </summary>
    [Theory]
    [InlineData(new[] { 2, 3 }, new[] { 10, 8 }, 3, 6, 1, 3)]
    [InlineData(new[] { 1, 6 }, new[] { 10, 8 }, 10, 3, 1, 3)]
    [InlineData(new[] { 1, 6, 10 }, new[] { 10, 8 }, 10, 3, 1, 3)]
    [InlineData(new[] { 10, 7 }, new[] { 10, 7 }, 10, 2, 5, 2)]
    [InlineData(new[] { 10, 6 }, new[] { 10, 8 }, 10, 3, 1, 3)]
    [InlineData(new[] { 10, 2 }, new[] { 10, 8, 5 }, 10, 2, 3, 0)]
    [InlineData(new[] { 10, 9 }, new[] { 10, 8 }, 10, 2, 2, 0)]
    [InlineData(new[] { 10, 6 }, new[] { 1, 10 }, 10, 2, 4, 3)]
    public void TheDealerDrawsToSeventeenAndTheResultSetsTheStreak(int[] dealer, int[] player, int deck, int dealerCards, int result, int streak)
    {
        Load("Game");
        Game.CurrentWinStreak = 2;
        Game.UpdateWinStreakText();
        Draw(true, dealer);
        Draw(false, player);
        Deck(deck);
        // Rows with the player on 21 or more reach a result without Stand, so Stand is only called
        // below 21.
        if (Game.TotalValue_Player < 21)
        {
            Game.Stand(false);
        }

        RunUntilResult();
        Assert.Equal(dealerCards, Game.Dealershand.Count);
        Assert.Equal(result, State);
        Assert.Equal(streak, Game.CurrentWinStreak);
        Assert.Equal("Best Streak: 0\nCurrent Streak: " + streak, Game.WinStreakText.text);
        Run(1.5f);
        // After 1.5 s more State is back to 0, except in the ace and 10 row, where it stays at 4.
        Assert.Equal(result == 4 ? 4 : 0, State);
    }

    [Fact]
    public void SoftTotalsShowMinAndMaxAndFallBackOverTwentyOne()
    {
        Load("Game");

        // Two aces give 2/12, counting one as 11. A 10 would make 22 with that ace, so the total
        // falls back to 12 and one number shows.
        Draw(false, 1, 1);
        Assert.Equal("2/12", Game.ValueText.text);
        Assert.Equal(12, Game.TotalValue_Player);
        Draw(false, 10);
        Assert.Equal("12", Game.ValueText.text);
        Assert.Equal(12, Game.TotalValue_Player);
    }

    [Fact]
    public void StopKeepsTheBestStreakAndGoesBackToTheMenu()
    {
        Load("Game");
        Game.BiggestWinStreak = 5;
        Game.CurrentWinStreak = 3;
        // Stop saves the larger streak, so the best of 5 beats the current 3.
        Type("Stop");
        Assert.Equal(5, PlayerPrefs.GetInt("BestStreak"));

        // After a reload that keeps prefs, a current 7 beats the saved 5, the current streak
        // resets to 0, and the menu loads within a second.
        Load("Game", true);
        Game.CurrentWinStreak = 7;
        Type("Stop");
        Assert.Equal(7, PlayerPrefs.GetInt("BestStreak"));
        Assert.Equal(0, Game.CurrentWinStreak);
        Run(1);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);

        Type("Play");
        Run(1);
        // The Game scene reads the saved best of 7 when it starts again.
        Assert.Equal("Best Streak: 7\nCurrent Streak: 0", Game.WinStreakText.text);
    }

    [Fact]
    public void CardsShowTheirSpriteStackAndSettleCentredOnTheAnchor()
    {
        Load("Game");
        // The dealer gets a hidden 10 and a 3, the player a 2 and a 4; playersHand[1] is the 4.
        Deal(10, 2, 3, 4);
        CardObject hidden = Game.Dealershand[0];
        CardObject last = Game.playersHand[1];
        Run(1 / 60f);
        // One frame after the deal the last card is still away from its resting x of 0.5.
        Assert.InRange(last.transform.position.x, 0.6f, 5.9f);

        Run(2);
        // The hidden card shows HiddenCard and the others their own sprite. A hand's second card
        // has sorting order 1, so it draws over the first. The two cards sit at x -0.5 and 0.5,
        // the dealer's at y 2 and the player's at y -2, and do not move afterwards.
        Assert.Same(Game.HiddenCard, hidden.GfxRenderer.sprite);
        Assert.Same(last.assignedCard.CardGFX, last.GfxRenderer.sprite);
        Assert.Equal(1, last.GfxRenderer.sortingOrder);
        Assert.Equal(-0.5f, hidden.transform.position.x, 0.01f);
        Assert.Equal(2, hidden.transform.position.y, 0.01f);
        Assert.Equal(0.5f, last.transform.position.x, 0.01f);
        Assert.Equal(-2, last.transform.position.y, 0.01f);
        Vector3 settled = last.transform.position;
        Run(0.1f);
        Assert.Equal(settled, last.transform.position);
    }

    [Fact]
    public void AValuePanelShowsOnlyWhileItsTextIsNotEmpty()
    {
        Load("Game");
        Image panel = Named<Image>("ValuePanel");
        // The panel is off while its text is empty and turns on within one frame of the text being
        // set.
        Assert.False(panel.enabled);

        Game.ValueText.text = "5";
        Run(1 / 60f);
        Assert.True(panel.enabled);
    }

    [Fact]
    public void SetCardsAutoReadsTheSpriteNames()
    {
        Load("Game");

        // The 52 cards take their values from the sprite names, as in the examples below.
        Assert.Equal(52, Game.cards.Count);
        int Value(string sprite) => Game.cards.Single(card => card.CardGFX.name == sprite).Value1;
        Assert.Equal(2, Value("01_2 of Clubs"));
        Assert.Equal(10, Value("09_10 of Hearts"));
        Assert.Equal(10, Value("12_King of Spades"));
        // Per suit the ace counts 1, the 2 to 10 sum to 54 and the three face cards to 30, so 85
        // per suit and 340 in all.
        Assert.Equal(4 * (1 + 54 + 30), Game.cards.Sum(card => card.Value1));
        Assert.All(Game.cards.Where(card => card.twoValues), card => Assert.Equal((1, 11), (card.Value1, card.Value2)));
        Assert.Equal(4, Game.cards.Count(card => card.twoValues));
    }

    [Fact]
    public void KeysDealHitStandAndStopExceptOnMobile()
    {
        Load("Game");
        // Every card is a 3. The first d deals 3 and 3 to the player, the second hits for 9, and a
        // then stands.
        Deck(3);
        Type("d");
        Run(1.6f);
        Assert.Equal(2, Game.playersHand.Count);
        Type("d");
        Run(1 / 60f);
        Assert.Equal(3, Game.playersHand.Count);
        Type("a");
        Run(1 / 60f);
        Assert.False(Shown("Stand"));
        // After 6 s the result and the clear are over, so a now works as Stop and returns to the
        // menu.
        Run(6);
        Type("a");
        Run(1);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);

        Load("Game");
        Application.isMobilePlatform = true;
        // On a mobile platform the keys do nothing: Deal still shows and the scene stays Game.
        Type("d");
        Type("a");
        Run(1);
        Application.isMobilePlatform = false;
        Assert.True(Shown("Deal"));
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }
}
