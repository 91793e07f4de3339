using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Pachinko game, scene "Pachinko": Pachinko with its four CartelaPachinko cards (their
/// mini cards, prize markers and the shared P A C H I N K O letters), the ball prefabs with their
/// paths, the extra-ball offer, the managers and the statistics overlay.</summary>
public static class PachinkoScene
{
    public static void Register()
    {
        Engine.RegisterScene("Pachinko", Build);
    }

    public static void Build()
    {
        Transform prefabs = SceneBuilder.GameScene();

        // The cards come first: their Start makes the prize markers that Pachinko's Start resets.
        var letters = SceneBuilder.Add<Letras>("Letras");
        letters.letras = "PACHINKO".Select(c => SceneBuilder.Obj(c.ToString(), letters.transform)).ToArray();
        GameObject marker = PrizeMarker(prefabs);
        Text won = SceneBuilder.Label("txtGanho");
        CartelaPachinko[] cards = Enumerable.Range(1, 4).Select(n => Card("Cartela" + n, marker, won)).ToArray();

        var game = SceneBuilder.Add<Pachinko>("Pachinko");
        Transform board = game.transform;
        game.txtGanho = won;
        game.Cartela1 = cards[0];
        game.Cartela2 = cards[1];
        game.Cartela3 = cards[2];
        game.Cartela4 = cards[3];
        game.Cartela_1 = cards[0].gameObject;
        game.Cartela_2 = cards[1].gameObject;
        game.Cartela_3 = cards[2].gameObject;
        game.Cartela_4 = cards[3].gameObject;
        FourCardGame.Buttons(game);
        game.filaAni = SceneBuilder.Add<Animator>("filaAni", board).gameObject;
        game.animadas = Enumerable.Range(0, 10).Select(i => SceneBuilder.Add<Animator>("animada" + i, board).gameObject).ToArray();
        game.txtVPremios = new Text[12];

        // The balls fall from startPos along their path to the end marker of their row of eight,
        // which moves on by one ball after each; the six stuck balls loop on a path of their own.
        game.startPos = SceneBuilder.Obj("startPos", board);
        game.startPos.transform.position = new Vector3(0f, 5f, 0f);
        var ends = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            ends[i] = SceneBuilder.Obj("fim" + (i + 1), board).transform;
            ends[i].position = new Vector3(-2f, -0.5f * i, 0f);
            SceneBuilder.Set(game, i == 0 ? "fim" : "fim" + (i + 1), ends[i]);
        }
        for (int i = 0; i < 6; i++)
        {
            GameObject ball = Ball("bola" + (i + 1), prefabs, ends[i]);
            ball.AddComponent<AudioSource>();
            SceneBuilder.Set(game, "bola" + (i + 1), ball);
        }
        game.Extras = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            GameObject slot = SceneBuilder.Obj("extraX" + (i + 1), board);
            slot.transform.position = new Vector3(2f + 0.5f * i, 0f, 0f);
            SceneBuilder.Set(game, "extraX" + (i + 1), slot);
            SceneBuilder.Set(game, "extraFim" + (i + 1), slot.transform);
            game.Extras[i] = Ball("Extra" + (i + 1), prefabs, slot.transform);
        }
        game.bolasPresas = new animada[6];
        for (int i = 0; i < 6; i++)
        {
            var stuck = SceneBuilder.Add<animada>("bolaPresa" + (i + 1), board);
            stuck.myPath = new[] { SceneBuilder.Obj("ponto", stuck.transform).transform };
            game.bolasPresas[i] = SceneBuilder.Fill(stuck);
        }
        SceneBuilder.Fill(game);
    }

    /// <summary>A card: 25 cells (number and background), the prize table with its highlights and
    /// mini cards, the won-prize markers and the prize sounds.</summary>
    private static CartelaPachinko Card(string name, GameObject marker, Text won)
    {
        var card = SceneBuilder.Add<CartelaPachinko>(name);
        card.posPremio = marker;
        card.txtGanhoMain = won;
        card.Numero = new Text[25];
        card.corFundo = new Animator[25];
        card.txtPremios = new Text[12];
        card.destaques = new GameObject[12];
        card.linhas = new GameObject[5];
        card.MiniCartela = Enumerable.Range(0, 12).Select(i =>
        {
            var mini = SceneBuilder.Add<miniCartela>("MiniCartela" + i, card.transform);
            mini.pedras = new Animator[25];
            return SceneBuilder.Fill(mini);
        }).ToArray();
        SceneBuilder.Fill(card);
        foreach (var f in typeof(CartelaPachinko).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
            ((AudioSource)f.GetValue(card)).clip = new AudioClip { name = f.Name };
        card.posP = new GameObject[25];
        card.posP_script = new Pos_premios[25];
        return card;
    }

    /// <summary>The prefab of a cell's won-prize marker: up to three glowing prize slots and a total.</summary>
    private static GameObject PrizeMarker(Transform prefabs)
    {
        var marker = SceneBuilder.Add<Pos_premios>("PosPremio", prefabs);
        marker.cores = new Color32[8];
        marker.pos = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject slot = SceneBuilder.Add<SpriteRenderer>("pos" + i, marker.transform).gameObject;
            slot.AddComponent<Animator>();
            return slot;
        }).ToArray();
        return SceneBuilder.Fill(marker).gameObject;
    }

    /// <summary>A ball prefab whose path ends at the given marker.</summary>
    private static GameObject Ball(string name, Transform prefabs, Transform end)
    {
        var path = SceneBuilder.Add<myPathPachinko>(name, prefabs);
        path.myPath = new[] { end };
        path.pfinal = end.gameObject;
        return SceneBuilder.Fill(path).gameObject;
    }
}
