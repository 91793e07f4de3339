/*
 * Builds each game's sequence of drawn numbers ahead of time, so that which prizes the player
 * completes is steered by a rotating routine of levels, a cycle of luck modes, a cap on the ratio
 * of gain to spend, and a persisted queue that decides when the big prize may appear. The
 * constructor loads persisted statistics, lets the subclass's Configure build levels and prizes,
 * caches which prize patterns contain others, and restores any luck mode in progress. SetCards
 * must run before StartRaffle. StartRaffle charges the bid, places prize numbers card by card,
 * fills up to the start amount with numbers that complete nothing, shuffles, and pads with zeros.
 * RaffleExtra then adds one number per call, and FinishGame books the game's gain and saves.
 * raffledNumbers and availableNumbers are shared by every insertion path, and InsertNumber and
 * RemoveNumber mark the cached instant gain as stale so that it is recomputed when next read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Subclasses must fill levels, prizes, bingoPrize, StartNumbersAmount and the limiter settings
/// inside Configure. The constructor runs Configure before anything reads those values.
/// </summary>
public abstract class RaffleManager
{
    /// <summary>
    /// Assigned in the constructor, so Instance refers to the most recently constructed manager.
    /// </summary>
    private static RaffleManager instance;

    public static RaffleManager Instance => instance;

    /// <summary>
    /// PlayerPrefs key for the game counter. A missing key reads as -1, so the first StartRaffle
    /// increments it to 0.
    /// </summary>
    private const string PF_GAME_COUNT = @"GameCount";

    /// <summary>
    /// When the accumulated prize was placed, ShuffleRaffledNumbers shuffles the first this-many
    /// raffled numbers separately from the rest, so the numbers placed first stay inside that
    /// opening block. GetRange there needs at least this many numbers in the list.
    /// </summary>
    protected const int ACCUMULATED_NUMBERS_AMOUNT = 30;

    /// <summary>
    /// Set by RaffleExtra and cleared by StartRaffle. CalculateTotalGain adds
    /// accumulatedRewardBingoDiff only while this is true.
    /// </summary>
    private bool inRaffleExtra = false;
    /// <summary>
    /// Base reward of the bingo prize during extras. It is not fixed there, so it is scaled by
    /// RewardMultiplier.
    /// </summary>
    private int bingoReward;
    /// <summary>
    /// Fixed payout of the bingo prize during the main draw, applied to bingoPrize.Reward in
    /// StartRaffle.
    /// </summary>
    private int accumulatedReward;
    /// <summary>
    /// accumulatedReward minus bingoReward times RewardMultiplier. For example 5000 - 100*2 = 4800.
    /// In extras the bingo prize then reports 200, and adding 4800 keeps an accumulated prize won
    /// in the main draw counted at 5000.
    /// </summary>
    private int accumulatedRewardBingoDiff;

    /// <summary>
    /// Every level's prizes in level Index order, followed by bingoPrize. Rebuilt by UpdatePrizes.
    /// TestParameters lists are read index by index against this order.
    /// </summary>
    private List<Prize> prizes = new List<Prize>();
    /// <summary>
    /// If any prize in this list is complete on any card, ProhibitedPrizeWasRaffled is true and
    /// tentative insertions are undone. The constructor appends bingoPrize after Configure.
    /// </summary>
    protected List<Prize> prohibitedPrizes = new List<Prize>();
    protected Prize bingoPrize;
    /// <summary>
    /// Prizes that, when left one number short on a card, count as an extra opener for
    /// HasExtraEnablerPrize and TryToInsertExtraEnablerPrize.
    /// </summary>
    private List<Prize> extraOpenerPrizes = new List<Prize>();

    private List<Level> levels = new List<Level>();
    private List<Routine> routines = new List<Routine>();
    /// <summary>
    /// Distinct numbers across all cards, in first-seen order. Rebuilt by SetCards.
    /// </summary>
    private List<int> gameNumbers = new List<int>();
    /// <summary>
    /// Numbers drawn this game, in draw order. After StartRaffle it also holds trailing zeros up to
    /// TotalNumbers.
    /// </summary>
    protected List<int> raffledNumbers = new List<int>();
    /// <summary>
    /// gameNumbers minus the drawn numbers. It is recreated as a copy in StartRaffle, and
    /// InsertNumber and RemoveNumber move numbers between this list and raffledNumbers.
    /// </summary>
    private List<int> availableNumbers;
    /// <summary>
    /// Each card is a list of numbers indexed by the positions in Prize.Pattern. This is the
    /// caller's list itself, not a copy.
    /// </summary>
    protected List<List<int>> cards = new List<List<int>>();

    private List<LuckMode> luckModes = new List<LuckMode>();

    /// <summary>
    /// Stays null unless LevelLimiterEnabled was set during Configure. Every limiter check tests
    /// for null first.
    /// </summary>
    private LevelLimiter levelLimiter;
    private Statistics statistics;
    /// <summary>
    /// Ascending maximum bids that split bids into statistics groups, filled by
    /// BuildDefaultBidLevels.
    /// </summary>
    private List<int> statisticsBidLevels = new List<int>();
    /// <summary>
    /// The maxBid the bid thresholds were last built for. It lets BuildDefaultBidLevels skip a
    /// rebuild.
    /// </summary>
    private int statisticsMaxBidLevel;
    private MaxRate staticMaxRate;
    private MaxRate lowMaxRate;
    private MaxRate highMaxRate;

    private int gameCount;
    private int totalNumbers;
    private CurrentRoutine currentRoutine;
    protected CurrentLevel currentLevel;
    private CurrentLuckMode currentLuckMode;
    private int luckModeStartGame;
    private int luckModeFinishGame;

    /// <summary>
    /// Set by InsertNumber and RemoveNumber. When true, the next read of InstantTotalGain or
    /// GlobalInstantTotalGain recomputes from the current board.
    /// </summary>
    protected bool needToUpdateInstantTotalGain = false;
    /// <summary>
    /// Persisted gain of the current group plus the board's gain minus gainToDecrease, kept up to
    /// date by UpdateInstantTotalGain.
    /// </summary>
    private int instantTotalGain = 0;
    private int globalInstantTotalGain = 0;
    /// <summary>
    /// Board gain captured by ResetBalances. It is subtracted from both the instant totals and the
    /// final booked gain so that gain already absorbed by the reset is not counted again.
    /// </summary>
    private int gainToDecrease = 0;
    /// <summary>
    /// Key into statistics, set from the bid by UpdateStatisticsGroupLevel.
    /// </summary>
    private int statisticsGroupLevel;

    public event Action OnGameStarted;
    public event Action<int> OnGameFinished;
    public event Action<List<PrizeInCard>> OnRaffledPrizesUpdate;

    private MaxPrizeController maxPrizeController;

    protected bool accumulatedRaffled;

    /// <summary>
    /// Target count of numbers for the main draw. TryToInsertPrize rejects a prize that would pass
    /// it, and CompleteStartNumbersWithNeutral fills up to it.
    /// </summary>
    public int StartNumbersAmount { get; protected set; }
    public int ExtraNumbersAmount { get; protected set; }

    /// <summary>
    /// Count of distinct card numbers, set by SetCards. CompleteWithZeros pads the draw to this
    /// length, and GetAllRaffledNumbers fills the draw up to it.
    /// </summary>
    protected virtual int TotalNumbers
    {
        get
        {
            return totalNumbers;
        }
        set
        {
            totalNumbers = value;
        }
    }

    public MaxRate StaticMaxRate => staticMaxRate;
    public MaxRate LowMaxRate => lowMaxRate;
    public MaxRate HighMaxRate => highMaxRate;

    /// <summary>
    /// The largest of the three caps. It is used when no level-specific cap applies, for example
    /// when a candidate prize's level has no MaxRate.
    /// </summary>
    private float MaxRateValue => Mathf.Max(StaticMaxRate.Value, LowMaxRate.Value, HighMaxRate.Value);
    /// <summary>
    /// Highest Index among the levels. First throws if no level was added.
    /// </summary>
    private Level MaxLevel => levels.OrderByDescending((level) => level.Index).First();

    /// <summary>
    /// Gain divided by spend for the current bid group, for example 30 / 100 = 0.3. It returns 0
    /// while nothing has been spent, which avoids a division by zero. Reading it can trigger a
    /// recompute through InstantTotalGain.
    /// </summary>
    public float InstantGainRate
    {
        get
        {
            if (StatisticsGroup.TotalSpent == 0)
            {
                return 0f;
            }
            return (float)InstantTotalGain / (float)StatisticsGroup.TotalSpent;
        }
    }

    public int InstantTotalGain
    {
        get
        {
            // Recomputing here also reassigns RaffledPrizes, so this getter has side effects.
            UpdateInstantTotalGain();
            return instantTotalGain;
        }
    }

    public int GlobalInstantTotalGain
    {
        get
        {
            UpdateInstantTotalGain();
            return globalInstantTotalGain;
        }
    }

    public int TotalSpent => StatisticsGroup.TotalSpent;

    /// <summary>
    /// Positive when the group has spent more than it has won. BingoAvailable compares this with
    /// the group's minimum.
    /// </summary>
    public int StatisticsGroupBalance => TotalSpent - InstantTotalGain;

    public int GlobalBalance => GlobalTotalSpent - GlobalInstantTotalGain;

    public int RewardMultiplier { get; set; }

    /// <summary>
    /// Returns null for a level outside the three groups built by Statistics.
    /// </summary>
    public Statistics.Group StatisticsGroup => statistics[statisticsGroupLevel];

    public bool AccumulatedActive
    {
        set
        {
            // Setting this to false keeps the bingo prize out of level selection, because
            // GetNextPrizeToGain returns null for inactive prizes.
            bingoPrize.Active = value;
        }
    }

    public int AccumulatedReward
    {
        set
        {
            accumulatedReward = value;
        }
    }

    protected int BingoReward
    {
        set
        {
            bingoReward = value;
        }
    }

    public int GlobalTotalSpent => statistics.GlobalTotalSpent;

    public CurrentLuckMode ActualLuckMode => currentLuckMode;

    public int GameCount => gameCount;

    public List<Prize> Prizes => prizes;

    /// <summary>
    /// True as soon as any prohibited prize is complete on any card. Candidate numbers are tested
    /// against this after each tentative insertion.
    /// </summary>
    protected bool ProhibitedPrizeWasRaffled
    {
        get
        {
            foreach (var prohibitedPrize in prohibitedPrizes)
            {
                foreach (var card in cards)
                {
                    if (prohibitedPrize.CheckVictory(card, raffledNumbers))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    protected virtual bool BingoAvailable
    {
        get
        {
            // Bingo in extras needs three things: no accumulated prize placed this game, a false
            // entry at the head of the max-prize queue, and a group balance of at least
            // MinBalanceForBingo.
            return !accumulatedRaffled && maxPrizeController.BingoAvailable && !(StatisticsGroupBalance < StatisticsGroup.MinBalanceForBingo);
        }
    }

    protected virtual bool AccumulatedAvailable
    {
        get
        {
            // Needs a true entry at the head of the max-prize queue and a global balance of at
            // least the accumulated minimum.
            return maxPrizeController.AccumulatedAvailable && !(GlobalBalance < StatsParameters.MinBalanceForAccumulated);
        }
    }

    protected int LevelLimiterPeriodSize { get; set; }
    protected bool LevelLimiterEnabled { get; set; }
    public List<PrizeInCard> RaffledPrizes { get; private set; }

    /// <summary>
    /// True when some extra-opener prize is exactly one number short on some card, given the
    /// current draw.
    /// </summary>
    public bool HasExtraEnablerPrize
    {
        get
        {
            foreach (var card in cards)
            {
                foreach (var extraOpenerPrize in extraOpenerPrizes)
                {
                    if (extraOpenerPrize.GetRemainderNumbers(card, raffledNumbers).Count == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public TestParameters CurrentTestParameters { get; set; }

    /// <summary>
    /// The order matters. Max rates exist before Configure so levels can reference them. Configure
    /// runs before UpdatePrizes and CreateLevelLimiter, which read the levels, bingoPrize and the
    /// limiter settings. The luck mode is restored after Configure, because the luck-mode list is
    /// built there.
    /// </summary>
    public RaffleManager()
    {
        instance = this;

        CurrentTestParameters = new TestParameters();

        // Restores the persisted counter. StartRaffle increments it before anything keys off it.
        gameCount = PlayerPrefs.GetInt(PF_GAME_COUNT, -1);
        RaffledPrizes = new List<PrizeInCard>();
        statistics = new Statistics();
        statistics.LoadAll();
        maxPrizeController = new MaxPrizeController();

        ConfigureMaxRates();

        Configure();

        UpdatePrizes();

        CreateLevelLimiter();

        currentLuckMode = CurrentLuckMode.TryToRestore(luckModes);
        if (null != currentLuckMode)
        {
            //The game was ended in the middle of a luck mode. We need to update the variation of the Max Rate
            ApplyLuckModeChanges();
        }

        // Done last, because bingoPrize is only assigned inside Configure.
        prohibitedPrizes.Add(bingoPrize);
    }

    protected abstract void Configure();

    /// <summary>
    /// Subclasses that change level prizes after construction must call this again, because the
    /// inner-prize relations are cached on each Prize.
    /// </summary>
    protected virtual void UpdatePrizes()
    {
        prizes.Clear();
        foreach (var level in levels)
        {
            prizes.AddRange(level.Prizes);
        }
        prizes.Add(bingoPrize);
        UpdateInnerPrizes();
    }

    private void CreateLevelLimiter()
    {
        // Without the limiter, levelLimiter stays null and every level may pay in every game.
        if (!LevelLimiterEnabled)
        {
            return;
        }

        levelLimiter = new LevelLimiter(LevelLimiterPeriodSize);

        foreach (var level in levels)
        {
            // Only levels with a positive Limit get a counter. For the others, CanGain finds no
            // counter and returns true.
            if(level.Limit > 0)
            {
                levelLimiter.AddLevel(level);
            }
        }
    }

    /// <summary>
    /// Marks one prize as inner to another when every pattern position of the first is also in the
    /// second. For example, {0,1} is inner to {0,1,2,3,4}. Two prizes with equal patterns become
    /// inner to each other. Prizes without a Pattern are skipped on both sides. RemoveInnerPrizes
    /// later uses these links so a contained prize is not paid twice.
    /// </summary>
    private void UpdateInnerPrizes()
    {
        foreach (var outerPrize in prizes)
        {
            outerPrize.ClearInnerPrizes();

            if (null == outerPrize.Pattern)
            {
                continue;
            }

            var outerPrizePattern = outerPrize.Pattern.ToList();

            foreach (var innerPrize in prizes)
            {
                if (innerPrize == outerPrize)
                {
                    continue;
                }
                if (null == innerPrize.Pattern)
                {
                    continue;
                }

                var innerPrizePattern = innerPrize.Pattern.ToList();

                var isInner = innerPrizePattern.TrueForAll((n) => outerPrizePattern.Contains(n));
                if (isInner)
                {
                    outerPrize.AddInnerPrize(innerPrize);
                }
            }
        }
    }

    /// <summary>
    /// The static cap comes from parameters. The low cap starts at 0 until AddSpent first calls
    /// UpdateLowMaxRate. The high cap is recomputed on each read as the low cap plus an offset, so
    /// it follows the low cap without being updated itself.
    /// </summary>
    private void ConfigureMaxRates()
    {
        staticMaxRate = new MaxRate()
        {
            Value = StatsParameters.MaxRate
        };

        lowMaxRate = new MaxRate();

        highMaxRate = new RelativeMaxRate()
        {
            RelativeTo = lowMaxRate,
            Offset = StatsParameters.HighMaxRateOffset
        };
    }

    // Description: Add a level
    protected void AddLevel(Level level)
    {
        levels.Add(level);
        // Re-sorts the list whenever a level's Index changes later, keeping MaxLevel, UpdatePrizes
        // and ApplyLuckModeChanges in Index order.
        level.OnIndexUpdate += (index) => UpdateLevelOrder();
        UpdateLevelOrder();
    }

    // Description: Add a statistic level
    protected void AddStatisticsBidLevel(int level, int maxBid)
    {
        statisticsBidLevels.Add(maxBid);
        // Kept ascending so UpdateStatisticsGroupLevel can stop at the first threshold that covers
        // the bid.
        statisticsBidLevels.Sort();
    }

    // Description: Create a luck mode by default and add it
    public void BuildDefaultLuckModes()
    {
        // The list order is the cycle order. UpdateLuckMode starts with the first entry and moves
        // to the next, wrapping around, each time a mode runs out. The Name values are what
        // CurrentLuckMode persists and matches on restore.
        luckModes.Add(new LuckMode()
        {
            Name = "Bad",
            GamesAmount = StatsParameters.BadMode.GamesAmount,
            PrizesProbability = StatsParameters.BadMode.PrizesProbability,
            MaxRateChange = StatsParameters.BadMode.MaxRateChange
        });

        luckModes.Add(new LuckMode()
        {
            Name = "Medium",
            GamesAmount = StatsParameters.MediumMode.GamesAmount,
            PrizesProbability = StatsParameters.MediumMode.PrizesProbability,
            MaxRateChange = StatsParameters.MediumMode.MaxRateChange
        });

        luckModes.Add(new LuckMode()
        {
            Name = "Neutral",
            GamesAmount = StatsParameters.NeutralMode.GamesAmount,
            PrizesProbability = StatsParameters.NeutralMode.PrizesProbability,
            MaxRateChange = StatsParameters.NeutralMode.MaxRateChange
        });

        luckModes.Add(new LuckMode()
        {
            Name = "Luck",
            GamesAmount = StatsParameters.LuckMode.GamesAmount,
            PrizesProbability = StatsParameters.LuckMode.PrizesProbability,
            MaxRateChange = StatsParameters.LuckMode.MaxRateChange
        });

        luckModes.Add(new LuckMode()
        {
            Name = "Moderate",
            GamesAmount = StatsParameters.ModerateMode.GamesAmount,
            PrizesProbability = StatsParameters.ModerateMode.PrizesProbability,
            MaxRateChange = StatsParameters.ModerateMode.MaxRateChange
        });
    }

    // Description: Create the bids by default and add it
    public void BuildDefaultBidLevels(int maxBid)
    {
        // Skips the rebuild when the thresholds already match. For an unsupported value, the list
        // is left empty and statisticsMaxBidLevel is unchanged, so every bid falls into group 1.
        if (statisticsMaxBidLevel == maxBid)
        {
            return;
        }

        statisticsBidLevels.Clear();

        // With 40, the thresholds are 10, 20 and 40. A bid of 15 passes the 10 threshold only, so
        // it lands in group 2.
        switch (maxBid)
        {
            case 40:
                AddStatisticsBidLevel(1, 10);
                AddStatisticsBidLevel(2, 20);
                AddStatisticsBidLevel(3, 40);
                break;
            case 80:
                AddStatisticsBidLevel(1, 20);
                AddStatisticsBidLevel(2, 40);
                AddStatisticsBidLevel(3, 80);
                break;
            default:
                Debug.LogError("BuildBidLevels " + maxBid + " dont implemented");
                return;
        }

        statisticsMaxBidLevel = maxBid;
    }

    // Description: Update the level order
    private void UpdateLevelOrder()
    {
        levels = levels.OrderBy((level) => level.Index).ToList();
    }

    // Description: Build and add the default levels and routines, only from 2 to 4 levels
    protected List<Level> BuildAndAddLevels(int amount)
    {
        // Each variant creates levels with Index 1 to n and registers them. It adds three ten-game
        // routines and returns the new levels so the caller can attach prizes. The bottom level
        // allows one prize per game and has no MaxRate. Middle levels use the low cap and the top
        // level uses the high cap.
        switch (amount)
        {
            case 2:
                return AddDefaultTwoLevels();
            case 3:
                return AddDefaultThreeLevels();
            case 4:
                return AddDefaultFourLevels();
            default:
                throw new Exception("Not implemented");
        }
    }

    private List<Level> AddDefaultTwoLevels()
    {
        List<Level> levels = new List<Level>();

        Level levelBottom = new Level()
        {
            Index = 1,
            PrizeLimitSingleGame = 1
        };
        levels.Add(levelBottom);
        AddLevel(levelBottom);

        Level levelTop = new Level()
        {
            Index = 2,
            MaxRate = HighMaxRate
        };
        levels.Add(levelTop);
        AddLevel(levelTop);

        // Each chained AddLevel is one game. The position in the chain is gameCount minus the
        // routine's start game.
        AddRoutine(new Routine()
            .AddLevel(levelBottom)
            .AddLevel(levelTop)
            .AddLevel(levelTop)
            .AddLevel(levelBottom)
            .AddLevel(levelBottom)
            .AddLevel(levelTop)
            .AddLevel(levelBottom)
            .AddLevel(levelTop)
            .AddLevel(levelBottom)
            .AddLevel(levelTop));

        AddRoutine(new Routine()
            .AddLevel(levelTop)
            .AddLevel(levelBottom)
            .AddLevel(levelBottom)
            .AddLevel(levelTop)
            .AddLevel(levelTop)
            .AddLevel(levelBottom)
            .AddLevel(levelBottom)
            .AddLevel(levelTop)
            .AddLevel(levelBottom)
            .AddLevel(levelTop));

        AddRoutine(new Routine()
            .AddLevel(levelBottom)
            .AddLevel(levelTop)
            .AddLevel(levelBottom)
            .AddLevel(levelTop)
            .AddLevel(levelBottom)
            .AddLevel(levelTop)
            .AddLevel(levelBottom)
            .AddLevel(levelTop)
            .AddLevel(levelTop)
            .AddLevel(levelBottom));

        return levels;
    }

    private List<Level> AddDefaultThreeLevels()
    {
        List<Level> levels = new List<Level>();

        Level levelBottom = new Level()
        {
            Index = 1,
            PrizeLimitSingleGame = 1
        };
        levels.Add(levelBottom);
        AddLevel(levelBottom);

        Level levelMiddle = new Level()
        {
            Index = 2,
            MaxRate = LowMaxRate
        };
        levels.Add(levelMiddle);
        AddLevel(levelMiddle);

        Level levelTop = new Level()
        {
            Index = 3,
            MaxRate = HighMaxRate
        };
        levels.Add(levelTop);
        AddLevel(levelTop);

        AddRoutine(new Routine()
            .AddLevel(levelTop).AddLevel(levelMiddle).AddLevel(levelBottom).AddLevel(levelMiddle).AddLevel(levelTop)
            .AddLevel(levelMiddle).AddLevel(levelBottom).AddLevel(levelTop).AddLevel(levelBottom).AddLevel(levelTop));

        AddRoutine(new Routine()
            .AddLevel(levelBottom).AddLevel(levelTop).AddLevel(levelMiddle).AddLevel(levelBottom).AddLevel(levelTop)
            .AddLevel(levelMiddle).AddLevel(levelBottom).AddLevel(levelTop).AddLevel(levelMiddle).AddLevel(levelTop));

        AddRoutine(new Routine()
            .AddLevel(levelMiddle).AddLevel(levelTop).AddLevel(levelTop).AddLevel(levelBottom).AddLevel(levelMiddle)
            .AddLevel(levelBottom).AddLevel(levelTop).AddLevel(levelMiddle).AddLevel(levelTop).AddLevel(levelBottom));

        return levels;
    }

    private List<Level> AddDefaultFourLevels()
    {
        List<Level> levels = new List<Level>();

        Level levelBottom = new Level()
        {
            Index = 1,
            PrizeLimitSingleGame = 1
        };
        levels.Add(levelBottom);
        AddLevel(levelBottom);

        Level levelBottomMiddle = new Level()
        {
            Index = 2,
            MaxRate = LowMaxRate
        };
        levels.Add(levelBottomMiddle);
        AddLevel(levelBottomMiddle);

        Level levelTopMiddle = new Level()
        {
            Index = 3,
            MaxRate = LowMaxRate
        };
        levels.Add(levelTopMiddle);
        AddLevel(levelTopMiddle);

        Level levelTop = new Level()
        {
            Index = 4,
            MaxRate = HighMaxRate
        };
        levels.Add(levelTop);
        AddLevel(levelTop);

        AddRoutine(new Routine()
            .AddLevel(levelBottom).AddLevel(levelBottomMiddle).AddLevel(levelBottom).AddLevel(levelTopMiddle).AddLevel(levelBottom)
            .AddLevel(levelTop).AddLevel(levelBottomMiddle).AddLevel(levelTopMiddle).AddLevel(levelBottomMiddle).AddLevel(levelTopMiddle));

        AddRoutine(new Routine()
            .AddLevel(levelTopMiddle).AddLevel(levelBottom).AddLevel(levelTopMiddle).AddLevel(levelBottomMiddle).AddLevel(levelBottom)
            .AddLevel(levelBottomMiddle).AddLevel(levelTopMiddle).AddLevel(levelTop).AddLevel(levelBottom).AddLevel(levelBottomMiddle));

        AddRoutine(new Routine()
            .AddLevel(levelBottomMiddle).AddLevel(levelBottom).AddLevel(levelTop).AddLevel(levelTopMiddle).AddLevel(levelBottom)
            .AddLevel(levelTopMiddle).AddLevel(levelBottomMiddle).AddLevel(levelTopMiddle).AddLevel(levelBottomMiddle).AddLevel(levelBottom));

        return levels;
    }

    // Description: Joins the parameter pattern into one pattern
    protected int[] JoinPatterns(params Prize[] prizes)
    {
        // Union of the prizes' pattern positions in first-seen order. For example, {0,1,2} and
        // {2,3} give {0,1,2,3}. Every prize passed must have a Pattern.
        List<int> pattern = new List<int>();

        foreach (var prize in prizes)
        {
            foreach (var number in prize.Pattern)
            {
                if (!pattern.Contains(number))
                {
                    pattern.Add(number);
                }
            }
        }

        return pattern.ToArray();
    }

    // Description: Joins the parameter pattern into one
    protected int[] JoinPatterns(params int[][] patterns)
    {
        List<int> pattern = new List<int>();

        foreach (var p in patterns)
        {
            foreach (var number in p)
            {
                if (!pattern.Contains(number))
                {
                    pattern.Add(number);
                }
            }
        }

        return pattern.ToArray();
    }

    protected Level GetLevel(int index)
    {
        // Returns null when no level has that Index.
        return levels.Find((level) => level.Index == index);
    }

    protected void AddExtraOpenerPrize(Prize prize)
    {
        extraOpenerPrizes.Add(prize);
    }

    protected void RemoveExtraOpenerPrize(Prize prize)
    {
        extraOpenerPrizes.Remove(prize);
    }

    protected void AddRoutine(Routine routine)
    {
        routines.Add(routine);
    }

    protected void ClearRoutines()
    {
        routines.Clear();
    }

    /// <summary>
    /// Lowers the cap by one hundredth for each full step of spend since the top level last paid,
    /// then adds the luck mode's change. For example, a 0.9 base, a step of 100, 350 spent and a
    /// +0.02 mode give 0.9 - 0.03 + 0.02 = 0.89. It runs from AddSpent after UpdateLuckMode, so a
    /// luck mode is set by then.
    /// </summary>
    private void UpdateLowMaxRate()
    {
        float decrease = 0;

        if (StatisticsGroup.SpentSinceLastMaxLevelPrize >= StatsParameters.SpentStepReduction)
        {
            decrease = Mathf.FloorToInt(StatisticsGroup.SpentSinceLastMaxLevelPrize / StatsParameters.SpentStepReduction) * 0.01f;
        }

        lowMaxRate.Value = StatsParameters.MaxRate - decrease + currentLuckMode.LuckMode.MaxRateChange;
    }

    /// <summary>
    /// Keeps the caller's list and counts distinct numbers. Cards {1,2,3} and {3,4,5} give
    /// TotalNumbers 5. Must run before StartRaffle, which reads gameNumbers and shuffles this same
    /// list in place.
    /// </summary>
    public void SetCards(List<List<int>> cards)
    {
        TotalNumbers = 0;

        this.cards = cards;
        gameNumbers.Clear();
        foreach (var card in cards)
        {
            foreach (var number in card)
            {
                if (gameNumbers.Contains(number))
                {
                    continue;
                }

                gameNumbers.Add(number);
                TotalNumbers++;
            }
        }
    }

    /// <summary>
    /// The order matters. gameCount rises before the luck mode and routine are checked. The bid
    /// group is chosen before the gain snapshot and the spend are booked. Spend is added before any
    /// prize, so every rate check includes this bid. Prizes come first, then the extra opener, then
    /// the neutral filler, then the shuffle and the zero padding. The returned list is the live
    /// raffledNumbers.
    /// </summary>
    public virtual List<int> StartRaffle(int bid, int cardsAmount)
    {
        playing = true;
        inRaffleExtra = false;
        if (CurrentTestParameters.Enabled)
        {
            CurrentTestParameters.PrizesToRaffle = new List<bool>(CurrentTestParameters.PrizesEnabled);
        }

        if (ScoreManager.Instance)
        {
            ScoreManager.Instance.AddScore(bid);
        }

        gameCount++;

        // Integer division: a bid of 40 over 4 cards gives 10, and a bid of 10 over 4 cards gives
        // 2. cardsAmount must not be 0.
        RewardMultiplier = bid / cardsAmount;
        accumulatedRaffled = false;
        raffledNumbers.Clear();

        // A fresh copy, so insertions and removals never touch gameNumbers.
        availableNumbers = new List<int>(gameNumbers);

        // In the main draw the accumulated prize pays accumulatedReward unscaled.
        // InsertNumberInRaffleExtra switches it to a scaled bingoReward.
        bingoPrize.Reward = accumulatedReward;
        bingoPrize.FixedReward = true;

        UpdateStatisticsGroupLevel(bid);
        // Starts the instant totals from the persisted totals with a clean cache. They stay at
        // those values until some insertion marks the cache stale.
        needToUpdateInstantTotalGain = false;
        gainToDecrease = 0;

        accumulatedRewardBingoDiff = 0;
        instantTotalGain = StatisticsGroup.TotalGain;
        globalInstantTotalGain = statistics.GlobalTotalGain;

        UpdateLevelLimiter();
        UpdateLuckMode();
        AddSpent(bid);

        // Randomizes which card TryToInsertAnyPrize tries first, and therefore which card receives
        // the accumulated prize or the first level prize.
        Shuffle(cards);

        HandleRoutine();

        HandlePrizes();

        HandleExtraOpenerPrizes();
        CompleteStartNumbersWithNeutral();

        ShuffleRaffledNumbers();

        CompleteWithZeros();


        if (null != OnGameStarted)
            OnGameStarted();

        return raffledNumbers;
    }

    /// <summary>
    /// Charges the extra bid to the same bid group chosen in StartRaffle, then returns the single
    /// number inserted. StartRaffle must have run for this game.
    /// </summary>
    public int RaffleExtra(int bid)
    {
        inRaffleExtra = true;
        if (ScoreManager.Instance)
        {
            ScoreManager.Instance.AddScore(bid);
        }

        AddSpent(bid);

        return InsertNumberInRaffleExtra();
    }

    /// <summary>
    /// Tries, in order: a neutral number when bingo is off and the rate is already at the cap;
    /// bingo, if allowed and one number short; a random one-short candidate that passes every
    /// check; the subclass fallback; and finally a neutral or lowest-gain number.
    /// </summary>
    protected virtual int InsertNumberInRaffleExtra()
    {
        int number;

        // In extras the bingo prize pays bingoReward times RewardMultiplier, and
        // accumulatedRewardBingoDiff keeps any accumulated prize already won at its full value.
        bingoPrize.Reward = bingoReward;
        bingoPrize.FixedReward = false;

        if (!BingoAvailable && InstantGainRate >= MaxRateValue)
        {
            return InsertNeutralOrLowerGainNumber();
        }

        var almostPrizes = GetAlmostPrizes(1);
        var bingoPrizes = almostPrizes.FindAll(lp => lp.Prize == bingoPrize);

        if (BingoAvailable && bingoPrizes.Count > 0)
        {
            number = bingoPrizes[0].Prize.GetRemainderNumbers(bingoPrizes[0].Card, raffledNumbers)[0];
            InsertNumber(number);
            UpdateRaffledPrizes();

            // The bingo win resets the balances and pops the queue head, moving the max-prize
            // queue one step toward the next accumulated prize.
            ResetBalances();
            maxPrizeController.Dequeue();

            return number;
        }

        // Also drops bingoPrize, because it is prohibited and was not allowed above.
        almostPrizes.RemoveAll(prizeInCard => prohibitedPrizes.Contains(prizeInCard.Prize));

        if (null != levelLimiter)
        {
            almostPrizes.RemoveAll(prizeInCard => !levelLimiter.CanGain(GetLevelOfPrize(prizeInCard.Prize)));
        }

        var oldPrizes = GetRaffledPrizes(true);
        // Drops a candidate if the same Prize is already complete on any card, even when the
        // candidate is on a different card.
        almostPrizes.RemoveAll(ap => oldPrizes.Find(op => op.Prize == ap.Prize) != null);

        while (almostPrizes.Count > 0)
        {
            var almostPrize = GetRandom(almostPrizes);
            almostPrizes.Remove(almostPrize);

            number = almostPrize.Prize.GetRemainderNumbers(almostPrize.Card, raffledNumbers)[0];
            InsertNumber(number);

            var newPrizes = GetRaffledPrizes(true);
            // Compares with PrizeInCard.Equals, so only pairs with a new Prize and card
            // combination remain.
            newPrizes.RemoveAll(np => oldPrizes.Contains(np));

            var prizeLimiterPenalty = levelLimiter != null && newPrizes.Exists(np => !levelLimiter.CanGain(GetLevelOfPrize(np.Prize)));

            var levelsOfPrizes = new List<Level>();
            // Starts at 1, and Random.value never exceeds 1. When there are no new prizes, the
            // probability check therefore never rejects.
            var minPrizeProb = 1f;

            foreach (var p in newPrizes)
            {
                if (p.Prize.ProbabilityInRaffleExtra < minPrizeProb)
                {
                    minPrizeProb = p.Prize.ProbabilityInRaffleExtra;
                }

                var level = GetLevelOfPrize(p.Prize);

                if (null == level || null == level.MaxRate)
                {
                    continue;
                }

                if (!levelsOfPrizes.Contains(level))
                {
                    levelsOfPrizes.Add(level);
                }
            }

            // Rejects by chance using the least likely new prize. For example, probabilities 0.3
            // and 0.8 give 0.3, and a roll of 0.5 rejects the number.
            var prizeProbabilityPenalty = UnityEngine.Random.value > minPrizeProb;

            // The most generous cap among the new prizes' levels. For example, a middle level at
            // 0.8 and a top level at 0.9 give 0.9. If no new prize has a capped level, the overall
            // cap applies.
            var maxRate =
                levelsOfPrizes.Count == 0 ? MaxRateValue :
                levelsOfPrizes.Max(level => level.MaxRate.Value);

            // InstantGainRate is recomputed here because InsertNumber marked the cache stale. The
            // prohibited check catches a number that also completes bingo or another barred prize.
            if (InstantGainRate > maxRate ||
                prizeLimiterPenalty ||
                prizeProbabilityPenalty ||
                ProhibitedPrizeWasRaffled)
            {
                // Returns the number to the available pool, and the loop tries the next random
                // candidate.
                RemoveNumber(number);
            }
            else
            {
                UpdateRaffledPrizes();

                // Credits each new prize to its own level, unlike the main draw, which credits the
                // routine's current level.
                RegisterPrizeGained(newPrizes);

                return number;
            }
        }

        number = InsertFallbackNumberInRaffleExtra();
        // A fallback result of -1 means nothing was inserted.
        if (number != -1)
        {
            return number;
        }

        number = InsertNeutralOrLowerGainNumber();

        return number;
    }

    /// <summary>
    /// Subclass hook for extras. It must insert a number itself and return it, or return -1 to fall
    /// through to the neutral choice.
    /// </summary>
    protected virtual int InsertFallbackNumberInRaffleExtra()
    {
        return -1;
    }

    /// <summary>
    /// Credits the routine's current level. A prize on the top level clears the spend since the
    /// last top prize, which lifts the low cap back toward its base on the next UpdateLowMaxRate.
    /// </summary>
    protected void RegisterPrizeGained()
    {
        if (null != currentLevel)
        {
             currentLevel.AddPrizeGained();

             if (currentLevel.Level == MaxLevel)
             {
                 StatisticsGroup.SpentSinceLastMaxLevelPrize = 0;
             }
        }

        if (null != levelLimiter && null != currentLevel)
        {
            levelLimiter.AddPrizeGained(currentLevel.Level);
        }
    }

    protected void RegisterPrizeGained(List<PrizeInCard> prizesInCard)
    {
        if (prizesInCard.Exists(prizeInCard => GetLevelOfPrize(prizeInCard.Prize) == MaxLevel))
        {
            StatisticsGroup.SpentSinceLastMaxLevelPrize = 0;
        }

        if (null == levelLimiter)
        {
            return;
        }

        foreach (var prizeInCard in prizesInCard)
        {
            levelLimiter.AddPrizeGained(GetLevelOfPrize(prizeInCard.Prize));
        }
    }

    /// <summary>
    /// Returns the first level that holds the prize by reference, or null for bingoPrize and other
    /// prizes outside the levels. LevelLimiter.CanGain(null) finds no counter and allows it.
    /// </summary>
    private Level GetLevelOfPrize(Prize prize)
    {
        foreach (var level in levels)
        {
            if (level.ContainsPrize(prize))
            {
                return level;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every card and prize pair still missing exactly remainderNumbers numbers, then
    /// removes pairs that are inner to another collected pair on the same card.
    /// </summary>
    protected List<PrizeInCard> GetAlmostPrizes(int remainderNumbers = 1)
    {
        List<PrizeInCard> almostPrizes = new List<PrizeInCard>();

        foreach (var card in cards)
        {
            foreach (var prize in prizes)
            {
                if (prize.GetRemainderNumbers(card, raffledNumbers).Count != remainderNumbers)
                {
                    continue;
                }

                almostPrizes.Add(new PrizeInCard()
                {
                    Prize = prize,
                    Card = card
                });
            }
        }

        RemoveInnerPrizes(almostPrizes);

        return almostPrizes;
    }

    private void CompleteWithZeros()
    {
        // Pads the draw to TotalNumbers. GetAllRaffledNumbers strips these zeros before filling
        // the remaining slots.
        for (int i = raffledNumbers.Count; i < TotalNumbers; i++)
        {
            raffledNumbers.Add(0);
        }
    }

    private void CompleteStartNumbersWithNeutral()
    {
        // Tops up to the start amount only when prize placement left room.
        if (raffledNumbers.Count < StartNumbersAmount)
        {
            InsertNeutralNumbers(StartNumbersAmount - raffledNumbers.Count);
        }
    }

    private void InsertNeutralNumbers(int max)
    {
        // Capped by the pool, so a small pool does not cause more draws than there are numbers.
        int amount = Mathf.Min(max, availableNumbers.Count);

        for (int i = 0; i < amount; i++)
        {
            InsertNeutralOrLowerGainNumber();
        }
    }

    /// <summary>
    /// GetLowerGainNumber returns -1 when the pool is empty. InsertNumber then refuses it because
    /// -1 is not in the pool, and -1 is returned.
    /// </summary>
    private int InsertNeutralOrLowerGainNumber()
    {
        int number = GetNeutralNumber();
        if (number == -1)
        {
            number = GetLowerGainNumber();
        }
        InsertNumber(number);

        return number;
    }

    /// <summary>
    /// Picks a random number that completes no prize on any card and leaves no prohibited prize one
    /// number short. It returns -1 when the precious list, which can repeat a number, is at least
    /// as long as the pool.
    /// </summary>
    private int GetNeutralNumber()
    {
        List<int> available = new List<int>(availableNumbers);

        List<int> preciousNumbers = GetPreciousNumbers();
        if (preciousNumbers.Count >= available.Count)
        {
            return -1;
        }

        available.RemoveAll(n => preciousNumbers.Contains(n));

        foreach (var card in cards)
        {
            foreach (var prizeProhibited in prohibitedPrizes)
            {
                var pending = prizeProhibited.GetRemainderNumbers(card, raffledNumbers);
                if (pending.Count == 1 && available.Contains(pending[0]))
                {
                    available.Remove(pending[0]);
                }
            }
        }

        return GetRandom(available);
    }

    /// <summary>
    /// Tries each available number, reads the resulting rate, and takes the number back out,
    /// keeping the first number with the lowest rate. Each trial recomputes every card and prize,
    /// and also reassigns RaffledPrizes.
    /// </summary>
    private int GetLowerGainNumber()
    {
        int number = -1;
        float minGainRate = float.MaxValue;

        List<int> available = new List<int>(availableNumbers);

        foreach (var n in available)
        {
            InsertNumber(n);

            if (InstantGainRate < minGainRate)
            {
                number = n;
                minGainRate = InstantGainRate;
            }

            RemoveNumber(n);
        }

        return number;
    }

    /// <summary>
    /// Numbers that would complete some prize on some card. A number appears once per card and
    /// prize pair it finishes.
    /// </summary>
    private List<int> GetPreciousNumbers()
    {
        List<int> preciousNumbers = new List<int>();

        foreach (var card in cards)
        {
            foreach (var prize in prizes)
            {
                var remainderNumbers = prize.GetRemainderNumbers(card, raffledNumbers);
                if (remainderNumbers.Count == 1)
                {
                    preciousNumbers.Add(remainderNumbers[0]);
                }
            }
        }

        return preciousNumbers;
    }

    private void HandleExtraOpenerPrizes()
    {
        // ExtrasRemainder is a per-routine budget set from MinExtrasByRoutine. Once it reaches
        // zero, no more openers are set up until the next routine.
        if (currentRoutine.ExtrasRemainder == 0)
        {
            return;
        }

        if (HasExtraEnablerPrize || TryToInsertExtraEnablerPrize())
        {
            // Counts one game of the budget whether the opener was already in place or was just
            // created.
            currentRoutine.ExtrasRemainder--;
        }
    }

    /// <summary>
    /// Picks a random card and a random opener, then inserts all of that opener's not-yet-drawn
    /// numbers except one left out at random, so the opener ends one number short. If this
    /// completes any new prize, the numbers are removed and another number is tried as the one left
    /// out. On success the inserted numbers stay in the draw.
    /// </summary>
    private bool TryToInsertExtraEnablerPrize()
    {
        var raffledPrizes = GetRaffledPrizes();

        List<int> frozenNumbers = new List<int>(raffledNumbers); //for not freeze an extra opener

        var cloneCards = new List<List<int>>(cards);

        while (cloneCards.Count > 0)
        {
            var card = GetRandom(cloneCards);
            cloneCards.Remove(card);

            var extraOpenerClone = new List<Prize>(extraOpenerPrizes);

            while (extraOpenerClone.Count > 0)
            {
                var extraOpener = GetRandom(extraOpenerClone);
                extraOpenerClone.Remove(extraOpener);

                var numbersCandidateToEnablerExtra = extraOpener.GetNumbers(card);
                // A number already drawn cannot be the one left out. For example, with five
                // pattern numbers and one drawn, four candidates remain.
                numbersCandidateToEnablerExtra.RemoveAll(n => frozenNumbers.Contains(n));

                if (numbersCandidateToEnablerExtra.Count == 0)
                {
                    extraOpenerClone.Remove(extraOpener);
                    continue;
                }

                var numbersCandidateToEnablerExtraClone = new List<int>(numbersCandidateToEnablerExtra);

                while (numbersCandidateToEnablerExtraClone.Count > 0)
                {
                    var removeNumber = GetRandom(numbersCandidateToEnablerExtraClone);

                    numbersCandidateToEnablerExtra.Remove(removeNumber);

                    foreach (var number in numbersCandidateToEnablerExtra)
                    {
                        // NotChange leaves the gain cache as it was. An accepted opener completes
                        // no new prize, so the gain does not change.
                        InsertNumber(number, FlagChangeTo.NotChange);
                    }

                    if (GetRaffledPrizes().Count != raffledPrizes.Count)
                    {//the extra enabler is a inner prize
                        foreach (var number in numbersCandidateToEnablerExtra)
                        {
                            RemoveNumber(number, FlagChangeTo.NotChange);
                        }

                        numbersCandidateToEnablerExtra.Add(removeNumber);
                        numbersCandidateToEnablerExtraClone.Remove(removeNumber);
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Every card and prize pair fully covered by the current draw.
    /// </summary>
    protected List<PrizeInCard> GetRaffledPrizes(bool removeInnerPrizes = false)
    {
        return GetRaffledPrizes(raffledNumbers, removeInnerPrizes);
    }

    protected List<PrizeInCard> GetRaffledPrizes(List<int> raffledNumbers, bool removeInnerPrizes = false)
    {
        List<PrizeInCard> raffledPrizes = new List<PrizeInCard>();

        foreach (var card in cards)
        {
            foreach (var prize in prizes)
            {
                if (!prize.CheckVictory(card, raffledNumbers))
                {
                    continue;
                }

                raffledPrizes.Add(new PrizeInCard()
                {
                    Prize = prize,
                    Card = card
                });
            }
        }

        if (removeInnerPrizes)
        {
            RemoveInnerPrizes(raffledPrizes);
        }

        return raffledPrizes;
    }

    /// <summary>
    /// Drops each pair whose prize is inner to another present prize on the same card. For example,
    /// a full card and a line on it are reduced to the full card. An inner prize with no pair on
    /// that card gives a null entry, and removing null finds nothing in the list.
    /// </summary>
    private void RemoveInnerPrizes(List<PrizeInCard> prizesInCards)
    {
        List<PrizeInCard> toRemove = new List<PrizeInCard>();

        foreach (var prizeInCard in prizesInCards)
        {
            foreach (var innerPrize in prizeInCard.Prize.InnerPrizes)
            {
                var innerPrizeInCard = prizesInCards.Find(ip => ip.Prize == innerPrize && ip.Card == prizeInCard.Card);
                toRemove.Add(innerPrizeInCard);
            }
        }

        foreach (var r in toRemove)
        {
            prizesInCards.Remove(r);
        }
    }

    /// <summary>
    /// Group number = 1 + count of thresholds below the bid. With thresholds 10, 20 and 40, a bid
    /// of 10 gives 1, 15 gives 2 and 40 gives 3.
    /// </summary>
    private void UpdateStatisticsGroupLevel(int currentBid)
    {
        statisticsGroupLevel = 1;

        foreach (var maxBid in statisticsBidLevels)
        {
            if (maxBid >= currentBid)
            {
                break;
            }
            statisticsGroupLevel++;
        }
    }

    private void UpdateLevelLimiter()
    {
        if (null != levelLimiter)
        {
            // Lets each level count again this game and advances the limiter's period.
            levelLimiter.NewGame();
        }
    }

    /// <summary>
    /// On the first game, the first mode is chosen and runs for its GamesAmount. Once a mode runs
    /// out, the next mode in the list follows, wrapping to the start. Only a change is saved and
    /// applied.
    /// </summary>
    private void UpdateLuckMode()
    {
        bool updated = false;

        //to protect the variation re-apply
        float oldMaxRateChange = 0f;
        if (null == currentLuckMode)
        {
            currentLuckMode = new CurrentLuckMode(luckModes[0], gameCount + luckModes[0].GamesAmount);
            updated = true;
        }
        else if (currentLuckMode.IsFinished(gameCount))
        {
            // Passed on so ApplyLuckModeChanges adds only the difference. For example, going from
            // a -0.05 mode to a -0.02 mode adds +0.03 to the static cap.
            oldMaxRateChange = currentLuckMode.LuckMode.MaxRateChange;

            var indexCurrent = luckModes.FindIndex((lm) => lm == currentLuckMode.LuckMode);
            var indexNext = (indexCurrent + 1) % luckModes.Count;

            currentLuckMode = new CurrentLuckMode(luckModes[indexNext], gameCount + luckModes[indexNext].GamesAmount);
            updated = true;
        }

        if (!updated)
        {
            return;
        }

        currentLuckMode.Save();

        ApplyLuckModeChanges(oldMaxRateChange);
    }

    private void ApplyLuckModeChanges(float oldMaxRateChange = 0f)
    {
        // Every level gets the mode's probability, which is read by CurrentLevel.CanGainPrize.
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i].PrizeProbability = currentLuckMode.LuckMode.PrizesProbability;
        }

        var difMaxRateChange = currentLuckMode.LuckMode.MaxRateChange - oldMaxRateChange;
        if (difMaxRateChange != 0)
        {
            staticMaxRate.Value += difMaxRateChange;
        }
    }

    /// <summary>
    /// A zero bid changes nothing and saves nothing. Otherwise the spend is added to the group, the
    /// global total and the spend since the last top prize. Everything is persisted, and the low
    /// cap is recomputed.
    /// </summary>
    protected virtual void AddSpent(int spent)
    {
        if (spent == 0)
        {
            return;
        }

        StatisticsGroup.TotalSpent += spent;
        statistics.GlobalTotalSpent += spent;
        StatisticsGroup.SpentSinceLastMaxLevelPrize += spent;

        statistics.SaveAll();

        UpdateLowMaxRate();
    }

    protected virtual void ShuffleRaffledNumbers()
    {
        // Keeps the accumulated prize's numbers within the opening block of the draw and shuffles
        // the remaining numbers among themselves.
        if (accumulatedRaffled)
        {
            var accumulatedNumbers = raffledNumbers.GetRange(0, ACCUMULATED_NUMBERS_AMOUNT);
            raffledNumbers.RemoveRange(0, ACCUMULATED_NUMBERS_AMOUNT);
            Shuffle(accumulatedNumbers);
            raffledNumbers.InsertRange(0, accumulatedNumbers);

            if (raffledNumbers.Count > ACCUMULATED_NUMBERS_AMOUNT)
            {
                var amount = raffledNumbers.Count - ACCUMULATED_NUMBERS_AMOUNT;

                var otherNumbers = raffledNumbers.GetRange(ACCUMULATED_NUMBERS_AMOUNT, amount);
                raffledNumbers.RemoveRange(ACCUMULATED_NUMBERS_AMOUNT, amount);
                Shuffle(otherNumbers);
                raffledNumbers.InsertRange(ACCUMULATED_NUMBERS_AMOUNT, otherNumbers);
            }
        }
        else
        {
            Shuffle(raffledNumbers);
        }
    }

    /// <summary>
    /// Swaps each position in place with a random position anywhere in the list.
    /// </summary>
    protected void Shuffle<T>(List<T> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            T aux = list[i];
            int j = UnityEngine.Random.Range(0, list.Count);
            list[i] = list[j];
            list[j] = aux;
        }
    }

    private void HandleRoutine()
    {
        // Starts a new routine when there is none yet, or when the current one has used all of its
        // games.
        if (currentRoutine == null || currentRoutine.IsFinalized(gameCount))
        {
            NewRoutine();
        }
    }

    private void NewRoutine()
    {
        // A random routine starting at this game, with a fresh extras budget.
        currentRoutine = new CurrentRoutine()
        {
            Routine = GetRandom(routines),
            StartGameCount = gameCount,
            ExtrasRemainder = StatsParameters.MinExtrasByRoutine
        };
    }

    private void HandlePrizes()
    {
        // Test mode skips the routine level and places the chosen prizes directly.
        if (CurrentTestParameters.Enabled)
        {
            RaffleTestPrizes();
            return;
        }

        // Sets the routine's level for this game, which TryToInsertLevelPrizes and
        // RegisterPrizeGained then use.
        currentLevel = currentRoutine.GetCurrentLevel(gameCount);

        foreach (var cardNumbers in cards)
        {
            TryToInsertAnyPrize(cardNumbers);
        }
    }

    /// <summary>
    /// PrizesToRaffle[i] refers to prizes[i]. Each flagged prize is forced onto a random card
    /// without rate or limit checks, and its flag is then cleared.
    /// </summary>
    private void RaffleTestPrizes()
    {
        for (int i=0; i < CurrentTestParameters.PrizesToRaffle.Count; i++)
        {
            if(!CurrentTestParameters.PrizesToRaffle[i])
            {
                continue;
            }

            var cardNumbers = GetRandom(cards);
            InsertRemainderPrizeNumbers(cardNumbers, prizes[i]);
            UpdateRaffledPrizes();

            if(prizes[i] == bingoPrize)
            {
                accumulatedRaffled = true;
                accumulatedRewardBingoDiff = accumulatedReward - (bingoReward * RewardMultiplier);
            }

            CurrentTestParameters.PrizesToRaffle[i] = false;
        }
    }

    protected virtual void TryToInsertAnyPrize(List<int> cardNumbers)
    {
        // The accumulated prize takes priority. A card only tries a level prize when the
        // accumulated prize was not placed.
        if (!TryToInsertAccumulated(cardNumbers))
        {
            TryToInsertLevelPrizes(cardNumbers);
        }
    }

    /// <summary>
    /// Places every bingo number on the card with no start-amount or rate check. ResetBalances runs
    /// before the notification, so gainToDecrease includes the accumulated prize, and the
    /// recomputed instant totals then start at zero.
    /// </summary>
    protected bool TryToInsertAccumulated(List<int> cardNumbers)
    {
        if (AccumulatedAvailable)
        {
            InsertRemainderPrizeNumbers(cardNumbers, bingoPrize);
            accumulatedRewardBingoDiff = accumulatedReward - (bingoReward * RewardMultiplier);
            accumulatedRaffled = true;
            ResetBalances();
            maxPrizeController.Dequeue();
            UpdateRaffledPrizes();
            return true;
        }

        return false;
    }

    protected virtual void TryToInsertLevelPrizes(List<int> cardNumbers)
    {
        // Returns null when the probability roll fails, the per-game limit is reached, or an
        // inactive prize is drawn.
        var prize = currentLevel.SelectPrizeToGain();
        if (prize != null)
        {
            TryToInsertPrize(prize, cardNumbers);
        }
    }

    /// <summary>
    /// Inserts the prize's missing numbers tentatively, then undoes them if the rate passes the
    /// level cap, the draw passes StartNumbersAmount, or a prohibited prize appears. For example,
    /// with a limit of 30 and 27 numbers drawn, a prize that needs 4 new numbers reaches 31 and is
    /// undone.
    /// </summary>
    protected bool TryToInsertPrize(Prize prize, List<int> cardNumbers)
    {
        if (null != levelLimiter && !levelLimiter.CanGain(GetLevelOfPrize(prize)))
        {
            return false;
        }

        var insertedNumbers = InsertRemainderPrizeNumbers(cardNumbers, prize, false);

        var instantGainRateGtMaxRate = currentLevel.Level.MaxRate != null && InstantGainRate > currentLevel.Level.MaxRate.Value;

        var raffledMoreNumbersThanStart = raffledNumbers.Count > StartNumbersAmount;

        if (instantGainRateGtMaxRate || raffledMoreNumbersThanStart || ProhibitedPrizeWasRaffled)
        {
            List<int> toRemove = new List<int>();
            foreach (var insertedNumber in insertedNumbers)
            {
                // Only numbers this call added are removed, so numbers shared with earlier prizes
                // stay drawn.
                if (RemoveNumber(insertedNumber))
                {
                    toRemove.Add(insertedNumber);
                }
            }

            return false;
        }

        UpdateRaffledPrizes();

        RegisterPrizeGained();

        return true;
    }

    /// <summary>
    /// Inserts the prize's card numbers that are not yet drawn and returns just those. Prize credit
    /// is given unless addPrizeGained is false.
    /// </summary>
    protected List<int> InsertRemainderPrizeNumbers(List<int> cardNumbers, Prize prize, bool addPrizeGained = true)
    {
        List<int> insertedNumbers = new List<int>();

        var numbers = prize.GetNumbers(cardNumbers);

        foreach (var number in numbers)
        {
            if (InsertNumber(number))
            {
                insertedNumbers.Add(number);
            }
        }

        if (addPrizeGained)
        {
            RegisterPrizeGained();
        }

        return insertedNumbers;
    }

    /// <summary>
    /// Refuses numbers outside the pool or already drawn. True marks the gain cache stale, False
    /// marks it fresh, and NotChange leaves the flag as it is.
    /// </summary>
    protected bool InsertNumber(int number, FlagChangeTo updateInstantTotalGain = FlagChangeTo.True)
    {
        if (!availableNumbers.Contains(number))
        {
            return false;
        }

        if (raffledNumbers.Contains(number))
        {
            return false;
        }

        availableNumbers.Remove(number);
        raffledNumbers.Add(number);

        if (updateInstantTotalGain != FlagChangeTo.NotChange)
        {
            needToUpdateInstantTotalGain = updateInstantTotalGain == FlagChangeTo.True;
        }

        return true;
    }

    /// <summary>
    /// Puts a drawn number back at the end of the pool, using the same flag rules as InsertNumber.
    /// </summary>
    protected bool RemoveNumber(int number, FlagChangeTo updateInstantTotalGain = FlagChangeTo.True)
    {
        if (!raffledNumbers.Contains(number))
        {
            return false;
        }

        raffledNumbers.Remove(number);
        availableNumbers.Add(number);

        if (updateInstantTotalGain != FlagChangeTo.NotChange)
        {
            needToUpdateInstantTotalGain = updateInstantTotalGain == FlagChangeTo.True;
        }

        return true;
    }

    /// <summary>
    /// Removes the zero padding, then fills the draw to TotalNumbers with random pool numbers
    /// without marking the gain cache stale.
    /// </summary>
    public List<int> GetAllRaffledNumbers()
    {
        raffledNumbers.RemoveAll(n => n == 0);
        InsertRandomNumbers(TotalNumbers - raffledNumbers.Count);

        return raffledNumbers;
    }

    private void InsertRandomNumbers(int max)
    {
        int amount = Mathf.Min(max, availableNumbers.Count);

        for (int i = 0; i < amount; i++)
        {
            InsertRandomNumber();
        }
    }

    private void InsertRandomNumber()
    {
        int number = GetRandom(availableNumbers);
        InsertNumber(number, FlagChangeTo.NotChange);
    }

    /// <summary>
    /// Example: persisted group gain 200, global gain 500, board gain 50 and nothing to decrease
    /// give 250 and 550.
    /// </summary>
    private void UpdateInstantTotalGain()
    {
        if (!needToUpdateInstantTotalGain)
        {
            return;
        }

        instantTotalGain = globalInstantTotalGain = CalculateTotalGain() - gainToDecrease;

        instantTotalGain += StatisticsGroup.TotalGain;
        globalInstantTotalGain += statistics.GlobalTotalGain;

        needToUpdateInstantTotalGain = false;
    }

    /// <summary>
    /// Sums the rewards of completed prizes after inner ones are removed, plus the accumulated
    /// difference during extras. It also replaces RaffledPrizes with the list it built.
    /// </summary>
    public int CalculateTotalGain()
    {
        RaffledPrizes = GetRaffledPrizes(true);
        int totalGain = 0;

        foreach (var prize in RaffledPrizes)
        {
            totalGain += prize.Prize.GetCurrentReward(RewardMultiplier);
        }

        if (inRaffleExtra)
        {
            totalGain += accumulatedRewardBingoDiff;
        }

        return totalGain;
    }

    /// <summary>
    /// If the cache was already fresh, listeners get the RaffledPrizes list from the last
    /// calculation.
    /// </summary>
    protected void UpdateRaffledPrizes()
    {
        UpdateInstantTotalGain();

        if (null != OnRaffledPrizesUpdate)
            OnRaffledPrizesUpdate(RaffledPrizes);
    }

    /// <summary>
    /// Records the board's current gain in gainToDecrease, zeroes the instant totals and every
    /// persisted balance, clears the current group's spend since the last top prize, and saves.
    /// </summary>
    private void ResetBalances()
    {
        gainToDecrease = CalculateTotalGain();
        instantTotalGain = globalInstantTotalGain = 0;

        StatisticsGroup.SpentSinceLastMaxLevelPrize = 0;

        statistics.ResetBalances();
        statistics.SaveAll();
    }
    
    /// <summary>
    /// Set by StartRaffle and cleared by FinishGame, so a game is finalized once.
    /// </summary>
    protected bool playing;

    public void FinishGame()
    {
        FinishGame(0);
    }

    public void FinishGame(int gain)
    {
        // A repeat call, or a call before StartRaffle, does nothing and raises no event.
        if (!playing) { return; }

        playing = false;
        FinalizeGame(gain);

        if (null != OnGameFinished)
            OnGameFinished(gain);
    }

    /// <summary>
    /// gain is the game's total winnings as reported by the caller. The part already absorbed by a
    /// balance reset is subtracted. For example, a 5000 gain with 5000 to decrease books 0. A
    /// negative gain is not booked, but the statistics are still saved.
    /// </summary>
    protected virtual void FinalizeGame(int gain)
    {
        PlayerPrefs.SetInt(PF_GAME_COUNT, gameCount);
        if (StatisticsGroup != null && gain >= 0)
        {
            StatisticsGroup.TotalGain += gain - gainToDecrease;
            statistics.GlobalTotalGain += gain - gainToDecrease;

            instantTotalGain = StatisticsGroup.TotalGain;
            globalInstantTotalGain = statistics.GlobalTotalGain;

            RaffledPrizes.Clear();
            needToUpdateInstantTotalGain = false;
        }
        statistics.SaveAll();
    }

    private float GetFloatPlayerPrefs(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue) / 100f;
    }

    private int GetIntPlayerPrefs(string key, int defaultValue)
    {
        return (int)PlayerPrefs.GetFloat(key, defaultValue);
    }

    /// <summary>
    /// The list must not be empty, because Range(0, 0) gives index 0.
    /// </summary>
    protected static T GetRandom<T>(List<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Example: a last gain of 100 plus a reward of 20, over 400 spent, gives 0.3. A spend of 0
    /// gives float infinity or NaN.
    /// </summary>
    protected static float PredictGainRate(int lastTotalGain, int totalSpent, int reward)
    {
        return PredictGainRate(lastTotalGain + reward, totalSpent);
    }

    protected static float PredictGainRate(int totalGain, int totalSpent)
    {
        return (float)totalGain / (float)totalSpent;
    }

    /// <summary>
    /// Pattern holds positions into a card's number list, not the numbers themselves. InnerPrizes
    /// holds the links set by UpdateInnerPrizes.
    /// </summary>
    public class Prize
    {
        private List<Prize> innerPrizes = new List<Prize>();

        public Prize()
        {
            Tag = string.Empty;
            ProbabilityInRaffleExtra = 1f;
            Active = true;
        }

        public string Name { get; set; }
        public bool Active { get; set; }
        public string Tag { get; set; }
        public int[] Pattern { get; set; }
        public int Reward { get; set; }

        /// <summary>
        /// Read only by GetCurrentReward. The manager switches it between the main draw and extras.
        /// </summary>
        public bool FixedReward { private get; set; }
        public int Weight { get; set; }

        public float ProbabilityInRaffleExtra { get; set; }
        /// <summary>
        /// Returns a copy, so callers cannot alter the links.
        /// </summary>
        public List<Prize> InnerPrizes => new List<Prize>(innerPrizes);

        /// <summary>
        /// Reward 10 with a multiplier of 4 gives 40. When the reward is fixed, it gives 10.
        /// </summary>
        public int GetCurrentReward(int rewardMultiplier)
        {
            if (FixedReward)
            {
                return Reward;
            }

            return Reward * rewardMultiplier;
        }

        public void AddInnerPrize(Prize prize)
        {
            innerPrizes.Add(prize);
        }

        public void ClearInnerPrizes()
        {
            innerPrizes.Clear();
        }

        /// <summary>
        /// Maps positions to card numbers. Pattern {0,2} on card {7,12,33} gives {7,33}.
        /// </summary>
        public List<int> GetNumbers(List<int> cardNumbers)
        {
            var numbers = new List<int>();

            if (Pattern == null)
            {
                return numbers;
            }

            foreach (var id in Pattern)
            {
                numbers.Add(cardNumbers[id]);
            }

            return numbers;
        }

        /// <summary>
        /// True when every number the pattern picks from the card has been drawn.
        /// </summary>
        public bool CheckVictory(List<int> cardNumbers, List<int> raffledNumbers)
        {
            var needed = GetNumbers(cardNumbers);

            foreach (var number in needed)
            {
                if (!raffledNumbers.Contains(number))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The pattern's undrawn numbers, in pattern order. Callers take element 0 when exactly one
        /// number is left.
        /// </summary>
        public List<int> GetRemainderNumbers(List<int> cardNumbers, List<int> raffledNumbers)
        {
            var remainder = new List<int>();
            var needed = GetNumbers(cardNumbers);

            foreach (var number in needed)
            {
                if (!raffledNumbers.Contains(number))
                {
                    remainder.Add(number);
                }
            }

            return remainder;
        }
    }

    /// <summary>
    /// Equality is used by List.Contains and Remove when new prizes are separated from old ones in
    /// extras.
    /// </summary>
    public class PrizeInCard
    {
        public Prize Prize { get; set; }
        public List<int> Card { get; set; }

        /// <summary>
        /// compare the 2 reference
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            var otherPrizeInCard = other as PrizeInCard;

            if (otherPrizeInCard == null)
            {
                return false;
            }

            return this.Prize == otherPrizeInCard.Prize && this.Card == otherPrizeInCard.Card;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// One tier of prizes in a routine. Limit is a fraction of the limiter's period, MaxRate caps
    /// the gain rate when one of its prizes is placed, and PrizeLimitSingleGame caps prizes per
    /// game.
    /// </summary>
    public class Level
    {
        private List<Prize> prizes = new List<Prize>();

        public event Action<int> OnIndexUpdate;

        private int index;
        public int Index {
            get {return index;}
            set
            {
                // Setting the same value raises no event, so the manager does not re-sort.
                if (index == value)
                {
                    return;
                }
                index = value;
                if (null != OnIndexUpdate)
                    OnIndexUpdate(index);
            }
        }

        public float Limit { get; set; }
        public float PrizeProbability { get; set; }
        public int PrizeLimitSingleGame { get; set; }
        public MaxRate MaxRate { get; set; }
        public bool UseWeights { get; set; }
        public List<Prize> Prizes => new List<Prize>(prizes);

        public Level()
        {
            // Defaults to no practical cap per game.
            PrizeLimitSingleGame = int.MaxValue;
        }

        public void AddPrize(Prize prize)
        {
            prizes.Add(prize);
        }

        public void RemovePrize(Prize prize)
        {
            prizes.Remove(prize);
        }

        /// <summary>
        /// Matches by reference.
        /// </summary>
        public bool ContainsPrize(Prize prize)
        {
            return prizes.Find((p) => prize == p) != null;
        }

        public Prize GetPrizeByName(string name)
        {
            foreach (var prize in prizes)
            {
                if (prize.Name.Equals(name))
                {
                    return prize;
                }
            }
            return null;
        }

        public List<Prize> GetPrizesByTag(string tag)
        {
            List<Prize> tagPrizes = new List<Prize>();
            foreach (var prize in prizes)
            {
                if (prize.Tag.Equals(tag))
                {
                    tagPrizes.Add(prize);
                }
            }
            return tagPrizes;
        }

        /// <summary>
        /// Virtual, so a subclass level can supply its own per-game state.
        /// </summary>
        public virtual CurrentLevel CreateCurrentLevel()
        {
            return new CurrentLevel()
            {
                Level = this
            };
        }
    }

    /// <summary>
    /// Per-game view of a level. CurrentRoutine creates a new one for each game, so the prize count
    /// starts at zero.
    /// </summary>
    public class CurrentLevel
    {
        private int prizesGainedInSingleGame;

        public Level Level { get; set; }

        public virtual Prize SelectPrizeToGain()
        {
            var mayGainPrize = CanGainPrize();
            return mayGainPrize ? GetNextPrizeToGain() : null;
        }

        /// <summary>
        /// Passes when the roll is below the probability, for example 25% of the time at 0.25, and
        /// while the per-game count is under the level's limit.
        /// </summary>
        protected virtual bool CanGainPrize()
        {
            if (UnityEngine.Random.value >= Level.PrizeProbability)
            {
                return false;
            }

            if (prizesGainedInSingleGame >= Level.PrizeLimitSingleGame)
            {
                return false;
            }

            return true;
        }

        protected virtual Prize GetNextPrizeToGain()
        {
            Prize calculatedPrize = null;
            if (Level.UseWeights)
            {
                calculatedPrize = GetPrizeUsingWeights();
            }
            else
            {
                calculatedPrize = GetRandom(Level.Prizes);
            }
            // An inactive pick yields no prize for this card rather than a redraw.
            return calculatedPrize.Active ? calculatedPrize : null;
        }

        /// <summary>
        /// Weighted pick. With weights 1 and 3 (total 4), a roll of 0 picks the first prize and
        /// rolls of 1 to 3 pick the second. The total weight must be positive.
        /// </summary>
        private Prize GetPrizeUsingWeights()
        {
            var totalWeights = 0;
            foreach (var prize in Level.Prizes)
            {
                totalWeights += prize.Weight;
            }

            int random = UnityEngine.Random.Range(0, totalWeights);
            int partialTotalWeights = 0;

            foreach (var prize in Level.Prizes)
            {
                partialTotalWeights += prize.Weight;
                if (random < partialTotalWeights)
                {
                    return prize;
                }
            }

            throw new Exception("GetPrizeUsingWeights Error");
        }

        public virtual void AddPrizeGained()
        {
            prizesGainedInSingleGame++;
        }
    }

    /// <summary>
    /// Caps how many games in each period a level may pay in. The cap is round(Limit × period), for
    /// example 0.2 × 10 = 2 games. NewGame runs once per StartRaffle, and the counts reset every
    /// periodSize games.
    /// </summary>
    public class LevelLimiter
    {
        private int periodCount;
        private int periodSize;

        private List<LevelCounter> levelCounters;

        public LevelLimiter(int periodSize)
        {
            this.periodSize = periodSize;
            levelCounters = new List<LevelCounter>();
        }

        public void AddLevel(Level level)
        {
            levelCounters.Add(new LevelCounter(level, periodSize));
        }

        public void NewGame()
        {
            levelCounters.ForEach(levelCounter => levelCounter.NewGame() );

            periodCount++;
            if (periodCount >= periodSize)
            {
                levelCounters.ForEach(levelCounter => levelCounter.Reset());
                periodCount = 0;
            }
        }

        public void AddPrizeGained(Level level)
        {
            var levelCounter = levelCounters.Find(lc => lc.Level == level);

            if (null != levelCounter)
            {
                levelCounter.AddPrizeGained();
            }
        }

        public bool CanGain(Level level)
        {
            var levelCounter = levelCounters.Find(lc => lc.Level == level);
            if (null == levelCounter)
            {
                // Levels without a counter are never limited.
                return true;
            }
            return levelCounter.CanGain;
        }

        public class LevelCounter
        {
            public int count;
            public int countLimit;
            private bool gainedInThisGame = false;

            public LevelCounter(Level level, int periodSize)
            {
                this.Level = level;
                // Uses Unity's rounding of the product, so 0.25 × 10 = 2.5 rounds to 2.
                countLimit = Mathf.RoundToInt(level.Limit * periodSize);
            }

            public Level Level { get; private set; }

            public bool CanGain => count < countLimit;

            public void NewGame()
            {
                gainedInThisGame = false;
            }

            public void Reset()
            {
                count = 0;
            }

            public void AddPrizeGained()
            {
                // Several prizes from the same level in one game count once.
                if (gainedInThisGame)
                {
                    return;
                }

                count++;
                gainedInThisGame = true;
            }
        }
    }

    /// <summary>
    /// An ordered list of levels, one per game. Size sets how many games the routine lasts.
    /// </summary>
    public class Routine
    {
        private List<Level> levels;

        public Routine()
        {
            levels = new List<Level>();
        }

        public int Size => levels.Count;
        public Level this[int index] => levels[index];

        public Routine AddLevel(Level level)
        {
            levels.Add(level);
            return this;
        }
    }

    /// <summary>
    /// The routine in play. Game gameCount uses entry gameCount − StartGameCount, so starting at
    /// 20, game 23 uses entry 3. With 10 entries it ends at game 30.
    /// </summary>
    public class CurrentRoutine
    {
        public Routine Routine { get; set; }
        public int StartGameCount { get; set; }
        public int ExtrasRemainder { get; set; }

        public CurrentLevel GetCurrentLevel(int gameCount)
        {
            // Returns null once past the end. HandleRoutine replaces a finished routine before
            // this is read.
            if (IsFinalized(gameCount))
            {
                return null;
            }
            var index = gameCount - StartGameCount;
            return CreateCurrentLevel(index);
        }

        public virtual bool IsFinalized(int gameCount)
        {
            return gameCount >= StartGameCount + Routine.Size;
        }

        protected virtual CurrentLevel CreateCurrentLevel(int index)
        {
            var level = Routine[index];
            return level.CreateCurrentLevel();
        }
    }

    public class MaxRate
    {
        public virtual float Value { get; set; }
    }

    public class RelativeMaxRate : MaxRate
    {
        public MaxRate RelativeTo { get; set; }
        public float Offset { get; set; }

        /// <summary>
        /// Example: low 0.85 plus offset 0.1 gives 0.95.
        /// </summary>
        public override float Value => RelativeTo.Value + Offset;
    }

    /// <summary>
    /// Three bid groups keyed 1 to 3, plus global totals, each stored under its own PlayerPrefs
    /// keys.
    /// </summary>
    public class Statistics
    {
        private const string PF_GLOBAL_TOTAL_SPENT = "GlobalTotalSpentv13";
        private const string PF_GLOBAL_TOTAL_GAIN = "GlobalTotalGainv13";

        private Dictionary<int, Group> levels;

        public Statistics()
        {
            levels = new Dictionary<int, Group>()
            {
                {1, new Group(1) },
                {2, new Group(2) },
                {3, new Group(3) },
            };
        }

        public Group this[int level]
        {
            get
            {
                // Returns null for a group number outside 1 to 3.
                if (levels.TryGetValue(level, out Group group))
                {
                    return group;
                }
                return null;
            }
        }

        public int GlobalTotalSpent { get; set; }
        public int GlobalTotalGain { get; set; }

        public void LoadAll()
        {
            GlobalTotalSpent = PlayerPrefs.GetInt(PF_GLOBAL_TOTAL_SPENT, 0);
            GlobalTotalGain = PlayerPrefs.GetInt(PF_GLOBAL_TOTAL_GAIN, 0);

            foreach (var level in levels)
            {
                level.Value.Load();
            }
        }

        public void SaveAll()
        {
            PlayerPrefs.SetInt(PF_GLOBAL_TOTAL_SPENT, GlobalTotalSpent);
            PlayerPrefs.SetInt(PF_GLOBAL_TOTAL_GAIN, GlobalTotalGain);

            foreach (var level in levels)
            {
                level.Value.Save();
            }

            // Flushes PlayerPrefs to storage after every key is set.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Zeroes gain and spend everywhere but leaves each group's spend since the last top prize
        /// unchanged. The caller saves afterwards.
        /// </summary>
        public void ResetBalances()
        {
            foreach (var level in levels)
            {
                level.Value.TotalGain = 0;
                level.Value.TotalSpent = 0;
            }

            GlobalTotalGain = 0;
            GlobalTotalSpent = 0;
        }

        /// <summary>
        /// MinBalanceForBingo is not persisted. Load fills it from parameters according to the
        /// group number.
        /// </summary>
        public class Group
        {
            private readonly string PF_TOTAL_SPENT;
            private readonly string PF_TOTAL_GAIN;
            private readonly string PF_SPENT_SINCE_LAST_MAX_LEVEL_PRIZE;
            private int level;

            public Group(int level)
            {
                this.level = level;

                // The group number in each key keeps the groups' stored values apart.
                PF_TOTAL_SPENT = @"TotalSpent-" + level + @"v13";
                PF_TOTAL_GAIN = @"TotalGain-" + level + @"v13";
                PF_SPENT_SINCE_LAST_MAX_LEVEL_PRIZE = @"SpentSinceLastMaxLevelPrize-" + level + @"v13";
            }

            public int TotalSpent { get; set; }
            public int TotalGain { get; set; }
            public int SpentSinceLastMaxLevelPrize { get; set; }
            public int MinBalanceForBingo { get; set; }

            public void Load()
            {
                TotalSpent = PlayerPrefs.GetInt(PF_TOTAL_SPENT, 0);
                TotalGain = PlayerPrefs.GetInt(PF_TOTAL_GAIN, 0);
                SpentSinceLastMaxLevelPrize = PlayerPrefs.GetInt(PF_SPENT_SINCE_LAST_MAX_LEVEL_PRIZE, 0);
                switch (level)
                {
                    case 1:
                        MinBalanceForBingo = StatsParameters.MinBalanceForBingoG1;
                        break;
                    case 2:
                        MinBalanceForBingo = StatsParameters.MinBalanceForBingoG2;
                        break;
                    case 3:
                        MinBalanceForBingo = StatsParameters.MinBalanceForBingoG3;
                        break;
                }
            }

            public void Save()
            {
                PlayerPrefs.SetInt(PF_TOTAL_SPENT, TotalSpent);
                PlayerPrefs.SetInt(PF_TOTAL_GAIN, TotalGain);
                PlayerPrefs.SetInt(PF_SPENT_SINCE_LAST_MAX_LEVEL_PRIZE, SpentSinceLastMaxLevelPrize);
            }
        }
    }

    public class LuckMode
    {
        public string Name { get; set; }
        public int GamesAmount { get; set; }
        public float PrizesProbability { get; set; }
        public float MaxRateChange { get; set; }
    }

    /// <summary>
    /// LastGame is the gameCount at which the mode ends. A mode started at game 12 with 5 games
    /// ends at 17, and IsFinished is true from 17 on.
    /// </summary>
    public class CurrentLuckMode
    {
        private const string PF_LUCK_MODE = @"LuckMode";
        private const string PF_LAST_GAME = @"CurrentLuckMode-LastGame";

        public CurrentLuckMode(LuckMode luckMode, int lastGame)
        {
            LuckMode = luckMode;
            LastGame = lastGame;
        }

        public LuckMode LuckMode { get; private set; }
        public int LastGame { get; private set; }

        public bool IsFinished(int currentGame)
        {
            return currentGame >= LastGame;
        }

        public static CurrentLuckMode TryToRestore(List<LuckMode> luckModes)
        {
            if (!PlayerPrefs.HasKey(PF_LUCK_MODE))
            {
                return null;
            }

            // Matches the stored name against the configured modes.
            var luckMode = luckModes.Find(lm => lm.Name.Equals(PlayerPrefs.GetString(PF_LUCK_MODE)));
            var lastGame = PlayerPrefs.GetInt(PF_LAST_GAME);

            return new CurrentLuckMode(luckMode, lastGame);
        }

        public void Save()
        {
            PlayerPrefs.SetString(PF_LUCK_MODE, LuckMode.Name);
            PlayerPrefs.SetInt(PF_LAST_GAME, LastGame);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// A persisted queue holding one true entry among false ones. A false head allows bingo in
    /// extras, and a true head allows the accumulated prize. Each win of either kind pops the head,
    /// and a new queue is drawn when it empties.
    /// </summary>
    public class MaxPrizeController
    {
        private const string PF_PRIZE_STACK = @"MaxPrizeController-PrizeStack";

        private List<bool> prizeStack;

        public MaxPrizeController()
        {
            prizeStack = new List<bool>();

            if (PlayerPrefs.HasKey(PF_PRIZE_STACK))
            {
                Load();
            }
            else
            {
                Raffle();
            }
        }

        public bool BingoAvailable => prizeStack.Count > 0 ? !prizeStack[0] : false;

        public bool AccumulatedAvailable => prizeStack.Count > 0 ? prizeStack[0] : false;

        private void Raffle()
        {
            prizeStack.Clear();

            // With a range of 10, the true entry lands at position 6 to 9, so six to nine bingo
            // wins come before the accumulated prize is available.
            var minPosition = (int)(StatsParameters.MaxPrizesRange * 0.6f);
            var maxPosition = StatsParameters.MaxPrizesRange;
            var position = UnityEngine.Random.Range(minPosition, maxPosition);

            for (int i = 0; i < StatsParameters.MaxPrizesRange; i++)
            {
                prizeStack.Add(i == position);
            }

            Save();
        }

        private void Load()
        {
            // The stored text is the bool values joined by '-', as written by Save. Empty pieces
            // are skipped.
            var prizeStackText = PlayerPrefs.GetString(PF_PRIZE_STACK);
            var prizeStackTextSplit = prizeStackText.Split('-');
            foreach (var prizeText in prizeStackTextSplit)
            {
                if (!string.IsNullOrEmpty(prizeText))
                {
                    prizeStack.Add(bool.Parse(prizeText));
                }
            }
        }

        private void Save()
        {
            string data = string.Empty;
            for (int i = 0; i < prizeStack.Count; i++)
            {
                // bool appends as "True" or "False", which bool.Parse reads back in Load.
                data += prizeStack[i];
                if (i < prizeStack.Count - 1)
                {
                    data += "-";
                }
            }
            PlayerPrefs.SetString(PF_PRIZE_STACK, data);
            PlayerPrefs.Save();
        }

        public void Dequeue()
        {
            if (prizeStack.Count > 0)
            {
                prizeStack.RemoveAt(0);
            }

            if (prizeStack.Count == 0)
            {
                Raffle();
            }
            else
            { 
                Save();
            }
        }
    }

    /// <summary>
    /// PrizesEnabled is aligned with Prizes by index and is copied into PrizesToRaffle at the start
    /// of each game, where entries are consumed.
    /// </summary>
    public class TestParameters
    {
        public bool Enabled { get; set; }
        public List<bool> PrizesEnabled { get; set; }
        public List<bool> PrizesToRaffle { get; set; }
    }

    /// <summary>
    /// Tells InsertNumber and RemoveNumber whether to mark the gain cache stale, mark it fresh, or
    /// leave it alone.
    /// </summary>
    public enum FlagChangeTo
    {
        NotChange,
        True,
        False
    }
}
