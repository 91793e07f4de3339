/*
 * Holds the tuning values shared by the raffle code as static properties and persists them in
 * PlayerPrefs. The static constructor runs on first access. If the saved flag exists, it reads
 * every value back; otherwise it applies the built-in defaults and writes them at once, so later
 * runs take the load path. Five ModeParameters objects store per-mode values under keys made from
 * a prefix plus the mode name. Save writes everything and flushes; the settings screen edits the
 * properties and objects directly and then calls it.
 */
using UnityEngine;

public static class StatsParameters
{
    public const string VERSION = "v13";
    /// <summary>
    /// Only the presence of this key, not its value, decides between loading stored values and
    /// writing defaults.
    /// </summary>
    private const string PF_STATS_SAVED = "Stats_Saved";
    private const string PF_MAX_RATE = "Stats_MaxRate";
    private const string PF_HIGH_MAX_RATE_OFFSET = "Stats_HighMaxRateOffset";
    private const string PF_SPENT_STEP_REDUCTION = "Stats_SpentStepReduction";
    private const string PF_MIN_EXTRAS_BY_ROUTINE = "Stats_MinExtrasByRoutine";
    private const string PF_MIN_BALANCE_FOR_ACCUMULATED = "Stats_MinBalanceForAccumulated";
    private const string PF_MAX_PRIZES_RANGE = "Stats_MaxPrizesRange";
    private const string PF_MIN_BALANCE_FOR_BINGO_G1 = "Stats_MinBalanceForBingoG1";
    private const string PF_MIN_BALANCE_FOR_BINGO_G2 = "Stats_MinBalanceForBingoG2";
    private const string PF_MIN_BALANCE_FOR_BINGO_G3 = "Stats_MinBalanceForBingoG3";
    private const string PF_MIN_BALANCE_FOR_PACHINKO_LETTER_O = "Stats_MinBalanceForPachinkoLetterO";
    private const string PF_SHOW_BALL_LIMIT_LEVEL2 = "Stats_ShowBallLimitLevel2";
    private const string PF_SHOW_BALL_LIMIT_LEVEL3 = "Stats_ShowBallLimitLevel3";
    private const string PF_SHOW_BALL_LIMIT_LEVEL4 = "Stats_ShowBallLimitLevel4";

    /// <summary>
    /// Mode keys are these prefixes followed by the mode name: Stats_ModeGamesAmount plus Bad gives
    /// Stats_ModeGamesAmountBad, and Stats_PrizesProbability plus Luck gives
    /// Stats_PrizesProbabilityLuck.
    /// </summary>
    private const string PF_MODE_GAMES_AMOUNT = "Stats_ModeGamesAmount";
    private const string PF_MODE_PRIZES_PROBABILITY = "Stats_PrizesProbability";
    private const string PF_MODE_MAX_RATE_CHANGE = "Stats_ModeMaxRateChange";

    /// <summary>
    /// These names form part of the stored keys, so changing one makes that mode read 0 from
    /// PlayerPrefs while the saved flag is set.
    /// </summary>
    public const string BAD_MODE_NAME = "Bad";
    public const string MEDIUM_MODE_NAME = "Medium";
    public const string NEUTRAL_MODE_NAME = "Neutral";
    public const string LUCK_MODE_NAME = "Luck";
    public const string MODERATE_MODE_NAME = "Moderate";

    static StatsParameters()
    {
        if (PlayerPrefs.HasKey(PF_STATS_SAVED))
        {
            LoadSaved();
            return;
        }

        LoadDefault();
        Save();
    }

    /// <summary>
    /// In the defaults, rates, limits and probabilities are fractions between 0 and 1, shown as
    /// percentages on the settings screen; the other values are whole counts or balances.
    /// </summary>
    public static float MaxRate { get; set; }
    public static float HighMaxRateOffset { get; set; }
    public static int SpentStepReduction { get; set; }
    public static int MinExtrasByRoutine { get; set; }
    public static int MinBalanceForAccumulated { get; set; }
    public static int MaxPrizesRange { get; set; }
    public static int MinBalanceForBingoG1 { get; set; }
    public static int MinBalanceForBingoG2 { get; set; }
    public static int MinBalanceForBingoG3 { get; set; }
    public static int MinBalanceForPachinkoLetterO { get; set; }
    public static float ShowBallLimitLevel2 { get; set; }
    public static float ShowBallLimitLevel3 { get; set; }
    public static float ShowBallLimitLevel4 { get; set; }

