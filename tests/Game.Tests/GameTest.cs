using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// The engine, PlayerPrefs and StatsParameters are static: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh install: its own persistent folder, no objects, no PlayerPrefs and
/// StatsParameters at their defaults.
/// </summary>
public abstract class GameTest : IDisposable
{
    private const string DataPathVariable = "UNITY_PERSISTENT_DATA_PATH";
    private readonly string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected string DataPath => Path.Combine(root, "data");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable(DataPathVariable, DataPath);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // Unity has Random.InitState; the stand-in does not, so its generator is seeded here to
        // make a failing run repeatable. The tests do not rely on any particular draw.
        typeof(UnityEngine.Random).GetField("generator", BindingFlags.NonPublic | BindingFlags.Static)
            ?.SetValue(null, new System.Random(20240601));
        LoadStatsParameters();
    }

    /// <summary>A new start of the player: objects unloaded, PlayerPrefs read back from their
    /// file (so only what was saved remains) and StatsParameters loaded again.</summary>
    protected void Restart()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable(DataPathVariable, Path.Combine(root, "elsewhere"));
        PlayerPrefs.HasKey("");
        Environment.SetEnvironmentVariable(DataPathVariable, DataPath);
        LoadStatsParameters();
    }

    /// <summary>Starts StatsParameters as a new process would: its static fields cleared, then its
    /// static constructor run (TypeInitializer.Invoke does nothing once the type is initialized,
    /// a direct call does).</summary>
    private static void LoadStatsParameters()
    {
        foreach (FieldInfo field in typeof(StatsParameters).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            if (!field.IsLiteral && !field.IsInitOnly)
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        RunStatsParametersConstructor();
    }

    private static readonly Action RunStatsParametersConstructor = CallStaticConstructor(typeof(StatsParameters));

    private static Action CallStaticConstructor(Type type)
    {
        var method = new DynamicMethod("Run" + type.Name + "Cctor", null, Type.EmptyTypes, type.Module, true);
        ILGenerator il = method.GetILGenerator();
        il.Emit(OpCodes.Call, type.TypeInitializer);
        il.Emit(OpCodes.Ret);
        return (Action)method.CreateDelegate(typeof(Action));
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // Leaves the static settings at their defaults for whatever test runs next.
        LoadStatsParameters();
        Environment.SetEnvironmentVariable(DataPathVariable, null);
        if (Directory.Exists(root)) Directory.Delete(root, true);
    }
}

/// <summary>Cards and rounds as the seven ball games play them.</summary>
public abstract class RaffleTest : GameTest
{
    // Two credits on each of the four cards: the games bid aposta × cartelas.
    protected const int Bid = 8;
    protected const int CardsAmount = 4;
    protected const int PerCard = Bid / CardsAmount;
    protected const int ExtraPrice = 3;

    private readonly System.Random dealer = new System.Random(7);

    public static TheoryData<string> Games => new TheoryData<string>
    {
        "NineBalls", "SilverBall", "Turbo90", "HotBingo", "Pharaos", "ShowBall", "Pachinko"
    };

    protected static RaffleManager NewManager(string game)
    {
        switch (game)
        {
            case "NineBalls": return new NineBallsRaffleManager();
            case "SilverBall": return new SilverBallRaffleManager();
            case "Turbo90": return new Turbo90RaffleManager();
            case "HotBingo": return new HotBingoRaffleManager();
            case "Pharaos": return new PharaosRaffleManager();
            case "ShowBall": return new ShowBallRaffleManager();
            // CartelaPachinko sets the letter saved in the database, 0 (P) on a new install.
            case "Pachinko": return new PachinkoRaffleManager { Letter = 0 };
            default: throw new ArgumentException(game);
        }
    }

    /// <summary>The game's deal: four cards of 15 from 1..90 dealt from one shuffle (sorted
    /// except in Pharaos); Pachinko deals three cards of 25 from one shuffle of 1..75 and the
    /// fourth from a second shuffle.</summary>
    protected List<List<int>> Deal(string game)
    {
        if (game == "Pachinko") return Deal(3, 25, 75, true).Concat(Deal(1, 25, 75, true)).ToList();
        return Deal(CardsAmount, 15, 90, game != "Pharaos");
    }

    private List<List<int>> Deal(int cards, int size, int max, bool sorted)
    {
        List<int> pool = Enumerable.Range(1, max).OrderBy(n => dealer.Next()).ToList();
        return Enumerable.Range(0, cards)
            .Select(c => pool.Skip(c * size).Take(size).ToList())
            .Select(card => sorted ? card.OrderBy(n => n).ToList() : card)
            .ToList();
    }

    /// <summary>Deals, starts a game and returns the balls drawn before the zero padding.</summary>
    protected static List<int> Start(RaffleManager manager, List<List<int>> cards)
    {
        manager.SetCards(cards);
        return manager.StartRaffle(Bid, CardsAmount).TakeWhile(n => n != 0).ToList();
    }

    /// <summary>What the drawn numbers pay, worked out from the prize patterns: every prize whose
    /// cells are all drawn on a card, except one lying inside another prize won on that card.</summary>
    protected static int ExpectedGain(RaffleManager manager, IEnumerable<List<int>> cards, ICollection<int> drawn, int multiplier)
    {
        int total = 0;
        foreach (List<int> card in cards)
        {
            var won = manager.Prizes.Where(p => p.Pattern.All(i => drawn.Contains(card[i]))).ToList();
            total += won.Where(p => !won.Any(q => q != p && p.Pattern.All(q.Pattern.Contains)))
                .Sum(p => p.Reward * multiplier);
        }
        return total;
    }

    /// <summary>Names of the prizes the manager pays for the numbers drawn so far.</summary>
    protected static List<string> Paid(RaffleManager manager)
    {
        manager.CalculateTotalGain();
        return manager.RaffledPrizes.Select(p => p.Prize.Name).ToList();
    }

    /// <summary>Every luck mode lets every level try its prize in every game.</summary>
    protected static void PrizesAlwaysTried()
    {
        foreach (var mode in new[] { StatsParameters.BadMode, StatsParameters.MediumMode, StatsParameters.NeutralMode,
                     StatsParameters.LuckMode, StatsParameters.ModerateMode })
            mode.PrizesProbability = 1f;
    }
}
