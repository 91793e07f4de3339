using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>Scene "prizes": a PrizeManager game on four cards; scene "tools": the utility parts,
/// each doing its one thing. PrizeManager, ScreenHelper.ScaleVector and LerpControlledBob have no
/// caller among the game's scripts, so the host's callers below stand in for one; what the
/// stand-in does not show (the screen size, the rectangle OnGUI draws) goes into labels.</summary>
public static class OperatorTools
{
    public static void Register()
    {
        Engine.RegisterScene("prizes", Prizes);
        Engine.RegisterScene("tools", Tools);
    }

    public static void Prizes()
    {
        SceneBuilder.Managers();
        GameObject draw = SceneBuilder.Obj("PrizeDraw");
        for (int i = 1; i <= 4; i++) SceneBuilder.Label("Card" + i, draw.transform);
        draw.AddComponent<PrizeDraw>();
    }

    public static void Tools()
    {
        SceneBuilder.Set(SceneBuilder.Add<ResolutionManager>("ResolutionManager"), "objectsToMaintain",
            new List<Transform> { SceneBuilder.Obj("Background").transform });
        SceneBuilder.Add<EventSystemChecker>("EventSystemChecker");
        SceneBuilder.Add<Text>("Screen").gameObject.AddComponent<ScreenCaller>();

        var skin = SceneBuilder.Add<ReSkinAnimation>("ReSkin");
        skin.spriteSheetName = "ShowBall";
        SceneBuilder.Add<SpriteRenderer>("Ball", skin.transform).sprite = new Sprite { name = "ball" };
        Resources.Pack("Games/ShowBall", new Sprite { name = "ball" });

        SceneBuilder.Add<GUITexture>("ForcedReset").gameObject.AddComponent<ForcedReset>();

        var bob = SceneBuilder.Add<BobCaller>("Bob");
        bob.bob = new LerpControlledBob { BobDuration = 0.5f, BobAmount = 0.2f };
        SceneBuilder.Add<FollowTarget>("Follower").target = bob.transform;

        var slide = SceneBuilder.Add<OldGUISlideImageIn>("Slide");
        slide.grumpy = new Texture2D(100, 100) { name = "grumpy" };
        SceneBuilder.Add<Text>("SlideRect", slide.transform).gameObject.AddComponent<SlideReadout>().slide = slide;
    }
}

/// <summary>The host's caller of PrizeManager: Show Ball's numbers (30 balls and 10 extras on four
/// cards of 15 from 1..90) and some of its prize shapes, levels 1 to 4 and the bingo as level 5.</summary>
public class PrizeDraw : MonoBehaviour
{
    private PrizeManager manager;
    private int cardsAmount;

    private void Start()
    {
        List<int> pool = Enumerable.Range(1, 90).OrderBy(n => Random.value).ToList();
        var cards = Enumerable.Range(0, 4).Select(c => pool.Skip(15 * c).Take(15).OrderBy(n => n).ToList()).ToList();
        cardsAmount = cards.Count;
        for (int c = 0; c < cards.Count; c++)
            transform.Find("Card" + (c + 1)).GetComponent<Text>().text = string.Join(" ", cards[c]);
        manager = new PrizeManager(30, 10, new List<PrizeManager.Prize>
        {
            Prize("Linha Topo", 1, 3, 0, 3, 6, 9, 12),
            Prize("Linha Meio", 1, 3, 1, 4, 7, 10, 13),
            Prize("Linha Baixo", 1, 3, 2, 5, 8, 11, 14),
            Prize("Quad", 2, 40, 3, 6, 9, 4, 10, 5, 8, 11),
            Prize("Duplo X", 2, 40, 0, 6, 12, 4, 10, 2, 8, 14),
            Prize("Linha Dupla 1", 3, 100, 0, 3, 6, 9, 12, 1, 4, 7, 10, 13),
            Prize("M", 3, 100, 0, 1, 2, 4, 8, 10, 12, 13, 14),
            Prize("Perímetro", 4, 750, 0, 1, 2, 3, 5, 6, 8, 9, 11, 12, 13, 14),
            Prize("Duplo Triângulo", 4, 500, 0, 2, 3, 4, 5, 6, 8, 9, 10, 11, 12, 14),
            Prize("Bingo", 5, 1500, Enumerable.Range(0, 15).ToArray())
        });
        manager.SetGameNumbers(cards);
    }

    private static PrizeManager.Prize Prize(string name, int level, int value, params int[] pattern)
    {
        return new PrizeManager.Prize { Name = name, Level = level, Value = value, Probability = 1f, Extra = level > 1, Pattern = pattern };
    }

    public string Raffle(int bid) { return string.Join(" ", manager.Raffle(bid, cardsAmount)); }

    public int RaffleExtra(int bid) { return manager.RaffleExtra(bid); }

    public void GameFinished() { manager.GameFinished(); }
}

/// <summary>The host's caller of ScreenHelper, as MenuScript calls it, also scaling its object by
/// ScaleVector; its label shows the screen size.</summary>
public class ScreenCaller : MonoBehaviour
{
    public void SetResolution(int width, int height)
    {
        ScreenHelper.SetResolution(width, height);
        transform.localScale = ScreenHelper.ScaleVector(Vector3.one);
    }

    private void Update() { GetComponent<Text>().text = Screen.width + "x" + Screen.height; }
}

/// <summary>The host's caller of LerpControlledBob: Bob runs a cycle, and the object is lowered by
/// the offset each frame.</summary>
public class BobCaller : MonoBehaviour
{
    public LerpControlledBob bob;

    public void Bob() { StartCoroutine(bob.DoBobCycle()); }

    private void Update() { transform.localPosition = new Vector3(0f, -bob.Offset(), 0f); }
}

/// <summary>Shows where OnGUI draws the sliding image: its rectangle's x and y.</summary>
public class SlideReadout : MonoBehaviour
{
    public OldGUISlideImageIn slide;

    private void LateUpdate()
    {
        Rect rect = ((LTRect)SceneBuilder.Get(slide, "grumpyRect")).rect;
        GetComponent<Text>().text = rect.x.ToString("F0") + ", " + rect.y.ToString("F0");
    }
}
