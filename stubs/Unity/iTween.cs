// Stand-in for the iTween animation plug-in: MoveTo adds an iTween component to the target that
// moves it over the given time in its Update (and rests, disabled, when done), and the game's own
// additions fadeInCanvas and fadeOutCanvas fade a CanvasGroup, one step per frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutExpo }

    private Vector3 from;
    private Vector3 to;
    private float duration;
    private float elapsed;
    private EaseType easeType;
    private bool isLocal;
    private int startFrame;

    /// <summary>A table of the key/value pairs given one after the other.</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Moves the target to "position" in "time" seconds (default 1) with "easetype" (default
    /// easeOutExpo), in its parent's space when "isLocal" is true. It replaces a move already running.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        var values = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in args) values[entry.Key.ToString()] = entry.Value;
        iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.startFrame = Engine.frame;
        tween.elapsed = 0f;
        tween.isLocal = values["isLocal"] is bool local && local;
        tween.from = tween.isLocal ? target.transform.localPosition : target.transform.position;
        tween.to = (Vector3)values["position"];
        tween.duration = values.ContainsKey("time") ? Convert.ToSingle(values["time"]) : 1f;
        tween.easeType = values["easetype"] is EaseType ease ? ease : EaseType.easeOutExpo;
        tween.enabled = true;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    /// <summary>Shows the canvas and raises its CanvasGroup alpha to 1 over that time.</summary>
    public static IEnumerator fadeInCanvas(GameObject canvas, float time)
    {
        canvas.SetActive(true);
        CanvasGroup group = canvas.GetComponent<CanvasGroup>();
        while (group.alpha < 1f)
        {
            group.alpha = time > 0f ? Mathf.Min(group.alpha + Time.deltaTime / time, 1f) : 1f;
            yield return null;
        }
    }

    /// <summary>Lowers the canvas's CanvasGroup alpha to 0 over that time, then hides the canvas.</summary>
    public static IEnumerator fadeOutCanvas(GameObject canvas, float time)
    {
        CanvasGroup group = canvas.GetComponent<CanvasGroup>();
        while (group.alpha > 0f)
        {
            group.alpha = time > 0f ? Mathf.Max(group.alpha - Time.deltaTime / time, 0f) : 0f;
            yield return null;
        }
        canvas.SetActive(false);
    }

    /// <summary>Advances the move from the frame after MoveTo, ending exactly at the target.</summary>
    private void Update()
    {
        if (Engine.frame == startFrame) return;
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Min(elapsed / duration, 1f) : 1f;
        Vector3 position = t < 1f ? from + (to - from) * Ease(t) : to;
        if (isLocal) transform.localPosition = position;
        else transform.position = position;
        if (t >= 1f) enabled = false;
    }

    private float Ease(float t)
    {
        return easeType == EaseType.easeOutExpo ? 1f - (float)Math.Pow(2, -10 * t) : t;
    }
}
