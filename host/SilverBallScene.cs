using UnityEngine;

/// <summary>Scene "SilverBall": SilverBall with its four CartelaSilver cards, five ball prefabs that
/// run a path (myPathSilver) from a launch point to the end of a row (fim1..fim4, each ball moving
/// the end on by one), the extra-ball panel with its eight slots and the blinking "Bola Extra" label.</summary>
public static class SilverBallScene
{
    public static void Register()
    {
        Engine.RegisterScene("SilverBall", Build);
    }

    private static void Build()
    {
        Transform prefabs = SceneBuilder.GameScene();
        var game = SceneBuilder.Add<SilverBall>("SilverBall");
        FourCardGame.Buttons(game);
        Vector3[] ends = { new Vector3(-2f, -3f, 0f), new Vector3(2f, -3f, 0f), new Vector3(-4f, 2f, 0f), new Vector3(4f, 2f, 0f) };
        for (int i = 0; i < 4; i++)
        {
            GameObject end = SceneBuilder.Obj("fim" + (i + 1), game.transform);
            end.transform.position = ends[i];
            SceneBuilder.Set(game, "fim" + (i + 1), end);
        }
        game.bola = Ball("bola", prefabs, game.fim1, false);
        game.bola2 = Ball("bola2", prefabs, game.fim2, false);
        game.bola3 = Ball("bola3", prefabs, game.fim3, true);
        game.bola4 = Ball("bola4", prefabs, game.fim4, true);
        game.bola5 = Ball("bola5", prefabs, game.fim3, true);
        game.animExtra = SceneBuilder.Add<Animator>("animExtra", prefabs).gameObject;
        BallGameScene.Cards<CartelaSilver>(game, "Cartela");
        SceneBuilder.Fill(game);
        game.stpos1.position = new Vector3(-1f, 4f, 0f);
        game.stpos2.position = new Vector3(1f, 4f, 0f);
        game.stpos3.position = new Vector3(0f, 4f, 0f);
        SceneBuilder.Label("txtBolaExtra", game.ligaExtra.transform).gameObject.AddComponent<piscaNine>();
        BallGameScene.Finish(game);
    }

    /// <summary>A ball that, once launched, runs to the end of its row and moves that end on by one
    /// ball, across (x) or up (y). Its path stays off (terminou) until doClone launches it.</summary>
    private static GameObject Ball(string name, Transform prefabs, GameObject end, bool up)
    {
        var path = SceneBuilder.Add<myPathSilver>(name, prefabs);
        path.anim = path.gameObject.AddComponent<Animator>();
        path.myPath = new[] { end.transform };
        path.pfinal = end;
        path.terminou = true;
        if (up)
        {
            path.reducaoy = path.reducao;
            path.reducao = 0f;
        }
        return path.gameObject;
    }
}
