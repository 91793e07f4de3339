/*
 * Tests the Pharaos scene through the Farao object's methods, reading card cells by object path
 * and their state from each cell's animator. Rounds are timed by fixed waits and not by
 * conditions: PlayRound waits 8 s, or 3.5 s in turbo. The abstract FourCardGameTest base class
 * holds the helpers the four-card games share. It reads credits and the jackpot from saved data,
 * finds drawn balls by their "clone" tag, presets saved data for luck or a forced jackpot, and
 * checks coin cash-in, auto play and the not-enough-credits popup.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Pharaos, scene "Pharaos" (job G5), driven through Farao's buttons.</summary>
public class PharaosTests : FourCardGameTest
{
    private static string Text(string label) => TextOf("Farao/" + label);
    private static Transform Card(int card) => GameObject.Find("Farao").transform.Find("cartela" + card + "Farao");
    /// <summary>
    /// Each card has 15 cells named ped0 to ped14, and each cell's number is in its child "num".
    /// </summary>
    private static int[] Numbers(int card) => Enumerable.Range(0, 15).Select(i => int.Parse(Card(card).Find("ped" + i + "/num").GetComponent<Text>().text)).ToArray();
    private static int State(int card, int cell) => Card(card).Find("ped" + cell).GetComponent<Animator>().GetInteger("state");

    private static void Enter(int credits)
    {
        PlayerPrefs.SetInt("credito", credits);
        Load("Pharaos");
        Wait(0.3f);
    }

    /// <summary>Clears the last round (pays it, or cancels its offer), then plays one: all 33 balls
    /// and the second after, 7.6 s at normal speed, 3.2 s in turbo.</summary>
    private static void PlayRound(string button = "Farao.btJoga")
    {
        // Balls still on the board mean the last round is unsettled. btJoga pays it or cancels its
        // offer, and the 2 s wait lets the board clear before the next round starts.
        if (Balls().Length > 0)
        {
            Call("Farao.btJoga");
            Wait(2f);
        }
        Call(button);
        Wait(button == "Farao.btTurbo" ? 3.5f : 8f);
    }

    /// <summary>The card's prize as its cells show it: 1000 full, else 4, 70, 200 for one to three
    /// sides done (state 2).</summary>
    private static int CardPrize(int card)
    {
        // A card with every cell in state 2 is full and worth 1000, whatever its sides are.
        if (Enumerable.Range(0, 15).All(cell => State(card, cell) == 2)) return 1000;
        // The three sides share cells 0, 4 and 14. The number of sides done indexes the prize
        // list; for example, cells 0–4 plus 0, 8, 9, 13 and 14 make two sides and give 70.
        int[][] sides = { new[] { 0, 1, 2, 3, 4 }, new[] { 0, 8, 9, 13, 14 }, new[] { 4, 5, 11, 12, 14 } };
        return new[] { 0, 4, 70, 200 }[sides.Count(side => side.All(cell => State(card, cell) == 2))];
    }

    [Fact]
    public void EnteringDealsFourCardsOfDistinctNumbersAndShowsSavedCreditsAndJackpot()
    {
        // A saved jackpot of 31234.2 is shown as 31235.
        Database.SetDouble("acumatual", 31234.2);
        Enter(1234);

        int[] all = Enumerable.Range(1, 4).SelectMany(Numbers).ToArray();
        // 4 cards × 15 cells give 60 numbers, all distinct and within 1 to 90.
        Assert.Equal(60, all.Distinct().Count());
        Assert.All(all, n => Assert.InRange(n, 1, 90));
        Assert.Equal("Creditos: 1234", Text("txtCredito"));
        Assert.Equal("31235", Text("txtAcumulado"));
        Assert.Equal("Aperte Jogar", Text("txtPremio"));
    }

    [Fact]
    public void CoinsAddCreditsAndOneCashInRecordIsWrittenAfterTheLast()
    {
        Enter(10);
        // 10 credits + 3 coins × 4 = 22.
        AssertCashIn("Farao.poeCredito", () => Text("txtCredito"), "Creditos: 22");
    }

    [Fact]
    public void BetCyclesCardsTurnOffAndOnButNeverBelowOneAndNumbersChange()
    {
        Enter(100);
        GameObject jackpotCover = GameObject.Find("Farao/portaAcumulado");
        Call("Farao.btAposta");
        Call("Farao.btAposta");
        // Two presses move the per-card bet from 1 to 3, so with four cards the total is 12. The
        // bet table shows state 3 and the jackpot cover is hidden.
        Assert.Equal("12", Text("txtValor"));
        Assert.Equal(3, GameObject.Find("apTab").GetComponent<Animator>().GetInteger("state"));
        Assert.False(jackpotCover.activeSelf);
        for (int i = 3; i < 10; i++) Call("Farao.btAposta");
        // Seven more presses reach 10 per card, 40 in all, and the next press wraps to 4.
        Assert.Equal("40", Text("txtValor"));
        Call("Farao.btAposta");
        Assert.Equal("4", Text("txtValor"));

        // Clicking all four cards closes the first three; the fourth stays open as the last one,
        // so the total is 1.
        for (int card = 1; card <= 4; card++) Call("Farao.onClick", "cartela" + card + "Farao");
        Assert.Equal("1", Text("txtValor"));
        Assert.True(Card(4).gameObject.activeSelf);
        Assert.True(GameObject.Find("Farao/fundo3").activeSelf);
        // Clicking a closed card's background reopens that card, and the total becomes 2.
        Call("Farao.onClick", "fundo3");
        Assert.True(Card(3).gameObject.activeSelf);
        Assert.Equal("2", Text("txtValor"));

        int[] before = Numbers(4);
        // The short wait lets the new numbers appear before card 4 is compared.
        Call("Farao.btTroca");
        Wait(0.1f);
        Assert.NotEqual(before, Numbers(4));
    }

    [Fact]
    public void PlayDebitsTheBetMarksTheDrawnBallsAndPaysThePrizeIntoCreditsAndCounter()
    {
        Lucky();
        Enter(100);
        for (int round = 1; ; round++)
        {
            // The Lucky preset makes a prize likely, and the test fails if none comes within 15
            // rounds.
            Assert.True(round <= 15, "no prize in 15 rounds");
            int credits = Credits;
            PlayRound();
            Assert.Equal(credits - 4, Credits);
            // Each round at bet 4 adds 0.2 to the stored jackpot, so round 3 expects 30000.6.
            Assert.Equal(30000 + 0.2 * round, Jackpot, 6);
            int[] drawn = Balls().Select(b => int.Parse(b.GetComponentInChildren<Text>().text)).ToArray();
            Assert.Equal(33, drawn.Distinct().Count());
            for (int card = 1; card <= 4; card++)
                for (int cell = 0; cell < 15; cell++)
                    Assert.Equal(drawn.Contains(Numbers(card)[cell]), State(card, cell) == 1 || State(card, cell) == 2);
            int prize = Enumerable.Range(1, 4).Sum(CardPrize);
            // Rounds with no prize on the cells are not paid; the loop plays again.
            if (prize == 0) continue;
            Assert.Equal("Premio: " + prize, Text("txtPremio"));
            // btJoga pays the pending prize: the text changes to "Pago:", the credits rise, and
            // the prize is saved as "premio".
            Call("Farao.btJoga");
            Assert.Equal("Pago: " + prize, Text("txtPremio"));
            Assert.Equal(credits - 4 + prize, Credits);
            Assert.Equal(prize, PlayerPrefs.GetInt("premio"));
            return;
        }
    }

    [Fact]
    public void JackpotIsPaidForAFullCardWithFourCardsAndBetThreeAndStartsOver()
    {
        ForceJackpot();
        Database.SetDouble("acumatual", 40000);
        Enter(100);
        // Two presses set 3 per card, which the jackpot needs with four cards.
        Call("Farao.btAposta");
        Call("Farao.btAposta");
        PlayRound();
        // One round at this bet adds 0.6 to the stored 40000.
        Assert.Equal(40000.6, Jackpot, 6);
        int full = Enumerable.Range(1, 4).Single(card => Enumerable.Range(0, 15).All(cell => State(card, cell) == 2));
        // The other cards' prizes are paid at three times their per-card value.
        int others = Enumerable.Range(1, 4).Where(card => card != full).Sum(CardPrize) * 3;
        // 40001 / 3 is integer division, 13333 × 3 = 39999, which is the jackpot part of the
        // prize.
        Assert.Equal("Premio: " + (40001 / 3 * 3 + others), Text("txtPremio"));
        Call("Farao.btJoga");
        // 100 − 12 for the bet = 88, plus the jackpot part and the other cards' prizes.
        Assert.Equal(88 + 39999 + others, Credits);
        Assert.Equal(30000, Jackpot);
        Assert.Equal("30000", Text("txtAcumulado"));
    }

    [Fact]
    public void ExtraBallOfferIsBoughtThroughTheRaffleUpToTheFreeOneAndCancelPays()
    {
        Lucky();
        Enter(5000);
        // Turbo rounds run until the turbo button reads "Extra", which means an extra ball is on
        // offer.
        for (int round = 0; Text("txtTurbo") != "Extra"; round++)
        {
            Assert.True(round < 15, "no extra-ball offer in 15 rounds");
            PlayRound("Farao.btTurbo");
        }
        Assert.Equal("Cancela", Text("txtJoga"));
        // Exactly one of the nine extraGratis markers exists; it marks the free ball.
        Assert.Single(Enumerable.Range(0, 9), i => GameObject.Find("Farao/extraGratis" + i) != null);
        for (int bought = 0; ; bought++)
        {
            Assert.True(bought < 8, "the free ball never came");
            // Each purchase costs the price shown in txtValor and adds one ball to the 33 already
            // drawn. The loop stops after the first ball with price 0.
            int price = int.Parse(Text("txtValor")), credits = Credits;
            Call("Farao.btTurbo");
            Wait(0.6f);
            Assert.Equal(34 + bought, Balls().Length);
            Assert.Equal(credits - price, Credits);
            if (price == 0) break;
        }
        // Once the free ball is played, every extraGratis marker is gone.
        Assert.All(Enumerable.Range(0, 9), i => Assert.Null(GameObject.Find("Farao/extraGratis" + i)));
        int prize = Enumerable.Range(1, 4).Sum(CardPrize), before = Credits;
        Call("Farao.btJoga");
        Assert.Equal(before + prize, Credits);
        Wait(2f);
        // Two seconds after payment the drawn balls are cleared from the board.
        Assert.Empty(Balls());
    }

    [Fact]
    public void ExtraPriceIsTenForTwoSidesAndAThirdOneShortAndThirtyWithTwoOfTheMiddleCells()
    {
        Enter(100);
        var card = Card(1).GetComponent<cartelaFarao>();
        // Completes sides {0–4} and {0, 8, 9, 13, 14}, and checks 5 and 11 of the third side, so
        // only cell 12 is missing. The price is 10.
        foreach (int cell in new[] { 0, 1, 2, 3, 4, 8, 9, 13, 14, 5, 11 }) card.check(Numbers(1)[cell]);
        Assert.Equal("10", Call("Farao.extraPrice"));
        // Cells 6 and 7 belong to no side. Checking them raises the price to 30.
        card.check(Numbers(1)[6]);
        card.check(Numbers(1)[7]);
        Assert.Equal("30", Call("Farao.extraPrice"));
    }

    [Fact]
    public void TurboPlaysAQuickRoundAndAutoPlaysRoundsUntilPressedAgain()
    {
        Enter(100);
        Call("Farao.btTurbo");
        Wait(2.5f);
        Assert.Equal(33, Balls().Length);
        // A turbo round draws all 33 balls within 2.5 s and debits 4 of the 100 credits.
        Assert.Equal(96, Credits);
        // Settles the turbo round so that auto play starts from a clear board.
        Call("Farao.btJoga");

        AutoPlaysUntilPressedAgain("Farao.btAuto");
    }

    [Fact]
    public void PlayWithoutEnoughCreditsOpensTheCreditsPopup()
    {
        AssertNoCredits("Pharaos", "Farao.btJoga");
        // The prize line keeps its idle text, since no round started.
        Assert.Equal("Aperte Jogar", Text("txtPremio"));
    }

    [Fact]
    public void MenuPaysThePendingPrizeAndFinishesTheGame()
    {
        Lucky();
        Enter(100);
        int round = 0;
        // round counts the turbo rounds played until the cells show a prize.
        for (; Enumerable.Range(1, 4).Sum(CardPrize) == 0; round++)
        {
            Assert.True(round < 15, "no prize in 15 rounds");
            PlayRound("Farao.btTurbo");
        }
        int prize = Enumerable.Range(1, 4).Sum(CardPrize), credits = Credits;
        Call("Farao.btMenu");
        // The menu button pays the pending prize into credits and saves it.
        Assert.Equal(credits + prize, Credits);
        Assert.Equal(prize, PlayerPrefs.GetInt("premio"));
        // The saved game count is expected to be one less than the rounds played here, and -1
        // means it was never saved.
        Assert.Equal(round - 1, PlayerPrefs.GetInt("GameCount", -1));
        Wait(2f);
        Assert.Empty(Balls());
    }
}

/// <summary>What the Pharaos and Show Ball tests share: saved luck that makes prizes likely, a
/// forced jackpot, the drawn balls, the cash-in record and the not-enough-credits popup.</summary>
public abstract class FourCardGameTest : SceneTest
{
    /// <summary>
    /// Both games keep credits in the "credito" preference, so it is read directly, not from a
    /// label.
    /// </summary>
    protected static int Credits => PlayerPrefs.GetInt("credito");
    protected static double Jackpot => Database.GetDouble("acumatual", 30000);
    /// <summary>
    /// Drawn balls are the objects tagged "clone".
    /// </summary>
    protected static GameObject[] Balls() => GameObject.FindGameObjectsWithTag("clone");

    /// <summary>Auto plays at least three rounds of 4 by itself, and none once pressed again.</summary>
    protected static void AutoPlaysUntilPressedAgain(string button)
    {
        // Rounds are counted from the saved total spent: each round at bet 4 adds 4, so 12 spent
        // means 3 rounds.
        int before = PlayerPrefs.GetInt("TotalSpent-1v13");
        Call(button);
        Wait(30f);
        int played = (PlayerPrefs.GetInt("TotalSpent-1v13") - before) / 4;
        Assert.True(played >= 3, "auto played " + played);
        Call(button);
        // The 10 s wait lets a round that is already running finish; after that the total spent
        // must stay the same for 20 s.
        Wait(10f);
        int spent = PlayerPrefs.GetInt("TotalSpent-1v13");
        Wait(20f);
        Assert.Equal(spent, PlayerPrefs.GetInt("TotalSpent-1v13"));
    }

    /// <summary>A long history of bets (its balance under the jackpot's minimum) and the luck mode
    /// whose levels always offer a prize.</summary>
    protected static void Lucky()
    {
        PlayerPrefs.SetString("LuckMode", "Medium");
        PlayerPrefs.SetInt("CurrentLuckMode-LastGame", 1000);
        PlayerPrefs.SetInt("TotalSpent-1v13", 100000);
        PlayerPrefs.SetInt("GlobalTotalSpentv13", 50000);
    }

    /// <summary>The next game's prize slot is the jackpot, and the balance allows it.</summary>
    protected static void ForceJackpot()
    {
        PlayerPrefs.SetString("MaxPrizeController-PrizeStack", "True");
        PlayerPrefs.SetInt("GlobalTotalSpentv13", 10000000);
    }

    /// <summary>Runs frames until done, failing past that much game time.</summary>
    protected static void WaitFor(Func<bool> done, float seconds)
    {
        // Unlike Until, this counts its own time in frame steps from zero, and it fails the test
        // by assertion instead of returning false.
        for (float t = 0; !done(); t += SceneBuilder.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Step(SceneBuilder.FrameTime);
        }
    }

    /// <summary>Three coins: 4 credits each at once, one record of 300 in entrada.xml about a second
    /// after the last.</summary>
    protected static void AssertCashIn(string poeCredito, Func<string> shown, string expected)
    {
        string file = Path.Combine(Application.persistentDataPath, "entrada.xml");
        int credits = Credits;
        for (int i = 0; i < 3; i++) Call(poeCredito);
        // Credits rise by 4 per coin at once, and 300 is saved as "entrada" right away.
        Assert.Equal(credits + 12, Credits);
        Assert.Equal(expected, shown());
        Assert.Equal(300, PlayerPrefs.GetInt("entrada"));
        Wait(0.5f);
        // Half a second after the last coin the record file does not exist yet. A second later it
        // holds exactly one Entrada record with the value "300".
        Assert.False(File.Exists(file));
        Wait(1f);
        var records = XDocument.Load(file).Descendants("Entrada").ToList();
        Assert.Equal("300", Assert.Single(records).Attribute("Entrada").Value);
    }

    protected static void AssertNoCredits(string scene, string play)
    {
        // 3 credits are below the bet of 4.
        PlayerPrefs.SetInt("credito", 3);
        Load(scene);
        Wait(0.3f);
        Call(play);
        Wait(1f);
        Assert.Equal("CRÉDITOS INSUFICIENTES", TextOf("GetCreditsPopup/content/titleText"));
        Assert.Equal(3, Credits);
        // The popup must not debit anything or draw any ball.
        Assert.Empty(Balls());
    }
}
