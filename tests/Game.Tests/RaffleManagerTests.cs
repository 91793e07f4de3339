/*
 * Tests the RaffleManager engine the seven ball games share. Each test deals cards with
 * RaffleTest.Deal and starts a round with SetCards and then StartRaffle. It checks
 * CalculateTotalGain against the gain the prize patterns predict, then calls FinishGame and reads
 * the totals it saves in PlayerPrefs. PlayerPrefs and StatsParameters are static and reset by
 * GameTest before each test, so each test sets only the saved values it relies on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The prize engine shared by the seven ball games (RaffleManager).</summary>
public class RaffleManagerTests : RaffleTest
{
    /// <summary>
    /// Runs once for each game name in RaffleTest.Games.
    /// </summary>
    [Theory]
    [MemberData(nameof(Games))]
    public void A_round_draws_card_numbers_pays_what_they_complete_and_adds_to_the_saved_statistics(string game)
    {
        // The round's score is read from this component at the end of the test.
        ScoreManager score = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        // The saved totals start above zero, so the asserts below show that FinishGame adds to
        // them rather than overwriting them.
        PlayerPrefs.SetInt("GlobalTotalSpentv13", 1000);
        PlayerPrefs.SetInt("GlobalTotalGainv13", 100);
        RaffleManager manager = NewManager(game);
        List<List<int>> cards = Deal(game);
        var cardNumbers = cards.SelectMany(c => c).ToHashSet();

        manager.SetCards(cards);
        // StartRaffle returns the drawn balls followed by zero padding, so the balls before the
        // first zero are the drawn ones.
        List<int> balls = manager.StartRaffle(Bid, CardsAmount).ToList();
        List<int> drawn = balls.TakeWhile(n => n != 0).ToList();

        Assert.True(drawn.Count >= manager.StartNumbersAmount, drawn.Count + " balls drawn");
        Assert.All(balls.Skip(drawn.Count), n => Assert.Equal(0, n));
        Assert.Equal(drawn.Count, drawn.Distinct().Count());
        Assert.Subset(cardNumbers, drawn.ToHashSet());
        // The reward multiplier is the bid per card; Hot Bingo's spinner may multiply it.
        int multiplier = manager.RewardMultiplier;
        // Dividing by PerCard leaves the spinner factor. With a multiplier of 2 and PerCard 2 that
        // gives 1; Hot Bingo's 20 gives 10.
        Assert.Contains(multiplier / PerCard, manager is HotBingoRaffleManager ? new[] { 1, 2, 5, 10 } : new[] { 1 });
        Assert.Equal(ExpectedGain(manager, cards, drawn, multiplier), manager.CalculateTotalGain());

        // Three extra balls are bought at ExtraPrice each. Each must be an undrawn card number,
        // and the gain is checked again once it is added.
        for (int i = 0; i < 3; i++)
        {
            int extra = manager.RaffleExtra(ExtraPrice);
            Assert.Contains(extra, cardNumbers);
            Assert.DoesNotContain(extra, drawn);
            drawn.Add(extra);
            Assert.Equal(ExpectedGain(manager, cards, drawn, multiplier), manager.CalculateTotalGain());
        }

        int gain = manager.CalculateTotalGain();
        manager.FinishGame(gain);
        // 8 + 3 × 3 = 17 credits spent in this round.
        int spent = Bid + 3 * ExtraPrice;
        Assert.Equal(1000 + spent, PlayerPrefs.GetInt("GlobalTotalSpentv13"));
        Assert.Equal(100 + gain, PlayerPrefs.GetInt("GlobalTotalGainv13"));
        // The "-1" keys held nothing before this test, so they contain exactly this round's
        // totals.
        Assert.Equal((spent, gain), (PlayerPrefs.GetInt("TotalSpent-1v13"), PlayerPrefs.GetInt("TotalGain-1v13")));
        // The default of -1 makes this assert pass only if the key was written with 0.
        Assert.Equal(0, PlayerPrefs.GetInt("GameCount", -1));
        // Every credit bet scores a tenth of a point.
        Assert.Equal(spent * 0.1, score.Score, 3);
    }

    [Fact]
    public void An_inner_prize_won_inside_its_outer_prize_is_paid_only_as_the_outer_prize()
    {
        var manager = new NineBallsRaffleManager();
        // The engine's test switch places the double line 1 (top and middle lines) on a card.
        manager.CurrentTestParameters = new RaffleManager.TestParameters
        {
            Enabled = true,
            PrizesEnabled = manager.Prizes.Select(p => p.Name == "Linha Dupla 1").ToList()
        };
        List<List<int>> cards = Deal("NineBalls");
        List<int> drawn = Start(manager, cards);
        // Single also asserts that the forced double line landed on exactly one card.
        RaffleManager.Prize outer = manager.Prizes.Single(p => p.Name == "Linha Dupla 1");
        List<int> card = cards.Single(c => outer.CheckVictory(c, drawn));

        int gain = manager.CalculateTotalGain();

        var paidOnCard = manager.RaffledPrizes.Where(p => p.Card == card).Select(p => p.Prize.Name).ToList();
        Assert.Contains("Linha Dupla 1", paidOnCard);
        foreach (string inner in new[] { NineBallsRaffleManager.LINHA_TOPO, NineBallsRaffleManager.LINHA_MEIO })
        {
            Assert.True(manager.Prizes.Single(p => p.Name == inner).CheckVictory(card, drawn));
            Assert.DoesNotContain(inner, paidOnCard);
        }
        // Each paid reward times PerCard (2) must add up to the gain, so the unpaid inner lines
        // contribute nothing.
        Assert.Equal(manager.RaffledPrizes.Sum(p => p.Prize.Reward) * PerCard, gain);
    }

    [Fact]
    public void The_max_rate_cap_refuses_top_level_prizes_and_extra_prizes_once_the_gain_rate_is_over_it()
    {
        // With the prize probability at 1 in every mode, only the rate cap decides whether a prize
        // is paid.
        PrizesAlwaysTried();

        // Below the cap the top level (double lines) pays within one routine of ten games, and
        // restarts the spent since the last top-level prize, which lowers the low cap.
        Assert.Contains(PaidInOneRoutine(savedGain: 0), name => name.StartsWith("Linha Dupla"));
        // If a double line paid in the first game, up to nine later games of 8 credits (72) can
        // have been spent since then.
        Assert.InRange(PlayerPrefs.GetInt("SpentSinceLastMaxLevelPrize-1v13"), 0, 9 * Bid);
        // With the saved gain equal to the spent (rate 1 against caps near 0.7) it never does,
        // and the extra balls complete nothing.
        Assert.DoesNotContain(PaidInOneRoutine(savedGain: 100000), name => name.StartsWith("Linha Dupla"));
    }

    private HashSet<string> PaidInOneRoutine(int savedGain)
    {
        // Clears what the previous routine saved, so each routine starts from spent 100000 and the
        // given gain.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("TotalSpent-1v13", 100000);
        PlayerPrefs.SetInt("TotalGain-1v13", savedGain);
        var manager = new NineBallsRaffleManager();
        var paid = new HashSet<string>();
        for (int game = 0; game < 10; game++)
        {
            Start(manager, Deal("NineBalls"));
            int gain = manager.CalculateTotalGain();
            if (savedGain > 0)
            {
                // The gain must be the same after the three extra balls, which shows the extras
                // paid nothing.
                for (int i = 0; i < 3; i++) manager.RaffleExtra(ExtraPrice);
                Assert.Equal(gain, manager.CalculateTotalGain());
            }
            paid.UnionWith(Paid(manager));
            manager.FinishGame(gain);
        }
        return paid;
    }

    [Fact]
    public void Luck_modes_follow_each_other_in_a_cycle_and_a_restart_resumes_the_current_one()
    {
        // Each mode lasting one game makes the mode change every game. Saving keeps that setting
        // in force after Restart.
        foreach (var mode in new[] { StatsParameters.BadMode, StatsParameters.MediumMode, StatsParameters.NeutralMode,
                     StatsParameters.LuckMode, StatsParameters.ModerateMode })
            mode.GamesAmount = 1;
        StatsParameters.Save();

        var manager = new NineBallsRaffleManager();
        Assert.Equal(new[] { "Bad 0.70", "Medium 0.72" }, Play(manager, 2));

        // Restart reads PlayerPrefs back from their file and rebuilds StatsParameters, as a new
        // start of the player would.
        Restart();
        manager = new NineBallsRaffleManager();
        Assert.Equal("Medium", manager.ActualLuckMode.LuckMode.Name);
        Assert.Equal(0.72, manager.StaticMaxRate.Value, 3);
        // Each mode adds its own change to the cap, not on top of the previous mode's.
        Assert.Equal(new[] { "Neutral 0.70", "Luck 0.73", "Moderate 0.71", "Bad 0.70" }, Play(manager, 4));
    }

    private List<string> Play(RaffleManager manager, int games)
    {
        var modes = new List<string>();
        for (int i = 0; i < games; i++)
        {
            Start(manager, Deal("NineBalls"));
            // Formatted with the invariant culture so the cap reads like "Bad 0.70" in any locale.
            modes.Add(manager.ActualLuckMode.LuckMode.Name + " " + manager.StaticMaxRate.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            manager.FinishGame(manager.CalculateTotalGain());
        }
        return modes;
    }

    [Fact]
    public void The_jackpot_slot_at_the_head_of_the_max_prize_queue_pays_the_jackpot_resets_the_balances_and_draws_a_new_queue()
    {
        const string queueKey = "MaxPrizeController-PrizeStack";
        // A one-slot queue holding only "True" puts the jackpot slot at its head.
        PlayerPrefs.SetString(queueKey, "True");
        PlayerPrefs.SetInt("GlobalTotalSpentv13", StatsParameters.MinBalanceForAccumulated);
        var manager = new NineBallsRaffleManager { AccumulatedReward = 5000 };
        List<List<int>> cards = Deal("NineBalls");

        manager.SetCards(cards);
        List<int> drawn = manager.StartRaffle(Bid, CardsAmount).TakeWhile(n => n != 0).ToList();

        // The full card falls within the first 30 balls and pays the fixed jackpot.
        List<int> jackpotCard = cards.Single(c => c.All(drawn.Take(30).Contains));
        int gain = manager.CalculateTotalGain();
        // The gain is the 5000 jackpot plus the ordinary prizes of the other three cards at
        // PerCard.
        Assert.Equal(5000 + ExpectedGain(manager, cards.Where(c => c != jackpotCard), drawn, PerCard), gain);
        // The global spent balance is already reset to 0 when the gain is calculated.
        Assert.Equal(0, PlayerPrefs.GetInt("GlobalTotalSpentv13"));
        manager.FinishGame(gain);
        Assert.Equal(gain - 5000, PlayerPrefs.GetInt("GlobalTotalGainv13"));

        // The used slot is gone; a new queue of MaxPrizesRange slots has one jackpot slot in its
        // last 40 %, so the next game has none.
        List<string> queue = PlayerPrefs.GetString(queueKey).Split('-').ToList();
        // The saved queue is its slots joined with '-'.
        Assert.Equal(StatsParameters.MaxPrizesRange, queue.Count);
        Assert.Single(queue, "True");
        // The jackpot slot's index must be at least 0.6 × MaxPrizesRange.
        Assert.True(queue.IndexOf("True") >= StatsParameters.MaxPrizesRange * 0.6, string.Join("-", queue));
        cards = Deal("NineBalls");
        drawn = Start(manager, cards);
        // The head of the new queue is not the jackpot slot, so no card is completed in the next
        // game.
        Assert.DoesNotContain(cards, c => c.All(drawn.Contains));
    }
}
