/*
 * Drives the Pachinko scene as a player would. Game methods are invoked through Call with
 * "Class.method" names, and each test then checks screen text, saved preferences, animator states
 * and the raffle manager's lists. A test usually enters with saved credits, may restrict the
 * raffle manager's prizes through its test parameters, and plays rounds by stepping the engine one
 * frame at a time until a condition holds. The helpers build on one another: Play starts a round
 * and waits for RoundOver, PlayUntilOffer repeats Play until an extra ball is offered, and Settle
 * waits for the payment to end. The game's static pause flag is shared state, so it is reset
 * before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The Pachinko game, scene "Pachinko", driven as the player does (job G7).</summary>
public class PachinkoTests : SceneTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test in the
    /// class.
    /// </summary>
    public PachinkoTests()
    {
        // The game's static flags last until the player restarts, as a fresh start has them.
        varcolorpachinko.pausa = false;
    }

    /// <summary>
    /// The lookup runs again on each access, so after a scene reload it finds the new instance and
    /// not the old one.
    /// </summary>
    private static Pachinko Game => UnityEngine.Object.FindObjectOfType<Pachinko>();

    /// <summary>
    /// Each access builds a new array in the fixed order Cartela1 to Cartela4; a test that needs
    /// the same cards for a whole round keeps its own copy, as the letter test does.
    /// </summary>
    private static CartelaPachinko[] Cards => new[] { Game.Cartela1, Game.Cartela2, Game.Cartela3, Game.Cartela4 };

    /// <summary>Has the raffle manager put these prizes (none: no prize) on the cards in each
    /// round, through its own test parameters.</summary>
    private static void Force(params string[] prizes)
    {
        RaffleManager raffle = RaffleManager.Instance;
        // PrizesEnabled runs parallel to raffle.Prizes, with one flag per prize that is true when
        // that prize's Name was passed. Force("Letra P") enables only that prize, and Force() with
        // no names enables none.
        raffle.CurrentTestParameters = new RaffleManager.TestParameters
        {
            Enabled = true,
            PrizesEnabled = raffle.Prizes.Select(p => prizes.Contains(p.Name)).ToList()
        };
    }

    /// <summary>Runs frames until the condition holds, for at most that much game time.</summary>
    private static bool Until(Func<bool> done, float seconds, Action eachFrame = null)
    {
        // The deadline is game time and is checked before each step. If done already holds, no
        // frame runs.
        for (float end = Time.time + seconds; Time.time < end && !done();)
        {
            Engine.Step(SceneBuilder.FrameTime);
            // The callback runs after every step, so it can catch states that last only a few
            // frames, such as a letter blinking.
            eachFrame?.Invoke();
        }
        // done is evaluated once more here, so the result reflects the last frame even when time
        // ran out.
        return done();
    }

    /// <summary>The round is over and the game takes input again: an extra ball is offered or
    /// the prize is paid.</summary>
    private static bool RoundOver()
    {
        // && binds tighter than ||, so "Jogar" counts only while no payment runs, while "Cancela"
        // counts even during payment. Either way the pause flag must be clear.
        return !varcolorpachinko.pausa && (Game.txtJoga.text == "Cancela" || Game.txtJoga.text == "Jogar" && !Game.pagando);
    }

    /// <summary>Enters the scene with these saved credits, once the cards are dealt.</summary>
    private static void Enter(int credits)
    {
        // The credits are saved before Load so the scene picks them up on entry; the first test
        // checks this with 1500.
        PlayerPrefs.SetInt("credito", credits);
        Load("Pachinko");
        Wait(0.2f);
    }

    private static void Play()
    {
        Call("Pachinko.joga");
        // The 300-second bound is game time, not wall-clock time.
        Assert.True(Until(RoundOver, 300f));
    }

    /// <summary>Plays rounds (clearing the board between them) until an extra ball is offered.</summary>
    private static void PlayUntilOffer()
    {
        // Runs at most 12 rounds. When the previous round left the board to clear (limpar), joga
        // is pressed first and the board gets up to 5 s to clear. The assertion after the loop
        // fails if no offer came.
        for (int round = 0; round < 12 && !Game.TemExtra; round++)
        {
            if (Game.limpar) Call("Pachinko.joga");
            Assert.True(Until(() => !Game.limpar, 5f));
            Play();
        }
        Assert.True(Game.TemExtra);
    }

    /// <summary>Waits for the payment of the round, after cancelling its extra-ball offer if asked.</summary>
    private static void Settle(bool cancelOffer = false)
    {
        // Pressing joga while an offer is open cancels the offer; the extra-ball test shows
        // txtJoga reading "Jogar" afterwards.
        if (cancelOffer && Game.TemExtra) Call("Pachinko.joga");
        Assert.True(Until(() => !Game.pagando, 60f));
    }

    /// <summary>
    /// Reads credits from the on-screen label, not from the preference, so it checks what the
    /// player sees.
    /// </summary>
    private static int Credits => int.Parse(TextOf("Pachinko/txtCredito"));

    /// <summary>
    /// Strips the "GANHO: " prefix from each card's text and sums the rest. For example, one card
    /// at "GANHO: 100" and three at "GANHO: 0" give 100.
    /// </summary>
    private static int Won => Cards.Sum(c => int.Parse(c.txtGanho.text.Substring("GANHO: ".Length)));

    [Fact]
    public void EnteringDealsFourCardsAndShowsCreditsJackpotAndTheCurrentLetter()
    {
        // Saved letter 3 lights exactly the first three of the eight letters on the sign, as the
        // last assertion checks.
        PlayerPrefs.SetInt("letra", 3);
        Enter(1500);
        Assert.Equal("1500", TextOf("Pachinko/txtCredito"));
        Assert.Equal("3000", TextOf("Pachinko/txtAcumulado"));
        Assert.Equal("4", TextOf("Pachinko/txtAposta"));
        // Reads the raffle manager's field named "cards" to compare the dealt lists with what the
        // cards show.
        var dealt = (List<List<int>>)SceneBuilder.Get(RaffleManager.Instance, "cards");
        foreach (CartelaPachinko card in Cards)
        {
            string[] cells = card.Numero.Select(t => t.text).ToArray();
            // Cell 12 always shows "666". The other 24 cells must be ascending, distinct, within 1
            // to 75, and all contained in a single dealt list.
            Assert.Equal("666", cells[12]);
            int[] numbers = cells.Where((c, i) => i != 12).Select(int.Parse).ToArray();
            Assert.Equal(numbers.OrderBy(n => n), numbers);
            Assert.Equal(24, numbers.Distinct().Count());
            Assert.All(numbers, n => Assert.InRange(n, 1, 75));
            Assert.Contains(dealt, d => numbers.All(d.Contains));
        }
        Assert.Equal(new[] { true, true, true, false, false, false, false, false },
            UnityEngine.Object.FindObjectOfType<Letras>().letras.Select(l => l.activeSelf));
    }

    [Fact]
    public void BetCyclesOneToTenAndCardsOpenAndCloseKeepingOne()
    {
        // Loads the scene without setting credits, so whatever credits are already saved are used.
        Load("Pachinko");
        // The total bet is the per-card bet times the open cards. Three presses move the per-card
        // bet from 1 to 4, so card 3 shows 4 and the total is 4 × 4 = 16.
        for (int i = 0; i < 3; i++) Call("Pachinko.setAposta");
        Assert.Equal("16", TextOf("Pachinko/txtAposta"));
        Assert.Equal("APOSTA: 4", TextOf("Cartela3/txtAposta"));
        Assert.Equal("12000", TextOf("Pachinko/txtVPremios11"));
        Assert.Equal("30000", TextOf("Pachinko/txtAcumulado"));
        // Seven more presses make ten in all, and the per-card bet wraps back to 1, so the total
        // returns to 4 and the shown jackpot to 3000.
        for (int i = 0; i < 7; i++) Call("Pachinko.setAposta");
        Assert.Equal("4", TextOf("Pachinko/txtAposta"));
        Assert.Equal("3000", TextOf("Pachinko/txtAcumulado"));

        // Closing a card hides it, shows its background and the cover, and drops the total to 3
        // with three cards open.
        Call("Pachinko.abre_fecha", "0");
        Assert.False(Game.Cartela_1.activeSelf);
        Assert.True(Game.fundo1.activeSelf);
        Assert.True(Game.tampao.activeSelf);
        Assert.Equal("3", TextOf("Pachinko/txtAposta"));
        Call("Pachinko.abre_fecha", "1");
        Call("Pachinko.abre_fecha", "2");
        // Closing the fourth card is refused because it is the last one open, so it stays active
        // and the total is 1.
        Call("Pachinko.abre_fecha", "3");
        Assert.True(Game.Cartela_4.activeSelf);
        Assert.Equal("1", TextOf("Pachinko/txtAposta"));
        // Reopening card 1 gives two open cards and a total of 2.
        Call("Pachinko.abre_fecha", "0");
        Assert.True(Game.Cartela_1.activeSelf);
        Assert.Equal("2", TextOf("Pachinko/txtAposta"));
    }

    [Fact]
    public void PlayDebitsDrawsMarksShowsTheLetterPaysAndAdvancesTheLetter()
    {
        Enter(1000);
        Force("Letra P");
        var letters = UnityEngine.Object.FindObjectOfType<Letras>();
        bool blinked = false, miniShown = false;
        CartelaPachinko[] cards = Cards;
        Call("Pachinko.joga");
        // The bet of 4 is debited as soon as the round starts, before any ball is drawn.
        Assert.Equal("996", TextOf("Pachinko/txtCredito"));
        // The letter blinks on the sign and the P is shown on the mini card of the letter prize.
        Assert.True(Until(RoundOver, 120f, () =>
        {
            // |= keeps a state seen on any single frame, since the blink and the mini-card mark
            // may not last until the round ends.
            blinked |= letters.animando && !letters.letras[0].activeSelf;
            miniShown |= cards.Any(c => c.MiniCartela[6].pedras[16].GetInteger("state") == 2);
        }));
        Settle(cancelOffer: true);

        // Exactly one card must show the 100 prize, and that card must show the P and highlight 6.
        CartelaPachinko winner = cards.Single(c => c.txtGanho.text == "GANHO: 100");
        Assert.True(winner.letra_p.activeSelf && winner.destaques[6].activeSelf);
        Assert.True(blinked && miniShown && letters.letras[0].activeSelf);
        // The first 44 balls on screen must match the first 44 numbers the raffle manager drew, in
        // the same order.
        int[] drawn = Game.bolas.Take(44).ToArray();
        Assert.Equal(((List<int>)SceneBuilder.Get(RaffleManager.Instance, "raffledNumbers")).Take(44), drawn);
        // Every cell except 12 must be in state 3 when its number was drawn and in state 0
        // otherwise.
        Assert.All(cards, c => Assert.All(Enumerable.Range(0, 25).Where(i => i != 12),
            i => Assert.Equal(drawn.Contains(int.Parse(c.Numero[i].text)) ? 3 : 0, c.corFundo[i].GetInteger("state"))));
        // 1000 − 4 + 100 = 1096, both on screen and in the saved preference.
        Assert.Equal("1096", TextOf("Pachinko/txtCredito"));
        Assert.Equal(1096, PlayerPrefs.GetInt("credito"));
        // One round raises the stored jackpot from 30000 to 30000.2, compared to 6 decimal places.
        Assert.Equal(30000.2, new Database().GetAcumulado(0), 6);

        // Starting the next round moves the saved letter and the raffle manager's letter to 1, so
        // only the first letter stays lit.
        Call("Pachinko.joga");
        Assert.Equal(1, PlayerPrefs.GetInt("letra"));
        Assert.Equal(1, ((PachinkoRaffleManager)RaffleManager.Instance).Letter);
        Assert.Equal(new[] { true, false }, letters.letras.Take(2).Select(l => l.activeSelf));
    }

    [Fact]
    public void AFullCardWithinThirtyBallsPaysTheJackpotWhichStartsOver()
    {
        // A saved jackpot of 40000 shows as 4000 at the default bet.
        PlayerPrefs.SetString("acumatual", "40000");
        Enter(1000);
        Assert.Equal("4000", TextOf("Pachinko/txtAcumulado"));
        Force("Bingo");
        Play();
        Settle(cancelOffer: true);

        Assert.Single(Cards, c => c.txtGanho.text == "GANHO: 4000");
        // 1000 − 4 for the bet, plus everything the cards won.
        Assert.Equal(996 + Won, Credits);
        // Paying the jackpot resets the stored value to 30000, shown as 3000.
        Assert.Equal("3000", TextOf("Pachinko/txtAcumulado"));
        Assert.Equal(30000, new Database().GetAcumulado(0));
    }

    [Fact]
    public void AFullCardAfterThirtyDrawsPaysTheFullCardPrizeAndNotTheJackpot()
    {
        Enter(1000);
        CartelaPachinko card = Game.Cartela1;
        // The card's 24 numbers, skipping cell 12.
        int[] numbers = card.Numero.Where((t, i) => i != 12).Select(t => int.Parse(t.text)).ToArray();
        // Seven drawn balls miss the card, then its 24 numbers are drawn: it is full on draw 31.
        foreach (int n in Enumerable.Range(1, 75).Except(numbers).Take(7).Concat(numbers))
        {
            // The check runs directly on the card, without drawing balls. The wait lets each check
            // and any pause finish before the next starts, so checks never overlap.
            card.StartCoroutine(card.check(n));
            Assert.True(Until(() => !card.isChecking && !varcolorpachinko.pausa, 60f));
        }
        // The card fills on draw 31, so it pays 3000 and does not set pagouAcumulado.
        Assert.Equal("GANHO: 3000", card.txtGanho.text);
        Assert.False(card.pagouAcumulado);
    }

    [Fact]
    public void ACellsPrizeMarkerFreesTheSlotOfTheRemovedPrize()
    {
        Enter(1000);
        CartelaPachinko card = Game.Cartela1;
        Pos_premios marker = card.posP_script[0];
        // Adds two prizes to cell 0's marker: 1 worth 8 and 5 worth 50.
        marker.showPos(1, 8, 0);
        marker.showPos(5, 50, 0);
        card.StartCoroutine(marker.removePos(5, 50));
        Wait(0.2f);
        // Removing prize 5 frees the second slot and leaves the text at "8"; showing it again
        // gives 8 + 50 = 58.
        Assert.Equal(new[] { true, false }, marker.ativo.Take(2));
        Assert.Equal("8", marker.txtValor.text);
        marker.showPos(5, 50, 0);
        Assert.Equal("58", marker.txtValor.text);

        // The full card's removal clears the marker, so the next prize is shown alone.
        marker.showPos(11, 3000, 0);
        card.StartCoroutine(marker.removePos(11, 3000));
        Wait(0.2f);
        marker.showPos(5, 50, 0);
        Assert.Equal("50", marker.txtValor.text);
        // After the full card was removed, only the newly shown prize holds a slot, and the other
        // two of the three slots stay free.
        Assert.Equal(new[] { true, false, false }, marker.ativo);
    }

    [Fact]
    public void AStuckBallWalksAPathWhoseWaypointsHaveDepth()
    {
        Load("Pachinko");
        animada ball = Game.bolasPresas[0];
        Transform a = SceneBuilder.Obj("a").transform, b = SceneBuilder.Obj("b").transform;
        // Both waypoints have z = 1, so the ball's path has depth.
        a.position = new Vector3(3f, 0f, 1f);
        b.position = new Vector3(4f, 0f, 1f);
        ball.myPath = new[] { a, b };
        // The path index must reach 1 and then return to 0, each within one second.
        Assert.True(Until(() => ball.curPath == 1, 1f));
        Assert.True(Until(() => ball.curPath == 0, 1f));
    }

    [Fact]
    public void ExtraBallOfferIsCancelledWithPaymentOrBoughtThroughTheRaffleManager()
    {
        Enter(1000);
        // With every prize disabled, rounds end without a forced prize.
        Force();
        PlayUntilOffer();
        int credits = Credits;
        // Cancelling the offer pays the round. Afterwards all ten extraX markers are active and
        // credits grow by exactly Won.
        Call("Pachinko.joga");
        Settle();
        Assert.All(Enumerable.Range(1, 10), i => Assert.True(GameObject.Find("Pachinko/extraX" + i).activeSelf));
        Assert.Equal("Jogar", TextOf("Pachinko/txtJoga"));
        Assert.Equal(credits + Won, Credits);

        PlayUntilOffer();
        // The pause lets the info text show the price before it is read.
        Wait(0.6f);
        credits = Credits;
        int price = Game.extraPrice();
        // A positive price appears as a new line with the price and "  CREDITOS", and a zero price
        // as "FREE".
        Assert.Contains(price > 0 ? "\n" + price + "  CREDITOS" : "FREE", Game.txtInfo.text);
        Call("Pachinko.Extra");
        // Waits until the card checks finish and one extra ball has been played.
        Assert.True(Until(() => !Game.AnyChecking() && Game.extracnt == 1, 5f));
        Assert.Equal("45", TextOf("Pachinko/txtBola"));
        Assert.Equal(credits - price, Credits);
        // Index 45 is the ball after the 45 already drawn. The big ball's animator state equals
        // its number, and every cell with that number turns to state 3.
        int ball = Game.bolas[45];
        Assert.Equal(ball, Game.bolaoAnim.GetInteger("state"));
        Assert.Contains(Cards, c => c.Numero.Any(t => t.text == ball.ToString()));
        Assert.All(Cards, c => Assert.All(Enumerable.Range(0, 25).Where(i => c.Numero[i].text == ball.ToString()),
            i => Assert.Equal(3, c.corFundo[i].GetInteger("state"))));
    }

    [Fact]
    public void ACardOneCellShortOfAFullCardQueuesTheExtraBall()
    {
        Enter(1000);
        Force();
        PlayUntilOffer();
        // The first card's numbers still open but one are checked, one by one as drawn balls are.
        CartelaPachinko card = Game.Cartela1;
        // Picks the unmarked cells other than 12 and skips the first, so that one cell stays open
        // and the card is one short of full.
        foreach (Text cell in card.Numero.Where((t, i) => i != 12 && card.corFundo[i].GetInteger("state") != 3).Skip(1))
        {
            card.StartCoroutine(card.check(int.Parse(cell.text)));
            Assert.True(Until(() => !card.isChecking && !varcolorpachinko.pausa, 60f));
        }
        Assert.True(card.filar());
        Call("Pachinko.verFila");
        int credits = Credits, price = Game.extraPrice();
        // The price is charged once, when the queue animation starts.
        Call("Pachinko.Extra");
        Assert.True(Game.filaAni.activeSelf);
        Assert.Equal(credits - price, Credits);
        // Each press 1.1 s apart moves the queue animation one state, from 1 to 10, without
        // charging again.
        for (int press = 1; press <= 10; press++)
        {
            Wait(1.1f);
            Call("Pachinko.Extra");
            Assert.Equal(press, Game.filaAni.GetComponent<Animator>().GetInteger("state"));
        }
        Wait(1.1f);
        // The eleventh press plays the extra ball and hides the queue, and credits stay at the
        // first debit.
        Call("Pachinko.Extra");
        Assert.True(Until(() => Game.extracnt == 1, 5f));
        Assert.False(Game.filaAni.activeSelf);
        Assert.Equal(credits - price, Credits);
    }

    [Fact]
    public void ExtraOnACleanBoardPlaysTurboAndAutoPlaysUntilPressedAgain()
    {
        Enter(1000);
        Force();
        // On a clean board Extra starts a turbo round, with the turbo clip on the first ball.
        Call("Pachinko.Extra");
        Assert.Same(Game.bolaTurbo, Game.bola1.GetComponent<AudioSource>().clip);
        Wait(1f);
        // After one second the ball counter already reads between 12 and 44.
        Assert.InRange(int.Parse(TextOf("Pachinko/txtBola")), 12, 44);
        Assert.True(Until(RoundOver, 60f));
        Settle(cancelOffer: true);

        int games = RaffleManager.Instance.GameCount;
        Call("Pachinko.btAuto");
        // Auto must complete at least two games on its own within 90 s. The next wait lets the
        // running round unpause before auto is switched off.
        Assert.True(Until(() => RaffleManager.Instance.GameCount >= games + 2, 90f));
        Assert.True(Until(() => !varcolorpachinko.pausa, 30f));
        Call("Pachinko.btAuto");
        games = RaffleManager.Instance.GameCount;
        Wait(20f);
        // Once auto is off, no game runs for 20 s and the label returns to its idle text.
        Assert.Equal(games, RaffleManager.Instance.GameCount);
        Assert.Equal("Joga \nAuto", TextOf("Pachinko/txtAuto"));
    }

    [Fact]
    public void TooFewCreditsOpenTheGetCreditsPopup()
    {
        // 3 credits are below the bet of 4, so the popup opens, nothing is debited and no ball is
        // counted.
        Enter(3);
        Call("Pachinko.joga");
        Assert.Equal("CRÉDITOS INSUFICIENTES", TextOf("GetCreditsPopup/content/titleText"));
        Assert.Equal("3", TextOf("Pachinko/txtCredito"));
        Assert.Equal("", TextOf("Pachinko/txtBola"));
    }

    [Fact]
    public void LeavingTheGameWhileThePrizeIsCountedUpKeepsTheWholePrize()
    {
        Enter(1000);
        Force("Letra P");
        PlayUntilOffer();
        // The full total is computed before payment starts, so it can be compared after leaving
        // mid-payment.
        int credits = Credits, total = credits + Won;
        Call("Pachinko.joga");
        Assert.True(Until(() => Credits > credits, 10f));
        // Reloading as soon as credits start rising must still leave the whole prize saved.
        Load("Pachinko");
        Assert.Equal(total, PlayerPrefs.GetInt("credito"));
    }

    [Fact]
    public void ShowMenuSettlesTheRoundAndMenuLoadsTheLobby()
    {
        Enter(1000);
        Force("Letra P");
        PlayUntilOffer();
        int credits = Credits + Won;
        // The forced letter prize makes sure there is something to pay when the menu opens.
        Assert.True(Won >= 100);
        Call("Pachinko.showMenu");
        Settle();
        Assert.Equal(credits, PlayerPrefs.GetInt("credito"));

        Call("Pachinko.menu");
        Assert.Equal("GameMenu", SceneManager.GetActiveScene().name);
        Wait(0.5f);
        // The lobby's txtGanho shows the credits saved by the settled round.
        Assert.Equal(credits.ToString(), TextOf("txtGanho"));
    }
}
