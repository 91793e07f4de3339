/*
 * Extends the silver-ball raffle. After base.Configure it uses bid levels of 80, starts with 33
 * numbers and adds 4 Cantos to level 1 with reward 1, which stays 1 because the base loop setting
 * level-1 rewards to 4 has already run. Its extra-raffle fallback tries numbers still missing from
 * level-2 double-line prizes.
 */
using System.Collections.Generic;

public class Turbo90RaffleManager : SilverBallRaffleManager
{
    private Level level2;

    protected override void Configure()
    {
        base.Configure();
        BuildDefaultBidLevels(80);
        StartNumbersAmount = 33;

        Prize cantos4 = new Prize
        {
            Name = "4 Cantos",
            Pattern = new [] {0, 2, 12, 14},
            Reward = 1
        };
        Level level1 = GetLevel(1);
        level1.AddPrize(cantos4);

        level2 = GetLevel(2);
    }

    protected override int InsertFallbackNumberInRaffleExtra()
    {
        List<PrizeInCard> almostPrizesLevel2 = GetAlmostPrizes(2);
        if (almostPrizesLevel2.Count == 0)
        {
            return -1;
        }

        List<PrizeInCard> almostPrizeDoubleLine =
            almostPrizesLevel2.FindAll(prizeInCard => prizeInCard.Prize.Name.Contains("Linha Dupla"));
        // Candidates are drawn at random and removed, so each is tried once. Each missing number
        // is inserted and kept if InstantGainRate stays within level 2's MaxRate, and removed
        // again otherwise; -1 means nothing fit.
        while (almostPrizeDoubleLine.Count > 0)
        {
            PrizeInCard prizeInCard = GetRandom(almostPrizeDoubleLine);
            almostPrizeDoubleLine.Remove(prizeInCard);
            List<int> remainderNumbers = prizeInCard.Prize.GetRemainderNumbers(prizeInCard.Card, raffledNumbers);
            while (remainderNumbers.Count > 0)
            {
                int number = GetRandom(remainderNumbers);
                remainderNumbers.Remove(number);
                InsertNumber(number, FlagChangeTo.True);
                if (InstantGainRate <= level2.MaxRate.Value)
                {
                    return number;
                }
                RemoveNumber(number, FlagChangeTo.True);
            }
        }
        return -1;
    }
}
