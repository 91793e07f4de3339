/*
 * Chooses which ball numbers are drawn so that the ratio of paid-out prize value to bids spent
 * stays under caps read from PlayerPrefs. The code expects SetGameNumbers first; then, for each
 * game, Raffle, any RaffleExtra calls, SetGain with the real win, and GameFinished to save the
 * totals. Raffle places whole prize patterns on cards by following a ten-game level routine. It
 * then adds an extra prize left one number short, fills the normal slots with numbers that
 * complete nothing, and pads the extra slots with zeros. raffledNumbers and availableNumbers share
 * the game's numbers between them, and simulationTotalGain tracks the payout the current draw is
 * expected to produce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PrizeManager
{
    private const string PF_MAX_RATE = "MaxRate";
    private const string PF_LEVEL4_PROBABILITY_INCREASE = "Level4ProbabilityIncrease";
    private const string PF_SPENT_STEP_REDUCTION_FOR_BINGO = "SpentStepReductionForBingo";
    private const string PF_HIGH_LEVEL_PROBABILITY = "HighLevelProbability";
    private const string PF_NONE_PRIZE_PROBABILITY = "NonePrizeProbability";
    private const string PF_MIN_EXTRAS_EACH_ROUTINE = "MinExtrasEachRoutine";

    private const string PF_TOTAL_SPENT = "TotalSpent";
    private const string PF_TOTAL_GAIN = "TotalGain";
    private const string PF_GAME_COUNT = "ShowBall-GameCount";
    private const string PF_SPENT_SINCE_LAST_PRIZE = "SpentSinceLastPrize";

    private const string PF_EXTRA_ENABLED_REMAINDER = "ShowBall-ExtraEnabledRemainder";

    private float maxRate = 0.67f;
    private float level4ProbabilityIncrease = 0.02f;
    private int spentStepReductionForBingo = 20000;
    private float highLevelProbability = 0.5f;
    private float nonePrizeProbability = 0.33f;
    private int minExtrasEachRoutine = 5;

    private int normalBallsAmount;
    private int extraBallsAmount;

    private int totalSpent;
    private int totalGain;

    private List<Prize> prizes;
    private Prize maxPrize;
    private float probabilitiesSum;

    private List<int> raffledNumbers;
    private List<int> availableNumbers;
    private List<int> gameNumbers;

    private int gameCount;

    /// <summary>
    /// Extra enabler games still owed in the current routine; SelectExtraEnablerPrizes counts it
    /// down and SelectRoutine refills it.
    /// </summary>
    private int extraEnabledRemainder;

    private float spentSinceLastPrize;

    /// <summary>
    /// Before anything is spent, totalSpent is 0 and the float division gives NaN or infinity
    /// instead of throwing.
    /// </summary>
    public float GainRate { get { return (float)totalGain / totalSpent; } }
    public int Gain { get { return totalGain; } }
    public int SimulationGain { get { return simulationTotalGain; } }
    public int Spent { get { return totalSpent; } }

    /// <summary>
    /// Cap on gain over spent that drops by 0.01 for each full spentStepReductionForBingo spent
    /// without a prize. For example, maxRate 0.67, a step of 20000 and 45000 spent since the last
    /// prize give floor(2.25) = 2 steps and a cap of 0.65. There is no lower bound.
    /// </summary>
    private float NormalMaxRate
    {
        get
        {
            if (spentSinceLastPrize < spentStepReductionForBingo)
            {
                return maxRate;
            }
            else
            {
                var steps = (float)Mathf.FloorToInt(spentSinceLastPrize / spentStepReductionForBingo);
                var reduction = steps * 0.01f;
                return maxRate - reduction;
            }
        }
    }

    /// <summary>
    /// Level 4 prizes get a looser cap, for example 0.65 + 0.02 = 0.67.
    /// </summary>
    private float Level4MaxRate { get { return NormalMaxRate + level4ProbabilityIncrease; } }

    /// <summary>
    /// Prizes grouped by Level, leaving out level 5; SelectPrizes looks up the level named by the
    /// routine.
    /// </summary>
    Dictionary<int, List<Prize>> levelPrizes;
    /// <summary>
    /// Each routine is a ten-game sequence of prize levels from 1 to 4.
    /// </summary>
    List<List<int>> routines;
    List<int> currentRoutine;
    int currentRoutineStartGame;

    int simulationTotalGain;

    List<List<int>> cards;

    /// <summary>
    /// Prizes flagged Extra, which are the candidates for the one-short setups made by
    /// TryToInsertExtraEnablerPrize.
    /// </summary>
    List<Prize> extraPrizes;

    /// <summary>
    /// Prize values are multiplied by this per-card share of the bid to give the payout.
    /// </summary>
    int prizeMultiplier;

    public PrizeManager(int normalBallsAmount, int extraBallsAmount, List<Prize> prizes)
    {
        // Settings are stored as percentages (except the two integer counts) and converted to
        // fractions; the defaults match the field initializers.
        maxRate = PlayerPrefs.GetFloat(PF_MAX_RATE, 67f) / 100f;
        level4ProbabilityIncrease = PlayerPrefs.GetFloat(PF_LEVEL4_PROBABILITY_INCREASE, 2) / 100f;
        spentStepReductionForBingo = (int)PlayerPrefs.GetFloat(PF_SPENT_STEP_REDUCTION_FOR_BINGO, 20000);
        highLevelProbability = PlayerPrefs.GetFloat(PF_HIGH_LEVEL_PROBABILITY, 50) / 100f;
        nonePrizeProbability = PlayerPrefs.GetFloat(PF_NONE_PRIZE_PROBABILITY, 33) / 100f;
        minExtrasEachRoutine = (int)PlayerPrefs.GetFloat(PF_MIN_EXTRAS_EACH_ROUTINE, 5);

        // LoadStatistics replaces this with the stored value.
        spentSinceLastPrize = 0;

        LoadStatistics();

        this.normalBallsAmount = normalBallsAmount;
        this.extraBallsAmount = extraBallsAmount;

        this.prizes = prizes;

        raffledNumbers = new List<int>();

        gameNumbers = new List<int>();

        probabilitiesSum = 0;

        // Total weight used by the parameterless GetRandomPrize.
        foreach (var p in prizes)
        {
            probabilitiesSum += p.Probability;
        }

        levelPrizes = new Dictionary<int, List<Prize>>();

        extraPrizes = new List<Prize>();

        // p2 becomes a fragment of p when every index in p2's pattern also lies in p's pattern, so
        // winning p also wins p2 on the same card. RemoveFragmentPrizes later drops such a p2 so
        // its value is counted only once. Two prizes with identical patterns are fragments of each
        // other.
        foreach (var p in prizes)
        {
            var pattern = p.Pattern.ToList();

            foreach (var p2 in prizes)
            {
                if (p2 == p) continue;

                var pattern2 = p2.Pattern.ToList();

                var isFragment = pattern2.TrueForAll(n => pattern.Contains(n));

                if (isFragment)
                {
                    p.FragmentPrizes.Add(p2);
                }
            }

            // The routines use levels 1 to 4, so each of those levels must appear here; otherwise
            // SelectPrizes throws KeyNotFoundException.
            if (p.Level != 5)
            {
                List<Prize> prizesOfLevel;

                if (!levelPrizes.TryGetValue(p.Level, out prizesOfLevel))
                {
                    prizesOfLevel = new List<Prize>();
                    levelPrizes.Add(p.Level, prizesOfLevel);
                }

                prizesOfLevel.Add(p);
            }

            if (p.Extra)
            {
                extraPrizes.Add(p);
            }

            // The highest Value wins; on ties the earlier prize is kept because the comparison is
            // strict.
            if (maxPrize == null || maxPrize.Value < p.Value)
            {
                maxPrize = p;
            }
        }

        // SelectRoutine picks a new routine once currentRoutine.Count games have passed.
        routines = new List<List<int>>();
        routines.Add(new List<int>()
        {
            2, 3, 2, 3, 1, 3, 1, 4, 2, 1
        });
        routines.Add(new List<int>()
        {
            3, 1, 3, 2, 4, 1, 3, 2, 1, 2
        });
        routines.Add(new List<int>()
        {
            1, 3, 3, 1, 4, 2, 1, 2, 3, 2
        });
    }

    private void LoadStatistics()
    {
        totalSpent = PlayerPrefs.GetInt(PF_TOTAL_SPENT, 0);
        totalGain = PlayerPrefs.GetInt(PF_TOTAL_GAIN, 0);

        // The -1 default makes the first NewGame bring the count to 0, which is the routine offset
        // that SelectRoutine and SelectPrizes expect.
        gameCount = PlayerPrefs.GetInt(PF_GAME_COUNT, -1);
        spentSinceLastPrize = PlayerPrefs.GetFloat(PF_SPENT_SINCE_LAST_PRIZE);

        // The simulated payout starts from the real total, so the rate checks include the stored
        // gain.
        simulationTotalGain = totalGain;
    }

    /// <summary>
    /// Called only from GameFinished, so this is the only place where totals are written to
    /// PlayerPrefs.
    /// </summary>
    private void SaveStatistics()
    {
        PlayerPrefs.SetInt(PF_TOTAL_SPENT, totalSpent);
        PlayerPrefs.SetInt(PF_TOTAL_GAIN, totalGain);

        PlayerPrefs.SetInt(PF_GAME_COUNT, gameCount);
        PlayerPrefs.SetFloat(PF_SPENT_SINCE_LAST_PRIZE, spentSinceLastPrize);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// The cards list is kept by reference, so ShuffleCards later reorders the caller's list in
    /// place. Every card number is flattened into gameNumbers, the pool that NewGame copies for
    /// each game; a number on two cards appears twice. This must run before Raffle, since cards is
    /// null until then.
    /// </summary>
    public void SetGameNumbers(List<List<int>> cards)
    {
        this.cards = cards;

        gameNumbers.Clear();

        foreach (var c in cards)
        {
            foreach (var n in c)
            {
                gameNumbers.Add(n);
            }
        }
    }

    /// <summary>
    /// A zero win changes nothing. Any other win restarts the spent since the last prize.
    /// </summary>
    public void SetGain(int value)
    {
        if (value == 0)
        {
            return;
        }

        // simulationTotalGain is left alone here; NewGame resets it from totalGain at the next
        // game.
        totalGain += value;
        spentSinceLastPrize = 0;
    }

    /// <summary>
    /// The steps run in this order for these reasons. NewGame resets the number pools. The card
    /// shuffle decides which cards get planted prizes. SelectRoutine must run before SelectPrizes
    /// because it may restart the routine. Prizes go in before the neutral fill, which only tops up
    /// to normalBallsAmount. Zeros come last so the extra slots sit at the end. The returned list
    /// is the internal raffledNumbers, which later calls change.
    /// </summary>
    public List<int> Raffle(int bid, int cardsAmount)
    {
        if (ScoreManager.Instance) ScoreManager.Instance.AddScore(bid);

        NewGame(bid, cardsAmount);

        ShuffleCards();

        SelectRoutine();

        SelectPrizes();

        SelectExtraEnablerPrizes();

        CompleteRaffleWithNeutralNumbers();

        CompleteWithZeros();

        ShuffleNumbers();

        return raffledNumbers;
    }

    /// <summary>
    /// The bid counts as spent first, which lowers the rate. If the simulated rate already reaches
    /// the level 4 cap, a number that completes nothing is returned.
    /// </summary>
    public int RaffleExtra(int bid)
    {
        if (ScoreManager.Instance) ScoreManager.Instance.AddScore(bid);

        AddExtraSpent(bid);

        var rate = (float)simulationTotalGain / totalSpent;

        if (rate >= Level4MaxRate)
        {
            return InsertNeutralNumber();
        }

        // Candidates are card prizes one number away from winning, minus any prize already won on
        // any card in this game.
        var lusciousPrizes = GetLusciousPrizes();

        var oldPrizes = GetRaffledPrizes(true);

        lusciousPrizes.RemoveAll((lp) => oldPrizes.Find((op) => op.Prize == lp.Prize) != null);

        while (lusciousPrizes.Count > 0)
        {
            // The top prize is tried first when it is a candidate; otherwise candidates are tried
            // in random order.
            var cardPrize = lusciousPrizes.Find(lp => lp.Prize == maxPrize);

            if (cardPrize == null)
            {
                cardPrize = lusciousPrizes[UnityEngine.Random.Range(0, lusciousPrizes.Count)];
            }

            lusciousPrizes.Remove(cardPrize);

            // The single missing number is drawn on trial, and the resulting gain decides whether
            // it stays.
            var n = cardPrize.Prize.GetRemainderNumbers(cardPrize.Card, raffledNumbers)[0];

            InsertNumber(n);

            List<CardPrize> newPrizes;
            var newGain = GetCurrentGain(out newPrizes);

            // Contains uses CardPrize.Equals, so a prize counts as new only when this prize and
            // card pair was not already won.
            newPrizes.RemoveAll(np => oldPrizes.Contains(np));

            // The cap depends on the best newly won prize. The top prize is checked against
            // maxRate with no drought reduction, a level 4 prize against the looser cap, and
            // anything else against the normal cap.
            float modifiedMaxRate;

            if (newPrizes.Find(np => np.Prize == maxPrize) != null)
            {
                modifiedMaxRate = maxRate;
            }
            else if (newPrizes.Find(np => np.Prize.Level == 4) != null)
            {
                modifiedMaxRate = Level4MaxRate;
            }
            else
            {
                modifiedMaxRate = NormalMaxRate;
            }

            // newGain covers every non-fragment prize won in this game. For example, totalGain
            // 500, newGain 200 and totalSpent 1000 give 0.7, which is above 0.67, so the number is
            // taken back and the next candidate is tried.
            var newRate = (float)(totalGain + newGain) / totalSpent;

            if (newRate > modifiedMaxRate)
            {
                RemoveNumber(n);
            }
            else
            {
                simulationTotalGain = totalGain + newGain;

                return n;
            }
        }

        // Reached when no candidate exists or none fits under its cap.
        return InsertNeutralNumber();
    }

    /// <summary>
    /// totalGain here reflects only what the caller reported through SetGain.
    /// </summary>
    public void GameFinished()
    {
        SaveStatistics();
    }

    private void AddExtraSpent(int value)
    {
        if (value == 0)
        {
            return;
        }

        totalSpent += value;
        spentSinceLastPrize += value;
    }

    /// <summary>
    /// prizeMultiplier uses integer division: a bid of 100 over 3 cards gives 33, and a cardsAmount
    /// of zero throws DivideByZeroException.
    /// </summary>
    private void NewGame(int bid, int cardsAmount)
    {
        gameCount++;
        totalSpent += bid;

        spentSinceLastPrize += bid;

        prizeMultiplier = bid / cardsAmount;

        simulationTotalGain = totalGain;

        raffledNumbers.Clear();

        // A fresh copy, so drawing numbers never changes gameNumbers.
        availableNumbers = new List<int>(gameNumbers);
    }

    /// <summary>
    /// Swaps each position with a random position anywhere in the list. SelectPrizes walks the
    /// cards in order and stops planting level 1 prizes after the first success, so this order
    /// decides which card gets one.
    /// </summary>
    private void ShuffleCards()
    {
        for (var i = 0; i < cards.Count; i++)
        {
            var tempCard = cards[i];

            var destinationIndex = UnityEngine.Random.Range(0, cards.Count);

            cards[i] = cards[destinationIndex];
            cards[destinationIndex] = tempCard;
        }
    }

    /// <summary>
    /// A new routine is chosen when there is none or the current one is used up. For example, a
    /// routine started at game 0 covers games 0 to 9, and game 10 picks again, possibly the same
    /// routine. The extra enabler quota is refilled with each new routine.
    /// </summary>
    private void SelectRoutine()
    {
        if (currentRoutine == null || gameCount == (currentRoutineStartGame + currentRoutine.Count))
        {
            currentRoutine = routines[UnityEngine.Random.Range(0, routines.Count)];
            currentRoutineStartGame = gameCount;

            extraEnabledRemainder = minExtrasEachRoutine;
        }
    }

    /// <summary>
    /// Returns true only when a prize was planted; level 1 prizes skip the rate caps entirely. The
    /// value is added to simulationTotalGain at once so later checks in this game see it.
    /// </summary>
    private bool InsertLevel1Prize(List<int> card, List<Prize> prizes)
    {
        if (UnityEngine.Random.value < nonePrizeProbability)
        {
            return false;
        }

        var prize = GetRandomPrizeFromCollection(prizes);

        InsertPrize(prize, card);

        simulationTotalGain += prize.Value * prizeMultiplier;

        Debug.Log("Insert Prize: " + prize.Name);

        return true;
    }

    /// <summary>
    /// Each card gets a chance of highLevelProbability. The pick is dropped if it would push the
    /// simulated rate over its cap. For example, 600 simulated plus value 5 × multiplier 10, over
    /// 1000 spent, gives 0.65, which is under 0.67, so the prize is planted.
    /// </summary>
    private void InsertHighLevelPrize(List<int> card, List<Prize> prizes)
    {
        if (UnityEngine.Random.value >= highLevelProbability)
        {
            return;
        }

        var prize = GetRandomPrizeFromCollection(prizes);

        var rate = (float)(simulationTotalGain + prize.Value * prizeMultiplier) / totalSpent;

        var levelMaxRate = prize.Level == 4 ? Level4MaxRate : NormalMaxRate;

        if (rate > levelMaxRate)
        {
            return;
        }

        InsertPrize(prize, card);

        simulationTotalGain += prize.Value * prizeMultiplier;

        Debug.Log("Insert Prize: " + prize.Name);
    }

    /// <summary>
    /// The routine index runs from 0 to 9 within the current routine.
    /// </summary>
    private void SelectPrizes()
    {
        var routineIndex = gameCount - currentRoutineStartGame;

        var routineLevel = currentRoutine[routineIndex];

        var collection = levelPrizes[routineLevel];

        var noMorePrizes = false;

        Debug.Log("Level: " + routineLevel);

        for (int i = 0; i < cards.Count; i++)
        {
            var card = cards[i];

            if (routineLevel == 1)
            {
                if (!noMorePrizes)
                {
                    // Once one card gets a level 1 prize, the rest get none, so a level 1 game
                    // holds at most one planted prize; higher levels may plant on every card.
                    noMorePrizes = InsertLevel1Prize(card, collection);
                }
            }
            else
            {
                InsertHighLevelPrize(card, collection);
            }
        }
    }

    /// <summary>
    /// Planted prizes may already fill normalBallsAmount, in which case nothing is added.
    /// </summary>
    private void CompleteRaffleWithNeutralNumbers()
    {
        if (raffledNumbers.Count < normalBallsAmount)
        {
            InsertNeutralNumbers(normalBallsAmount - raffledNumbers.Count);
        }
    }

    /// <summary>
    /// Tries to leave one extra prize exactly one number short on some card without completing any
    /// new prize. Cards and extra prizes are tried in random order, with prizes weighted by
    /// Probability. For a chosen missing number, all the other undrawn pattern numbers are drawn;
    /// if that completes any prize, they are taken back and another missing number is tried. On
    /// false, the same set of numbers is drawn as before the call.
    /// </summary>
    private bool TryToInsertExtraEnablerPrize()
    {
        var oldRaffledPrizes = GetRaffledPrizes();
        var frozenNumbers = new List<int>(raffledNumbers);
        var shuffledCards = new List<List<int>>(cards);

        while (shuffledCards.Count > 0)
        {
            var card = shuffledCards[UnityEngine.Random.Range(0, shuffledCards.Count)];

            shuffledCards.Remove(card);

            var shuffledPrizes = new List<Prize>(extraPrizes);

            while (shuffledPrizes.Count > 0)
            {
                var prize = GetRandomPrize(shuffledPrizes);

                shuffledPrizes.Remove(prize);

                var prizeNumbers = prize.GetPrizeNumbers(card);

                // A prize whose numbers are all drawn already cannot become one short, so it is
                // skipped.
                prizeNumbers.RemoveAll(n => frozenNumbers.Contains(n));

                if (prizeNumbers.Count == 0)
                {
                    shuffledPrizes.Remove(prize);
                    continue;
                }

                var shuffledPrizeNumbers = new List<int>(prizeNumbers);

                while (shuffledPrizeNumbers.Count > 0)
                {
                    var prizeNumber = shuffledPrizeNumbers[UnityEngine.Random.Range(0, shuffledPrizeNumbers.Count)];

                    // Removing the candidate leaves exactly the numbers to draw, and it is added
                    // back on failure. If only one number was left, nothing is drawn and the prize
                    // is already one short.
                    prizeNumbers.Remove(prizeNumber);

                    foreach (var numberToInsert in prizeNumbers)
                    {
                        InsertNumber(numberToInsert);
                    }

                    // The counts include fragments, so completing even a small fragment prize
                    // counts as a change.
                    if (GetRaffledPrizes().Count != oldRaffledPrizes.Count)
                    {
                        foreach (var numberToRemove in prizeNumbers)
                        {
                            RemoveNumber(numberToRemove);
                        }

                        prizeNumbers.Add(prizeNumber);

                        shuffledPrizeNumbers.Remove(prizeNumber);

                        continue;
                    }
                    else
                    {
                        Debug.Log("Insert Extra Enabler: " + prize.Name);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Each routine tries to set up minExtrasEachRoutine games with an extra prize one number
    /// short. A game where one already exists counts toward the quota without inserting anything.
    /// </summary>
    private void SelectExtraEnablerPrizes()
    {
        if (extraEnabledRemainder == 0) return;

        if (HasExtraEnablerPrize() || TryToInsertExtraEnablerPrize())
        {
            extraEnabledRemainder--;
        }
    }

    /// <summary>
    /// Zeros hold the extra ball positions; RaffleExtra picks their real numbers later, and
    /// GetAllNumbers strips them.
    /// </summary>
    private void CompleteWithZeros()
    {
        for (int i = normalBallsAmount; i < normalBallsAmount + extraBallsAmount; i++)
        {
            raffledNumbers.Add(0);
        }
    }

    /// <summary>
    /// Zeros are removed first. Then random numbers are drawn with no rate check, up to
    /// normalBallsAmount + extraBallsAmount more, limited by what remains in availableNumbers.
    /// </summary>
    public List<int> GetAllNumbers()
    {
        raffledNumbers.RemoveAll(n => n == 0);

        CompleteNumbers();

        return raffledNumbers;
    }

    /// <summary>
    /// A uniform choice that ignores Probability.
    /// </summary>
    private Prize GetRandomPrizeFromCollection(List<Prize> prizeCollection)
    {
        var randomIndex = UnityEngine.Random.Range(0, prizeCollection.Count);

        var prize = prizeCollection[randomIndex];

        return prize;
    }

    private void InsertPrize(Prize prize, List<int> card)
    {
        var prizeNumbers = prize.GetPrizeNumbers(card);

        foreach (var pn in prizeNumbers)
        {
            InsertNumber(pn);
        }
    }

    /// <summary>
    /// Takes back one random pattern number and draws a neutral number in its place, so the count
    /// of drawn numbers stays the same.
    /// </summary>
    private void RemovePrize(List<int> card, Prize prize)
    {
        var prizeNumbers = prize.GetPrizeNumbers(card);

        var number = prizeNumbers[UnityEngine.Random.Range(0, prizeNumbers.Count)];

        RemoveNumber(number);

        InsertNeutralNumber();
    }

    private int InsertNeutralNumber()
    {
        var number = GetNeutralNumber();

        InsertNumber(number);

        return number;
    }

    /// <summary>
    /// A neutral number is an available one that would not complete any prize on any card. When the
    /// list of completing numbers is at least as long as the available pool, no filtering is done
    /// and any available number may come out.
    /// </summary>
    private int GetNeutralNumber()
    {
        var neutralNumbers = new List<int>(availableNumbers);
        var lusciousNumbers = GetLusciousNumbers();

        if (lusciousNumbers.Count < neutralNumbers.Count)
        {
            neutralNumbers.RemoveAll(n => lusciousNumbers.Contains(n));
        }

        var n = neutralNumbers[UnityEngine.Random.Range(0, neutralNumbers.Count)];

        return n;
    }

    /// <summary>
    /// InsertNumber and RemoveNumber move one occurrence between availableNumbers and
    /// raffledNumbers. Inserting an undrawable number or removing an undrawn one does nothing, and
    /// the trial draws and take-backs rely on this.
    /// </summary>
    private void InsertNumber(int number)
    {
        if (!availableNumbers.Contains(number))
        {
            return;
        }

        availableNumbers.Remove(number);
        raffledNumbers.Add(number);
    }

    private void RemoveNumber(int number)
    {
        if (!raffledNumbers.Contains(number))
        {
            return;
        }

        raffledNumbers.Remove(number);
        availableNumbers.Add(number);
    }

    /// <summary>
    /// Draws neutral numbers, never more than remain available.
    /// </summary>
    private void InsertNeutralNumbers(int max)
    {
        var insertCount = Mathf.Min(max, availableNumbers.Count);

        for (int i = 0; i < insertCount; i++)
        {
            InsertNeutralNumber();
        }
    }

    /// <summary>
    /// Like InsertNeutralNumbers, but the numbers are random and may complete prizes.
    /// </summary>
    private void InsertNumbers(int max)
    {
        var insertCount = Mathf.Min(max, availableNumbers.Count);

        for (int i = 0; i < insertCount; i++)
        {
            InsertRandomNumber();
        }
    }

    private void CompleteNumbers()
    {
        InsertNumbers(normalBallsAmount + extraBallsAmount);
    }

    private void InsertRandomNumber()
    {
        var randomIndex = UnityEngine.Random.Range(0, availableNumbers.Count);

        var number = availableNumbers[randomIndex];

        InsertNumber(number);
    }

    private Prize GetRandomPrize()
    {
        return GetRandomPrize(prizes, probabilitiesSum);
    }

    /// <summary>
    /// A weighted pick over the given list, using that list's own weight sum.
    /// </summary>
    private Prize GetRandomPrize(List<Prize> prizes)
    {
        var pSum = 0f;

        foreach (var p in prizes)
        {
            pSum += p.Probability;
        }

        return GetRandomPrize(prizes, pSum);
    }

    /// <summary>
    /// Walks the cumulative weights. For example, weights 1 and 3 with a random value of 2.5 pass 1
    /// and stop at 4, picking the second prize. An empty list returns null.
    /// </summary>
    private Prize GetRandomPrize(List<Prize> prizes, float probabilitiesSum)
    {
        var randomValue = UnityEngine.Random.Range(0, probabilitiesSum);

        var tempProbability = 0f;
        Prize prize = null;

        foreach (var p in prizes)
        {
            tempProbability += p.Probability;

            if (randomValue <= tempProbability)
            {
                prize = p;
                break;
            }
        }

        return prize;
    }

    /// <summary>
    /// For every card and prize, collects the one number that would complete it; the list may
    /// repeat numbers.
    /// </summary>
    private List<int> GetLusciousNumbers()
    {
        var lusciousNumbers = new List<int>();

        foreach (var c in cards)
        {
            foreach (var p in prizes)
            {
                var remainder = p.GetRemainderNumbers(c, raffledNumbers);

                if (remainder.Count == 1)
                {
                    lusciousNumbers.Add(remainder[0]);
                }
            }
        }

        return lusciousNumbers;
    }

    /// <summary>
    /// The normal and extra sections are shuffled separately, so the zero placeholders stay at
    /// index normalBallsAmount and after.
    /// </summary>
    private void ShuffleNumbers()
    {
        for (int i = 0; i < normalBallsAmount; i++)
        {
            var tempNumber = raffledNumbers[i];

            var destinationIndex = UnityEngine.Random.Range(0, normalBallsAmount);

            raffledNumbers[i] = raffledNumbers[destinationIndex];
            raffledNumbers[destinationIndex] = tempNumber;
        }

        var end = normalBallsAmount + extraBallsAmount;
        for (int i = normalBallsAmount; i < end; i++)
        {
            var tempNumber = raffledNumbers[i];

            var destinationIndex = UnityEngine.Random.Range(normalBallsAmount, end);

            raffledNumbers[i] = raffledNumbers[destinationIndex];
            raffledNumbers[destinationIndex] = tempNumber;
        }
    }

    /// <summary>
    /// Fragments are left out. For example, a prize of value 10 won together with its fragment of
    /// value 2 counts as 10, giving 330 at multiplier 33.
    /// </summary>
    private int GetCurrentGain(out List<CardPrize> cardPrizes)
    {
        cardPrizes = GetRaffledPrizes(true);

        var thePoints = cardPrizes.Sum(rp => rp.Prize.Value);

        return thePoints * prizeMultiplier;
    }

    /// <summary>
    /// Lists every card and prize pair whose pattern numbers are all drawn. With removeFragments,
    /// pairs covered by a larger won prize on the same card are dropped.
    /// </summary>
    private List<CardPrize> GetRaffledPrizes(bool removeFragments = false)
    {
        var raffledPrizes = new List<CardPrize>();

        foreach (var c in cards)
        {
            foreach (var p in prizes)
            {
                if (p.CheckWin(c, raffledNumbers))
                {
                    raffledPrizes.Add(new CardPrize() { Prize = p, Card = c });
                }
            }
        }

        if (removeFragments)
        {
            RemoveFragmentPrizes(raffledPrizes);
        }

        return raffledPrizes;
    }

    /// <summary>
    /// True when some extra prize on some card lacks exactly one number; fully won prizes do not
    /// count.
    /// </summary>
    private bool HasExtraEnablerPrize()
    {
        foreach (var c in cards)
        {
            foreach (var p in extraPrizes)
            {
                var remainder = p.GetRemainderNumbers(c, raffledNumbers);

                if (remainder.Count == 1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Card and prize pairs one number away from winning, minus fragments of other such pairs on
    /// the same card.
    /// </summary>
    private List<CardPrize> GetLusciousPrizes()
    {
        var lusciousPrizes = new List<CardPrize>();

        foreach (var c in cards)
        {
            foreach (var p in prizes)
            {
                var remainder = p.GetRemainderNumbers(c, raffledNumbers);

                if (remainder.Count == 1)
                {
                    lusciousPrizes.Add(new CardPrize() { Prize = p, Card = c });
                }
            }
        }

        RemoveFragmentPrizes(lusciousPrizes);

        return lusciousPrizes;
    }

    /// <summary>
    /// Matches are collected first and removed afterwards, because removing from a list while a
    /// foreach walks it throws InvalidOperationException.
    /// </summary>
    private void RemoveFragmentPrizes(List<CardPrize> cardPrizes)
    {
        var fragmentCardPrizes = new List<CardPrize>();

        foreach (var cardPrize in cardPrizes)
        {
            foreach (var fragmentPrize in cardPrize.Prize.FragmentPrizes)
            {
                var fragmentCardPrize = cardPrizes.Find(cp => cp.Prize == fragmentPrize && cp.Card == cardPrize.Card);

                fragmentCardPrizes.Add(fragmentCardPrize);
            }
        }

        foreach (var fragmentCardPrize in fragmentCardPrizes)
        {
            cardPrizes.Remove(fragmentCardPrize);
        }
    }

    /// <summary>
    /// Pattern holds indexes into a card's number list, not ball numbers.
    /// </summary>
    public class Prize
    {
        public string Name { get; set; }
        public float Probability { get; set; }
        public int[] Pattern { get; set; }
        public int Value { get; set; }
        public int Level { get; set; }
        public bool Extra { get; set; }

        public List<Prize> FragmentPrizes { get; set; }

        public Prize()
        {
            FragmentPrizes = new List<Prize>();
        }

        /// <summary>
        /// True when every pattern number on the card has been drawn; an empty pattern always wins.
        /// </summary>
        public bool CheckWin(List<int> cardNumbers, List<int> raffledNumbers)
        {
            var prizeNumbers = GetPrizeNumbers(cardNumbers);

            foreach (var pn in prizeNumbers)
            {
                if (!raffledNumbers.Contains(pn))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the card's pattern numbers not yet drawn, in pattern order. A count of 1 is what
        /// the manager treats as one ball away.
        /// </summary>
        public List<int> GetRemainderNumbers(List<int> cardNumbers, List<int> raffledNumbers)
        {
            var remainder = new List<int>();

            var prizeNumbers = GetPrizeNumbers(cardNumbers);

            foreach (var pn in prizeNumbers)
            {
                if (!raffledNumbers.Contains(pn))
                {
                    remainder.Add(pn);
                }
            }

            return remainder;
        }

        /// <summary>
        /// Throws when a pattern index falls outside the card.
        /// </summary>
        public List<int> GetPrizeNumbers(List<int> cardNumbers)
        {
            var numbers = new List<int>();

            foreach (var index in Pattern)
            {
                numbers.Add(cardNumbers[index]);
            }

            return numbers;
        }
    }

    public class CardPrize
    {
        public Prize Prize { get; set; }

        public List<int> Card { get; set; }

        /// <summary>
        /// Two entries are equal when they hold the same Prize instance and the same card list
        /// instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var cardPrize = obj as CardPrize;

            if (cardPrize == null)
            {
                return false;
            }

            return Prize == cardPrize.Prize && Card == cardPrize.Card;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
