using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Hot Bingo, scene "HotBingo" (job G4): the jobs it shares with Turbo 90 (TurboHotTests)
/// and its spinning top.</summary>
public class HotBingoTests : TurboHotTests
{
    protected override string Scene => "HotBingo";
    protected override string CreditText(int credits) => credits.ToString();
    protected override Color Blinking => Color.white;
    protected override int Slots => 9;

    /// <summary>A drawn number turns its cell to state 3, a made pattern to state 2.</summary>
    protected override bool Marked(int card, int cell) => State(card, cell) == 2 || State(card, cell) == 3;

    /// <summary>The price frame shows the price; the info line shows the pending prize.</summary>
    protected override (int price, int prize) Offer()
    {
        WaitFor(() => Text("txte_price") != "", 2f);
        Assert.True(GameObject.Find("HotBingo/frameExtra").activeSelf);
        return (int.Parse(Text("txte_price")), int.Parse(Text("txtInfo")));
    }

    /// <summary>Rounds without the top pay the plain card prizes.</summary>
    protected override bool Plain() => varcolorHot.mult == 0;

    [Fact]
    public void ALineWithinTheFirst18BallsSpinsTheTopWhoseMultiplierMultipliesTheLinePrize()
    {
        Enter(1000);
        for (int round = 0; ; round++)
        {
            Assert.True(round < 100, "no top in 100 rounds");
            int credits = Credits;
            if ((bool)Game.limpar) Call("HotBingo.joga");
            Call("HotBingo.joga");
            GameObject top = GameObject.Find("HotBingo").transform.Find("Piao").gameObject;
            WaitFor(() => top.activeSelf || Game.sorteadas >= 33);
            if (!top.activeSelf)
            {
                WaitRoundOut();
                if (Game.TemExtra) Call("HotBingo.joga");
                continue;
            }
            int early = (int)Game.sorteadas;
            Assert.InRange(early, 1, 18);
            Assert.Contains(Enumerable.Range(1, 4), c => CardPrize(Numbers(c), Drawn()) >= 4);
            Wait(4f);
            Assert.Equal(early, (int)Game.sorteadas);
            WaitFor(() => varcolorHot.mult > 0, 2f);
            int mult = new[] { 2, 5, 10 }[(int)((HotBingoRaffleManager)Game.raffleManager).CurrentHotPiaoPrize];
            Assert.Equal(mult, top.GetComponent<Animator>().GetInteger("state"));
            Wait(3.6f);
            Assert.False(top.activeSelf);

            WaitRoundOut();
            if (Game.TemExtra) Call("HotBingo.joga");
            WaitUntilPaid();
            var drawn = Drawn();
            // A card's prize is worked out again at each of its numbers, so the multiplier counts
            // from the first number it gets after the top stopped.
            int prize = Enumerable.Range(1, 4).Sum(c =>
            {
                int plain = CardPrize(Numbers(c), drawn);
                return plain < 1000 && drawn.Skip(early).Any(Numbers(c).Contains) ? plain * mult : plain;
            });
            Assert.Equal(credits - 4 + prize, Credits);
            return;
        }
    }
}
