/*
 * Holds the tests Nine Balls and Silver Ball share in the abstract BallGameTests. Each subclass
 * supplies its scene, the name of the game object, the card prefix, the price label, the credit
 * format and its bet table check. Every test seeds PlayerPrefs, loads the scene, presses buttons
 * by calling methods on the game object by name, and then reads labels, PlayerPrefs and each
 * cell's Animator state. PlayRound and Settle fix the order of a round: play, wait for all 33
 * marks, then press play again to close any offer and pay. Force switches on the raffle manager's
 * test mode so a chosen prize is placed on a card.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The jobs that Nine Balls and Silver Ball share (G1, G2), driven as the player does; each
/// game runs them through its own scene by a subclass.</summary>
public abstract class BallGameTests : SceneTest
{
    protected abstract string Scene { get; }
    /// <summary>The game script's type, also the name of its object.</summary>
    protected abstract string Game { get; }
    /// <summary>
    /// Cards are named this prefix plus 1 to 4, and their numbers sit under "ped0" to "ped14"/num.
    /// </summary>
    protected abstract string CardPrefix { get; }
    /// <summary>
    /// Path of the label that shows the current extra-ball price.
    /// </summary>
    protected abstract string PriceText { get; }
    protected abstract string CreditText(int credits);
    /// <summary>
    /// Each game checks its own prize table for the given bet.
    /// </summary>
    protected abstract void AssertBetShown(int bet);
    /// <summary>Presses that close an open extra-ball offer before the prize can be paid.</summary>
    protected virtual void CancelOffer() { }
    /// <summary>
    /// When false, the menu test ends once the pending prize has been paid.
    /// </summary>
    protected virtual bool MenuLoadsLobby => false;

    [Fact]
    public void EnteringDealsFourCardsOfFifteenDistinctNumbersAndShowsCreditsAndJackpot()
    {
        PlayerPrefs.SetInt("credito", 1234);
        Load(Scene);
        Wait(0.5f);

        // Each card's 15 numbers must be shown in ascending order.
        var cards = Enumerable.Range(1, 4).Select(Numbers).ToList();
        Assert.All(cards, c => Assert.Equal(c.OrderBy(n => n), c));
        // Sixty distinct numbers in 1..90 across four cards of 15 means no number appears on two
        // cards.
        Assert.Equal(60, cards.SelectMany(c => c).Distinct().Count(n => n >= 1 && n <= 90));
        Assert.Equal(CreditText(1234), TextOf(Game + "/txtCredito"));
        // With no jackpot saved, the jackpot starts at 30000.
        Assert.Equal("30000", TextOf(Game + "/txtAcumulado"));
    }

    [Fact]
    public void InsertingCreditsAddsFourEachAndWritesOneCashInRecordShortlyAfterTheLast()
    {
        Load(Scene);
        Wait(0.5f);
        // Three inserts give 12 credits, 4 each, while the cash-in meter grows by 100 each, to
        // 300.
        for (int i = 0; i < 3; i++) Call(Game + ".poeCredito");
        Assert.Equal(CreditText(12), TextOf(Game + "/txtCredito"));
        Assert.Equal(300, PlayerPrefs.GetInt("entrada"));
        string file = Path.Combine(Application.persistentDataPath, "entrada.xml");
        Wait(0.5f);
        // Half a second after the last insert nothing is written yet. By two seconds a single
        // record of 300 exists, so the three inserts merge into one record.
        Assert.False(File.Exists(file));

        Wait(1.5f);
        Entrada record = Assert.Single(DataContainer.Load(file).Entradas);
        Assert.Equal(300, record.Valor);
    }

    [Fact]
    public void BetCyclesWithItsTablesAndJackpotSwitchCardsTurnOffAndOnAndNewNumbersAreDealt()
    {
        Load(Scene);
        Wait(0.5f);
        foreach (int bet in new[] { 3, 10, 1 })
        {
            while (TextOf(Game + "/txtValor") != (4 * bet).ToString()) Call(Game + ".btAposta");
            AssertBetShown(bet);
            Assert.Equal(bet > 2, Shown("divider"));
            // With all four cards on, a bet above 2 shows the divider and a bet of 2 or less shows
            // the jackpot door.
            Assert.Equal(bet <= 2, Shown("portaAcumulado"));
        }
        Call(Game + ".btAposta");
        // Two presses after bet 1 bring the bet to 3, as the total of 9 for three cards shows
        // next.
        Call(Game + ".btAposta");
        Call(Game + ".onClick", CardPrefix + 1);
        Assert.Equal("9", TextOf(Game + "/txtValor"));
        // With a card off, the jackpot door shows even at bet 3.
        Assert.True(Shown("portaAcumulado"));
        Call(Game + ".onClick", CardPrefix + 2);
        Call(Game + ".onClick", CardPrefix + 3);
        Call(Game + ".onClick", CardPrefix + 4);
        Assert.NotNull(GameObject.Find(CardPrefix + 4));
        // Turning off the last remaining card is refused: it stays and the total stays 3.
        Assert.Equal("3", TextOf(Game + "/txtValor"));
        Call(Game + ".onClick", "fundo1");
        Assert.NotNull(GameObject.Find(CardPrefix + 1));
        // Clicking card 1's background turns it back on, giving 2 cards × 3 = 6.
        Assert.Equal("6", TextOf(Game + "/txtValor"));

        var before = Numbers(1);
        Call(Game + ".btTroca");
        Wait(0.5f);
        Assert.NotEqual(before, Numbers(1));
    }

    [Fact]
    public void PlayDebitsCountsDrawsAndMarksThenPaysThePrizeAndAWonJackpotStartsOver()
    {
        PlayerPrefs.SetInt("credito", 1000);
        PlayerPrefs.SetString("acumatual", "40000");
        Load(Scene);
        Wait(0.5f);
        Assert.Equal("40000", TextOf(Game + "/txtAcumulado"));
        Call(Game + ".btAposta");
        // From a fresh load, two presses set bet 3, so a round costs 12.
        Call(Game + ".btAposta");
        Force("Bingo");

        PlayRound();
        // 1000 - 12 = 988.
        Assert.Equal(988, PlayerPrefs.GetInt("credito"));
        Assert.Equal("Gasto: 12", TextOf("StatisticsUI/spentText"));
        // The round adds 1 to the jackpot, from 40000 to 40001.
        Assert.Equal("40001", TextOf(Game + "/txtAcumulado"));
        Assert.Equal(33, Marked());
        var cards = Object.FindObjectsOfType<CartelaSilver>();
        Assert.Contains(cards, c => c.pagouAcumulado);
        // Card gains are per unit of bet, so they are multiplied by the bet of 3.
        int prize = cards.Sum(c => c.Ganho()) * 3;
        // The forced Bingo pays the jackpot, so the prize is at least the 40000 jackpot less a
        // little.
        Assert.True(prize >= 39999);
        Assert.Equal("Premio: " + prize, TextOf(Game + "/txtPremio"));

        Settle();
        Assert.Equal(988 + prize, PlayerPrefs.GetInt("credito"));
        Assert.Equal(CreditText(988 + prize), TextOf(Game + "/txtCredito"));
        Assert.Equal(prize, PlayerPrefs.GetInt("premio"));
        // Once won, the jackpot starts over from 30000.
        Assert.Equal("30000", TextOf(Game + "/txtAcumulado"));
    }

    [Fact]
    public void ExtraBallsAreSoldAtTheShownPriceTheFreeOneForNothingAndPlayCancelsAndPays()
    {
        PlayerPrefs.SetInt("credito", 100000);
        Load(Scene);
        Wait(0.5f);
        // Plays turbo rounds, up to 40, until an extra-ball offer shows with exactly one free
        // marker. Every round after the first is settled before the next starts.
        for (int round = 0; round < 40 && !(Offered() && FreeMarkers() == 1); round++)
        {
            if (round > 0) Settle();
            PlayRound("btTurbo");
        }
        Assert.Equal(1, FreeMarkers());

        bool free = false;
        // Buys extra balls one at a time, at most nine, and stops after the free one. The free one
        // is marked "eg" and priced "0", and every purchase costs the shown price and adds one
        // mark.
        for (int i = 0; i < 9 && !free; i++)
        {
            int credits = PlayerPrefs.GetInt("credito"), marked = Marked();
            string price = TextOf(PriceText);
            free = Shown("eg");
            Assert.Equal(free, price == "0");
            Call(Game + ".btTurbo");
            Wait(1.6f);
            Assert.Equal(credits - int.Parse(price), PlayerPrefs.GetInt("credito"));
            Assert.Equal(marked + 1, Marked());
        }
        Assert.True(free);
        Assert.Equal(0, FreeMarkers());

        int before = PlayerPrefs.GetInt("credito");
        // The prize is summed before Settle, which cancels the offer and pays it. At the default
        // bet of 1 there is no multiplier.
        int prize = Object.FindObjectsOfType<CartelaSilver>().Sum(c => c.Ganho());
        Settle();
        Assert.False(Offered());
        Assert.Equal(before + prize, PlayerPrefs.GetInt("credito"));
    }

    [Fact]
    public void TurboPlaysAFasterRoundAndAutoPlaysRoundsUntilPressedAgain()
    {
        PlayerPrefs.SetInt("credito", 1000);
        Load(Scene);
        Wait(0.5f);
        Call(Game + ".btJoga");
        Wait(3.5f);
        // After 3.5 s a normal round has marked some balls, but not all 33.
        Assert.InRange(Marked(), 1, 32);
        Wait(8f);
        Settle();
        Call(Game + ".btTurbo");
        Wait(3.5f);
        // A turbo round marks all 33 balls within the same 3.5 s.
        Assert.Equal(33, Marked());
        Wait(1f);
        Settle();

        Call(Game + ".btAuto");
        Wait(30f);
        Call(Game + ".btAuto");
        int spent = Spent();
        // The two earlier rounds at bet 1 spent 8; auto play must add at least three rounds of 4.
        Assert.True(spent >= 8 + 3 * 4, "spent " + spent);
        Wait(15f);
        // After auto play is pressed again, no further rounds are bought in 15 s.
        Assert.Equal(spent, Spent());
    }

    [Fact]
    public void PlayingWithTooFewCreditsOpensTheGetCreditsPopupTitledInsufficient()
    {
        PlayerPrefs.SetInt("credito", 3);
        Load(Scene);
        Wait(0.5f);
        Call(Game + ".btJoga");
        Wait(1f);
        Assert.Equal("CRÉDITOS INSUFICIENTES", TextOf("GetCreditsPopup/content/titleText"));
        // A round costs 4 at bet 1, so 3 credits open the popup and nothing is debited.
        Assert.Equal(3, PlayerPrefs.GetInt("credito"));
    }

    [Fact]
    public void MenuPaysThePendingPrizeAndFinishesTheGame()
    {
        PlayerPrefs.SetInt("credito", 1000);
        Load(Scene);
        Wait(0.5f);
        Force(NineBallsRaffleManager.LINHA_TOPO);
        PlayRound();
        int prize = Object.FindObjectsOfType<CartelaSilver>().Sum(c => c.Ganho());
        Assert.True(prize >= 4);

        Call(Game + ".btMenu");
        // The menu pays the pending prize on top of 1000 - 4.
        Assert.Equal(996 + prize, PlayerPrefs.GetInt("credito"));
        // The default of -1 distinguishes a stored 0 from a missing key.
        Assert.Equal(0, PlayerPrefs.GetInt("GameCount", -1));
        if (!MenuLoadsLobby) return;
        Call(Game + ".showMenu");
        Assert.Equal("GameMenu", SceneManager.GetActiveScene().name);
    }

    /// <summary>Presses play (or turbo) and waits until the 33 balls are marked and the round settles.</summary>
    protected void PlayRound(string button = "btJoga")
    {
        Call(Game + "." + button);
        // Steps up to 900 frames until the 33 balls are marked, then waits 2 s for the round to
        // settle.
        for (int i = 0; i < 900 && Marked() < 33; i++) Engine.Step(SceneBuilder.FrameTime);
        Wait(2f);
    }

    /// <summary>Play pressed after a round: closes an offer and pays the prize (or clears the board).</summary>
    protected void Settle()
    {
        CancelOffer();
        Call(Game + ".btJoga");
        Wait(2f);
    }

    /// <summary>
    /// An extra-ball offer is open while the play button reads "Cancela".
    /// </summary>
    protected bool Offered() => TextOf(Game + "/txtJoga") == "Cancela";

    protected bool Shown(string name) => GameObject.Find(Game + "/" + name) != null;

    /// <summary>
    /// Counts the free-ball markers "extraGratis0" to "extraGratis8" that are shown.
    /// </summary>
    private int FreeMarkers() => Enumerable.Range(0, 9).Count(i => Shown("extraGratis" + i));

    /// <summary>
    /// Strips the "Gasto: " prefix; a label without that prefix gives a wrong number or throws.
    /// </summary>
    private int Spent() => int.Parse(TextOf("StatisticsUI/spentText").Substring("Gasto: ".Length));

    /// <summary>Cells shown as marked or done (their Animator's state 1 or 2) on the active cards.</summary>
    protected static int Marked() => Object.FindObjectsOfType<ctlSilver>()
        .Count(c => c.GetComponent<Animator>().GetInteger("state") is ctlSilver.MARCADO or ctlSilver.FEITO);

    /// <summary>
    /// Reads the 15 cells of card 1 to 4 from its labels.
    /// </summary>
    private int[] Numbers(int card) => Enumerable.Range(0, 15)
        .Select(i => int.Parse(TextOf(CardPrefix + card + "/ped" + i + "/num"))).ToArray();

    /// <summary>The raffle manager's own test mode: the next rounds place that prize on a card.</summary>
    private static void Force(string prize)
    {
        RaffleManager raffle = RaffleManager.Instance;
        // One flag per prize, in the order of raffle.Prizes, true only for the named prize. A name
        // that matches no prize leaves every flag false.
        raffle.CurrentTestParameters = new RaffleManager.TestParameters
        {
            Enabled = true,
            PrizesEnabled = raffle.Prizes.Select(p => p.Name == prize).ToList()
        };
    }
}

/// <summary>Nine Balls, scene "NineBalls" (job G1), and the level up in a game (L8).</summary>
public class NineBallsTests : BallGameTests
{
    protected override string Scene => "NineBalls";
    /// <summary>
    /// The game object's name differs from the scene name "NineBalls".
    /// </summary>
    protected override string Game => "NineBals";
    protected override string CardPrefix => "cartelaNine";
    protected override string PriceText => "NineBals/txtValor";
    protected override bool MenuLoadsLobby => true;

    protected override string CreditText(int credits) => "Crédito " + credits;

    protected override void AssertBetShown(int bet)
    {
        // The table for bet 1 also serves any bet other than 3 and 10.
        string[] table = bet == 3 ? new[] { "3.000", "300", "12" } : bet == 10 ? new[] { "10.000", "1.000", "40" } : new[] { "1.000", "100", "4" };
        for (int i = 0; i < 3; i++) Assert.Equal(table[i], TextOf("NineBals/txtPremios" + i));
        Assert.Equal(bet.ToString(), TextOf("NineBals/txtcAposta0"));
    }

    [Fact]
    public void ExtraPressedWithoutEnoughCreditsDrawsNothingAndAllNineCanStillBeBoughtAfterACashIn()
    {
        PlayerPrefs.SetInt("credito", 100000);
        Load("NineBalls");
        Wait(0.5f);
        // Plays turbo rounds, up to 60, until the offered extra ball costs more than the cards'
        // current prizes.
        for (int round = 0; round < 60 && !(Offered() && int.Parse(TextOf(PriceText)) > Object.FindObjectsOfType<CartelaSilver>().Sum(c => c.Ganho())); round++)
        {
            if (round > 0) Settle();
            PlayRound("btTurbo");
        }
        var database = new Database();
        database.GetAdmin();
        // Sets the credits to 0 through the database, so the next extra ball cannot be paid for.
        database.SetCredito(0);
        int marked = Marked();
        for (int i = 0; i < 3; i++)
        {
            Call("NineBals.btTurbo");
            Wait(1f);
        }
        Assert.Equal("CRÉDITOS INSUFICIENTES", TextOf("GetCreditsPopup/content/titleText"));
        // With no credits, three presses open the insufficient-credits popup and draw no ball.
        Assert.Equal(marked, Marked());

        // A hundred inserts add 400 credits at 4 each.
        for (int i = 0; i < 100; i++) Call("NineBals.poeCredito");
        for (int i = 1; i <= 9; i++)
        {
            Call("NineBals.btTurbo");
            Wait(1f);
            Assert.Equal(marked + i, Marked());
        }
        // Each of the nine extra balls marks one more cell, and after the ninth the offer closes.
        Assert.False(Offered());
    }

    [Fact]
    public void BidsRaiseTheLevelItsPopupFollowsTheRoundItsRewardIsCollectedAndTheGameUnlocked()
    {
        PlayerPrefs.SetInt("credito", 100);
        // 99.9 is just short of the level-2 score of 100, so one round's bids raise the level.
        PlayerPrefs.SetFloat("Score", 99.9f);
        Load("NineBalls");
        Wait(0.5f);
        PlayRound();
        Assert.Equal(2, ScoreManager.Instance.Level);
        // The level rises during the round, but its popup waits until the round is settled.
        Assert.Null(GameObject.Find("LevelUpPopup/content"));

        Settle();
        Assert.Equal("2", TextOf("LevelUpPopup/content/levelText"));
        Assert.Equal("80", TextOf("LevelUpPopup/content/prizeText"));
        int credits = PlayerPrefs.GetInt("credito");
        Call("LevelUpPopup.CollectButton");
        // Collecting adds the 80 reward, both to the saved credits and to the credit label.
        Assert.Equal(credits + 80, PlayerPrefs.GetInt("credito"));
        Assert.Equal("Crédito " + (credits + 80), TextOf("NineBals/txtCredito"));

        Call("NineBals.showMenu");
        Wait(0.1f);
        Assert.Null(GameObject.Find("SilverBall/PadlockPosition/Padlock(Clone)"));
        // Level 2 unlocks Silver Ball, while Turbo 90 still shows its padlock at level 3.
        Assert.Equal("L3", TextOf("Turbo90/PadlockPosition/Padlock(Clone)/LevelText"));
    }
}
