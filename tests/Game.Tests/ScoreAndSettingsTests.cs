/*
 * Covers ScoreManager's points, levels and events; StatsParameters' defaults and their round trip
 * through PlayerPrefs; and RouletteMath's choice of reward against the saved global spent and
 * gain. Objects are built directly and read back through events, properties and PlayerPrefs keys.
 * Restart begins the player afresh, so only saved values survive it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The player's score and level, the operator settings and the bonus roulette.</summary>
public class ScoreAndSettingsTests : GameTest
{
    [Fact]
    public void Score_levels_start_at_100_300_600_points_and_each_bid_reports_score_progress_and_level_changes()
    {
        ScoreManager score = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        var events = new List<string>();
        // The events are recorded in one list so that the order in which they fire is checked as
        // well.
        score.OnScoreUpdate += s => events.Add("score " + s.ToString(CultureInfo.InvariantCulture));
        score.OnLevelProgressUpdate += p => events.Add("progress " + p.ToString(CultureInfo.InvariantCulture));
        score.OnLevelUpdate += l => events.Add("level " + l);

        // 1000 bid gives a score of 100, which reaches the level 2 threshold with no progress past
        // it yet.
        score.AddScore(1000);
        score.AddScore(500);
        score.AddScore(5000);

        // Progress 0.25 is (150 - 100) / (300 - 100). The jump from 150 to 650 reports only level
        // 4, never level 3.
        Assert.Equal(new[]
        {
            "level 2", "score 100", "progress 0",
            "score 150", "progress 0.25",
            "level 4", "score 650", "progress 0.125",
        }, events);
        Assert.Equal(4, score.Level);
    }

    [Fact]
    public void Score_is_saved_on_quit_restored_on_the_next_start_and_a_second_ScoreManager_removes_itself()
    {
        // 3500 gives a score of 350, which is saved when the engine quits.
        new GameObject("ScoreManager").AddComponent<ScoreManager>().AddScore(3500);
        Engine.Quit();
        Restart();

        ScoreManager score = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        ScoreManager duplicate = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        // One step lets the second instance find the first one and remove itself.
        Engine.Step(0.02f);

        Assert.Equal(350f, score.Score);
        // 350 lies between the 300 and 600 thresholds, so the level is 3.
        Assert.Equal(3, score.Level);
        // A destroyed Unity object compares as false.
        Assert.False(duplicate);
        Assert.Same(score, ScoreManager.Instance);
    }

    /// <summary>
    /// Takes a snapshot of every setting. Modes are formatted with the invariant culture, so
    /// decimals print with a dot.
    /// </summary>
    private static object[] Settings()
    {
        string Mode(StatsParameters.ModeParameters m) =>
            string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", m.Name, m.GamesAmount, m.PrizesProbability, m.MaxRateChange);
        return new object[]
        {
            StatsParameters.MaxRate, StatsParameters.HighMaxRateOffset, StatsParameters.SpentStepReduction,
            StatsParameters.MinExtrasByRoutine, StatsParameters.MinBalanceForAccumulated, StatsParameters.MaxPrizesRange,
            StatsParameters.MinBalanceForBingoG1, StatsParameters.MinBalanceForBingoG2, StatsParameters.MinBalanceForBingoG3,
            StatsParameters.MinBalanceForPachinkoLetterO, StatsParameters.ShowBallLimitLevel2,
            StatsParameters.ShowBallLimitLevel3, StatsParameters.ShowBallLimitLevel4,
            Mode(StatsParameters.BadMode), Mode(StatsParameters.MediumMode), Mode(StatsParameters.NeutralMode),
            Mode(StatsParameters.LuckMode), Mode(StatsParameters.ModerateMode),
        };
    }

    [Fact]
    public void Settings_of_a_new_install_are_the_defaults_and_are_saved_at_once()
    {
        object[] defaults =
        {
            0.7f, 0.03f, 10000, 6, 60000, 5, 10500, 21000, 42000, 20000, 0.4f, 0.2f, 0.2f,
            "Bad 10 0.25 0", "Medium 4 1 0.02", "Neutral 4 0.25 0", "Luck 3 0.75 0.03", "Moderate 8 0.5 0.01",
        };
        Assert.Equal(defaults, Settings());

        // Stats_Saved existing after a restart shows the defaults were saved on the first start.
        Restart();
        Assert.True(PlayerPrefs.HasKey("Stats_Saved"));
        Assert.Equal(defaults, Settings());
    }

    [Fact]
    public void Every_saved_setting_is_loaded_back_on_the_next_start()
    {
        StatsParameters.MaxRate = 0.61f;
        StatsParameters.HighMaxRateOffset = 0.05f;
        StatsParameters.SpentStepReduction = 5000;
        StatsParameters.MinExtrasByRoutine = 3;
        StatsParameters.MinBalanceForAccumulated = 70000;
        StatsParameters.MaxPrizesRange = 8;
        StatsParameters.MinBalanceForBingoG1 = 1;
        StatsParameters.MinBalanceForBingoG2 = 2;
        StatsParameters.MinBalanceForBingoG3 = 3;
        StatsParameters.MinBalanceForPachinkoLetterO = 4;
        StatsParameters.ShowBallLimitLevel2 = 0.5f;
        StatsParameters.ShowBallLimitLevel3 = 0.6f;
        StatsParameters.ShowBallLimitLevel4 = 0.7f;
        // Every field of every mode is changed, so each must load back a value that differs from
        // its default.
        foreach (var mode in new[] { StatsParameters.BadMode, StatsParameters.MediumMode, StatsParameters.NeutralMode,
                     StatsParameters.LuckMode, StatsParameters.ModerateMode })
        {
            mode.GamesAmount += 1;
            mode.PrizesProbability += 0.01f;
            mode.MaxRateChange += 0.04f;
        }
        // The snapshot is taken from the values as set, before Save and Restart.
        object[] saved = Settings();
        StatsParameters.Save();

        Restart();

        Assert.Equal(saved, Settings());
    }

    /// <summary>
    /// The object is kept inactive so that Awake does not run before the private results list is
    /// set by reflection. Activating it then runs Awake on the injected slots.
    /// </summary>
    private static RouletteMath NewRoulette(params int[] rewards)
    {
        var roulette = new GameObject("Roulette");
        roulette.SetActive(false);
        RouletteMath math = roulette.AddComponent<RouletteMath>();
        // The slots are set in the Unity inspector; Awake sorts them when the object wakes.
        typeof(RouletteMath).GetField("results", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(math,
            rewards.Select((reward, i) => new RouletteMath.Result { reward = reward, rotation = i * 90f }).ToList());
        roulette.SetActive(true);
        return math;
    }

    [Fact]
    public void Roulette_pays_the_largest_reward_keeping_the_gain_within_75_percent_of_the_spent_else_the_smallest()
    {
        RouletteMath roulette = NewRoulette(50, 10, 100, 20);

        // With no saved totals, the smallest reward, 10, is paid.
        Assert.Equal(10, roulette.Raffle().reward);
        PlayerPrefs.SetInt("GlobalTotalSpentv13", 1000);
        PlayerPrefs.SetInt("GlobalTotalGainv13", 600);

        // 700 of 1000, then exactly 750 of 1000, then nothing fits and the smallest is paid.
        Assert.Equal(new[] { 100, 50, 10 }, Enumerable.Range(0, 3).Select(_ => roulette.Raffle().reward));
        // 600 + 100 + 50 + 10 = 760; each paid reward is added to the saved gain.
        Assert.Equal(760, PlayerPrefs.GetInt("GlobalTotalGainv13"));
    }

    [Fact]
    public void Roulette_cap_counts_what_the_ball_games_spent()
    {
        RouletteMath roulette = NewRoulette(1, 20, 500);
        var game = new NineBallsRaffleManager();
        // Four cards holding the numbers 1 to 60, fifteen per card.
        game.SetCards(new List<List<int>> { Enumerable.Range(1, 15).ToList(), Enumerable.Range(16, 15).ToList(),
            Enumerable.Range(31, 15).ToList(), Enumerable.Range(46, 15).ToList() });
        game.StartRaffle(40, 4);
        game.FinishGame(0);

        // To pay 20 instead of the smallest reward, 1, the spent must be at least 27 (20 ≤ 0.75 ×
        // spent), and only the ball game supplies any spent.
        Assert.Equal(20, roulette.Raffle().reward);
    }
}
