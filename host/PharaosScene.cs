using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Scene "Pharaos": Farao with its four cartelaFarao cards (cells with Ctrl, the angel,
/// a CorFarao label) and their empty slots, the bet table ApostaCtrl, three ball prefabs rolling
/// into the ball frame, nine free-ball markers and the blinking "Bola Extra" label (piscaFarao).</summary>
public static class PharaosScene
{
    public static void Register()
    {
        Engine.RegisterScene("Pharaos", Build);
    }

    private static void Build()
    {
        Transform prefabs = SceneBuilder.GameScene();
        var game = SceneBuilder.Add<Farao>("Farao");
        FourCardGame.Buttons(game);
        for (int n = 1; n <= 4; n++)
        {
            cartelaFarao card = Card("cartela" + n + "Farao", game.transform);
            SceneBuilder.Set(game, "Cartela" + n, card.gameObject);
            SceneBuilder.Set(game, "cart_script" + n, card);
        }
        game.apCtrl = SceneBuilder.Add<ApostaCtrl>("apTab", game.transform);
        game.apCtrl.gameObject.AddComponent<Animator>();
        game.apTab = game.apCtrl.gameObject;
        game.bola = Ball("bola", prefabs);
        game.bola2 = Ball("bola2", prefabs);
        game.bola3 = Ball("bola3", prefabs);
        game.extraGratis = FourCardGame.Objects("extraGratis", 9, game.transform);
        SceneBuilder.Fill(game);
        SceneBuilder.Add<AudioSource>("sndPainel").clip = new AudioClip { name = "sndPainel" };
        game.txtAposta.gameObject.AddComponent<piscaFarao>();
        FourCardGame.Labels(game);
    }

    /// <summary>A card of 15 cells (Ctrl and its Animator, the number's Text), the angel with its
    /// Animator and a label coloured by CorFarao.</summary>
    private static cartelaFarao Card(string name, Transform parent)
    {
        var card = SceneBuilder.Add<cartelaFarao>(name, parent);
        card.ctl = Enumerable.Range(0, 15).Select(i => SceneBuilder.Add<Ctrl>("ped" + i, card.transform)).ToArray();
        card.ped = card.ctl.Select(c => c.gameObject).ToArray();
        card.num = card.ped.Select(p => SceneBuilder.Label("num", p.transform)).ToArray();
        foreach (GameObject cell in card.ped) cell.AddComponent<Animator>();
        card.angel = SceneBuilder.Add<AngelScript>("angel", card.transform);
        card.angel.gameObject.AddComponent<Animator>();
        SceneBuilder.Label("legenda", card.transform).gameObject.AddComponent<CorFarao>();
        return SceneBuilder.Fill(card);
    }

    /// <summary>A ball: its number's Text and the Rigidbody2D that slides it along the frame.</summary>
    private static GameObject Ball(string name, Transform prefabs)
    {
        GameObject ball = SceneBuilder.Add<Rigidbody2D>(name, prefabs).gameObject;
        SceneBuilder.Label("num", ball.transform);
        return ball;
    }
}

/// <summary>What Pharaos, Show Ball, Nine Balls, Silver Ball and Pachinko share (same field names): the six buttons,
/// the labels of play, turbo and auto (not in Pachinko), and rows of numbered objects.</summary>
public static class FourCardGame
{
    /// <summary>The buttons the game locks and unlocks (before Fill).</summary>
    public static void Buttons(MonoBehaviour game)
    {
        foreach (string name in new[] { "btnJoga", "btnTurbo", "btnAposta", "btnTroca", "btnAuto", "btnMenu" })
            SceneBuilder.Set(game, name, SceneBuilder.Add<Button>(name, game.transform).gameObject);
    }

    /// <summary>The button labels the game switches (after Fill).</summary>
    public static void Labels(MonoBehaviour game)
    {
        ((Text)SceneBuilder.Get(game, "txtJoga")).text = "Joga";
        ((Text)SceneBuilder.Get(game, "txtTurbo")).text = "Turbo";
        ((Text)SceneBuilder.Get(game, "txtAuto")).text = "Joga \nAuto";
    }

    public static GameObject[] Objects(string name, int count, Transform parent)
    {
        return Enumerable.Range(0, count).Select(i => SceneBuilder.Obj(name + i, parent)).ToArray();
    }

    public static T[] Row<T>(string name, int count, Transform parent) where T : Component
    {
        return Objects(name, count, parent).Select(g => g.AddComponent<T>()).ToArray();
    }
}
