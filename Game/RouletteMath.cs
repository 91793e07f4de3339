/*
 * Picks a roulette result that keeps the lifetime payout ratio at or below 75 percent. Awake sorts
 * the results by reward, and Raffle takes the largest reward whose gain-to-spent ratio stays
 * within the cap, then adds it to the stored total gain.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RouletteMath : MonoBehaviour
{
    private const float MAX_RATE = 0.75f;

    [System.Serializable]
    public class Result
    {
        public float rotation;
        public int reward;
    }

    [SerializeField]
    private List<Result> results;

    private const string PF_GLOBAL_TOTAL_SPENT = "GlobalTotalSpentv13";
    private const string PF_GLOBAL_TOTAL_GAIN = "GlobalTotalGainv13";

    private void Awake()
    {
        // Ascending order lets Raffle stop at the first reward that breaks the cap.
        results = results.OrderBy(r => r.reward).ToList();
    }

    public Result Raffle()
    {
        int totalSpent = PlayerPrefs.GetInt(PF_GLOBAL_TOTAL_SPENT, 0);
        int totalGain = PlayerPrefs.GetInt(PF_GLOBAL_TOTAL_GAIN, 0);

        Result r = results[0];

        if (totalSpent > 0)
        {
            foreach (Result candidate in results)
            {
                // Example: spent 100, gain 60, rewards 0, 10 and 20 give 0.6, 0.7 and 0.8, so the
                // loop stops at 20 and returns 10.
                float rate = (float)(totalGain + candidate.reward) / (float)totalSpent;

                if (rate > MAX_RATE)
                    break;

                r = candidate;
            }
        }

        PlayerPrefs.SetInt(PF_GLOBAL_TOTAL_GAIN, totalGain + r.reward);
        PlayerPrefs.Save();

        return r;
    }
}
