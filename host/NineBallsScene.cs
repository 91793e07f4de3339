using UnityEngine;
using UnityEngine.UI;

/// <summary>Scene "NineBalls": NineBals with its four cartelaNine cards, the two ball prefabs, the
/// extra-ball panel with its six slots and nine free-ball markers, the blinking "Bola Extra" label
/// (piscaNine) and free-ball notice (PiscaGratisNine).</summary>
public static class NineBallsScene
{
    public static void Register()
    {
        Engine.RegisterScene("NineBalls", Build);
    }

    private static void Build()
    {
        Transform prefabs = SceneBuilder.GameScene();
        var game = SceneBuilder.Add<NineBals>("NineBals");
        FourCardGame.Buttons(game);
        game.bola = Ball("bola", prefabs);
        game.bola2 = Ball("bola2", prefabs);
        game.txtPremios = new Text[3];
        game.txtcAposta = new Text[4];
        game.extraGratis = new GameObject[9];
        game.extraPos = new Transform[6];
        BallGameScene.Cards<cartelaNine>(game, "cartelaNine");
        SceneBuilder.Fill(game);
        SceneBuilder.Add<AudioSource>("sndPainel");
        game.txtAposta.gameObject.AddComponent<piscaNine>();
        BallGameScene.Finish(game);
    }

    /// <summary>A drawn ball: its number shown by an Animator, rolling into the tray.</summary>
    private static GameObject Ball(string name, Transform prefabs)
    {
        GameObject ball = SceneBuilder.Add<Animator>(name, prefabs).gameObject;
        ball.AddComponent<Rigidbody2D>();
        return ball;
    }
}

/// <summary>What Nine Balls and Silver Ball share: four cards of 15 cells, the big ball and the free-ball notice (same field names in both).</summary>
public static class BallGameScene
{
    /// <summary>Cards named prefix1..prefix4 in the game's Cartela1..4 (and cart_script1..4, as Start
    /// sets them), each with 15 cells: ctlSilver, its Animator and sprite, the number's Text.</summary>
    public static void Cards<T>(MonoBehaviour game, string prefix) where T : CartelaSilver
    {
        for (int n = 1; n <= 4; n++)
        {
            T card = SceneBuilder.Add<T>(prefix + n);
            card.ped = new GameObject[15];
            card.num = new Text[15];
            card.ctl = new ctlSilver[15];
            for (int i = 0; i < 15; i++)
            {
                card.ped[i] = SceneBuilder.Obj("ped" + i, card.transform);
                card.ctl[i] = card.ped[i].AddComponent<ctlSilver>();
                card.ped[i].AddComponent<Animator>();
                card.ped[i].AddComponent<SpriteRenderer>();
                card.num[i] = SceneBuilder.Label("num", card.ped[i].transform);
            }
            SceneBuilder.Fill(card);
            SceneBuilder.Set(game, "Cartela" + n, card.gameObject);
            SceneBuilder.Set(game, "cart_script" + n, card);
        }
    }

    /// <summary>After Fill: the button labels, the big ball's Animator, the free-ball notice.</summary>
    public static void Finish(MonoBehaviour game)
    {
        FourCardGame.Labels(game);
        ((GameObject)SceneBuilder.Get(game, "bolao")).AddComponent<Animator>();
        var notice = ((GameObject)SceneBuilder.Get(game, "eg")).AddComponent<PiscaGratisNine>();
        notice.flashingText = notice.gameObject.AddComponent<Text>();
    }
}