    /// <summary>
    /// Each mode is a mutable shared object, so any code holding a reference sees edits made
    /// through another reference.
    /// </summary>
    public static ModeParameters BadMode { get; set; }
    public static ModeParameters MediumMode { get; set; }
    public static ModeParameters NeutralMode { get; set; }
    public static ModeParameters LuckMode { get; set; }
    public static ModeParameters ModerateMode { get; set; }

    private static void LoadSaved()
    {
        // PlayerPrefs returns 0 for any key that is not stored, so a value missing while the flag
        // exists loads as 0 rather than its default.
        MaxRate = PlayerPrefs.GetFloat(PF_MAX_RATE);
        HighMaxRateOffset = PlayerPrefs.GetFloat(PF_HIGH_MAX_RATE_OFFSET);
        SpentStepReduction = PlayerPrefs.GetInt(PF_SPENT_STEP_REDUCTION);
        MinExtrasByRoutine = PlayerPrefs.GetInt(PF_MIN_EXTRAS_BY_ROUTINE);
        MinBalanceForAccumulated = PlayerPrefs.GetInt(PF_MIN_BALANCE_FOR_ACCUMULATED);
        MaxPrizesRange = PlayerPrefs.GetInt(PF_MAX_PRIZES_RANGE);
        MinBalanceForBingoG1 = PlayerPrefs.GetInt(PF_MIN_BALANCE_FOR_BINGO_G1);
        MinBalanceForBingoG2 = PlayerPrefs.GetInt(PF_MIN_BALANCE_FOR_BINGO_G2);
        MinBalanceForBingoG3 = PlayerPrefs.GetInt(PF_MIN_BALANCE_FOR_BINGO_G3);
        MinBalanceForPachinkoLetterO = PlayerPrefs.GetInt(PF_MIN_BALANCE_FOR_PACHINKO_LETTER_O);
        ShowBallLimitLevel2 = PlayerPrefs.GetFloat(PF_SHOW_BALL_LIMIT_LEVEL2);
        ShowBallLimitLevel3 = PlayerPrefs.GetFloat(PF_SHOW_BALL_LIMIT_LEVEL3);
        ShowBallLimitLevel4 = PlayerPrefs.GetFloat(PF_SHOW_BALL_LIMIT_LEVEL4);

        // Mode objects are created with only their name, which LoadSavedMode then uses to build
        // each key.
        BadMode = new ModeParameters {Name = BAD_MODE_NAME};
        MediumMode = new ModeParameters {Name = MEDIUM_MODE_NAME};
        NeutralMode = new ModeParameters {Name = NEUTRAL_MODE_NAME};
        LuckMode = new ModeParameters {Name = LUCK_MODE_NAME};
        ModerateMode = new ModeParameters {Name = MODERATE_MODE_NAME};

        LoadSavedMode(BadMode);
        LoadSavedMode(MediumMode);
        LoadSavedMode(NeutralMode);
        LoadSavedMode(LuckMode);
        LoadSavedMode(ModerateMode);
    }

    private static void LoadSavedMode(ModeParameters modeParameters)
    {
        modeParameters.GamesAmount = PlayerPrefs.GetInt(PF_MODE_GAMES_AMOUNT + modeParameters.Name);
        modeParameters.PrizesProbability = PlayerPrefs.GetFloat(PF_MODE_PRIZES_PROBABILITY + modeParameters.Name);
        modeParameters.MaxRateChange = PlayerPrefs.GetFloat(PF_MODE_MAX_RATE_CHANGE + modeParameters.Name);
    }

