/*
 * Tests for the Turbo 90 and Hot Bingo scenes that play them as a player would, by loading a scene
 * with saved credits and pressing its buttons through Call. The expected results come from the
 * numbers on the cards and the balls drawn. TurboHotTests reaches the game script dynamically and
 * holds the shared card rules, helpers and tests. Turbo90Tests supplies the Turbo 90 specifics:
 * the scene name, the credit text, the blink colour, the extra slots, how a marked cell looks and
 * how the offer text reads. Every test starts with Enter, which sets the credits before the scene
 * loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Turbo 90, scene "Turbo90" (job G3): the jobs it shares with Hot Bingo are in TurboHotTests.</summary>
public class Turbo90Tests : TurboHotTests
{
    protected override string Scene => "Turbo90";
    protected override string CreditText(int credits) => "CRÉDITO " + credits;
    protected override Color Blinking => Color.yellow;
    /// <summary>
    /// Number of extraX slot objects. After an offer is cancelled, slots 2 up to this count must
    /// still exist.
    /// </summary>
    protected override int Slots => 3;

    protected override bool Marked(int card, int cell)
    {
        // A cell counts as marked when its xMark child is active or its background animator is in
        // state 2.
        return Card(card).Find("xMark" + cell).gameObject.activeSelf || State(card, cell) == 2;
    }

    /// <summary>The info line turns to "Bola Extra: price    Prêmio: prize" within the offer's cycle.</summary>
    protected override (int price, int prize) Offer()
    {
        // Fails if the offer line has not appeared within 4 simulated seconds.
        WaitFor(() => Text("txtInfo").StartsWith("Bola Extra: "), 4f);
        // Splitting with RemoveEmptyEntries absorbs the wide gap. "Bola Extra: 3    Prêmio: 12"
        // gives Bola, Extra:, 3, Prêmio:, 12, so index 2 is the price and index 4 the prize.
        string[] words = Text("txtInfo").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return (int.Parse(words[2]), int.Parse(words[4]));
    }

    [Fact]
    public void ExtraPressedAsSoonAsTheOfferOpensCountsThePendingPrize()
    {
        // Each attempt reloads the scene with 4 credits, exactly one round at the default bet, so
        // credits are 0 when the offer opens.
        for (int attempt = 0; ; attempt++)
        {
            Assert.True(attempt < 40, "no extra ball affordable in 40 rounds");
            Enter(4);
            if (!PlayRound()) continue;
            List<int> drawn = Drawn();
            // The price is the sum of each card's extra price, raised to at least 1. With two
            // cards each one number short of a first row, it is 1 + 1 = 2.
            int price = Math.Max(1, Enumerable.Range(1, 4).Sum(c => CardExtraPrice(Numbers(c), drawn)));
            // The purchase is only checked when the pending prize covers the price. Otherwise the
            // attempt starts over.
            if (Enumerable.Range(1, 4).Sum(c => CardPrize(Numbers(c), drawn)) < price) continue;
            Call("TurboScript.Extra");
            // The credits were 0 after the bet, so a bought extra leaves them at minus the price.
            Assert.Equal(-price, Credits);
            return;
        }
    }
}

/// <summary>The jobs Turbo 90 and Hot Bingo share (TurboScript and HotBingo are written alike):
/// each test drives the scene as the player does and checks what is shown against the card rules
/// worked out here from the numbers on the cards and the balls drawn.</summary>
public abstract class TurboHotTests : SceneTest
{
    /// <summary>
    /// Cell indices of the three rows on a 15-cell card, numbered down each column of three: row r
    /// holds r, r+3, r+6, r+9 and r+12.
    /// </summary>
    private static readonly int[][] Rows = { new[] { 0, 3, 6, 9, 12 }, new[] { 1, 4, 7, 10, 13 }, new[] { 2, 5, 8, 11, 14 } };
    /// <summary>
    /// The first and last cells of the top and bottom rows.
    /// </summary>
    private static readonly int[] Corners = { 0, 12, 2, 14 };

    protected abstract string Scene { get; }
    protected abstract string CreditText(int credits);
    protected abstract Color Blinking { get; }
    protected abstract int Slots { get; }
    protected abstract bool Marked(int card, int cell);
    protected abstract (int price, int prize) Offer();

    /// <summary>
    /// The first MonoBehaviour on the scene's root object, used dynamically so one test body reads
    /// the fields of either game script. Script is its type name and prefixes every Call.
    /// </summary>
    protected dynamic Game => GameObject.Find(Scene).GetComponents<MonoBehaviour>()[0];
    protected string Script => ((object)Game).GetType().Name;
    protected string Text(string label) => TextOf(Scene + "/" + label);
    protected Transform Card(int card) => GameObject.Find(Scene).transform.Find("Cartela_" + card);
    protected int State(int card, int cell) => Card(card).Find("corFundo" + cell).GetComponent<Animator>().GetInteger("state");
    protected static int Credits => PlayerPrefs.GetInt("credito");
    /// <summary>
    /// Falls back to 30000 when nothing is stored under "acumatual".
    /// </summary>
    protected static double Jackpot => Database.GetDouble("acumatual", 30000);
    /// <summary>
    /// Indexed like Rows and Corners, so numbers[i] is the number in cell i.
    /// </summary>
    protected List<int> Numbers(int card) => Enumerable.Range(0, 15).Select(i => int.Parse(TextOf(Scene + "/Cartela_" + card + "/Numero" + i))).ToList();

    protected void Enter(int credits)
    {
        // Set before Load so the scene starts with these credits.
        PlayerPrefs.SetInt("credito", credits);
        Load(Scene);
        Wait(0.2f);
    }

    protected static void WaitFor(Func<bool> done, float seconds = 30f)
    {
        // Done is checked before each frame step, so a condition that already holds returns
        // without advancing the engine.
        for (float t = 0f; !done(); t += SceneBuilder.FrameTime)
        {
            Assert.True(t < seconds, "still waiting after " + seconds + " s");
            Engine.Step(SceneBuilder.FrameTime);
        }
    }

    /// <summary>Clears the last round if needed, plays one and waits until its 33 balls are out
    /// and it is either paid or offering an extra ball; true for an offer.</summary>
    protected bool PlayRound()
    {
        // While limpar is set, the last round's board is still up. The first joga clears it and
        // the second starts the round.
        if ((bool)Game.limpar) Call(Script + ".joga");
        Call(Script + ".joga");
        WaitRoundOut();
        return Game.TemExtra;
    }

    /// <summary>Waits for the round's balls to be out, and an extra offer to show its price, as the
    /// player sees it before pressing.</summary>
    protected void WaitRoundOut()
    {
        // Waits for at least 33 balls, then either an open offer or a finished payment with
        // naometoque cleared.
        WaitFor(() => Game.sorteadas >= 33 && ((bool)Game.TemExtra || !(bool)Game.pagando && !(bool)Game.naometoque));
        // Gives the offer time to show its price before the test reads or presses anything.
        if ((bool)Game.TemExtra) Wait(0.6f);
    }

    /// <summary>Plays rounds until one offers an extra ball.</summary>
    protected void PlayUntilOffer()
    {
        // A round only counts when it offers an extra and Plain holds. The test fails after 40
        // rounds.
        for (int round = 0; !(PlayRound() && Plain()); round++) Assert.True(round < 40, "no extra ball offered in 40 rounds");
    }

    protected void WaitUntilPaid() => WaitFor(() => !(bool)Game.pagando && !(bool)Game.TemExtra);

    /// <summary>The balls drawn in this round, as shown on the rolled-out balls.</summary>
    protected List<int> Drawn() => GameObject.FindGameObjectsWithTag("clone").Where(g => g.name.StartsWith("bola"))
        .Select(g => (int)((dynamic)g.GetComponents<MonoBehaviour>()[0]).cor).ToList();

    /// <summary>
    /// Counts the given cells whose number is among the drawn balls.
    /// </summary>
    private static int Count(IEnumerable<int> cells, List<int> numbers, ICollection<int> drawn) => cells.Count(i => drawn.Contains(numbers[i]));

    /// <summary>What a card pays per credit bet: full card 1000, two rows 100, a row 4, the corners 1.</summary>
    protected static int CardPrize(List<int> numbers, ICollection<int> drawn)
    {
        // Tiers are checked from the top, so a row plus all four corners pays 4, not 5. Corners
        // pay only when no row is complete.
        int rows = Rows.Count(r => Count(r, numbers, drawn) == 5);
        return rows == 3 ? 1000 : rows == 2 ? 100 : rows == 1 ? 4 : Count(Corners, numbers, drawn) == 4 ? 1 : 0;
    }

    /// <summary>What an extra ball costs per credit bet on a card: 30 with two rows made and the
    /// third one number short, 3 with one made and another short, 1 with a row short.</summary>
    protected static int CardExtraPrice(List<int> numbers, ICollection<int> drawn)
    {
        // Rows are counted as complete (5 drawn) or one short (4 drawn).
        int made = Rows.Count(r => Count(r, numbers, drawn) == 5), shortOne = Rows.Count(r => Count(r, numbers, drawn) == 4);
        // The price is 0 when no row is one short, however many rows are made. Two made with one
        // short costs 30, one made with one short costs 3, and none made costs 1.
        return shortOne == 0 ? 0 : made == 2 ? 30 : made == 1 ? 3 : 1;
    }

    /// <summary>
    /// Maps a prize summed over the cards to the label of the highest tier it reaches. A row (4)
    /// plus corners on another card (1) makes 5, which maps to txtLinha.
    /// </summary>
    protected string TierLabel(int prize) => prize >= 1000 ? "txtBingo" : prize >= 100 ? "txtDupla" : prize >= 4 ? "txtLinha" : "txtCanto";

    [Fact]
    public void EnteringDealsFourCardsAndShowsTheSavedCreditsAndJackpot()
    {
        Database.SetDouble("acumatual", 31234.5);
        Enter(1234);

        Assert.Equal(CreditText(1234), Text("txtCredito"));
        // The jackpot is shown without decimals: 31234.5 appears as 31235.
        Assert.Equal("31235", Text("txtAcumulado"));
        var all = new List<int>();
        for (int card = 1; card <= 4; card++)
        {
            List<int> numbers = Numbers(card);
            Assert.Equal(numbers.OrderBy(n => n), numbers);
            Assert.All(numbers, n => Assert.InRange(n, 1, 90));
            Assert.Equal("APOSTA: 1", TextOf(Scene + "/Cartela_" + card + "/txtAposta"));
            all.AddRange(numbers);
        }
        // All 60 numbers across the four cards are different.
        Assert.Equal(60, all.Distinct().Count());
    }

    [Fact]
    public void BetCyclesWithItsPrizeTableAndJackpotSwitchAndCardsTurnOffAndOnButNeverBelowOne()
    {
        Enter(1000);
        Call(Script + ".setAposta");
        // One press moves each card's bet from 1 to 2. The total is 8 over four cards, and each
        // prize-table entry is the per-credit prize times 2.
        Assert.Equal(new[] { "8", "2000", "200", "8", "2" }, new[] { "txtAposta", "txtBingo", "txtDupla", "txtLinha", "txtCanto" }.Select(Text));
        Assert.Equal("APOSTA: 2", TextOf(Scene + "/Cartela_4/txtAposta"));
        Assert.True(GameObject.Find(Scene + "/tampa").activeSelf);
        Call(Script + ".setAposta");
        Assert.Equal("12", Text("txtAposta"));
        Assert.Equal("3000", Text("txtBingo"));
        // At 3 per card the tampa object is no longer found.
        Assert.Null(GameObject.Find(Scene + "/tampa"));

        // Closing card 1 shows fundo1 in its place and leaves a total of 3 per card times three
        // cards, 9.
        Call(Script + ".abre_fecha", "0");
        Assert.False(Card(1).gameObject.activeSelf);
        Assert.True(GameObject.Find(Scene + "/fundo1").activeSelf);
        Assert.Equal("9", Text("txtAposta"));
        Assert.True(GameObject.Find(Scene + "/tampa").activeSelf);
        Call(Script + ".abre_fecha", "1");
        Call(Script + ".abre_fecha", "2");
        Call(Script + ".abre_fecha", "3");
        // The fourth close is refused, so one card always stays open at 3.
        Assert.True(Card(4).gameObject.activeSelf);
        Assert.Equal("3", Text("txtAposta"));
        Call(Script + ".abre_fecha", "0");
        Assert.True(Card(1).gameObject.activeSelf);
        // Reopening card 1 gives 3 × 2 = 6.
        Assert.Equal("6", Text("txtAposta"));

        // 17 presses take each card from 3 to 20, which is 40 over two open cards. The next press
        // wraps to 1 per card, showing 2 in total and a Bingo prize of 1000.
        for (int i = 0; i < 17; i++) Call(Script + ".setAposta");
        Assert.Equal("40", Text("txtAposta"));
        Call(Script + ".setAposta");
        Assert.Equal("2", Text("txtAposta"));
        Assert.Equal("1000", Text("txtBingo"));
    }

    [Fact]
    public void RoundDebitsTheBetMarksTheDrawnBallsBlinksTheWonRowsPaysThePrizeAndGrowsTheJackpot()
    {
        Enter(1000);
        double jackpot = Jackpot;
        for (int round = 0; ; round++)
        {
            Assert.True(round < 15, "no prize in 15 rounds");
            int credits = Credits;
            if ((bool)Game.limpar) Call(Script + ".joga");
            Call(Script + ".joga");
            // Four open cards at 1 credit each are debited as the round starts.
            Assert.Equal(credits - 4, Credits);
            // Each round adds 0.2 to the jackpot, compared to 6 decimal places.
            Assert.Equal(jackpot + 0.2 * (round + 1), Jackpot, 6);
            WaitRoundOut();
            List<int> drawn = Drawn();
            // The balls on the board are the first 33 of the game's bolas, in draw order.
            Assert.Equal(((int[])Game.bolas).Take(33), drawn);
            int prize = 0;
            for (int card = 1; card <= 4; card++)
            {
                List<int> numbers = Numbers(card);
                Assert.All(Enumerable.Range(0, 15), i => Assert.Equal(drawn.Contains(numbers[i]), Marked(card, i)));
                prize += CardPrize(numbers, drawn);
            }
            // An open offer is cancelled here so the round goes to payment.
            if (Game.TemExtra) Call(Script + ".joga");
            // Rounds where the game adds to the plain prizes are played out but not checked.
            if (!Plain()) { WaitUntilPaid(); continue; }
            WaitUntilPaid();
            Assert.Equal(credits - 4 + prize, Credits);
            Assert.Equal(CreditText(Credits), Text("txtCredito"));
            if (prize == 0) continue;
            // The label of the highest tier won is read by reflection and must show the blink
            // colour.
            Assert.Equal(Blinking, ((Text)Game.GetType().GetField(TierLabel(prize)).GetValue(Game)).color);
            // The menu opened after the payment pays nothing more.
            Call(Script + ".showMenu");
            Wait(3f);
            Assert.Equal(credits - 4 + prize, Credits);
            break;
        }
    }

    /// <summary>False where a game adds to the plain card prizes in this round (Hot Bingo's top).</summary>
    protected virtual bool Plain() => true;

    [Fact]
    public void JackpotIsPaidForAFullCardInTheFirst30BallsAndStartsOver()
    {
        Database.SetDouble("acumatual", 31000.4);
        Enter(1000);
        Call(Script + ".setAposta");
        // Two presses make the bet 3 per card, 12 in all.
        Call(Script + ".setAposta");
        RaffleManager manager = Game.raffleManager;
        // The engine's own test switch draws a full card (its last prize) in this round.
        manager.CurrentTestParameters = new RaffleManager.TestParameters
        {
            Enabled = true,
            PrizesEnabled = manager.Prizes.Select(p => p == manager.Prizes.Last()).ToList()
        };
        PlayRound();
        if (Game.TemExtra) Call(Script + ".joga");
        WaitUntilPaid();

        List<int> drawn = Drawn();
        // Exactly one card must be complete within the first 30 balls.
        int full = Enumerable.Range(1, 4).Single(c => CardPrize(Numbers(c), drawn.Take(30).ToList()) == 1000);
        int others = Enumerable.Range(1, 4).Where(c => c != full).Sum(c => CardPrize(Numbers(c), drawn));
        // The full card pays the jackpot instead of its 1000, taken as 31001 and cut by integer
        // division to a multiple of the per-card bet: 31001 / 3 * 3 = 30999. The other cards pay
        // their plain prizes times 3, and the jackpot restarts at 30000.
        Assert.Equal(1000 - 12 + 31001 / 3 * 3 + others * 3, Credits);
        Assert.Equal(30000, Jackpot);
        Assert.Equal("30000", Text("txtAcumulado"));
    }

    [Fact]
    public void ExtraBallOfferedWhenACardIsOneShortIsBoughtWithThePendingPrizeAndJogaCancelsTheRestAndPays()
    {
        for (int attempt = 0; ; attempt++)
        {
            Assert.True(attempt < 40, "no extra ball affordable in 40 rounds");
            Enter(4);
            // Needs an offer and a plain round. Entering with 4 credits leaves 0 after the bet.
            if (!PlayRound() || !Plain()) continue;
            Assert.Equal("Cancela", Text("txtJoga"));
            List<int> drawn = Drawn();
            int price = Math.Max(1, Enumerable.Range(1, 4).Sum(c => CardExtraPrice(Numbers(c), drawn)));
            int prize = Enumerable.Range(1, 4).Sum(c => CardPrize(Numbers(c), drawn));
            (int shownPrice, int shownPrize) = Offer();
            Assert.Equal(price, shownPrice);
            Assert.Equal(prize, shownPrize);

            Call(Script + ".Extra");
            // With the pending prize below the price, the purchase is refused with the credits
            // popup and credits stay at 0.
            if (prize < price)
            {
                Assert.Equal("CRÉDITOS INSUFICIENTES", TextOf("GetCreditsPopup/content/titleText"));
                Assert.Equal(0, Credits);
                continue;
            }
            Assert.Equal(-price, Credits);
            Wait(1f);
            int extra = (int)((dynamic)GameObject.Find("Extra1(Clone)").GetComponents<MonoBehaviour>()[0]).cor;
            Assert.DoesNotContain(extra, drawn);
            drawn.Add(extra);
            // The test expects the extra ball's number on exactly one card, and that cell must be
            // marked.
            int card = Enumerable.Range(1, 4).Single(c => Numbers(c).Contains(extra));
            Assert.True(Marked(card, Numbers(card).IndexOf(extra)));
            prize = Enumerable.Range(1, 4).Sum(c => CardPrize(Numbers(c), drawn));
            // If a further extra is still offered, joga cancels it. Slot 1 is gone or hidden while
            // slots 2 up to Slots remain.
            if (Game.TemExtra)
            {
                Call(Script + ".joga");
                Assert.False(GameObject.Find(Scene + "/extraX1")?.activeSelf ?? false);
                Assert.All(Enumerable.Range(2, Slots - 1), i => Assert.NotNull(GameObject.Find(Scene + "/extraX" + i)));
            }
            WaitUntilPaid();
            // The pending prize, recounted with the extra ball, is paid on top of the price
            // debited from 0.
            Assert.Equal(prize - price, Credits);
            Assert.Equal("Joga", Text("txtJoga"));
            return;
        }
    }

    [Fact]
    public void CancelPressedWhileABoughtExtraBallComesIsIgnoredAndTheRoundIsPaidOnce()
    {
        for (int attempt = 0; ; attempt++)
        {
            Assert.True(attempt < 40, "no extra ball offered in 40 rounds");
            Enter(1000);
            if (!PlayRound() || !Plain()) continue;
            int price = Offer().price, credits = Credits;
            Call(Script + ".Extra");
            // Cancel is pressed at once, while the bought extra ball is still coming in.
            Call(Script + ".joga");
            Assert.Null(GameObject.Find(Scene + "/extraX2"));
            Wait(1f);
            List<int> drawn = Drawn();
            drawn.Add((int)((dynamic)GameObject.Find("Extra1(Clone)").GetComponents<MonoBehaviour>()[0]).cor);
            if (Game.TemExtra) Call(Script + ".joga");
            WaitUntilPaid();
            // The prize including the extra ball is paid exactly once.
            Assert.Equal(credits - price + Enumerable.Range(1, 4).Sum(c => CardPrize(Numbers(c), drawn)), Credits);
            return;
        }
    }

    [Fact]
    public void LeavingTheGameWhileThePrizeIsCountedUpKeepsTheWholePrize()
    {
        Enter(10000);
        // Nineteen presses raise each card's bet from 1 to 20.
        for (int i = 0; i < 19; i++) Call(Script + ".setAposta");
        for (int round = 0; ; round++)
        {
            Assert.True(round < 20, "no prize with an extra offer in 20 offers");
            PlayUntilOffer();
            int prize = Offer().prize;
            Call(Script + ".joga");
            if (prize == 0) { WaitUntilPaid(); continue; }
            int credits = Credits;
            // Waits only until the shown credito starts counting up, then leaves by reloading the
            // scene. The stored credits must already hold the whole offered prize.
            WaitFor(() => (int)Game.credito > credits);
            Load(Scene);
            Assert.Equal(credits + prize, Credits);
            return;
        }
    }

    [Fact]
    public void ExtraOnACleanBoardPlaysATurboRound()
    {
        Enter(1000);
        Call(Script + ".Extra");
        // The default bet of 4 is debited, and the round is played with every ball at speed 40.
        Assert.Equal(996, Credits);
        WaitFor(() => Drawn().Count == 33);
        Assert.All(GameObject.FindGameObjectsWithTag("clone"), g => Assert.Equal(40f, (float)((dynamic)g.GetComponents<MonoBehaviour>()[0]).speed));
    }

    [Fact]
    public void AutoPlaysRoundsByItselfUntilPressedAgain()
    {
        Enter(1000);
        Call(Script + ".btAuto");
        Wait(30f);
        // At least two rounds of 4 credits must have been bet within 30 simulated seconds.
        Assert.True(Spent() >= 8, Spent() + " credits bet in 30 s");

        Call(Script + ".btAuto");
        Assert.Equal("Joga \nAuto", Text("txtAuto"));
        // Gives an already started round time to end. After that, no more credits are bet in the
        // next 10 seconds.
        Wait(20f);
        int stopped = Spent();
        Wait(10f);
        Assert.Equal(stopped, Spent());
    }

    /// <summary>
    /// The count is the second space-separated word of the spent label.
    /// </summary>
    private static int Spent() => int.Parse(TextOf("StatisticsUI/spentText").Split(' ')[1]);

    [Fact]
    public void TooFewCreditsOpenTheInsufficientCreditsPopup()
    {
        // 3 credits are one short of the default bet of 4.
        Enter(3);
        Call(Script + ".joga");
        Assert.True(GameObject.Find("GetCreditsPopup").transform.Find("content").gameObject.activeSelf);
        Assert.Equal("CRÉDITOS INSUFICIENTES", TextOf("GetCreditsPopup/content/titleText"));
        Assert.Equal(3, Credits);
        // No ball is drawn, and the credits are not debited.
        Assert.Equal(0, (int)Game.sorteadas);
    }

    [Fact]
    public void ShowMenuSettlesTheRoundPayingThePendingPrize()
    {
        Enter(1000);
        PlayUntilOffer();
        int credits = Credits;
        // Taken while the offer is open, before anything is paid.
        int prize = Enumerable.Range(1, 4).Sum(c => CardPrize(Numbers(c), Drawn()));
        int gain = PlayerPrefs.GetInt("GlobalTotalGainv13");
        Call(Script + ".showMenu");
        WaitFor(() => !(bool)Game.pagando);
        Assert.Equal(credits + prize, Credits);
        // The same prize is added to the stored GlobalTotalGainv13 total.
        Assert.Equal(gain + prize, PlayerPrefs.GetInt("GlobalTotalGainv13"));
    }
}
