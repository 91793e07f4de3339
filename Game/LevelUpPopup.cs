/*
 * Queues a level-up reward popup to appear when the game finishes, adding up the reward for every
 * level gained in that game. The collect button then adds it to the stored credit balance and
 * reports the new balance to databaseHandler.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopup : Popup
{
    private const string PF_CREDITS = "credito";
    private const int REWARD = 80;
    
    [SerializeField]
    private DatabaseHandler databaseHandler;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text prizeText;
    private int currentReward;

    protected override void Awake()
    {
        base.Awake();
        

        // Subscribes only if ScoreManager already exists when Awake runs.
        if(ScoreManager.Instance)
        {
            ScoreManager.Instance.OnLevelUpdate += OnLevelUpdate;
        }
    }

    private void OnDestroy()
    {
        if (ScoreManager.Instance)
        {
            ScoreManager.Instance.OnLevelUpdate -= OnLevelUpdate;
        }
    }

    /// <summary>
    /// If the popup is still queued from an earlier level-up in this game, it is taken out of the
    /// queue and the reward keeps growing. Otherwise the reward starts again at 0. For example, two
    /// level-ups before the game ends give 160, and the label shows the later level.
    /// </summary>
    private void OnLevelUpdate(int level)
    {
        if(IsRegisteredToShow(PopupManager.TimeToShow.OnGameFinish))
        {
            UnregisterToShow(PopupManager.TimeToShow.OnGameFinish);
        }
        else
        {
            currentReward = 0;
        }

        currentReward += REWARD;
        prizeText.text = currentReward.ToString();
        levelText.text = level.ToString();
        RegisterToShow(PopupManager.TimeToShow.OnGameFinish);
    }

    /// <summary>
    /// Credits currentReward once; the popup has already left the queue when shown, so the next
    /// level-up starts again from 0.
    /// </summary>
    public void CollectButton()
    {
        int totalCredits = PlayerPrefs.GetInt(PF_CREDITS, 0);
        totalCredits += currentReward;
        PlayerPrefs.SetInt(PF_CREDITS, totalCredits);
        PlayerPrefs.Save();
        databaseHandler.RaiseOnSetCredits(this, totalCredits);
        Hide();
    }
}
