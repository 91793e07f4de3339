/*
 * Checks each game's prize engine (Show Ball, Hot Bingo, Pachinko) and the older PrizeManager by
 * dealing cards, starting games, reading which prizes paid and checking the totals saved in
 * PlayerPrefs. The StatsParameters values (MaxRate and the Show Ball level shares) are set before
 * each manager raffles. The spent and gained totals carry from one game to the next, and from one
 * manager to another, through PlayerPrefs keys. Each game is started, inspected and then finished
 * in that order, because finishing is what records its spent and gain.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What each game's prize engine adds to RaffleManager, and the older PrizeManager.</summary>
public class PrizeEnginesTests : RaffleTest
{
    /// <summary>
    /// Prize names grouped by level, with index 0 left empty so that a name's array index is its
    /// level; ShowBallLevel relies on this.
    /// </summary>
    private static readonly string[][] ShowBallLevels =
    {
        new string[0],
        new[] { "V", "V Invertido", "Linha Topo", "Linha Meio", "Linha Baixo" },
        new[] { "Quad", "Duplo X", "Triângulo", "Triângulo Invertido", "Cruz" },
        new[] { "Linha Dupla 1", "Linha Dupla 2", "Linha Dupla 3", "M", "W" },
        new[] { "Perímetro", "Duplo Triângulo", "MW" },
    };

    [Fact]
    public void Show_Ball_level_limiter_lets_each_limited_level_pay_in_at_most_its_share_of_a_period()
    {
        // A share of 0.1 of the 10-game period allows one winning game per level; every level
        // comes up at least twice in the first nine games of any routine.
        StatsParameters.ShowBallLimitLevel2 = StatsParameters.ShowBallLimitLevel3 = StatsParameters.ShowBallLimitLevel4 = 0.1f;
        // A MaxRate of 1000 puts the gain-rate cap far above anything paid, so only the level
        // shares can hold a prize back.
        StatsParameters.MaxRate = 1000f;
        PrizesAlwaysTried();
        var manager = new ShowBallRaffleManager();
        // Indexed by level 0 to 4; only levels 2 to 4 are checked at the end.
        var winningGames = new int[5];

        for (int game = 0; game < 9; game++)
        {
            Start(manager, Deal("ShowBall"));
            // Distinct counts a game once per level even when several prizes of that level paid in
            // it, so this counts winning games, not prizes.
            foreach (int level in Paid(manager).Select(ShowBallLevel).Distinct()) winningGames[level]++;
            // Finishing with a gain of 0 closes the game, so the next Start opens a new one inside
            // the same period.
            manager.FinishGame(0);
        }

        // Expecting exactly one win per limited level, not just at most one, also shows that each
        // limit still lets its one allowed game pay.
        Assert.Equal(new[] { 1, 1, 1 }, winningGames.Skip(2));
    }

    [Fact]
    public void Show_Ball_level_4_pays_a_major_prize_when_one_fits_and_MW_only_when_the_majors_are_over_the_cap()
    {
        // All three shares are 0 here, and the test still expects level 4 prizes to be paid.
        StatsParameters.ShowBallLimitLevel2 = StatsParameters.ShowBallLimitLevel3 = StatsParameters.ShowBallLimitLevel4 = 0f;
        PrizesAlwaysTried();

        StatsParameters.MaxRate = 1000f;
        // Plays until both major prizes have paid at least once; MW's absence from that list shows
        // it is held back while a major fits under the cap.
        List<string> paid = Level4Paid(until: seen => seen.Contains("Perímetro") && seen.Contains("Duplo Triângulo"));
        Assert.DoesNotContain("MW", paid);

        // 10000 saved spent and a cap of about 0.05: MW (400) fits, Duplo Triângulo (1000) and
        // Perímetro (1500) do not.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("TotalSpent-1v13", 10000);
        StatsParameters.MaxRate = 0.02f;
        // Distinct leaving only MW shows that no major prize paid in any game before MW's first
        // appearance.
        Assert.Equal(new[] { "MW" }, Level4Paid(until: seen => seen.Contains("MW")).Distinct());
    }

    /// <summary>
    /// Plays up to 300 games on one new manager and collects every level 4 prize paid, stopping
    /// once until holds. If it never holds, the assert fails and lists the prizes that were paid.
    /// </summary>
    private List<string> Level4Paid(System.Func<List<string>, bool> until)
    {
        var manager = new ShowBallRaffleManager();
        var paid = new List<string>();
        for (int game = 0; game < 300 && !until(paid); game++)
        {
            Start(manager, Deal("ShowBall"));
            paid.AddRange(Paid(manager).Where(name => ShowBallLevel(name) == 4));
            manager.FinishGame(0);
        }
        Assert.True(until(paid), string.Join(", ", paid));
        return paid;
    }

    /// <summary>
    /// Returns the prize's level as its group index in ShowBallLevels, or -1 for a name in no
    /// group.
    /// </summary>
    private static int ShowBallLevel(string prize)
    {
        return System.Array.FindIndex(ShowBallLevels, names => names.Contains(prize));
    }

    [Fact]
    public void Hot_Bingo_spinner_multiplies_a_line_in_the_first_18_balls_by_up_to_10_and_the_cap_leaves_only_x2()
    {
        // The three single lines that the spinner checks against the first 18 balls.
        string[] hotLines = { NineBallsRaffleManager.LINHA_TOPO, NineBallsRaffleManager.LINHA_MEIO, NineBallsRaffleManager.LINHA_BAIXO };
        PrizesAlwaysTried();
        StatsParameters.MaxRate = 1000f;
        var manager = new HotBingoRaffleManager();
        var factors = new List<int>();
        for (int game = 0; game < 200; game++)
        {
            List<List<int>> cards = Deal("HotBingo");
            List<int> drawn = Start(manager, cards);
            // RewardMultiplier holds the spin factor times PerCard, so dividing leaves the factor:
            // 1 with no spin, otherwise 2, 5 or 10.
            int factor = manager.RewardMultiplier / PerCard;
            factors.Add(factor);
            var first18 = drawn.Take(18).ToList();
            // Uses each prize's CheckVictory against only the first 18 drawn balls, on every dealt
            // card.
            bool hotLineEarly = cards.Any(c => manager.Prizes.Any(p => hotLines.Contains(p.Name) && p.CheckVictory(c, first18)));
            // Without a spin no line may be completed by the 18th ball.
            Assert.Equal(factor > 1, hotLineEarly);
            // For an x10 spin, the manager's state must show X10 and the total gain must use 10
            // times PerCard.
            if (factor == 10)
            {
                Assert.Equal(HotBingoRaffleManager.HotPiaoPrize.X10, manager.CurrentHotPiaoPrize);
                Assert.Equal(ExpectedGain(manager, cards, drawn, 10 * PerCard), manager.CalculateTotalGain());
            }
            manager.FinishGame(0);
        }
        // Over 200 games, x10 must appear at least once and no factor other than 1, 2, 5 or 10 may
        // appear.
        Assert.Contains(10, factors);
        Assert.Subset(new HashSet<int> { 1, 2, 5, 10 }, factors.ToHashSet());

        // With the cap at 0 the x5 and x10 spins are refused; x2 is not checked against it.
        StatsParameters.MaxRate = 0f;
        // A new manager, so nothing from the uncapped games carries into the capped run.
        manager = new HotBingoRaffleManager();
        factors.Clear();
        // Stops as soon as an x2 spin shows up, allowing up to 300 games.
        for (int game = 0; game < 300 && !factors.Contains(2); game++)
        {
            Start(manager, Deal("HotBingo"));
            factors.Add(manager.RewardMultiplier / PerCard);
            manager.FinishGame(0);
        }
        Assert.Subset(new HashSet<int> { 1, 2 }, factors.ToHashSet());
        Assert.Contains(2, factors);
    }

    [Fact]
    public void Pachinko_letter_step_puts_its_one_letter_prize_in_play_and_only_the_O_step_feeds_the_O_balance()
    {
        var manager = new PachinkoRaffleManager();
        string[] letters = { "Letra P", "Letra A", "Letra C", "Letra H", "Letra I", "Letra N", "Letra K" };
        // Step s puts only letters[s] in play; step 7 takes nothing past the seven letters, so no
        // Letter prize is in play then.
        for (int step = 0; step < 8; step++)
        {
            manager.Letter = step;
            var inPlay = manager.Prizes.Where(p => p.Tag == "Letter").Select(p => p.Name);
            Assert.Equal(letters.Skip(step).Take(1), inPlay);
        }

        // At step 6 a game with a gain of 50 must leave both O balance keys at 0.
        manager.Letter = 6;
        Start(manager, Deal("Pachinko"));
        manager.FinishGame(50);
        Assert.Equal(0, PlayerPrefs.GetInt("PachinkoTotalSpent", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("PachinkoTotalGained", 0));

        manager.Letter = 7;
        Start(manager, Deal("Pachinko"));
        // The extra ball's price is counted in the O step's spent along with the bid.
        manager.RaffleExtra(ExtraPrice);
        manager.FinishGame(50);
        Assert.Equal(Bid + ExtraPrice, PlayerPrefs.GetInt("PachinkoTotalSpent", 0));
        Assert.Equal(50, PlayerPrefs.GetInt("PachinkoTotalGained", 0));
    }

    [Fact]
    public void Pachinko_letter_O_is_placed_once_the_O_balance_reaches_its_minimum_and_only_once()
    {
        // The second game's bid brings the O balance exactly to the minimum.
        PlayerPrefs.SetInt("PachinkoTotalSpent", StatsParameters.MinBalanceForPachinkoLetterO - 2 * Bid);
        // Letter 7 is the O step.
        var manager = new PachinkoRaffleManager { Letter = 7 };

        // The first game brings the balance to the minimum less one bid and the second exactly to
        // the minimum, so O is placed in the second game only. Its absence from the third game
        // shows it is placed once.
        Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(game =>
        {
            List<List<int>> cards = Deal("Pachinko");
            List<int> drawn = Start(manager, cards);
            manager.FinishGame(0);
            // O counts as placed when every cell of its pattern on some card was drawn.
            return cards.Any(c => PachinkoRaffleManager.Patterns.Letters.O.All(i => drawn.Contains(c[i])));
        }));
    }

    [Fact]
    public void Pachinko_winning_letter_K_resets_the_O_balance()
    {
        // A non-zero balance, so the reset to 0 can be seen.
        PlayerPrefs.SetInt("PachinkoTotalSpent", 5000);
        var manager = new PachinkoRaffleManager { Letter = 6 };
        // PrizesEnabled runs parallel to Prizes; only Letra K is left enabled.
        manager.CurrentTestParameters = new RaffleManager.TestParameters
        {
            Enabled = true,
            PrizesEnabled = manager.Prizes.Select(p => p.Name == "Letra K").ToList()
        };
        Start(manager, Deal("Pachinko"));
        Assert.Contains("Letra K", Paid(manager));

        // Finishes with the real total gain so that the won letter is recorded.
        manager.FinishGame(manager.CalculateTotalGain());

        Assert.Equal(0, PlayerPrefs.GetInt("PachinkoTotalSpent", 0));
    }

    /// <summary>
    /// Six prizes, each with probability 1. Extra is set for levels above 1. Patterns are cell
    /// indices 0 to 14 of a 15-number card, and Bingo covers all 15.
    /// </summary>
    private static List<PrizeManager.Prize> PrizeTable()
    {
        PrizeManager.Prize Prize(string name, int level, int value, params int[] pattern) =>
            new PrizeManager.Prize { Name = name, Level = level, Value = value, Probability = 1f, Extra = level > 1, Pattern = pattern };
        return new List<PrizeManager.Prize>
        {
            Prize("Linha Topo", 1, 3, 0, 3, 6, 9, 12),
            Prize("Linha Meio", 1, 3, 1, 4, 7, 10, 13),
            Prize("Quad", 2, 40, 3, 6, 9, 4, 10, 5, 8, 11),
            Prize("Linha Dupla", 3, 100, 0, 3, 6, 9, 12, 1, 4, 7, 10, 13),
            Prize("Perímetro", 4, 750, 0, 1, 2, 3, 5, 6, 8, 9, 11, 12, 13, 14),
            Prize("Bingo", 5, 1500, Enumerable.Range(0, 15).ToArray()),
        };
    }

    [Fact]
    public void PrizeManager_Raffle_draws_the_normal_balls_from_the_cards_then_zero_slots_for_the_extras()
    {
        // Earlier sessions saved what was spent since the last prize; a game without a prize adds to it.
        PlayerPrefs.SetFloat("SpentSinceLastPrize", 40000f);
        // The test expects 30 normal balls followed by 10 extra slots, 40 in all.
        var manager = new PrizeManager(30, 10, PrizeTable());
        List<List<int>> cards = Deal("ShowBall");
        // Card numbers are set before Raffle so that the normal balls are taken from them.
        manager.SetGameNumbers(cards);
        manager.Raffle(Bid, CardsAmount);
        // No SetGain before finishing, so the bid is added to SpentSinceLastPrize: 40000 plus Bid.
        manager.GameFinished();
        Assert.Equal(40000f + Bid, PlayerPrefs.GetFloat("SpentSinceLastPrize"));

        List<int> balls = manager.Raffle(Bid, CardsAmount).ToList();

        Assert.Equal(40, balls.Count);
        Assert.Equal(30, balls.Take(30).Distinct().Count());
        Assert.Subset(cards.SelectMany(c => c).ToHashSet(), balls.Take(30).ToHashSet());
        Assert.All(balls.Skip(30), n => Assert.Equal(0, n));
        // A gain of 20 set before finishing brings TotalSpent to two bids and TotalGain to 20, and
        // resets SpentSinceLastPrize to 0.
        manager.SetGain(20);
        manager.GameFinished();
        Assert.Equal(2 * Bid, PlayerPrefs.GetInt("TotalSpent"));
        Assert.Equal(20, PlayerPrefs.GetInt("TotalGain"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("SpentSinceLastPrize"));
    }

    [Fact]
    public void PrizeManager_RaffleExtra_completes_a_prize_one_ball_away_unless_the_gain_rate_is_over_the_cap()
    {
        // Under the cap an extra completes the prize the raffle left one ball away.
        Assert.True(ExtrasCompleteAPrize(savedGain: 0));
        // At a saved rate of 0.68 any prize would take the rate over its cap (0.67, or 0.69 for
        // level 4).
        Assert.False(ExtrasCompleteAPrize(savedGain: 68000));
    }

    /// <summary>
    /// Saves 100000 spent and the given gain (68000 gives a rate of 0.68), raffles, keeps the first
    /// 30 balls and buys three extras. Each extra must be a card number not yet drawn. Returns
    /// whether the wins grew.
    /// </summary>
    private bool ExtrasCompleteAPrize(int savedGain)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("TotalSpent", 100000);
        PlayerPrefs.SetInt("TotalGain", savedGain);
        List<PrizeManager.Prize> table = PrizeTable();
        var manager = new PrizeManager(30, 10, table);
        List<List<int>> cards = Deal("ShowBall");
        manager.SetGameNumbers(cards);
        List<int> drawn = manager.Raffle(Bid, CardsAmount).Take(30).ToList();
        // Counts one win per prize per card, so a prize completed on two cards counts twice.
        int Won() => cards.Sum(c => table.Count(p => p.CheckWin(c, drawn)));
        int wonBefore = Won();

        for (int i = 0; i < 3; i++)
        {
            int extra = manager.RaffleExtra(ExtraPrice);
            Assert.Contains(cards, c => c.Contains(extra));
            Assert.DoesNotContain(extra, drawn);
            drawn.Add(extra);
        }

        return Won() > wonBefore;
    }
}
