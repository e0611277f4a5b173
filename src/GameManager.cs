/*
 * Runs a blackjack table: it builds Card values from sprites, deals animated CardObjects into the
 * player and dealer hands, recomputes a hand's total after every card, plays the dealer's turn,
 * and settles the round with a win streak. Control passes from Deal to Hit or Stand (buttons or
 * the A/D keys), then to DealersTurn, Stand(true), Win, Lose or Push, DisplayResult and
 * RemoveAllCards, which shows Deal and Stop again. Which buttons are active doubles as the game's
 * phase. Every step shares playersHand, Dealershand and cardsLeft. The best streak persists in
 * PlayerPrefs under "BestStreak".
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by CardObject for layout and sprites; a later instance replaces an
    /// earlier one.
    /// </summary>
    public static GameManager instance;

    public Transform dealerPos;
    public Transform playerPos;
    public Transform deckOrigin;
    [Space]
    public CardObject CardObjectPrefab;
    public Sprite HiddenCard;
    public Sprite[] cardGFX;
    [Space]
    public TMP_Text ValueText;
    public TMP_Text DealerValueText;
    public TMP_Text WinStreakText;
    [Space]
    public Button HitButton;
    public Button StandButton;
    [Space]
    public Button DealButton;
    public Button StopButton;
    [Space]
    public Animator HandsPosAnimator;
    [Space]
    public int CurrentWinStreak;
    public int BiggestWinStreak;
    [Space]
    public int TotalValue_Player;
    public int TotalValue_Dealer;

    [Space]
    public List<Card> cards = new List<Card>();
    [Space]
    public List<CardObject> playersHand = new List<CardObject>();
    public List<CardObject> Dealershand = new List<CardObject>();

    [Space]
    public float cardSpacing = 1;

    /// <summary>
    /// Undealt cards, removed one by one as they are dealt and not refilled between rounds, so a
    /// refill can happen in the middle of a round.
    /// </summary>
    public List<Card> cardsLeft = new List<Card>();

    [Space]
    public Animator resultAnimator;

    /// <summary>
    /// A card's points: Value1 alone, or Value1 and Value2 when twoValues is set, which the ace
    /// built by AutoSetCards uses as 1 or 11.
    /// </summary>
    [System.Serializable]
    public class Card
    {
        public Sprite CardGFX;

        public bool twoValues;
        public int Value1;
        public int Value2;

        public Card(Sprite gfx, int value1, int value2)
        {
            CardGFX = gfx;
            Value1 = value1;
            Value2 = value2;

            twoValues = true;
        }

        public Card(Sprite gfx, int value1)
        {
            CardGFX = gfx;
            Value1 = value1;

            twoValues = false;
        }

    }


    /// <summary>
    /// True while the dealer plays; only then does CalcTotalValues write the dealer total to the
    /// screen.
    /// </summary>
    bool dealersTurn;

    public void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Rebuilds cards from cardGFX by sprite name. A number card is matched by the first digit
    /// value from 2 to 10 found in the name after its first three characters. Names containing Ace
    /// add a 1/11 card, and Jack, Queen or King add a 10.
    /// </summary>
    [ContextMenu("SetCardsAuto")]
    public void AutoSetCards()
    {
        cards.Clear();

        for (int i = 0; i < cardGFX.Length; i++)
        {
            for (int j = 2; j < 11; j++)
            {
                if (cardGFX[i].name.Remove(0,3).Contains(j.ToString()))
                {
                    cards.Add(new Card(cardGFX[i],j));
                    break;
                }
            }

            if(cardGFX[i].name.Contains("Ace"))
            {
                cards.Add(new Card(cardGFX[i], 1, 11));
            }

            if (cardGFX[i].name.Contains("Jack"))
            {
                cards.Add(new Card(cardGFX[i], 10));
            }

            if (cardGFX[i].name.Contains("Queen"))
            {
                cards.Add(new Card(cardGFX[i], 10));
            }

            if (cardGFX[i].name.Contains("King"))
            {
                cards.Add(new Card(cardGFX[i], 10));
            }
        }
    }

    /// <summary>
    /// Folds the current streak into the best one, saves it for Start to read next time, and fades
    /// to the main menu scene.
    /// </summary>
    public void Stop()
    {
        if(CurrentWinStreak > BiggestWinStreak)
        {
            BiggestWinStreak = CurrentWinStreak;
        }

        CurrentWinStreak = 0;
        PlayerPrefs.SetInt("BestStreak", BiggestWinStreak);

        UpdateWinStreakText();

        TransitionManager.instance.LoadScene("Main Menu");
    }

    public void UpdateWinStreakText()
    {
        WinStreakText.text = string.Format("Best Streak: {0}\nCurrent Streak: {1}", BiggestWinStreak, CurrentWinStreak);
    }

    /// <summary>
    /// Hiding Deal and Stop also disables their A/D shortcuts in Update while cards are being
    /// dealt.
    /// </summary>
    public void DealCards()
    {
        DealButton.gameObject.SetActive(false);
        StopButton.gameObject.SetActive(false);

        StartCoroutine(Deal());
    }

    /// <summary>
    /// Deals dealer, player, dealer, player half a second apart, with the dealer's first card face
    /// down.
    /// </summary>
    IEnumerator Deal()
    {
        SpawnRandomCard(true,true);

        yield return new WaitForSeconds(0.5F);

        SpawnRandomCard(false);

        yield return new WaitForSeconds(0.5F);

        SpawnRandomCard(true);

        yield return new WaitForSeconds(0.5F);

        SpawnRandomCard(false);

        // A player 21 on two cards has already called Stand(false) from CalcTotalValues, so Hit
        // and Stand stay hidden while the dealer's turn runs.
        if (TotalValue_Player != 21)
        {
            HitButton.gameObject.SetActive(true);
            StandButton.gameObject.SetActive(true);
        }

        
    }

    public void Hit()
    {
        SpawnRandomCard(false);
    }


    /// <summary>
    /// Compares by reference, so it looks for the exact Card object from cards in the given hand.
    /// </summary>
    bool ContainsCard(Card card, bool dealer)
    {
        if (dealer)
        {
            for (int i = 0; i < Dealershand.Count; i++)
            {
                if (Dealershand[i].assignedCard == card)
                {
                    return true;
                }
            }
        }
        else
        {
            for (int i = 0; i < playersHand.Count; i++)
            {
                if (playersHand[i].assignedCard == card)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// An overload of SpawnRandomCard that can deal the card hidden. When cardsLeft is empty, the
    /// deck is reshuffled from the full list, less the cards on the table.
    /// </summary>
    public void SpawnRandomCard(bool dealer, bool hidden)
    {
        CardObject spawned = Instantiate(CardObjectPrefab, deckOrigin.position, Quaternion.identity);

        // A refill leaves out every card already on the table, so no card appears twice at once.
        if(cardsLeft.Count == 0)
        {
            cardsLeft = new List<Card>(cards);
            cardsLeft.RemoveAll(card => ContainsCard(card, true) || ContainsCard(card, false));
        }

        int rndIndex = Random.Range(0, cardsLeft.Count);
        while (ContainsCard(cardsLeft[rndIndex],dealer))
        {
            rndIndex = Random.Range(0, cardsLeft.Count);
        }

        spawned.assignedCard = cardsLeft[rndIndex];
        cardsLeft.RemoveAt(rndIndex);

        spawned.DealersHand = dealer;
        spawned.hidden = hidden;
        if (dealer)
        {
            Dealershand.Add(spawned);
            // Index is the card's slot in its hand and sets CardObject's ordering and x position.
            // The total is recomputed at once, and for the player this can end the turn at 21 or
            // more.
            spawned.Index = Dealershand.Count - 1;
            CalcTotalValues(true);
        }
        else
        {
            playersHand.Add(spawned);
            spawned.Index = playersHand.Count - 1;
            CalcTotalValues(false);
        }

        PlayRandomCardSFX();
    }
    /// <summary>
    /// Repeats the two-argument overload's steps with the card always face up.
    /// </summary>
    public void SpawnRandomCard(bool dealer)
    {
        CardObject spawned = Instantiate(CardObjectPrefab, deckOrigin.position, Quaternion.identity);

        if (cardsLeft.Count == 0)
        {
            cardsLeft = new List<Card>(cards);
            cardsLeft.RemoveAll(card => ContainsCard(card, true) || ContainsCard(card, false));
        }

        int rndIndex = Random.Range(0, cardsLeft.Count);
        while (ContainsCard(cardsLeft[rndIndex], dealer))
        {
            rndIndex = Random.Range(0, cardsLeft.Count);
        }

        spawned.assignedCard = cardsLeft[rndIndex];
        cardsLeft.RemoveAt(rndIndex);

        spawned.DealersHand = dealer;
        spawned.hidden = false;
        if (dealer)
        {
            Dealershand.Add(spawned);
            spawned.Index = Dealershand.Count - 1;
            CalcTotalValues(true);
        }
        else
        {
            playersHand.Add(spawned);
            spawned.Index = playersHand.Count - 1;
            CalcTotalValues(false);
        }

        PlayRandomCardSFX();
    }

    /// <summary>
    /// Loads the saved best streak (0 when none is stored) and fills the draw pile before the first
    /// deal.
    /// </summary>
    void Start()
    {
        BiggestWinStreak = PlayerPrefs.GetInt("BestStreak");

        cardsLeft = new List<Card>(cards);
        UpdateWinStreakText();
    }


    /// <summary>
    /// Setting dealersTurn before CalcTotalValues makes the dealer total appear, and every dealer
    /// card is then turned face up.
    /// </summary>
    IEnumerator DealersTurn()
    {
        dealersTurn = true;
        CalcTotalValues(true);
        for (int i = 0; i < Dealershand.Count; i++)
        {
            Dealershand[i].hidden = false;
        }

        PlayRandomCardSFX();
        yield return new WaitForSeconds(1);


        // && binds before ||, so the dealer stops without drawing when the player has a two-card
        // 21, is already behind, or has busted.
        if(TotalValue_Player == 21 && playersHand.Count == 2 || TotalValue_Dealer > TotalValue_Player || TotalValue_Player > 21)
        {
            Stand(true);
        }
        else
        {
            for (int i = 0; i < Dealershand.Count; i++)
            {
                Dealershand[i].hidden = false;
            }

            // Each draw updates TotalValue_Dealer through SpawnRandomCard, which is what ends this
            // loop.
            while (TotalValue_Dealer <= 16)
            {
                SpawnRandomCard(true);
                yield return new WaitForSeconds(0.5F);
            }

            // A total of 17 counting an ace as 11 draws one more card: the cards' lowest values
            // then add up to 7. Only the first ace found triggers a draw.
            if (TotalValue_Dealer == 17 && Dealershand.Sum(card => card.assignedCard.Value1) == 7) // hit on soft 17
            {
                for (int i = 0; i < Dealershand.Count; i++)
                {
                    if (Dealershand[i].assignedCard.twoValues)
                    {
                        SpawnRandomCard(true);
                        yield return new WaitForSeconds(0.5F);
                        break;
                    }
                }

            }

            // Covers a soft-17 draw that drops the total below 17. For example, A and 6 make 17,
            // then a 9 gives 26 high and 16 low, so the total falls to 16 and the dealer draws
            // again.
            while (TotalValue_Dealer <= 16)
            {
                SpawnRandomCard(true);
                yield return new WaitForSeconds(0.5F);
            }

            Stand(true);
        }
    }

    /// <summary>
    /// Stand(false) is the player's stand: it hides the action buttons and starts the dealer's
    /// turn. Stand(true) settles the round from the two totals.
    /// </summary>
    public void Stand(bool dealer)
    {
        if(!dealer)
        {
            HitButton.gameObject.SetActive(false);
            StandButton.gameObject.SetActive(false);
            StartCoroutine(DealersTurn());
        }
        else
        {
            dealersTurn = false;

            // A player bust is handled before any comparison, so a player over 21 loses even when
            // the dealer has also busted.
            if(TotalValue_Dealer > 21 && TotalValue_Player <= 21)
            {
                Win();
            }
            else if(TotalValue_Player > 21)
            {
                Lose();
            }
            else if (TotalValue_Dealer <= 21 && TotalValue_Player <= 21)
            {
                if (TotalValue_Dealer == TotalValue_Player)
                {
                    Push();
                }
                else if (TotalValue_Dealer > TotalValue_Player)
                {
                    Lose();
                }
                else if (TotalValue_Dealer < TotalValue_Player)
                {
                    Win();
                }
            }
        }
    }

    /// <summary>
    /// Result codes are 1 win, 2 lose, 3 bust, 4 blackjack and 5 push. The code picks the sound and
    /// drives the animator's State, which is reset to 0 before the table clears.
    /// </summary>
    IEnumerator DisplayResult(int result)
    {
        switch(result)
        {
            case 1:
                AudioManager.instance.Play("Win");
                break;
            case 2:
                AudioManager.instance.Play("Lose");
                break;
            case 3:
                AudioManager.instance.Play("Bust");
                break;
            case 4:
                AudioManager.instance.Play("Blackjack");
                break;
            case 5:
                AudioManager.instance.Play("Push");
                break;
        }


        resultAnimator.SetInteger("State", result);

        // Blackjack holds for 1.9 s and other results for 0.9 s. With the 0.1 s after the reset, a
        // result lasts 2 s or 1 s before clearing starts.
        yield return new WaitForSeconds((result == 4? 2 : 1) - 0.1F);

        resultAnimator.SetInteger("State", 0);

        yield return new WaitForSeconds(0.1F);
        
        StartCoroutine(RemoveAllCards());
    }

    void PlayRandomCardSFX()
    {
        // Random.Range with int arguments excludes the maximum, so this picks one of Card 1 to
        // Card 4.
        AudioManager.instance.Play("Card " + Random.Range(1, 5));
    }

    /// <summary>
    /// Empties both total texts and raises the streak. A win with exactly two cards totalling 21
    /// shows the blackjack result.
    /// </summary>
    void Win()
    {
        ValueText.text = "";
        DealerValueText.text = "";

        CurrentWinStreak += 1;

        HitButton.gameObject.SetActive(false);
        StandButton.gameObject.SetActive(false);

        UpdateWinStreakText();
        if (playersHand.Count == 2 && TotalValue_Player == 21) // blackjack instant win
        {
            StartCoroutine(DisplayResult(4));
        }
        else
        {
            StartCoroutine(DisplayResult(1));
        }
    }
    /// <summary>
    /// Resets the streak; a player over 21 gets the bust result instead of a plain loss.
    /// </summary>
    void Lose()
    {
        ValueText.text = "";
        DealerValueText.text = "";

        CurrentWinStreak = 0;

        HitButton.gameObject.SetActive(false);
        StandButton.gameObject.SetActive(false);

        UpdateWinStreakText();

        if (TotalValue_Player > 21)
        {
            StartCoroutine(DisplayResult(3)); // BUST
        }
        else
        {
            StartCoroutine(DisplayResult(2));
        }
    }
    /// <summary>
    /// A tie leaves the streak unchanged.
    /// </summary>
    void Push()
    {
        ValueText.text = "";
        DealerValueText.text = "";

        HitButton.gameObject.SetActive(false);
        StandButton.gameObject.SetActive(false);

        StartCoroutine(DisplayResult(5));
    }

    /// <summary>
    /// Waits 0.8 s for the clear animation, then destroys every card, zeroes both totals and shows
    /// Deal and Stop for the next round.
    /// </summary>
    public IEnumerator RemoveAllCards()
    {
        AudioManager.instance.Play("ClearTable");
        HandsPosAnimator.SetTrigger("Clear");

        yield return new WaitForSeconds(0.8f);

        for (int i = 0; i < playersHand.Count; i++)
        {
            Destroy(playersHand[i].gameObject);
        }
        for (int i = 0; i < Dealershand.Count; i++)
        {
            Destroy(Dealershand[i].gameObject);
        }

        playersHand.Clear();
        Dealershand.Clear();

        TotalValue_Dealer = 0;
        TotalValue_Player = 0;

        DealButton.gameObject.SetActive(true);
        StopButton.gameObject.SetActive(true);
    }


    /// <summary>
    /// Totals a hand two ways. minValue counts every card at Value1, and maxValue counts the first
    /// two-valued card at Value2 and the rest at Value1. For A and 6, min is 7 and max is 17, so
    /// the total is 17 and the text reads 7/17. After a 9, max is 26, over 21, so the total falls
    /// back to min, 16.
    /// </summary>
    public void CalcTotalValues(bool dealer) //dealer / player
    {
        int minValue = 0;
        int maxValue = 0;

        int amountOfTwoValues = 0;

        if(!dealer)
        {
            for (int i = 0; i < playersHand.Count; i++)
            {
                if (playersHand[i].assignedCard.twoValues)
                {
                    minValue += playersHand[i].assignedCard.Value1;

                    if(amountOfTwoValues == 0)
                    {
                        maxValue += playersHand[i].assignedCard.Value2;
                    }
                    else
                    {
                        maxValue += playersHand[i].assignedCard.Value1;
                    }

                    amountOfTwoValues++;
                }
                else
                {
                    minValue += playersHand[i].assignedCard.Value1;
                    maxValue += playersHand[i].assignedCard.Value1;
                }
            }


            // With no two-valued card the two sums match, so this branch shows a single number.
            if (minValue >= maxValue) // if min is higher than max, keep showing min
            {
                TotalValue_Player = minValue;
                ValueText.text = TotalValue_Player.ToString();
            }
            else if (maxValue <= 21)
            {
                TotalValue_Player = maxValue;
                ValueText.text = minValue + "/" + maxValue;
            }
            else if (maxValue > 21)
            {
                TotalValue_Player = minValue;
                ValueText.text = TotalValue_Player.ToString();
            }



            // Reaching 21 or going over starts the dealer's turn without waiting for the player.
            if (TotalValue_Player == 21 || TotalValue_Player > 21)
            {
                Stand(false);
            }
        }
        else
        {
            for (int i = 0; i < Dealershand.Count; i++)
            {
                if (Dealershand[i].assignedCard.twoValues)
                {
                    minValue += Dealershand[i].assignedCard.Value1;

                    if (amountOfTwoValues == 0)
                    {
                        maxValue += Dealershand[i].assignedCard.Value2;
                    }
                    else
                    {
                        maxValue += Dealershand[i].assignedCard.Value1;
                    }

                    amountOfTwoValues++;
                }
                else
                {
                    minValue += Dealershand[i].assignedCard.Value1;
                    maxValue += Dealershand[i].assignedCard.Value1;
                }
            }

            if (minValue >= maxValue) // if min is higher than max, keep showing min
            {
                TotalValue_Dealer = minValue;
                // The dealer text stays unchanged until dealersTurn is set, so no total hints at
                // the face-down card during the player's turn.
                if (dealersTurn)
                {
                    DealerValueText.text = TotalValue_Dealer.ToString();
                }
            }
            else if (maxValue <= 21)
            {
                TotalValue_Dealer = maxValue;
                if (dealersTurn)
                {
                    DealerValueText.text = minValue + "/" + maxValue;
                }
            }
            else if(maxValue > 21)
            {
                TotalValue_Dealer = minValue;
                if (dealersTurn)
                {
                    DealerValueText.text = TotalValue_Dealer.ToString();
                }
            }

        }


    }

    /// <summary>
    /// Keyboard shortcuts off mobile. A means Stop between rounds or Stand during the player's
    /// turn, and D means Deal or Hit; the active buttons decide which one applies.
    /// </summary>
    public void Update()
    {
        if(!Application.isMobilePlatform)
        {
            if(Input.GetKeyDown(KeyCode.A))
            {
                if (StopButton.isActiveAndEnabled)
                {
                    Stop();
                }
                else if(StandButton.isActiveAndEnabled)
                {
                    Stand(false);
                }
            }
            else if(Input.GetKeyDown(KeyCode.D))
            {
                if (DealButton.isActiveAndEnabled)
                {
                    DealCards();
                }
                else if(HitButton.isActiveAndEnabled)
                {
                    Hit();
                }
            }
        }
    }

}
