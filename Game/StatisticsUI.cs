/*
 * Shows raffle statistics from RaffleManager every frame. Holding the left mouse button for over
 * three seconds stores the current scene name in RaffleSettings.lastScene and loads the
 * RaffleSettings scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StatisticsUI : MonoBehaviour
{
    [SerializeField]
    private Text gainText;
    [SerializeField]
    private Text spentText;
    [SerializeField]
    private Text rateText;
    [SerializeField]
    private Text luckModeText;

    private float pressedTime;

    private void Update()
    {
        UpdateTexts();

        // The timer restarts on each new press, so only one continuous hold counts.
        if (Input.GetMouseButtonDown(0))
            pressedTime = 0;

        if (Input.GetMouseButton(0))
        {
            pressedTime += Time.deltaTime;

            if (pressedTime > 3)
            {
                // Resetting first means that staying on this scene needs another full three-second
                // hold.
                pressedTime = 0;
                RaffleSettings.lastScene = SceneManager.GetActiveScene().name;
                SceneManager.LoadScene("RaffleSettings");
            }
        }
    }

    private void UpdateTexts()
    {
        if (RaffleManager.Instance == null)
            return;

        string gain = string.Empty;
        string spent = string.Empty;
        string rate = string.Empty;
        string luck = string.Empty;

        // If reading any statistic throws, all four fields show "?" instead of a mix of values.
        try
        {
            gain = RaffleManager.Instance.InstantTotalGain.ToString();
            spent = RaffleManager.Instance.TotalSpent.ToString();
            // The rate is floored as a percentage, so 0.756 shows as 75%.
            rate = Mathf.FloorToInt(RaffleManager.Instance.InstantGainRate * 100) + "%";
            luck = LuckModeNameToInteger(RaffleManager.Instance.ActualLuckMode.LuckMode.Name) + " / ";
            // The mode line shows the mode number, then LastGame minus GameCount minus 1.
            luck += RaffleManager.Instance.ActualLuckMode.LastGame - RaffleManager.Instance.GameCount - 1;
        }
        catch
        {
            luck = "?";
            rate = "?";
            spent = "?";
            gain = "?";
        }

        gainText.text = "Ganho: " + gain;
        spentText.text = "Gasto: " + spent;
        rateText.text = "Taxa: " + rate;
        luckModeText.text = "Modo: " + luck;
    }

    /// <summary>
    /// Maps the five known mode names to 1 through 5, and any other name to 0.
    /// </summary>
    private int LuckModeNameToInteger(string name)
    {
        switch (name)
        {
            case "Bad":
                return 1;
            case "Medium":
                return 2;
            case "Neutral":
                return 3;
            case "Luck":
                return 4;
            case "Moderate":
                return 5;
            default:
                return 0;
        }
    }
}
