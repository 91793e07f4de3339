/*
 * Settings screen that copies the tuning values in StatsParameters, plus the stored credit count
 * and starting accumulated reward, into input fields and writes them back. Awake fills the fields
 * through Load. SaveAndPlayButton parses every field through Save, persists StatsParameters and
 * PlayerPrefs, then loads the scene named in lastScene. Rates and probabilities are kept as
 * fractions and shown as percentages, so the two conversion helpers at the bottom must stay
 * inverse to each other. Each Mode block edits the matching shared ModeParameters object in place.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RaffleSettings : MonoBehaviour
{
    [SerializeField]
    private InputField maxRate;
    [SerializeField]
    private InputField highMaxRateOffset;
    [SerializeField]
    private InputField spentStepReduction;
    [SerializeField]
    private InputField minExtrasByRoutine;
    [SerializeField]
    private InputField minBalanceForAccumulated;
    [SerializeField]
    private InputField credits;
    [SerializeField]
    private InputField accumulatedReward;
    [SerializeField]
    private InputField maxPrizesRange;
    [SerializeField]
    private InputField minBalanceForPachinkoLetterO;
    [SerializeField]
    private InputField minBalanceForBingoG1;
    [SerializeField]
    private InputField minBalanceForBingoG2;
    [SerializeField]
    private InputField minBalanceForBingoG3;

    /// <summary>
    /// Groups the three inputs for one luck mode, so the inspector can wire five identical blocks
    /// and LoadMode and SaveMode can treat them alike.
    /// </summary>
    [System.Serializable]
    public class Mode
    {
        public InputField gamesAmount;
        public InputField prizesProbability;
        public InputField maxRateChange;
    }

    [SerializeField]
    private Mode badMode;
    [SerializeField]
    private Mode mediumMode;
    [SerializeField]
    private Mode neutralMode;
    [SerializeField]
    private Mode luckMode;
    [SerializeField]
    private Mode moderateMode;

    [SerializeField]
    private InputField showBallLimitLevel2;
    [SerializeField]
    private InputField showBallLimitLevel3;
    [SerializeField]
    private InputField showBallLimitLevel4;

    /// <summary>
    /// Scene to go back to. SaveAndPlayButton and ReturnButton both load it, so it must hold a
    /// valid scene name before either is pressed.
    /// </summary>
    public static string lastScene;

    private void Awake()
    {
        Load();
    }

    private void Load()
    {
        // Touching StatsParameters here runs its static constructor if nothing else has, so stored
        // values are loaded or defaults written before any field is filled.
        maxRate.text = NormalizedToPercent(StatsParameters.MaxRate);
        highMaxRateOffset.text = NormalizedToPercent(StatsParameters.HighMaxRateOffset);
        spentStepReduction.text = StatsParameters.SpentStepReduction.ToString();
        minExtrasByRoutine.text = StatsParameters.MinExtrasByRoutine.ToString();
        minBalanceForAccumulated.text = StatsParameters.MinBalanceForAccumulated.ToString();
        // Credits and the accumulated reward live in PlayerPrefs directly rather than in
        // StatsParameters; when absent, the fields show 0 and 1200.
        credits.text = PlayerPrefs.GetInt("credito", 0).ToString();
        accumulatedReward.text = PlayerPrefs.GetString("Acum1Ini", "1200");
        maxPrizesRange.text = StatsParameters.MaxPrizesRange.ToString();
        minBalanceForPachinkoLetterO.text = StatsParameters.MinBalanceForPachinkoLetterO.ToString();
        minBalanceForBingoG1.text = StatsParameters.MinBalanceForBingoG1.ToString();
        minBalanceForBingoG2.text = StatsParameters.MinBalanceForBingoG2.ToString();
        minBalanceForBingoG3.text = StatsParameters.MinBalanceForBingoG3.ToString();
        showBallLimitLevel2.text = NormalizedToPercent(StatsParameters.ShowBallLimitLevel2);
        showBallLimitLevel3.text = NormalizedToPercent(StatsParameters.ShowBallLimitLevel3);
        showBallLimitLevel4.text = NormalizedToPercent(StatsParameters.ShowBallLimitLevel4);

        LoadMode(badMode, StatsParameters.BadMode);
        LoadMode(mediumMode, StatsParameters.MediumMode);
        LoadMode(neutralMode, StatsParameters.NeutralMode);
        LoadMode(luckMode, StatsParameters.LuckMode);
        LoadMode(moderateMode, StatsParameters.ModerateMode);
    }

    private void LoadMode(Mode mode, StatsParameters.ModeParameters modeParameters)
    {
        mode.gamesAmount.text = modeParameters.GamesAmount.ToString();
        mode.prizesProbability.text = NormalizedToPercent(modeParameters.PrizesProbability);
        mode.maxRateChange.text = NormalizedToPercent(modeParameters.MaxRateChange);
    }

    private void Save()
    {
        // Each field is parsed and assigned in turn. Empty or non-numeric text makes int.Parse or
        // float.Parse throw, which stops the remaining assignments and skips both saves at the
        // end.
        StatsParameters.MaxRate = PercentToNormalized(maxRate.text);
        StatsParameters.HighMaxRateOffset = PercentToNormalized(highMaxRateOffset.text);
        StatsParameters.SpentStepReduction = int.Parse(spentStepReduction.text);
        StatsParameters.MinExtrasByRoutine = int.Parse(minExtrasByRoutine.text);
        StatsParameters.MinBalanceForAccumulated = int.Parse(minBalanceForAccumulated.text);
        PlayerPrefs.SetInt("credito", int.Parse(credits.text));
        // The accumulated reward is stored as the raw field text, without parsing.
        PlayerPrefs.SetString("Acum1Ini", accumulatedReward.text);
        StatsParameters.MaxPrizesRange = int.Parse(maxPrizesRange.text);
        StatsParameters.MinBalanceForPachinkoLetterO = int.Parse(minBalanceForPachinkoLetterO.text);
        StatsParameters.MinBalanceForBingoG1 = int.Parse(minBalanceForBingoG1.text);
        StatsParameters.MinBalanceForBingoG2 = int.Parse(minBalanceForBingoG2.text);
        StatsParameters.MinBalanceForBingoG3 = int.Parse(minBalanceForBingoG3.text);
        StatsParameters.ShowBallLimitLevel2 = PercentToNormalized(showBallLimitLevel2.text);
        StatsParameters.ShowBallLimitLevel3 = PercentToNormalized(showBallLimitLevel3.text);
        StatsParameters.ShowBallLimitLevel4 = PercentToNormalized(showBallLimitLevel4.text);

        // SaveMode writes into the ModeParameters instances held by StatsParameters, so the new
        // values take effect in memory before StatsParameters.Save persists them.
        SaveMode(badMode, StatsParameters.BadMode);
        SaveMode(mediumMode, StatsParameters.MediumMode);
        SaveMode(neutralMode, StatsParameters.NeutralMode);
        SaveMode(luckMode, StatsParameters.LuckMode);
        SaveMode(moderateMode, StatsParameters.ModerateMode);

        StatsParameters.Save();
        PlayerPrefs.Save();
    }

    private void SaveMode(Mode mode, StatsParameters.ModeParameters modeParameters)
    {
        modeParameters.GamesAmount = int.Parse(mode.gamesAmount.text);
        modeParameters.PrizesProbability = PercentToNormalized(mode.prizesProbability.text);
        modeParameters.MaxRateChange = PercentToNormalized(mode.maxRateChange.text);
    }

    public void SaveAndPlayButton()
    {
        Save();
        LoadGameScene();
    }
    
    public void ClearDataButton()
    {
        // Removes every stored key, including the flag StatsParameters checks. Values already
        // loaded in memory stay as they are; the static constructor restores defaults only when it
        // next runs in a new launch.
        PlayerPrefs.DeleteAll();
    }

    public void ReturnButton()
    {        
        LoadGameScene();
    }

    private void LoadGameScene()
    {
        SceneManager.LoadScene(lastScene);
    }

    /// <summary>
    /// Converts a stored fraction to percent text; for example, 0.4 is shown as 40.
    /// </summary>
    private string NormalizedToPercent(float value)
    {
        return (value*100f).ToString();
    }

    /// <summary>
    /// Inverse of NormalizedToPercent: the text 40 becomes 0.4. It throws on text that float.Parse
    /// cannot read.
    /// </summary>
    private float PercentToNormalized(string value)
    {
        return float.Parse(value)/100f;
    }
}
