/*
 * A singleton that survives scene loads and holds each game with the level that unlocks it. It
 * listens to ScoreManager level changes and raises OnGameUnlocked when a game unlocks at exactly
 * the new level. It also looks games up by name and checks whether one is unlocked at the current
 * level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GamesManager : MonoBehaviour
{
    static GamesManager instance;

    [SerializeField] List<Game> games;
    public event Action<Game> OnGameUnlocked;

    public static GamesManager Instance 
    { 
        get
        {
            // The instance is found in the scene on first use and cached after that.
            if(instance == null)
            {
                instance = FindObjectOfType<GamesManager>();
            }
            return instance;
        }
    }
    
	void Awake()
	{
		// A second copy, for example one in a newly loaded scene, destroys itself, so only the
		// first instance stays alive.
		if(Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
		ScoreManager.Instance.OnLevelUpdate += OnLevelUpdate;
	}
    
    void OnLevelUpdate(int level)
    {
        // If several games unlock at the same level, only the first in the list is reported.
        Game gameUnlocker = games.Find(g => g.LevelToUnlock == level);

        if(gameUnlocker == null)
        {
            return;
        }

        if (OnGameUnlocked != null)
        {
            OnGameUnlocked(gameUnlocker);
        }
    }

    public Game GetGameByName(GameName name)
    {
        return games.Find(g => g.Name == name);
    }

    public bool IsGameUnlocked(GameName name)
    {
        Game game = GetGameByName(name);

        // A game missing from the list counts as unlocked.
        if (game == null)
        {
            return true;
        }

        return ScoreManager.Instance.Level >= game.LevelToUnlock;
    }
    
    [Serializable]
    public class Game
    {
        [SerializeField] GameName name;
        [SerializeField] int levelToUnlock;
        [SerializeField] string sceneName;
        [SerializeField] Sprite image;

        public GameName Name { get { return name; } }
        public int LevelToUnlock { get { return levelToUnlock; } }
        public string SceneName { get { return sceneName; } }
        public Sprite Image { get { return image; } }
    }

    public enum GameName
    {
        NineBalls,
        SilverBall,
        Turbo90,
        HotBingo,
        Pharaos,
        ShowBall,
        Pachinko
    }
}
