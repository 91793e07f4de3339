/*
 * Simulates raffles. It clears all PlayerPrefs, builds four random 15-number cards from 1 to 90
 * and gives them to a new ShowBallRaffleManager. A coroutine then plays ten games per frame
 * without end: StartRaffle(4, 4), ten RaffleExtra(20) calls, and FinishGame with the computed
 * gain. It tracks the highest gain rate seen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test1 : MonoBehaviour
{
    private ShowBallRaffleManager raffleManager;

    private void Awake()
    {
        // This wipes every saved key, including the raffle totals, so each run starts from zero.
        PlayerPrefs.DeleteAll();
        raffleManager = new ShowBallRaffleManager();
        CreateCards();
    }

    private void CreateCards()
    {
        List<int> fullNumbers = new List<int>();

        // The pool holds the values 1 through 90.
        for (int i = 0; i < 90; i++)
            fullNumbers.Add(i + 1);

        int[] numbers = new int[90];
        List<int> card1 = new List<int>();
        List<int> card2 = new List<int>();
        List<int> card3 = new List<int>();
        List<int> card4 = new List<int>();

        Shuffle(fullNumbers);

        for (int i = 0; i < 90; i++)
            numbers[i] = fullNumbers[i];

        // The cards take disjoint slices 0–14, 15–29, 30–44 and 45–59 of the shuffled pool, so no
        // number repeats across cards and the last 30 are left out.
        for (int i = 0; i < 15; i++)
        {
            card1.Add(numbers[i]);
            card2.Add(numbers[i + 15]);
            card3.Add(numbers[i + 30]);
            card4.Add(numbers[i + 45]);
        }

        card1.Sort();
        card2.Sort();
        card3.Sort();
        card4.Sort();
        List<List<int>> cards = new List<List<int>>();
        cards.Add(card1);
        cards.Add(card2);
        cards.Add(card3);
        cards.Add(card4);

        raffleManager.SetCards(cards);
    }

    /// <summary>
    /// Each index in turn is swapped with a random index drawn from the whole list.
    /// </summary>
    protected void Shuffle<T>(List<T> list)
    {
        for (var i = 0; i < list.Count; i++)
        {
            var temp = list[i];
            var randomIndex = UnityEngine.Random.Range(0, list.Count);
            list[i] = list[randomIndex];

            list[randomIndex] = temp;
        }
    }

    private IEnumerator Start()
    {
        int count = 1;
        float max = -1;

        while (true)
        {
            for (int j = 0; j < 10; j++)
            {
                raffleManager.StartRaffle(4, 4);

                for (int i = 0; i < 10; i++)
                    raffleManager.RaffleExtra(20);

                float rate = raffleManager.InstantGainRate;
                float gain = raffleManager.InstantTotalGain;

                raffleManager.FinishGame(raffleManager.CalculateTotalGain());

                // The maximum is read after FinishGame, so it includes the finished game.
                if (raffleManager.InstantGainRate > max)
                {
                    max = raffleManager.InstantGainRate;
                }

                count++;
            }

            // Yielding once per frame lets the endless loop run without freezing the player.
            yield return null;
        }
    }
}
