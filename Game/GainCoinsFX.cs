/*
 * Plays a coin reward animation and counts the shown total up to its end value. Run stores the
 * starting total and the prize, then starts a coroutine that launches one UI coin for each whole
 * coinValue in the prize. The coins are spaced so the whole burst lasts a time interpolated
 * between two configured (coin count, time) points. Each coin tweens from the start rect to
 * endPosition while its own coroutine spins it. When a coin arrives, the text goes up, a throttled
 * sound plays and the coin goes back to a pool, hidden rather than destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GainCoinsFX : MonoBehaviour 
{
    [SerializeField] Text gainText;
    [SerializeField] GameObject uiCoinPrefab;
    [SerializeField] int coinValue = 100;
    [SerializeField] RectTransform endPosition;
    [SerializeField] float coinAnimationMinTime;
    [SerializeField] float coinAnimationMaxTime;
    [SerializeField] float rotationSpeed = 300;
    [SerializeField] TimeForCoinsAmount allAnimationMinTime;
    [SerializeField] TimeForCoinsAmount allAnimationMaxTime;
    [SerializeField] List<LeanTweenType> tweenTypes;
    [SerializeField] AudioClip coinAudioClip;
    List<GameObject> pool = new List<GameObject>();
    int startCoins;
    int currentCoins;
    int prize;
    int coinsAmount;
    int reachedCoins;
    RectTransform startPosition;
    float lastCoinSoundTime;

    public void Run(int startCoins, int prize, RectTransform startPosition)
    {
        // A run is still in progress while fewer coins have arrived than were launched, and a new
        // call is ignored until then. Both counters start at 0, so the first call always passes.
        if (reachedCoins < coinsAmount)
        {
            return;
        }

        this.startCoins = startCoins;
        this.currentCoins = startCoins;
        this.startPosition = startPosition;
        this.prize = prize;
        reachedCoins = 0;
        lastCoinSoundTime = 0;
        StartCoroutine(RunProcess());
    }

    IEnumerator RunProcess()
    {
        // Integer division drops the remainder: prize 250 with coinValue 100 flies 2 coins. A
        // prize below coinValue gives 0 coins, the loop never runs and the total is written at once.
        coinsAmount = prize / coinValue;
        if (coinsAmount == 0)
        {
            gainText.text = (startCoins + prize).ToString();
        }

        // Worked example: with min point (5 coins, 1 s), max point (20 coins, 3 s) and 10 coins,
        // inverseLerp is 1/3, animationTime is about 1.67 s and stepInterval about 0.167 s.
        // InverseLerp clamps, so counts outside the range use the end times.
        float inverseLerp = Mathf.InverseLerp(allAnimationMinTime.coins, allAnimationMaxTime.coins, coinsAmount);
        float animationTime = inverseLerp * (allAnimationMaxTime.time - allAnimationMinTime.time) + allAnimationMinTime.time;
        float stepInterval = animationTime / coinsAmount;

        // The next launch time grows from the start time rather than from the current frame, so
        // the time each wait overshoots by does not pile up over the burst.
        float timeToNextCoin = Time.time;
        
        for (int i = 0; i < coinsAmount; i++)
        {
            NewCoin();

            timeToNextCoin += stepInterval;

            while (Time.time < timeToNextCoin)
            {
                yield return null;
            }
        }
    }

    void NewCoin()
    {
        GameObject coin = GetCoin();
        float time = Random.Range(coinAnimationMinTime, coinAnimationMaxTime);

        // X moves with the default ease and Y with a randomly chosen ease, which curves the path.
        // tweenTypes needs at least one entry.
        LeanTween.moveLocalX(coin, endPosition.anchoredPosition.x, time);
        LeanTweenType tweenType = tweenTypes[Random.Range(0, tweenTypes.Count)];
        LeanTween.moveLocalY(coin, endPosition.anchoredPosition.y, time).setEase(tweenType);
        StartCoroutine(RotateAndFinish(coin, time));
    }

    IEnumerator RotateAndFinish(GameObject coin, float time)
    {
        float timePassed = 0;
        // Each coin picks its own spin direction, clockwise or counter-clockwise, with equal odds.
        int rotationSide = (Random.value < 0.5f) ? -1 : 1;

        // The spin runs for the same duration as the tweens, so the coin finishes at about the
        // moment it lands.
        while (timePassed < time)
        {
            coin.transform.Rotate(new Vector3(0, 0, rotationSide) * Time.deltaTime * rotationSpeed);
            timePassed += Time.deltaTime;
            yield return null;
        }

        CoinEndReached(coin);
    }

    void CoinEndReached(GameObject coin)
    {
        reachedCoins++;
        UpdateCoinsText();
        PlayCoinSound();
        AddToPool(coin);
    }

    void UpdateCoinsText()
    {
        // Coins before the last add coinValue each, and the last writes the exact sum, so the
        // remainder shows. Example: start 0, prize 250, coinValue 100 gives 100 and then 250.
        if (reachedCoins < coinsAmount)
        {
            currentCoins += coinValue;
            gainText.text = currentCoins.ToString();
        }
        else
        {
            gainText.text = (startCoins + prize).ToString();
        }
    }

    GameObject GetCoin()
    {
        GameObject coin = (pool.Count == 0) ? Instantiate() : GetFromPool();
        RectTransform coinTransform = coin.transform as RectTransform;

        // A pooled coin keeps the position where it landed, so every coin is put back on the start
        // rect here.
        coinTransform.anchoredPosition = startPosition.anchoredPosition;

        return coin;
    }

    GameObject Instantiate()
    {
        GameObject coin = Instantiate(uiCoinPrefab, transform.position, Quaternion.identity);
        coin.transform.SetParent(transform);
        // The scale is copied back from the prefab after parenting, because SetParent keeps the
        // world scale by default and would otherwise change the local scale under a scaled parent.
        coin.transform.localScale = uiCoinPrefab.transform.localScale;
        return coin;
    }
    
    GameObject GetFromPool()
    {
        GameObject coin = pool[0];
        pool.RemoveAt(0);
        coin.GetComponent<Image>().enabled = true;
        return coin;
    }

    void AddToPool(GameObject coin)
    {
        // Only the Image is turned off, so the object stays active and is ready for reuse from the
        // pool.
        coin.GetComponent<Image>().enabled = false;
		pool.Add(coin);
    }

    void PlayCoinSound()
    {
        float timeSinceLastSound = Time.time - lastCoinSoundTime;

        // A coin arriving within 0.05 s of the last played sound stays silent, so a dense burst
        // does not stack clips.
        if (timeSinceLastSound > 0.05f)
        {
            AudioManager.Instance.Play(coinAudioClip);
            lastCoinSoundTime = Time.time;
        }
    }

    /// <summary>
    /// One point of the mapping from coin count to total burst duration.
    /// </summary>
    [System.Serializable]
	public class TimeForCoinsAmount
	{
		public int coins;
		public float time;
	}
}
