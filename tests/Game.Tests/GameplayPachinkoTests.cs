/*
 * Tests the Pachinko scene by loading it through SceneTest and checking that what the UI shows
 * matches the state the game keeps in private fields, which it reads through SceneBuilder.Get.
 * Cells reads the numbers each card displays and Dealt reads the raffle manager's "cards" field.
 * AssertDealt checks the shape of each card and then requires the two to be equal. The play test
 * advances simulated time with Wait. AssertRound then checks the balls, cell marks and end state,
 * and AssertButtons checks each button against GameUI's own per-state configuration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gameplay;
using Gameplay.Pachinko;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Pachinko front of Gameplay.Pachinko, scene "GameplayPachinko" (job G8).</summary>
public class GameplayPachinkoTests : SceneTest
{
    /// <summary>
    /// Looked up again on every access, so after a reload or a second Load it returns the manager
    /// of the current scene.
    /// </summary>
    private static Manager Manager => Object.FindObjectOfType<Manager>();

    /// <summary>The numbers the cells of each card show, card by card in the scene's order.</summary>
    private static List<List<int>> Cells()
    {
        // Card order comes from FindObjectsOfType and cell order from GetComponentsInChildren.
        // Each label is parsed with int.Parse, so a label that is not a number throws and fails
        // the test.
        return Object.FindObjectsOfType<Card>().Select(card => card.GetComponentsInChildren<CardNumber>()
            .Select(cell => int.Parse(cell.GetComponentInChildren<Text>().text)).ToList()).ToList();
    }

    /// <summary>The cards as the raffle manager holds them.</summary>
    private static List<List<int>> Dealt()
    {
        // Reads the raffle manager's non-public "cards" field; the cast fails if that field holds
        // any other type.
        return (List<List<int>>)SceneBuilder.Get(Manager.RaffleManager, "cards");
    }

    /// <summary>
    /// Requires four cards of 25 distinct numbers, each shown in ascending order and lying in
    /// 1..75. The shown cards must then equal the raffle manager's cards card by card, so the two
    /// must also agree on card order.
    /// </summary>
    private static void AssertDealt()
    {
        List<List<int>> cells = Cells();
        Assert.Equal(4, cells.Count);
        Assert.All(cells, card =>
        {
            Assert.Equal(25, card.Distinct().Count());
            Assert.Equal(card.OrderBy(n => n), card);
            Assert.All(card, n => Assert.InRange(n, 1, 75));
        });
        // Nested lists are compared element by element, so one cell showing a number other than
        // the dealt one fails here.
        Assert.Equal(cells, Dealt());
    }

    [Fact]
    public void EnteringDealsFourCardsToTheCellsAndToTheRaffleManager()
    {
        Load("GameplayPachinko");
        AssertDealt();
        Assert.Equal(Manager.StateName.NotStarted, Manager.CurrentState);

        // The same when the Manager wakes before the cards and their cells.
        Engine.RegisterScene("GameplayPachinkoManagerFirst", () =>
        {
            GameplayPachinkoScene.Build();
            // Engine's non-public static "objects" list is taken by reflection. The scene is built
            // first and then reordered in that list, so the manager sits before the cards when
            // they wake.
            var objects = (List<GameObject>)typeof(Engine).GetField("objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            GameObject manager = Manager.gameObject;
            // The manager is removed before searching, so the index found next refers to the list
            // without it.
            objects.Remove(manager);
            // FindIndex gives the first object carrying a Card, and inserting there puts the
            // manager just ahead of it. With no Card in the scene the index is -1 and Insert
            // throws.
            objects.Insert(objects.FindIndex(g => g.GetComponent<Card>() != null), manager);
        });
        Load("GameplayPachinkoManagerFirst");
        AssertDealt();
    }

    [Fact]
    public void ChangeNumbersDealsNewCardsToTheCellsAndToTheRaffleManager()
    {
        Load("GameplayPachinko");
        List<List<int>> before = Cells();
        Call("GameUI.OnChangeNumbersButtonClicked");
        AssertDealt();
        // A fresh deal that happened to reproduce every previous card exactly would fail this
        // comparison.
        Assert.NotEqual(before, Cells());
    }

    [Fact]
    public void PlayDrawsTheStartBallsFliesCountsAndChecksThemAndTheButtonsFollowTheState()
    {
        Load("GameplayPachinko");
        Call("GameUI.OnPlayCancelButtonClicked");
        AssertButtons(Manager.StateName.InStartRaffle);
        Wait(1f);
        // One second in, the counter already shows between 4 and 8 balls, so balls are counted
        // while still flying.
        Assert.InRange(int.Parse(TextOf("BallInserter/ballsCounter")), 4, 8);
        // Brings the total to 11.5 s after play, enough for all 44 start balls to land.
        Wait(10.5f);
        AssertRound();

        Call("GameUI.OnTurboExtraButtonClicked");
        // Pressing turbo after a round clears every mark at once, before any new ball is drawn.
        Assert.All(Object.FindObjectsOfType<CardNumber>(), cell => Assert.Equal(CardNumber.StateName.Unchecked, cell.State));
        Wait(4f);
        AssertRound();
    }

    /// <summary>The 44 start balls lie in rows of eight, counted, checked on every card that holds
    /// them; the state says whether an extra ball can be bought.</summary>
    private static void AssertRound()
    {
        var raffled = (List<int>)SceneBuilder.Get(Manager.RaffleManager, "raffledNumbers");
        // The first 44 raffled numbers are the start balls; any numbers after them are extra
        // balls.
        List<int> balls = raffled.Take(44).ToList();
        Assert.Equal("44", TextOf("BallInserter/ballsCounter"));
        Ball[] pool = Object.FindObjectOfType<BallInserter>().GetComponentsInChildren<Ball>();
        for (int i = 0; i < 44; i++)
        {
            Assert.Equal(balls[i], pool[i].Number);
            // Balls lie in rows of eight, 40 units apart, from (-140, -300). For example ball 9 is
            // column 9 % 8 = 1 and row 9 / 8 = 1, at (-100, -260).
            Assert.Equal(new Vector2(-140f + 40f * (i % 8), -300f + 40f * (i / 8)), ((RectTransform)pool[i].transform).anchoredPosition);
        }
        foreach (CardNumber cell in Object.FindObjectsOfType<CardNumber>())
        {
            // A cell counts as drawn only by its value, so the same number on several cards is
            // checked on each of them.
            bool drawn = balls.Contains(cell.Value);
            Assert.Equal(drawn ? CardNumber.StateName.Checked : CardNumber.StateName.Unchecked, cell.State);
            Assert.Equal(drawn ? Color.red : Color.white, cell.GetComponent<Image>().color);
        }
        Manager.StateName end = Manager.RaffleManager.HasExtraEnablerPrize ? Manager.StateName.WaitingExtraPurchase : Manager.StateName.GameFinished;
        Assert.Equal(end, Manager.CurrentState);
        AssertButtons(end);
    }

    private static void AssertButtons(Manager.StateName state)
    {
        var ui = Object.FindObjectOfType<GameUI>();
        // Single throws unless exactly one configuration exists for the state.
        GameUI.StateConfig config = ((List<GameUI.StateConfig>)SceneBuilder.Get(ui, "stateConfigs")).Single(c => c.state == state);
        Button Button(string name) => (Button)SceneBuilder.Get(ui, name);
        Assert.Equal(config.changeNumbersActive, Button("changeNumbersButton").interactable);
        Assert.Equal(config.changeBidActive, Button("changeBidButton").interactable);
        Assert.Equal(config.turboExtraActive, Button("turboExtraButton").interactable);
        Assert.Equal(config.autoPlayActive, Button("autoPlayButton").interactable);
        Assert.Equal(config.playCancelActive, Button("playCancelButton").interactable);
        // Only in WaitingExtraPurchase do the turbo and play buttons relabel to "Extra" and
        // "Cancelar".
        Assert.Equal(state == Manager.StateName.WaitingExtraPurchase ? "Extra" : "Turbo", TextOf("GameUI/turboExtraButton/Text"));
        Assert.Equal(state == Manager.StateName.WaitingExtraPurchase ? "Cancelar" : "Jogar", TextOf("GameUI/playCancelButton/Text"));
    }
}
