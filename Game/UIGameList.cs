/*
 * Builds the game-selection menu. On Start it places a padlock over each locked game, labelled
 * with the level that unlocks it. Clicks routed to GameClicked either load the game's scene or
 * show a locked message beside the padlock. Lock state, unlock level and scene name all come from
 * GamesManager, looked up by the GameName in each serialized Game entry. Every entry's root needs
 * a child named PadlockPosition, which is both the padlock's parent and the message's anchor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIGameList : MonoBehaviour
{

    [SerializeField]
    private UIGameLockedMessage uiGameLockedMessage;

    [SerializeField]
    private float messageOffset;

    [SerializeField]
    private GameObject uiPadlockPrefab;

    [System.Serializable]
    public class Game
    {
        public GamesManager.GameName name;

        public Transform root;

        /// <summary>
        /// When true the message sits messageOffset units to the right of the padlock, pivoted on
        /// its left edge; otherwise it sits the same distance to the left.
        /// </summary>
        public bool messageAtRight;
    }

    [SerializeField]
    private List<Game> games;

    void Start()
    {
        foreach (var game in games)
        {
            if (!GamesManager.Instance.IsGameUnlocked(game.name))
                InsertPadlock(game);
        }
    }

    void InsertPadlock(Game game)
    {
        var padlock = InstantiatePadlock(game);
        var txtLevel = padlock.transform.Find("LevelText").GetComponent<Text>();
        // Example: a game whose LevelToUnlock is 7 shows L7 on its padlock.
        txtLevel.text = "L" + GamesManager.Instance.GetGameByName(game.name).LevelToUnlock;
    }

    GameObject InstantiatePadlock(Game game)
    {
        var parent = game.root.Find("PadlockPosition");
        var padlock = Instantiate(uiPadlockPrefab);
        padlock.transform.SetParent(parent);
        padlock.transform.localPosition = Vector3.zero;
        return padlock;
    }

    public void GameClicked(string gameName)
    {
        // The button passes a string, so it is compared with the enum name; a name that matches no
        // entry is ignored.
        var game = games.Find(g => g.name.ToString().Equals(gameName));

        if (game == null) return;

        if (!GamesManager.Instance.IsGameUnlocked(game.name))
        {
            int level = GamesManager.Instance.GetGameByName(game.name).LevelToUnlock;

            Vector3 position = game.root.Find("PadlockPosition").transform.position;
            position.x += game.messageAtRight ? messageOffset : -messageOffset;
            uiGameLockedMessage.Show(level, position, game.messageAtRight);
        }
        else
        {
            SceneManager.LoadScene(GamesManager.Instance.GetGameByName(game.name).SceneName);
        }
    }

}
