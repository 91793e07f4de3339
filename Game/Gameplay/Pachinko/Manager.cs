/*
 * Runs a Pachinko round. Awake creates the raffle logic, collects every Card in the scene and
 * listens for the inserter's end event; Start then deals the numbers. ChangeNumbers builds four
 * sorted 25-number cards from 1 to 75 and gives them to both the card views and the raffle
 * manager. StartGame clears the cards, raffles the balls, starts their animation and sets
 * InStartRaffle. When every ball is in, the state becomes WaitingExtraPurchase or GameFinished,
 * depending on the raffle's extra-enabler result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Gameplay;

namespace Gameplay.Pachinko
{
    public class Manager : MonoBehaviour
    {
        [SerializeField] BallInserter ballInserter;
        PachinkoRaffleManager raffleManager;
        List<Card> cards;
        StateName currentState;

        public RaffleManager RaffleManager { get { return raffleManager; } }
        public StateName CurrentState
        {
            get { return currentState; }
            set
            {
                // Only real changes are broadcast. currentState already defaults to NotStarted, so
                // the assignment in Awake raises nothing.
                if (currentState == value)
                {
                    return;
                }

                currentState = value;

                if (OnCurrentStateUpdate != null)
                {
                    OnCurrentStateUpdate(currentState);
                }
            }
        }

        public event Action<StateName> OnCurrentStateUpdate;

        public enum StateName
        {
            NotStarted,
            InStartRaffle,
            WaitingExtraPurchase,
            InExtraRaffle,
            GameFinished
        }

        void Awake()
        {
            raffleManager = new PachinkoRaffleManager();
            // ChangeNumbers writes to cards[0] through cards[3], so the scene needs at least four
            // cards.
            cards = FindObjectsOfType<Card>().ToList();
            ballInserter.OnAllBallsInserted += OnAllBallsInserted;
            CurrentState = StateName.NotStarted;
        }

        // The cards and their cells find their parts in their own Awake, so they are dealt here.
        void Start()
        {
            ChangeNumbers();
        }

        void OnAllBallsInserted()
        {
            CurrentState = raffleManager.HasExtraEnablerPrize ? StateName.WaitingExtraPurchase : StateName.GameFinished;
            Debug.Log(CurrentState);
        }

        void Clear()
        {
            cards.ForEach(card => card.Clear());
        }


        public void ChangeNumbers()
        {
            List<int> numbers = new List<int>();

            //requires numbers from 1 to 75
            for (int i = 1; i <= 75; i++)
            {
                numbers.Add(i);
            }

            // Worked example: slots 0 to 74 are one full shuffle, so cards 1 to 3 share no
            // numbers. Slots 75 to 99 are the first 25 of a second shuffle, so card 4 may repeat
            // numbers from the other cards but never repeats one within itself.
            int[] numberPerCard = new int[100];
            List<int> card1 = new List<int>();
            List<int> card2 = new List<int>();
            List<int> card3 = new List<int>();
            List<int> card4 = new List<int>();

            //shuffle then goes all the way through
            //then shuffle again
            //shuffle makes me repeat the last sequency to get a 100
            Shuffle(numbers);

            for (int i = 0; i < 75; i++)
            {
                numberPerCard[i] = numbers[i];
            }

            Shuffle(numbers);
            for (int i = 75; i < 100; i++)
            {
                numberPerCard[i] = numbers[i - 75];
            }

            // Card k (0-based) takes slots 25k to 25k+24.
            for (int i = 0; i < 25; i++)
            {
                card1.Add(numberPerCard[i]);
                card2.Add(numberPerCard[i + 25]);
                card3.Add(numberPerCard[i + 50]);
                card4.Add(numberPerCard[i + 75]);
            }

            // Sorting makes the numbers fill each card's cells in ascending order.
            card1.Sort();
            card2.Sort();
            card3.Sort();
            card4.Sort();
            cards[0].Numbers = card1;
            cards[1].Numbers = card2;
            cards[2].Numbers = card3;
            cards[3].Numbers = card4;

            List<List<int>> cardList = new List<List<int>>();

            cardList.Add(card1);
            cardList.Add(card2);
            cardList.Add(card3);
            cardList.Add(card4);
            raffleManager.SetCards(cardList);

        }

        public void ChangeBid()
        {

        }


        public void StartGame(bool turbo)
        {
            Clear();
            List<int> balls = raffleManager.StartRaffle(4, 4);
            ballInserter.RunAnimation(balls, turbo);
            // The state changes after the animation has been started, so listeners see
            // InStartRaffle while the balls are falling.
            CurrentState = StateName.InStartRaffle;
        }


        public void AutoPlay()
        {

        }

        /// <summary>
        /// An in-place Fisher–Yates shuffle: each position in turn is swapped with a random
        /// position from itself to the end.
        /// </summary>
        protected void Shuffle<T>(List<T> list)
        {
            for (int l = 0; l < list.Count; l++)
            {
                T temp = list[l];
                // Integer Random.Range excludes the max, so any index l..Count-1 can be picked,
                // including l itself.
                int randomIndex = UnityEngine.Random.Range(l, list.Count);
                list[l] = list[randomIndex];
                list[randomIndex] = temp;
            }
        }
    }
}
