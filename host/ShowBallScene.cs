using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Scene "ShowBall": ShowBall3 with its four CartelaSB cards (cells, twelve mini prize
/// cards of miniPShow, an extraCorSB and an sbCtl) and their empty slots, the prize table, the big
/// ball, ball prefabs (myPathShowBall) rolling to the five end markers, the ten slots of unbought
/// extra balls and the blinking extra price (piscaPrice).</summary>
public static class ShowBallScene
{
    public static void Register()
    {
        Engine.RegisterScene("ShowBall", Build);
    }

    private static void Build()
    {
        Transform prefabs = SceneBuilder.GameScene();
        var game = SceneBuilder.Add<ShowBall3>("ShowBall");
        FourCardGame.Buttons(game);
        game.txtPremios = FourCardGame.Row<Text>("txtPremios", 12, game.transform);
        for (int n = 1; n <= 4; n++)
        {
            CartelaSB card = Card("Cartela" + n, game.txtPremios, game.transform);
            SceneBuilder.Set(game, "Cartela" + n, card.gameObject);
            SceneBuilder.Set(game, "Cartela" + n + "_s", card);
            SceneBuilder.Set(game, "fundo" + n, SceneBuilder.Obj("fundoCartela" + n, game.transform));
        }
        Transform[] ends = Enumerable.Range(1, 5).Select(n => SceneBuilder.Obj("fim" + n, game.transform).transform).ToArray();
        for (int n = 0; n < 5; n++)
        {
            ends[n].position = new Vector3(4f, 2f - n, 0f);
            SceneBuilder.Set(game, "fim" + (n + 1), ends[n]);
        }
        game.stpos = SceneBuilder.Obj("stpos", game.transform).transform;
        game.stpos.position = new Vector3(0f, 3f, 0f);
        game.bola1 = Ball("bola1", prefabs, ends[0], false);
        game.bola2 = Ball("bola2", prefabs, ends[1], false);
        game.bola3 = Ball("bola3", prefabs, ends[2], false);
        game.bolaExtra1 = Ball("bolaExtra1", prefabs, ends[3], true);
        game.bolaExtra2 = Ball("bolaExtra2", prefabs, ends[4], true);
        game.bolaExtra3 = Ball("bolaExtra3", prefabs, null, true);
        game.Bolao = SceneBuilder.Add<Animator>("Bolao", game.transform).gameObject;
        game.xExtra = FourCardGame.Objects("xExtra", 10, game.transform);
        SceneBuilder.Fill(game);
        game.txtEprice.gameObject.AddComponent<piscaPrice>().txtEprice = game.txtEprice;
        FourCardGame.Labels(game);
    }

    /// <summary>A card of 15 cells (Animator, number, pending prize), twelve mini prize cards of 15
    /// stones, the prize table it colours, and its blinking extra mark and ball colour.</summary>
    private static CartelaSB Card(string name, Text[] prizeTable, Transform parent)
    {
        var card = SceneBuilder.Add<CartelaSB>(name, parent);
        card.txtPremios = prizeTable;
        card.numBG = FourCardGame.Row<Animator>("pedra", 15, card.transform);
        card.pedras = card.numBG.Select(a => a.gameObject).ToArray();
        card.num = card.pedras.Select(p => SceneBuilder.Label("num", p.transform)).ToArray();
        card.txtPosP = card.pedras.Select(p => SceneBuilder.Label("txtPosP", p.transform)).ToArray();
        card.miniPremio = FourCardGame.Row<miniPShow>("miniPremio", 12, card.transform);
        foreach (miniPShow mini in card.miniPremio) mini.pedras = FourCardGame.Row<Animator>("pedra", 15, mini.transform);
        var extra = SceneBuilder.Add<extraCorSB>("extra", card.transform);
        extra.anim = extra.gameObject.AddComponent<Animator>();
        extra.txtEPrice = SceneBuilder.Label("txtEPrice", extra.transform);
        SceneBuilder.Add<sbCtl>("sb", card.transform).gameObject.AddComponent<Animator>();
        return SceneBuilder.Fill(card);
    }

    /// <summary>A ball whose Animator shows its number, rolling from stpos to an end marker, which
    /// then moves aside for the next ball (none: it stays where it is put).</summary>
    private static GameObject Ball(string name, Transform prefabs, Transform end, bool extra)
    {
        var ball = SceneBuilder.Add<myPathShowBall>(name, prefabs);
        ball.anim = ball.gameObject.AddComponent<Animator>();
        ball.myPath = end == null ? new Transform[0] : new[] { end };
        ball.pfinal = end?.gameObject;
        ball.isExtra = extra;
        return ball.gameObject;
    }
}