    private static void LoadDefault()
    {
        // Defaults written on a first run; for example, MaxRate 0.7 appears as 70 on the settings
        // screen.
        MaxRate = 0.7f;
        HighMaxRateOffset = 0.03f;
        SpentStepReduction = 10000;
        MinExtrasByRoutine = 6;
        MinBalanceForAccumulated = 60000;
        MaxPrizesRange = 5;
        MinBalanceForBingoG1 = 10500;
        MinBalanceForBingoG2 = 21000;
        MinBalanceForBingoG3 = 42000;
        MinBalanceForPachinkoLetterO = 20000;
        ShowBallLimitLevel2 = 0.40f;
        ShowBallLimitLevel3 = 0.20f;
        ShowBallLimitLevel4 = 0.20f;

        // Bad and Neutral share a probability of 0.25 and no rate change, and differ only in
        // GamesAmount (10 against 4).
        BadMode = new ModeParameters
        {
            Name = BAD_MODE_NAME,
            GamesAmount = 10,
            PrizesProbability = 0.25f,
            MaxRateChange = 0
        };

        MediumMode = new ModeParameters
        {
            Name = MEDIUM_MODE_NAME,
            GamesAmount = 4,
            PrizesProbability = 1,
            MaxRateChange = 0.02f
        };

        NeutralMode = new ModeParameters
        {
            Name = NEUTRAL_MODE_NAME,
            GamesAmount = 4,
            PrizesProbability = 0.25f,
            MaxRateChange = 0
        };

        LuckMode = new ModeParameters
        {
            Name = LUCK_MODE_NAME,
            GamesAmount = 3,
            PrizesProbability = 0.75f,
            MaxRateChange = 0.03f
        };

        ModerateMode = new ModeParameters
        {
            Name = MODERATE_MODE_NAME,
            GamesAmount = 8,
            PrizesProbability = 0.50f,
            MaxRateChange = 0.01f
        };
    }

    public static void Save()
    {
        // The flag is written along with the values so that the next start loads them instead of
        // the defaults.
        PlayerPrefs.SetInt(PF_STATS_SAVED, 1);
        PlayerPrefs.SetFloat(PF_MAX_RATE, MaxRate);
        PlayerPrefs.SetFloat(PF_HIGH_MAX_RATE_OFFSET, HighMaxRateOffset);
        PlayerPrefs.SetInt(PF_SPENT_STEP_REDUCTION, SpentStepReduction);
        PlayerPrefs.SetInt(PF_MIN_EXTRAS_BY_ROUTINE, MinExtrasByRoutine);
        PlayerPrefs.SetInt(PF_MIN_BALANCE_FOR_ACCUMULATED, MinBalanceForAccumulated);
        PlayerPrefs.SetInt(PF_MAX_PRIZES_RANGE, MaxPrizesRange);
        PlayerPrefs.SetInt(PF_MIN_BALANCE_FOR_BINGO_G1, MinBalanceForBingoG1);
        PlayerPrefs.SetInt(PF_MIN_BALANCE_FOR_BINGO_G2, MinBalanceForBingoG2);
        PlayerPrefs.SetInt(PF_MIN_BALANCE_FOR_BINGO_G3, MinBalanceForBingoG3);
        PlayerPrefs.SetInt(PF_MIN_BALANCE_FOR_PACHINKO_LETTER_O, MinBalanceForPachinkoLetterO);
        PlayerPrefs.SetFloat(PF_SHOW_BALL_LIMIT_LEVEL2, ShowBallLimitLevel2);
        PlayerPrefs.SetFloat(PF_SHOW_BALL_LIMIT_LEVEL3, ShowBallLimitLevel3);
        PlayerPrefs.SetFloat(PF_SHOW_BALL_LIMIT_LEVEL4, ShowBallLimitLevel4);

        // Every mode must be non-null here, since its Name is read to build the key.
        SaveMode(BadMode);
        SaveMode(MediumMode);
        SaveMode(NeutralMode);
        SaveMode(LuckMode);
        SaveMode(ModerateMode);

        // Flushes all pending PlayerPrefs writes to disk, including keys set elsewhere such as the
        // credits.
        PlayerPrefs.Save();
    }

    private static void SaveMode(ModeParameters modeParameters)
    {
        PlayerPrefs.SetInt(PF_MODE_GAMES_AMOUNT + modeParameters.Name, modeParameters.GamesAmount);
        PlayerPrefs.SetFloat(PF_MODE_PRIZES_PROBABILITY + modeParameters.Name, modeParameters.PrizesProbability);
        PlayerPrefs.SetFloat(PF_MODE_MAX_RATE_CHANGE + modeParameters.Name, modeParameters.MaxRateChange);
    }

    /// <summary>
    /// Plain settings for one mode. Name doubles as the key suffix and must stay unique across
    /// modes, or their stored values overwrite each other.
    /// </summary>
    public class ModeParameters
    {
        public string Name { get; set; }
        public int GamesAmount { get; set; }
        public float PrizesProbability { get; set; }
        public float MaxRateChange { get; set; }
    }
}
