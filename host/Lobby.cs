/*
 * Lays out the lobby in an order that lets painelScript be handed objects made before it: the
 * dialog, fade, daily reward and labels, then GainCoinsFX, then the panel, whose remaining fields
 * Fill completes. The game list, the roulette, the swipe detector and the screen helpers follow.
 * The game list builds one item per GameName value and passes the same count to LevelMenu2D, so
 * the menu slides across exactly those items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The lobby, scene "GameMenu": painelScript with the objects it finds by name, the game
/// list with its padlocks, the bonus roulette, the swipe and the managers.</summary>
public static class Lobby
{
    public static void Build()
    {
        // Popups are left out of the lobby's managers.
        SceneBuilder.Managers(withPopups: false);
        Transform prefabs = SceneBuilder.Prefabs();

        GameObject dialog = SceneBuilder.Obj("pgtc");
        SceneBuilder.Label("texto", dialog.transform);
        SceneBuilder.Label("pgt_Credito", dialog.transform);
        GameObject getCredits = SceneBuilder.Obj("GetCredits");
        GameObject fade = SceneBuilder.Obj("fadeCanvas");
        // The fade overlay starts fully transparent.
        fade.AddComponent<CanvasGroup>().alpha = 0f;
        GameObject reward = SceneBuilder.Obj("RecompensaDiaria");
        GameObject highlight = SceneBuilder.Obj("destaque", reward.transform);
        Text credits = SceneBuilder.Label("txtGanho");
        SceneBuilder.Obj("frameTime");
        foreach (string name in new[] { "txtTempo", "txtScore", "txtLevel" }) SceneBuilder.Label(name);
        GameObject level = SceneBuilder.Add<SpriteRenderer>("nivel").gameObject;

        var coins = SceneBuilder.Add<GainCoinsFX>("GainCoinsFX");
        GameObject coin = SceneBuilder.Add<Image>("Coin", prefabs).gameObject;
        // gainText is the txtGanho label created above.
        SceneBuilder.Set(coins, "gainText", credits);
        SceneBuilder.Set(coins, "uiCoinPrefab", coin);
        SceneBuilder.Set(coins, "coinAnimationMinTime", 0.3f);
        SceneBuilder.Set(coins, "coinAnimationMaxTime", 0.6f);
        // The whole animation is set as 1 s for 10 coins and 3 s for 50 coins.
        SceneBuilder.Set(coins, "allAnimationMinTime", new GainCoinsFX.TimeForCoinsAmount { coins = 10, time = 1f });
        SceneBuilder.Set(coins, "allAnimationMaxTime", new GainCoinsFX.TimeForCoinsAmount { coins = 50, time = 3f });
        SceneBuilder.Set(coins, "tweenTypes", new List<LeanTweenType> { LeanTweenType.easeOutQuad });
        SceneBuilder.Fill(coins);

        var painel = SceneBuilder.Add<painelScript>("painel");
        painel.ObterCreditos = getCredits;
        painel.fadeCanvas = fade;
        painel.nivel = level;
        painel.RecompensaDiaria = reward;
        painel.Destaque = highlight;
        painel.gainCoinsFX = coins;
        // Multiplication binds before concatenation, so i = 3 gives "progress30"; the eleven
        // sprites run from progress0 to progress100.
        painel.levelProgressSprites = Enumerable.Range(0, 11).Select(i => new Sprite { name = "progress" + i * 10 }).ToList();
        SceneBuilder.Fill(painel);

        BuildGameList(prefabs);
        BuildRoulette();
        SceneBuilder.Add<SwipeDetector>("SwipeDetector");
        // Background is the one entry of objectsToMaintain.
        SceneBuilder.Set(SceneBuilder.Add<ResolutionManager>("ResolutionManager"), "objectsToMaintain", new List<Transform> { SceneBuilder.Obj("Background").transform });
        SceneBuilder.Add<EventSystemChecker>("EventSystemChecker");
    }

    private static void BuildGameList(Transform prefabs)
    {
        GameObject padlock = SceneBuilder.Obj("Padlock", prefabs);
        SceneBuilder.Label("LevelText", padlock.transform);
        var message = SceneBuilder.Add<UIGameLockedMessage>("LockedMessage");
        message.gameObject.AddComponent<CanvasGroup>();
        SceneBuilder.Set(message, "showTime", 2f);
        SceneBuilder.Set(message, "hideTime", 1f);
        SceneBuilder.Fill(message);
        // The locked message starts hidden.
        message.gameObject.SetActive(false);

        Transform content = SceneBuilder.Obj("Games").transform;
        var games = new List<UIGameList.Game>();
        foreach (GamesManager.GameName name in System.Enum.GetValues(typeof(GamesManager.GameName)))
        {
            GameObject root = SceneBuilder.Obj(name.ToString(), content);
            SceneBuilder.Obj("PadlockPosition", root.transform);
            // games.Count is read before each Add, so the items sit at x 0, 3, 6 and so on. The
            // first, third and other even-indexed games get messageAtRight.
            root.transform.localPosition = new Vector3(3f * games.Count, 0f, 0f);
            games.Add(new UIGameList.Game { name = name, root = root.transform, messageAtRight = games.Count % 2 == 0 });
        }
        var list = SceneBuilder.Add<UIGameList>("GameList");
        SceneBuilder.Set(list, "uiGameLockedMessage", message);
        SceneBuilder.Set(list, "messageOffset", 1f);
        SceneBuilder.Set(list, "uiPadlockPrefab", padlock);
        SceneBuilder.Set(list, "games", games);

        var menu = SceneBuilder.Add<LevelMenu2D>("LevelMenu2D");
        SceneBuilder.Set(menu, "content", content);
        // An item width of 3 equals the spacing above, so each step of LevelMenu2D moves exactly
        // one game, and itemCount stops gotoNextItem at the last one.
        SceneBuilder.Set(menu, "itemWidth", 3f);
        SceneBuilder.Set(menu, "itemCount", games.Count);
    }

    private static void BuildRoulette()
    {
        var menu = SceneBuilder.Add<MenuScript>("Menu");
        GameObject roulette = SceneBuilder.Obj("Roleta", menu.transform);
        var wheel = roulette.AddComponent<spin>();
        // A second fadeCanvas, under Roleta and separate from the lobby's top-level one, also
        // starting transparent.
        wheel.fadeCanvas = SceneBuilder.Add<CanvasGroup>("fadeCanvas", roulette.transform).gameObject;
        wheel.fadeCanvas.GetComponent<CanvasGroup>().alpha = 0f;
        wheel.txtPremio = SceneBuilder.Label("txtPremio", roulette.transform).gameObject;
        wheel.voltas = 5;
        menu.Roleta = roulette;
        SceneBuilder.Fill(wheel);
    }
}
