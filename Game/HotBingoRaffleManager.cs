/*
 * Runs a bingo raffle with a third level of routines that can award a top, middle or bottom line
 * prize, raising the reward multiplier by 2, 5 or 10. Configure fetches the first two levels, adds
 * level 3 and replaces the routines with three fixed ten-step sequences. StartRaffle re-arms a
 * flag so each raffle allows at most one level-3 attempt. At every other level the raffled order
 * is shuffled so that none of the three line prizes is completed within the first 18 numbers. At
 * level 3 the first 18 numbers are only reordered among themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HotBingoRaffleManager : Turbo90RaffleManager
{
    /// <summary>
    /// Count of leading positions in raffledNumbers that the shuffle logic treats as one block.
    /// </summary>
    private const int FIRST_NUMBERS_AMOUNT = 18;
    /// <summary>
    /// Only X2, X5 and X10 are assigned in this class.
    /// </summary>
    public enum HotPiaoPrize { X2, X5, X10, X30, X35, X40, X50 }

    public HotBingoRaffleManager.HotPiaoPrize CurrentHotPiaoPrize { get; private set;}

    private RaffleManager.Level level1;
    private RaffleManager.Level level2;
    private RaffleManager.Level level3;
    private List<RaffleManager.Prize> hotPiaoPrizes;
    private bool hotPiaoRaffled;

    protected override void Configure()
    {
        // level1 and level2 are read with GetLevel in ConfigureLevels, so this call comes first.
        base.Configure();
        
        this.StartNumbersAmount = 33;
        this.BuildDefaultBidLevels(80);

        // Must run before ConfigureRoutines and before hotPiaoPrizes is built, because both read
        // the level fields it sets.
        this.ConfigureLevels();
        this.ConfigureRoutines();

        this.hotPiaoPrizes = new List<RaffleManager.Prize> {
            this.level1.GetPrizeByName(LINHA_TOPO),
            this.level1.GetPrizeByName(LINHA_MEIO),
            this.level1.GetPrizeByName(LINHA_BAIXO)
        };
    }

    private void ConfigureLevels()
    {
        this.level1 = this.GetLevel(1);
        this.level2 = this.GetLevel(2);

        // Level 3 gets no prizes of its own here; HandleLevel3 draws from the level-1 line prizes
        // and checks against this LowMaxRate cap.
        this.level3 = new RaffleManager.Level
        {
            Index = 3,
            MaxRate = LowMaxRate
        };
        this.AddLevel(this.level3);
    }

    private void ConfigureRoutines()
    {
        // Drops the routines set up by base.Configure so only the three below are used.
        this.ClearRoutines();

        // Each of the three routines has ten steps: level 1 four times, and levels 2 and 3 three
        // times each, in a different order.
        this.AddRoutine(
            new RaffleManager.Routine()
            .AddLevel(this.level1).AddLevel(this.level2).AddLevel(this.level3).AddLevel(this.level2).AddLevel(this.level1)
            .AddLevel(this.level2).AddLevel(this.level1).AddLevel(this.level3).AddLevel(this.level1).AddLevel(this.level3)
        );

        this.AddRoutine(
            new RaffleManager.Routine()
            .AddLevel(this.level1).AddLevel(this.level3).AddLevel(this.level2).AddLevel(this.level1).AddLevel(this.level3)
            .AddLevel(this.level2).AddLevel(this.level1).AddLevel(this.level3).AddLevel(this.level2).AddLevel(this.level1)
        );

        this.AddRoutine(
            new RaffleManager.Routine()
            .AddLevel(this.level2).AddLevel(this.level1).AddLevel(this.level3).AddLevel(this.level1).AddLevel(this.level2)
            .AddLevel(this.level1).AddLevel(this.level3).AddLevel(this.level2).AddLevel(this.level1).AddLevel(this.level3)
        );
    }

    public override List<int> StartRaffle(int bid, int cardsAmount)
    {
        // Reset before the base raffle runs, so HandleLevel3 can try once in this raffle.
        this.hotPiaoRaffled = false;
        return base.StartRaffle(bid, cardsAmount);
    }

    protected override void TryToInsertAnyPrize(List<int> cardNumbers)
    {
        // At level 3 the base insertion is replaced entirely rather than combined with
        // HandleLevel3.
        if (this.currentLevel.Level.Index != 3)
        {
            base.TryToInsertAnyPrize(cardNumbers);
        }
        else
        {
            this.HandleLevel3(cardNumbers);
        }
    }

    private void HandleLevel3(List<int> cardNumbers)
    {
         if (this.hotPiaoRaffled)
        {
            return;
        }

        // Mark as raffled before roll
        this.hotPiaoRaffled = true;

        // Random.value is in [0, 1], so the attempt goes ahead only when the roll falls below
        // PrizeProbability; a probability of 0 never awards.
        if (UnityEngine.Random.value >= this.level3.PrizeProbability)
        {
            return;
        }

        float multiplierDice = UnityEngine.Random.value;
        bool isCheckLowMaxRate = true;
        int oldRewardMultiplier = this.RewardMultiplier;

        // Splits the roll 50/25/25: below 0.5 gives x2, from 0.5 to below 0.75 gives x5, otherwise
        // x10. For example, a roll of 0.6 with RewardMultiplier 3 gives 15.
        if (multiplierDice < 0.5f)
        {
            this.RewardMultiplier *= 2;
            // Only the x2 outcome skips the InstantGainRate check against the level-3 cap.
            isCheckLowMaxRate = false;
            this.CurrentHotPiaoPrize = HotBingoRaffleManager.HotPiaoPrize.X2;
        }
        else if (multiplierDice < 0.75f)
        {
            this.RewardMultiplier *= 5;
            isCheckLowMaxRate = true;
            this.CurrentHotPiaoPrize = HotBingoRaffleManager.HotPiaoPrize.X5;
        }
        else
        {
            this.RewardMultiplier *= 10;
            isCheckLowMaxRate = true;
            this.CurrentHotPiaoPrize = HotBingoRaffleManager.HotPiaoPrize.X10;
        }

        // One of the three line prizes is picked at random, and its missing numbers are inserted
        // into the raffle.
        RaffleManager.Prize prize = RaffleManager.GetRandom(this.hotPiaoPrizes);
        List<int> remainderNumbers = this.InsertRemainderPrizeNumbers(cardNumbers, prize, false);
        // Rolls back when the gain would pass the cap, for x5 and x10 only, or when a prohibited
        // prize came out during insertion.
        if ((isCheckLowMaxRate && this.InstantGainRate > this.level3.MaxRate.Value) || this.ProhibitedPrizeWasRaffled)
        {
            this.RewardMultiplier = oldRewardMultiplier;

            // Undo the insert
            foreach (int remainderNumber in remainderNumbers)
            {
                // Removes each inserted number again, so the raffle returns to the state it had
                // before this attempt.
                this.RemoveNumber(remainderNumber, RaffleManager.FlagChangeTo.True);
            }
        }
        else
        {
            // Only a kept prize is registered and added to the raffled prizes.
            this.RegisterPrizeGained();
            this.UpdateRaffledPrizes();
        }
    }

    protected override void ShuffleRaffledNumbers()
    {
        if (this.currentLevel != null && this.currentLevel.Level.Index == 3)
        {
            // The first 18 numbers are kept as a block and only reordered, so the set of prizes
            // they complete stays the same.
            List<int> firstNumbers = this.raffledNumbers.GetRange(0, HotBingoRaffleManager.FIRST_NUMBERS_AMOUNT);
            this.raffledNumbers.RemoveRange(0, HotBingoRaffleManager.FIRST_NUMBERS_AMOUNT);
            this.Shuffle(firstNumbers);
            this.raffledNumbers.InsertRange(0, firstNumbers);
        }
        else
        {
            base.ShuffleRaffledNumbers();

            // Already forces the HotPiao prizes was raffled as the last numbers
            while (true)
            {
                // The first 18 numbers, and a pool of the 12 numbers after them to swap with.
                List<int> selectedPiaoNumbers = this.raffledNumbers.GetRange(0, HotBingoRaffleManager.FIRST_NUMBERS_AMOUNT);
                List<int> otherNumbersFoward = this.raffledNumbers.GetRange(HotBingoRaffleManager.FIRST_NUMBERS_AMOUNT, 12);

                List<RaffleManager.PrizeInCard> prizesInCards = GetRaffledPrizes(selectedPiaoNumbers, false);
                List<RaffleManager.PrizeInCard> hotPiaoPrizesInCards = SelectHotPiaoPrizes(prizesInCards);
                // The loop ends only when the first 18 numbers complete none of the three line
                // prizes.
                if (hotPiaoPrizesInCards.Count == 0)
                {
                    break;
                }

                foreach (RaffleManager.PrizeInCard prizeInCard in hotPiaoPrizesInCards)
                {
                    // A random number from the completed line is moved out of the first 18.
                    // Another random number from the pool takes its place, which breaks that line
                    // there.
                    int hotPiaoNumber = RaffleManager.GetRandom(prizeInCard.Prize.GetNumbers(prizeInCard.Card));
                    int hotPiaoIndex = this.raffledNumbers.FindIndex((int n) => { return n == hotPiaoNumber; });

                    int otherNumber = RaffleManager.GetRandom(otherNumbersFoward);
                    int otherIndex = this.raffledNumbers.FindIndex((int n) => { return n == otherNumber; });

                    // Both numbers are removed, then reinserted at each other's recorded index.
                    // The other number lands exactly at hotPiaoIndex, while the shifts leave the
                    // line number near the position the other number had.
                    this.raffledNumbers.Remove(hotPiaoNumber);
                    this.raffledNumbers.Remove(otherNumber);

                    this.raffledNumbers.Insert(otherIndex, hotPiaoNumber);
                    this.raffledNumbers.Insert(hotPiaoIndex, otherNumber);

                }
            }
        }
    }

    /// <summary>
    /// Returns at most one entry per line prize, namely the first card found with it, in the order
    /// of hotPiaoPrizes. It is empty when none of the three is present.
    /// </summary>
    private List<RaffleManager.PrizeInCard> SelectHotPiaoPrizes(List<RaffleManager.PrizeInCard> prizesInCards)
    {
        List<RaffleManager.PrizeInCard> hotPiaoPrizesInCards = new List<RaffleManager.PrizeInCard>();
        foreach (RaffleManager.Prize hotPiaoPrize in this.hotPiaoPrizes)
        {
            RaffleManager.PrizeInCard hotPiaoPrizeInCard = prizesInCards.Find((RaffleManager.PrizeInCard pc) => { return pc.Prize == hotPiaoPrize; });
            if (hotPiaoPrizeInCard != null)
            {
                hotPiaoPrizesInCards.Add(hotPiaoPrizeInCard);
            }
        }

        return hotPiaoPrizesInCards;
    }
}
