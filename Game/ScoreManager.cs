/*
 * Keeps a score that persists across runs and derives a level from it, as a single instance that
 * survives scene loads. AddScore turns a bid into score, recomputes the level and raises the score
 * and progress events; a level event is raised only when the level changes. The score is loaded
 * from PlayerPrefs on Awake and saved on quit or pause.
 */
using System;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    private static ScoreManager instance;
    private const float BID_SCORE_FACTOR = 0.1f;
    private const string PF_SCORE = "Score";
    private float score;
    private int level;

    public static ScoreManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<ScoreManager>();
            }

            return instance;
        }
    }

    public event Action<int> OnLevelUpdate;
    public event Action<float> OnScoreUpdate;
    public event Action<float> OnLevelProgressUpdate;

    /// <summary>
    /// The level field is zero-based, and callers see it one-based.
    /// </summary>
    public int Level { get { return level + 1; } }
    public float Score { get { return score; } }

    public float LevelProgress
    {
        get
        {
            // Example: score 150 at internal level 1 gives (150 - 100) / (300 - 100) = 0.25.
            float levelDif = (GetLevelMinScore(level + 1) - GetLevelMinScore(level));
            float scoreDif = score - GetLevelMinScore(level);

            return scoreDif / levelDif;
        }
    }

    private void Awake()
    {
        // Instance resolves to the first ScoreManager found, so any other copy destroys itself and
        // keeps the first score.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        Load();
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Save();
        }
    }

    private void Load()
    {
        score = PlayerPrefs.GetFloat(PF_SCORE, 0);
        UpdateLevel();
    }

    private void Save()
    {
        PlayerPrefs.SetFloat(PF_SCORE, score);
        PlayerPrefs.Save();
    }

    public void AddScore(int bid)
    {
        // Example: a bid of 50 adds 5 points.
        score += bid * BID_SCORE_FACTOR;
        UpdateLevel();

        if (OnScoreUpdate != null)
            OnScoreUpdate(score);

        if (OnLevelProgressUpdate != null)
            OnLevelProgressUpdate(this.LevelProgress);
    }

    private void UpdateLevel()
    {
        int testLevel = 0;

        while (true)
        {
            // Example: minimums 0, 100 and 300 with score 150 stop at testLevel 2, giving level 1.
            if (GetLevelMinScore(testLevel) > score)
            {
                UpdateLevel(testLevel - 1);
                return;
            }

            testLevel++;
        }
    }

    private void UpdateLevel(int newLevel)
    {
        // The level starts at 0, so loading a score below 100 raises no event.
        if (level == newLevel)
            return;

        level = newLevel;

        if (OnLevelUpdate != null)
            OnLevelUpdate(Level);
    }

    private float GetLevelMinScore(int level)
    {
        if (level == 0)
            return 0;

        float minScore = 0;

        // Thresholds grow as 100 times a triangular number: 0, 100, 300, 600 and so on.
        for (int i = 0; i < level; i++)
            minScore += 100 * (i + 1);

        return minScore;
    }
}
