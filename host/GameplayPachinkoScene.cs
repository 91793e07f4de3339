/*
 * Registers the builder under the scene name and, when it runs, lays out the objects through
 * SceneBuilder in a fixed order: managers, the four cards, then the inserter, manager and UI. Each
 * component gets its serialized fields by Set before its Fill. The inserter's two positions and
 * the UI's two buttons are fetched only after their Fill. The button labels start with the texts
 * of the idle states.
 */
using System.Collections.Generic;
using System.Linq;
using Gameplay;
using Gameplay.Pachinko;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Pachinko front of Gameplay.Pachinko, scene "GameplayPachinko": Manager, GameUI with
/// its buttons and one configuration per state, BallInserter with the ball prefab and the balls
/// counter, and four cards of 25 number cells; with the managers.</summary>
public static class GameplayPachinkoScene
{
    public static void Register()
    {
        Engine.RegisterScene("GameplayPachinko", Build);
    }

    public static void Build()
    {
        SceneBuilder.Managers();
        Transform prefabs = SceneBuilder.Prefabs();

        // Created in the order they wake: the cells and cards before the Manager, which deals them.
        Card[] cards = Enumerable.Range(1, 4).Select(n => MakeCard("Card" + n)).ToArray();
        var inserter = SceneBuilder.Add<BallInserter>("BallInserter");
        var manager = SceneBuilder.Add<Manager>("Manager");
        var ui = SceneBuilder.Add<GameUI>("GameUI");

        var ball = SceneBuilder.Add<Ball>("Ball", prefabs);
        ball.gameObject.AddComponent<Image>();
        // Seventy-five sprites named ball1 to ball75, listed in that order.
        SceneBuilder.Set(ball, "sprites", Enumerable.Range(1, 75).Select(i => new Sprite { name = "ball" + i }).ToList());
        SceneBuilder.Set(inserter, "ballPrefab", ball.gameObject);
        SceneBuilder.Set(inserter, "normalConfig", new BallInserter.ModeConfig { insertInterval = 0.2f, ballSpeed = 1500f });
        // Turbo inserts a ball every 0.05 s against 0.2 s, four times as often, at a speed of 4000
        // against 1500.
        SceneBuilder.Set(inserter, "turboConfig", new BallInserter.ModeConfig { insertInterval = 0.05f, ballSpeed = 4000f });
        SceneBuilder.Set(inserter, "ballSize", 40f);
        // The casts below expect startPosition and endPosition to hold RectTransforms by the time
        // Fill has run.
        SceneBuilder.Fill(inserter);
        ((RectTransform)SceneBuilder.Get(inserter, "startPosition")).anchoredPosition = new Vector2(300f, 400f);
        ((RectTransform)SceneBuilder.Get(inserter, "endPosition")).anchoredPosition = new Vector2(-140f, -300f);
        foreach (Card card in cards) SceneBuilder.Fill(card);
        SceneBuilder.Fill(manager);

        // One entry per manager state: the idle states show all five buttons and the raffle states
        // hide them all. WaitingExtraPurchase shows only the turbo/extra and play/cancel buttons,
        // renamed Extra and Cancelar.
        SceneBuilder.Set(ui, "stateConfigs", new List<GameUI.StateConfig>
        {
            State(Manager.StateName.NotStarted, true, "Turbo", "Jogar"),
            State(Manager.StateName.InStartRaffle, false, null, null),
            new GameUI.StateConfig { state = Manager.StateName.WaitingExtraPurchase, turboExtraActive = true, playCancelActive = true, turboExtraText = "Extra", playCancelText = "Cancelar" },
            State(Manager.StateName.InExtraRaffle, false, null, null),
            State(Manager.StateName.GameFinished, true, "Turbo", "Jogar"),
        });
        SceneBuilder.Fill(ui);
        // These starting texts match the NotStarted entry.
        SceneBuilder.Label("Text", ((Button)SceneBuilder.Get(ui, "turboExtraButton")).transform, "Turbo");
        SceneBuilder.Label("Text", ((Button)SceneBuilder.Get(ui, "playCancelButton")).transform, "Jogar");
    }

    /// <summary>
    /// One flag switches all five buttons together; hidden states pass null texts.
    /// </summary>
    private static GameUI.StateConfig State(Manager.StateName state, bool idle, string turboExtra, string playCancel)
    {
        return new GameUI.StateConfig
        {
            state = state, changeNumbersActive = idle, changeBidActive = idle, turboExtraActive = idle,
            autoPlayActive = idle, playCancelActive = idle, turboExtraText = turboExtra, playCancelText = playCancel
        };
    }

    /// <summary>A card with its 25 cells (an Image with the number's Text below it), coloured by state.</summary>
    private static Card MakeCard(string name)
    {
        var card = SceneBuilder.Add<Card>(name);
        Transform numbers = SceneBuilder.Obj("Numbers", card.transform).transform;
        SceneBuilder.Set(card, "numbersRoot", numbers);
        // The same three-colour list is passed to all 25 cells of the card.
        var states = new List<CardNumber.StateConfig>
        {
            new CardNumber.StateConfig { state = CardNumber.StateName.Unchecked, backgroundColor = Color.white, textColor = Color.black },
            new CardNumber.StateConfig { state = CardNumber.StateName.Checked, backgroundColor = Color.red, textColor = Color.white },
            new CardNumber.StateConfig { state = CardNumber.StateName.Luscious, backgroundColor = Color.yellow, textColor = Color.black },
        };
        for (int i = 0; i < 25; i++)
        {
            // Cells are named Number0 to Number24 under the Numbers object, which is the card's
            // numbersRoot.
            var cell = SceneBuilder.Add<CardNumber>("Number" + i, numbers);
            cell.gameObject.AddComponent<Image>();
            SceneBuilder.Label("Text", cell.transform);
            SceneBuilder.Set(cell, "statesConfigs", states);
        }
        return card;
    }
}
