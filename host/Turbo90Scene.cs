using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Turbo 90, scene "Turbo90": TurboScript with its four cards (CartelaTurbo), the ball
/// prefabs that roll to the end markers (myPathTurbo), the blinking prize table and the managers.</summary>
public static class Turbo90Scene
{
    public static void Register()
    {
        Engine.RegisterScene("Turbo90", Build);
    }

    public static void Build()
    {
        Transform prefabs = SceneBuilder.GameScene();
        var game = SceneBuilder.Add<TurboScript>("Turbo90");
        Transform root = game.transform;

        game.fim = TurboLayout.Marker("fim", root, -1f, 3f);
        game.fim2 = TurboLayout.Marker("fim2", root, -1f, 2f);
        game.startPos = TurboLayout.Marker("startPos", root, 8f, 0f).gameObject;
        game.bola1 = TurboLayout.Ball<myPathTurbo>("bola1", prefabs, game.fim, game.fim.gameObject);
        game.bola2 = TurboLayout.Ball<myPathTurbo>("bola2", prefabs, game.fim2, game.fim2.gameObject);
        game.cScript = game.bola1.GetComponent<myPathTurbo>();
        game.extraFim1 = TurboLayout.Marker("extraFim1", root, 5f, 4f);
        game.extraFim2 = TurboLayout.Marker("extraFim2", root, 6f, 4f);
        game.extraFim3 = TurboLayout.Marker("extraFim3", root, 7f, 4f);
        game.Extras = new[] { game.extraFim1, game.extraFim2, game.extraFim3 }
            .Select((end, i) => TurboLayout.Ball<myPathTurbo>("Extra" + (i + 1), prefabs, end, null)).ToArray();

        TurboLayout.Cards<CartelaTurbo>(game, 6);
        TurboLayout.Labels(game, "Aperte Jogar");
        SceneBuilder.Fill(game);
        TurboLayout.Blink<PiscaBingoTurbo>(game.txtBingo);
        TurboLayout.Blink<piscaDuplaTurbo>(game.txtDupla);
        TurboLayout.Blink<PiscaLinhaTurbo>(game.txtLinha);
        TurboLayout.Blink<piscaCantoTurbo>(game.txtCanto);
        TurboLayout.Blink<infoTurbo>(game.txtInfo);
    }
}

/// <summary>What the two sibling games Turbo 90 and Hot Bingo build alike: end markers, ball prefabs with their path, the four cards, the buttons bound
/// to the game's methods, the labels' first texts and the blinking labels.</summary>
public static class TurboLayout
{
    public static Transform Marker(string name, Transform parent, float x, float y)
    {
        Transform marker = SceneBuilder.Obj(name, parent).transform;
        marker.position = new Vector3(x, y, 0f);
        return marker;
    }

    /// <summary>A ball prefab whose path (myPathTurbo or myPathHot) rolls it to `end`; `pfinal` is the
    /// marker it moves on when it arrives, so the next ball stops beside it.</summary>
    public static GameObject Ball<T>(string name, Transform prefabs, Transform end, GameObject pfinal) where T : Component
    {
        T path = SceneBuilder.Add<T>(name, prefabs);
        SceneBuilder.Set(path, "myPath", new[] { end });
        if (pfinal != null) SceneBuilder.Set(path, "pfinal", pfinal);
        SceneBuilder.Fill(path);
        return path.gameObject;
    }

    /// <summary>The game's four cards Cartela1..4 (CartelaTurbo or CartelaHot) on the objects
    /// Cartela_1..4, with the sizes they index: 15 numbers, cell animators and marks, 3 row lines
    /// and the arrows with their animators; `setup` sets what else a card refers to.</summary>
    public static void Cards<T>(MonoBehaviour game, int arrows, System.Action<T> setup = null) where T : Component
    {
        for (int n = 1; n <= 4; n++)
        {
            T card = SceneBuilder.Add<T>("Cartela_" + n, game.transform);
            SceneBuilder.Set(card, "Numero", new Text[15]);
            SceneBuilder.Set(card, "corFundo", new Animator[15]);
            SceneBuilder.Set(card, "xMark", new GameObject[15]);
            SceneBuilder.Set(card, "linhas", new GameObject[3]);
            SceneBuilder.Set(card, "setas", Enumerable.Range(0, arrows)
                .Select(i => SceneBuilder.Add<Animator>("seta" + i, card.transform).gameObject).ToArray());
            setup?.Invoke(card);
            SceneBuilder.Fill(card);
            SceneBuilder.Set(game, "Cartela" + n, card);
            SceneBuilder.Set(game, "Cartela_" + n, card.gameObject);
        }
    }

    /// <summary>The buttons, each bound to the game's method as in the scene, and the labels with
    /// the texts they show before the first round (the prize table at bet 1).</summary>
    public static void Labels(MonoBehaviour game, string info)
    {
        Transform root = game.transform;
        foreach (var (field, method) in new[] { ("btnJoga", "joga"), ("btnTurbo", "Extra"), ("btnAposta", "setAposta"),
                     ("btnTroca", "numera"), ("btnAuto", "btAuto"), ("btnMenu", "showMenu") })
        {
            Button button = SceneBuilder.Add<Button>(field, root);
            button.onClick.AddListener(() => game.GetType().GetMethod(method, new System.Type[0]).Invoke(game, null));
            SceneBuilder.Set(game, field, button.gameObject);
        }
        foreach (var (field, text) in new[] { ("txtInfo", info), ("txtJoga", "Joga"), ("txtTurbo", "Turbo"),
                     ("txtAuto", "Joga \nAuto"), ("txtBingo", "1000"), ("txtDupla", "100"), ("txtLinha", "4"), ("txtCanto", "1") })
            SceneBuilder.Set(game, field, SceneBuilder.Label(field, root, text));
    }

    /// <summary>A blinking effect flashing the label, on an object of its own beside it (the blink
    /// hides and shows the label's object).</summary>
    public static void Blink<T>(Text label) where T : Component
    {
        T blink = SceneBuilder.Add<T>(label.name + "Pisca", label.transform.parent);
        SceneBuilder.Set(blink, "flashingText", label);
    }
}
