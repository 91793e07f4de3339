using System.Linq;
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

    /// <summary>The first press on an open offer only shows the balls left undrawn as cancelled: every
    /// ball on the board, the extra slots too, shows the number raffled for its place.</summary>
    protected override void CancelOffer()
    {
        if (!Offered()) return;
        Call("SilverBall.btJoga");
        Assert.True(Shown("cancelada7"));
        var balls = Object.FindObjectsOfType<myPathSilver>().Where(b => b.gameObject.tag == "clone");
        Assert.Equal(RaffleManager.Instance.GetAllRaffledNumbers().Take(41), balls.Select(b => b.GetComponent<Animator>().GetInteger("state")));
    }

    [Fact]
    public void AfterAllEightExtrasAreBoughtABetPressLeavesPlayToPayAndNotToCancel()
    {
        PlayerPrefs.SetInt("credito", 100000);
        Load(Scene);
        Wait(0.5f);
        for (int round = 0; round < 40 && !Offered(); round++)
        {
            if (round > 0) Settle();
            PlayRound("btTurbo");
        }
        for (int i = 0; i < 8; i++)
        {
            Call("SilverBall.btTurbo");
            Wait(1.6f);
        }
        Assert.False(Offered());
        int prize = Object.FindObjectsOfType<CartelaSilver>().Sum(c => c.Ganho());
        int credits = PlayerPrefs.GetInt("credito");

        Call("SilverBall.btAposta");
        Call("SilverBall.btJoga");
        Wait(2f);
        Assert.False(Shown("cancelada0"));
        Assert.Equal(credits + prize, PlayerPrefs.GetInt("credito"));
    }
}
