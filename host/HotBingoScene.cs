/*
 * Builds the scene on TurboLayout's helpers, making the end markers and extra slots first, since
 * the balls are created pointing at them. The top, the three cards and the labels follow. Fill
 * runs on the game after those fields are set, and the blink components go onto the prize labels
 * it filled.
 */
using System.Linq;
using UnityEngine;

/// <summary>Hot Bingo, scene "HotBingo": the Turbo 90 layout (TurboLayout) with HotBingo, its
/// cards (CartelaHot), nine ball prefabs over four end markers (myPathHot), nine extra slots, the
/// spinning top (Piao) that the cards show, and the blinking prize table.</summary>
public static class HotBingoScene
{
    public static void Register()
    {
        Engine.RegisterScene("HotBingo", Build);
    }

    public static void Build()
    {
        Transform prefabs = SceneBuilder.GameScene();
        var game = SceneBuilder.Add<HotBingo>("HotBingo");
        Transform root = game.transform;

        // When i is 1 the marker is named "fim", otherwise "fim2" to "fim4". Odd i pass -1 and
        // even i pass -8, and the last argument runs 3, 2, 1, 0.
        Transform[] ends = Enumerable.Range(1, 4)
            .Select(i => TurboLayout.Marker(i == 1 ? "fim" : "fim" + i, root, (i % 2 == 1 ? -1f : -8f), 4f - i)).ToArray();
        game.fim = ends[0]; game.fim2 = ends[1]; game.fim3 = ends[2]; game.fim4 = ends[3];
        game.startPos = TurboLayout.Marker("startPos", root, 8f, 0f).gameObject;
        // (i - 1) % 4 cycles the nine balls over the four ends: bola1, bola5 and bola9 go to fim,
        // and bola4 and bola8 go to fim4.
        GameObject[] balls = Enumerable.Range(1, 9)
            .Select(i => TurboLayout.Ball<myPathHot>("bola" + i, prefabs, ends[(i - 1) % 4], ends[(i - 1) % 4].gameObject)).ToArray();
        foreach (int i in Enumerable.Range(1, 9)) SceneBuilder.Set(game, "bola" + i, balls[i - 1]);
        game.cScript = balls[0].GetComponent<myPathHot>();
        Transform[] slots = Enumerable.Range(1, 9).Select(i => TurboLayout.Marker("extraFim" + i, root, i, 5f)).ToArray();
        foreach (int i in Enumerable.Range(1, 9)) SceneBuilder.Set(game, "extraFim" + i, slots[i - 1]);
        // Extra balls end at their own slot and pass null where the main balls pass the end's
        // object.
        game.Extras = slots.Select((end, i) => TurboLayout.Ball<myPathHot>("Extra" + (i + 1), prefabs, end, null)).ToArray();

        var piao = SceneBuilder.Add<Piao>("Piao", root);
        piao.gameObject.AddComponent<Animator>();
        piao.piao = piao.gameObject;
        piao.gameObject.SetActive(false);
        game.piao = piao;

        TurboLayout.Cards<CartelaHot>(game, 3, card => card.piao = piao.gameObject);
        TurboLayout.Labels(game, "0");
        SceneBuilder.Fill(game);
        TurboLayout.Blink<PiscaBingoHot>(game.txtBingo);
        TurboLayout.Blink<HotpiscaDupla>(game.txtDupla);
        TurboLayout.Blink<HotPiscaLinha>(game.txtLinha);
        TurboLayout.Blink<piscaCantoHot>(game.txtCanto);
        TurboLayout.Blink<SuperLinha>(SceneBuilder.Label("txtSuperLinha", root, "SUPER LINHA"));
        SceneBuilder.Add<varcolorHot>("varcolorHot");
    }
}
