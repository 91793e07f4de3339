using UnityEngine;
using Xunit;

/// <summary>Silver Ball, scene "SilverBall" (job G2): the jobs it shares with Nine Balls.</summary>
public class SilverBallTests : BallGameTests
{
    protected override string Scene => "SilverBall";
    protected override string Game => "SilverBall";
    protected override string CardPrefix => "Cartela";
    protected override string PriceText => "SilverBall/txtExtraPrice";

    protected override string CreditText(int credits) => credits.ToString();

    /// <summary>The bet is written on the card and picks the prize table's picture.</summary>
    protected override void AssertBetShown(int bet)
    {
        Assert.Equal("Aposta: " + bet, TextOf("SilverBall/txtcAposta0"));
        Assert.Equal(bet, GameObject.Find("SilverBall/ApostaAnim").GetComponent<Animator>().GetInteger("state"));
    }

    /// <summary>The first press on an open offer only shows the balls left undrawn as cancelled.</summary>
    protected override void CancelOffer()
    {
        if (!Offered()) return;
        Call("SilverBall.btJoga");
        Assert.True(Shown("cancelada7"));
    }
}
