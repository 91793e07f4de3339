// Stand-in for the LeanTween animation plug-in: move, moveLocalX and moveLocalY tween a GUI rect
// or an object's local position over the given time, driven by the Update of a LeanTween
// component on one hidden object "~LeanTween", as the plug-in does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuad }

/// <summary>A GUI rect that LeanTween can move; rect is where it is now.</summary>
public class LTRect
{
    public LTRect(float x, float y, float width, float height)
    {
        rect = new Rect(x, y, width, height);
    }

    public Rect rect { get; internal set; }
}

/// <summary>One running tween: from a start to an end value over a time, with an ease.</summary>
public class LTDescr
{
    private readonly GameObject owner;
    private readonly Vector3 from;
    private readonly Vector3 to;
    private readonly float time;
    private readonly Action<Vector3> apply;
    private float passed;
    private LeanTweenType ease = LeanTweenType.linear;

    internal LTDescr(GameObject owner, Vector3 from, Vector3 to, float time, Action<Vector3> apply)
    {
        this.owner = owner;
        this.from = from;
        this.to = to;
        this.time = time;
        this.apply = apply;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    /// <summary>Advances by that many seconds; false once finished or its object is gone.</summary>
    internal bool Step(float seconds)
    {
        if (owner != null && !owner) return false;
        passed += seconds;
        float t = time > 0f ? Mathf.Min(passed / time, 1f) : 1f;
        float eased = ease == LeanTweenType.easeOutQuad ? t * (2f - t) : t;
        apply(t < 1f ? from + (to - from) * eased : to);
        return t < 1f;
    }
}

public class LeanTween : MonoBehaviour
{
    private static LeanTween instance;
    private readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr move(LTRect ltRect, Vector2 to, float time)
    {
        Rect r = ltRect.rect;
        return Add(new LTDescr(null, new Vector2(r.x, r.y), to, time,
            v => ltRect.rect = new Rect(v.x, v.y, ltRect.rect.width, ltRect.rect.height)));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 start = t.localPosition;
        return Add(new LTDescr(gameObject, start, new Vector3(to, start.y, start.z), time,
            v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z)));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 start = t.localPosition;
        return Add(new LTDescr(gameObject, start, new Vector3(start.x, to, start.z), time,
            v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z)));
    }

    /// <summary>Hands the tween to the hidden driver object, made on first use.</summary>
    private static LTDescr Add(LTDescr tween)
    {
        if (!instance)
        {
            var driver = new GameObject("~LeanTween");
            DontDestroyOnLoad(driver);
            instance = driver.AddComponent<LeanTween>();
        }
        instance.tweens.Add(tween);
        return tween;
    }

    private void Update()
    {
        foreach (LTDescr tween in tweens.ToList())
            if (!tween.Step(Time.deltaTime)) tweens.Remove(tween);
    }
}
