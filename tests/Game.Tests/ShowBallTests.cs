/*
 * Drives the Show Ball scene as a player would, calling ShowBall3's button handlers by name and
 * reading results from named texts, animator states and PlayerPrefs. Cards are "Cartela1" to
 * "Cartela4", each with cells "pedra0" to "pedra14" and a "txtPremio" text. PlayRound and Clear
 * judge that a round is over from the txtBolas count and from btnJoga becoming interactable again.
 * For this reason, tests pay or cancel the previous round before reading credits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Show Ball, scene "ShowBall" (job G6), driven through ShowBall3's buttons.</summary>
public class ShowBallTests : FourCardGameTest
{
    private static string Text(string label) => TextOf("ShowBall/" + label);
    private static Transform Card(int card) => GameObject.Find("ShowBall").transform.Find("Cartela" + card);
    /// <summary>
    /// Each cell's number is parsed from the text of its "num" child.
    /// </summary>
    private static int[] Numbers(int card) => Enumerable.Range(0, 15).Select(i => int.Parse(Card(card).Find("pedra" + i + "/num").GetComponent<Text>().text)).ToArray();
    private static string[] Cells(int card) => Enumerable.Range(0, 15).Select(i => Card(card).Find("pedra" + i).GetComponent<Animator>().State).ToArray();
    /// <summary>
    /// Sums the four cards' prize texts; a text that does not parse counts as 0.
    /// </summary>
    private static int Prize => Enumerable.Range(1, 4).Sum(c => int.TryParse(Card(c).Find("txtPremio").GetComponent<Text>().text, out int p) ? p : 0);
    private static bool Shown(string name) => GameObject.Find("ShowBall/" + name) != null;

    private static void Enter(int credits)
    {
        // Credits are saved before the scene loads, because the scene reads them on entry.
        PlayerPrefs.SetInt("credito", credits);
        Load("ShowBall");
        Wait(0.3f);
    }

    /// <summary>Clears the last round (pays it, or cancels its offer), then plays one until its 30
    /// balls are out and the buttons are back.</summary>
    private static void PlayRound(string button = "ShowBall3.joga")
    {
        Clear();
        Call(button);
        // Waits up to 40 seconds for all 30 balls, then for the play button to come back.
        WaitFor(() => Text("txtBolas") == "30", 40f);
        WaitFor(() => GameObject.Find("ShowBall/btnJoga").GetComponent<Button>().interactable, 5f);
        Wait(0.1f);
    }

    /// <summary>Play once a round is over (its button back): pays it or cancels its offer, and the
    /// board is cleared.</summary>
    private static void Clear()
    {
        // An empty or zero ball count means the board is already clear and there is nothing to
        // pay.
        if (Text("txtBolas") == "" || Text("txtBolas") == "0") return;
        WaitFor(() => GameObject.Find("ShowBall/btnJoga").GetComponent<Button>().interactable, 5f);
        Call("ShowBall3.joga");
        WaitFor(() => Text("txtBolas") == "0", 20f);
    }

    /// <summary>Presses Extra once; through the queue ("Filar") it takes eleven more presses to show
    /// the ball.</summary>
    private static void BuyExtra()
    {
        Call("ShowBall3.btTurbo");
        // Presses again only while the queue is shown, at most 11 times; the wait gives the ball
        // time to arrive.
        for (int press = 0; Shown("Filar") && press < 11; press++) Call("ShowBall3.btTurbo");
        Wait(1.3f);
    }

    [Fact]
    public void EnteringDealsFourSortedCardsOfDistinctNumbersAndShowsSavedCreditsJackpotAndPrizes()
    {
        Database.SetDouble("acumatual", 31234.2);
        Enter(1234);

        Assert.All(Enumerable.Range(1, 4), card => Assert.Equal(Numbers(card).OrderBy(n => n), Numbers(card)));
        // 60 distinct numbers over four 15-number cards means no number repeats across cards.
        Assert.Equal(60, Enumerable.Range(1, 4).SelectMany(Numbers).Distinct().Count());
        Assert.Equal("1234", Text("txtCreditos"));
        // 31234.2 is shown as 31235, so the fraction is rounded up.
        Assert.Equal("31235", Text("txtAcumulado"));
        Assert.Equal(new[] { "3", "3", "8", "10", "40", "40", "100", "100", "200", "500", "750", "1500" },
            Enumerable.Range(0, 12).Select(i => Text("txtPremios" + i)));
    }

    [Fact]
    public void CoinsAddCreditsAndOneCashInRecordIsWrittenAfterTheLast()
    {
        Enter(10);
        // Starting from 10 credits, the coin presses must bring the display to 22.
        AssertCashIn("ShowBall3.poeCredito", () => Text("txtCreditos"), "22");
    }

    [Fact]
    public void BetCyclesToTwentyCardsTurnOffAndOnButNeverBelowOneAndNumbersChange()
    {
        Enter(100);
        Call("ShowBall3.setAposta");
        Call("ShowBall3.setAposta");
        // Two presses take the bet from 4 to 12, and prize 3 goes from 10 to 30, scaling with the
        // bet.
        Assert.Equal("12", Text("txtAposta"));
        Assert.Equal("30", Text("txtPremios3"));
        Assert.Equal("ca3", Card(2).Find("cartelaAnim").GetComponent<Animator>().State);
        Assert.False(Shown("tampaAcumulado"));
        // Eight more presses reach 60, then 80, and the next press wraps back to 4, where the
        // jackpot cover shows again.
        for (int i = 3; i < 11; i++) Call("ShowBall3.setAposta");
        Assert.Equal("60", Text("txtAposta"));
        Call("ShowBall3.setAposta");
        Assert.Equal("80", Text("txtAposta"));
        Assert.Equal("30000", Text("txtPremios11"));
        Call("ShowBall3.setAposta");
        Assert.Equal("4", Text("txtAposta"));
        Assert.True(Shown("tampaAcumulado"));

        // Turning off all four cards leaves the bet at 1 with card 4 still on, so at least one
        // card always plays.
        for (int card = 1; card <= 4; card++) Call("ShowBall3.onClick", "Cartela" + card);
        Assert.Equal("1", Text("txtAposta"));
        Assert.True(Card(4).gameObject.activeSelf);
        Call("ShowBall3.onClick", "fundoCartela2");
        Assert.True(Card(2).gameObject.activeSelf);
        Assert.False(Shown("fundoCartela2"));
        Assert.Equal("2", Text("txtAposta"));

        int[] before = Numbers(4);
        // Numera deals new numbers, so card 4's numbers must change.
        Call("ShowBall3.Numera");
        Wait(0.1f);
        Assert.NotEqual(before, Numbers(4));
    }

    [Fact]
    public void PlayDebitsTheBetMarksTheDrawnBallsOnActiveCardsAndPaysThePrizeIntoCreditsAndCounter()
    {
        Lucky();
        Enter(100);
        // Turning off card 4 leaves three cards, so each round costs 3 and adds 0.15 to the
        // jackpot.
        Call("ShowBall3.onClick", "Cartela4");
        for (int round = 1; ; round++)
        {
            Assert.True(round <= 15, "no prize in 15 rounds");
            int credits = Credits;
            PlayRound();
            Assert.Equal(credits - 3, Credits);
            Assert.Equal(30000 + 0.15 * round, Jackpot, 6);
            int[] drawn = Balls().Select(b => int.Parse(b.GetComponent<Animator>().State.Substring(2))).ToArray();
            Assert.Equal(30, drawn.Distinct().Count());
            // Four samples taken 0.1 seconds apart; a cell whose state changes between them is
            // still animating.
            string[][] samples = Enumerable.Range(0, 4).Select(_ => { Wait(0.1f); return Enumerable.Range(1, 4).SelectMany(Cells).ToArray(); }).ToArray();
            int[] numbers = Enumerable.Range(1, 4).SelectMany(Numbers).ToArray();
            for (int cell = 0; cell < 60; cell++)
            {
                bool steady = samples.All(s => s[cell] == samples[0][cell]), marked = samples[0][cell] == "preto";
                // Cells of the three active cards (0 to 44) whose number was drawn must be marked
                // "preto" or still changing; all other cells must never be marked.
                Assert.True(cell < 45 && drawn.Contains(numbers[cell]) ? marked || !steady : !marked, "cell " + cell);
            }
            int prize = Prize;
            if (prize == 0) continue;
            Assert.Contains(Enumerable.Range(0, 12), i => GameObject.Find("ShowBall/txtPremios" + i).GetComponent<Text>().color.Equals(Color.red));
            Call("ShowBall3.joga");
            WaitFor(() => Text("txtBolas") == "0", 20f);
            Assert.Equal(credits - 3 + prize, Credits);
            Assert.Equal(prize, PlayerPrefs.GetInt("premio"));
            return;
        }
    }

    [Fact]
    public void JackpotIsPaidForAFullCardInThirtyBallsWithBetThreeAndStartsOver()
    {
        ForceJackpot();
        Database.SetDouble("acumatual", 40000);
        Enter(100);
        // Two presses make the bet 12, three per card. The jackpot grows by 0.05 per credit bet,
        // so 0.6 here, against 0.15 for a bet of 3.
        Call("ShowBall3.setAposta");
        Call("ShowBall3.setAposta");
        PlayRound();
        Assert.Equal(40000.6, Jackpot, 6);
        Assert.Contains(Enumerable.Range(1, 4), card => Card(card).Find("txtPremio").GetComponent<Text>().text == "40000");
        int prize = Prize;
        Call("ShowBall3.joga");
        WaitFor(() => Text("txtBolas") == "0", 20f);
        // 100 less the bet of 12 leaves 88, plus the prize, and the jackpot starts over at 30000.
        Assert.Equal(88 + prize, Credits);
        Assert.Equal(30000, Jackpot);
        Assert.Equal("30000", Text("txtAcumulado"));
    }

    [Fact]
    public void ExtraBallsAreBoughtAtTheShownPriceZeroForTheFreeOneAndCancelPays()
    {
        Lucky();
        Enter(5000);
        for (int round = 0; ; round++)
        {
            Assert.True(round < 30, "no free extra ball in 30 rounds");
            PlayRound("ShowBall3.btTurbo");
            bool free = false;
            // Buys every offered extra. A price of 0 must show "eg", and each purchase debits the
            // shown price and adds one ball, up to 40.
            while (Text("txtTurbo") == "Extra" && Text("txtEprice") != "")
            {
                int price = int.Parse(Text("txtEprice")), credits = Credits, balls = Balls().Length;
                Assert.Equal(price == 0, Shown("eg"));
                free |= price == 0;
                BuyExtra();
                Assert.Equal(credits - price, Credits);
                Assert.Equal(System.Math.Min(balls + 1, 40), Balls().Length);
            }
            if (!free) continue;
            int prize = Prize, before = Credits;
            Call("ShowBall3.joga");
            WaitFor(() => Text("txtBolas") == "0", 20f);
            Assert.Equal(before + prize, Credits);
            return;
        }
    }

    [Fact]
    public void CancelAfterAnExtraRevealsTheNextRaffledBallsInTheUnboughtSlotsAndTheBigBall()
    {
        Lucky();
        Enter(5000);
        for (int round = 0; ; round++)
        {
            Assert.True(round < 30, "no extra-ball offer in 30 rounds");
            PlayRound("ShowBall3.btTurbo");
            if (Text("txtTurbo") != "Extra" || Text("txtEprice") == "") continue;
            BuyExtra();
            if (Text("txtTurbo") != "Extra") continue;
            // Pressing play after an extra ends the round; the first 40 raffled numbers must then
            // fill the ball slots, and the 41st goes to the big ball.
            Call("ShowBall3.joga");
            Wait(0.5f);
            var raffled = GameObject.Find("ShowBall").GetComponent<ShowBall3>().raffleManager.GetAllRaffledNumbers();
            Assert.Equal(raffled.Take(40).OrderBy(n => n), Balls().Select(b => b.GetComponent<myPathShowBall>().number).OrderBy(n => n));
            Assert.Equal("b" + raffled[40], GameObject.Find("ShowBall/Bolao").GetComponent<Animator>().State);
            return;
        }
    }

    [Fact]
    public void QueuedExtraOfACardOneShortOfFullRevealsItsBallOnTheEleventhPress()
    {
        Lucky();
        Enter(5000);
        for (int round = 0; ; round++)
        {
            Assert.True(round < 30, "no card one short of full in 30 rounds");
            PlayRound("ShowBall3.btTurbo");
            // Buys extras until the queue appears, waiting for each ball that is not queued.
            while (Text("txtTurbo") == "Extra" && Text("txtEprice") != "" && !Shown("Filar"))
            {
                Call("ShowBall3.btTurbo");
                if (!Shown("Filar")) Wait(1.3f);
            }
            if (!Shown("Filar")) continue;
            Animator queue = GameObject.Find("ShowBall/filaAni").GetComponent<Animator>();
            int shown = Balls().Length;
            // Presses 1 to 10 only step the queue animation through a1 to a10, and no ball is
            // added.
            for (int press = 1; press <= 10; press++)
            {
                Call("ShowBall3.btTurbo");
                Assert.Equal("a" + press, queue.State);
            }
            Assert.Equal(shown, Balls().Length);
            // The eleventh press ends the queue at a17 and shows one more ball.
            Call("ShowBall3.btTurbo");
            Wait(0.5f);
            Assert.Equal("a17", queue.State);
            Assert.Equal(System.Math.Min(shown + 1, 40), Balls().Length);
            return;
        }
    }

    [Fact]
    public void SpeedChangesOnlyOnACleanBoardTurboOverridesItAndAutoPlaysUntilPressedAgain()
    {
        Enter(100);
        Animator bar = GameObject.Find("ShowBall/speedBar").GetComponent<Animator>();
        // From a clean board one press sets speed state 3, and balls then move at 9.
        Call("ShowBall3.setSpeed");
        Assert.Equal(3, bar.GetInteger("state"));
        Call("ShowBall3.joga");
        WaitFor(() => Text("txtBolas") == "30", 4.2f);
        Assert.All(Balls(), b => Assert.Equal(9f, b.GetComponent<myPathShowBall>().speed));
        // Pressing during a round leaves the speed unchanged; it changes again only after Clear.
        Call("ShowBall3.setSpeed");
        Assert.Equal(3, bar.GetInteger("state"));
        Clear();
        Call("ShowBall3.setSpeed");
        Assert.Equal(1, bar.GetInteger("state"));
        Call("ShowBall3.btTurbo");
        WaitFor(() => Text("txtBolas") == "30", 3.2f);
        // Turbo plays its balls at 30 whatever the speed state; the timeouts of 4.2 and 3.2
        // seconds bound each round.
        Assert.All(Balls(), b => Assert.Equal(30f, b.GetComponent<myPathShowBall>().speed));
        // Two rounds at a bet of 4 make 8 spent.
        Assert.Equal(8, PlayerPrefs.GetInt("TotalSpent-1v13"));

        Clear();
        Call("ShowBall3.setSpeed");
        AutoPlaysUntilPressedAgain("ShowBall3.btAuto");
    }

    [Fact]
    public void PlayWithoutEnoughCreditsOpensTheCreditsPopup()
    {
        AssertNoCredits("ShowBall", "ShowBall3.joga");
        // With 3 credits the bet of 4 cannot be played, and nothing is debited.
        Assert.Equal("3", Text("txtCreditos"));
    }

    [Fact]
    public void LeavingTheGameWhileThePrizeIsCountedUpKeepsTheWholePrize()
    {
        Lucky();
        Enter(100);
        // Plays until the prize is at least 2, so the count-up takes more than one step.
        for (int round = 0; Prize < 2; round++)
        {
            Assert.True(round < 15, "no prize in 15 rounds");
            PlayRound("ShowBall3.btTurbo");
        }
        int credits = Credits, total = credits + Prize;
        Call("ShowBall3.joga");
        // Reloads the scene once counting has begun; the saved credits must already hold the whole
        // prize.
        WaitFor(() => int.Parse(Text("txtCreditos")) > credits, 5f);
        Load("ShowBall");
        Assert.Equal(total, PlayerPrefs.GetInt("credito"));
    }

    [Fact]
    public void MenuPaysThePendingPrizeAndFinishesTheGame()
    {
        Lucky();
        Enter(100);
        int round = 0;
        for (; Prize == 0; round++)
        {
            Assert.True(round < 15, "no prize in 15 rounds");
            PlayRound("ShowBall3.btTurbo");
        }
        int prize = Prize, credits = Credits;
        Call("ShowBall3.Menu");
        WaitFor(() => Text("txtBolas") == "0", 20f);
        Assert.Equal(credits + prize, Credits);
        Assert.Equal(prize, PlayerPrefs.GetInt("premio"));
        // With n rounds played, the saved GameCount must be n - 1; a prize in the first round
        // gives 0.
        Assert.Equal(round - 1, PlayerPrefs.GetInt("GameCount", -1));
    }
}
