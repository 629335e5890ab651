// Replacement of the LeanTween tweening library: the calls the game makes, written from their
// use. Tweens advance once a frame and end on the exact target; a time of 0 or less ends on
// the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only three ease types exist in this stub; the library defines many more, such as easeOutQuad.
/// </summary>
public enum LeanTweenType { linear, easeOutSine, easeInSine }

public class LTDescr
{
    internal GameObject target;
    internal Action<float> apply;
    internal float time, elapsed;
    internal LeanTweenType ease;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action call)
    {
        onComplete = call;
        return this;
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr value(GameObject go, Action<float> callOnUpdate, float from, float to, float time) =>
        Add(go, t => callOnUpdate(from + (to - from) * t), time);

    public static LTDescr alpha(RectTransform rect, float to, float time)
    {
        Image image = rect.GetComponent<Image>();
        float from = image.color.a;
        return Add(rect.gameObject, t => image.color = new Color(image.color.r, image.color.g, image.color.b, from + (to - from) * t), time);
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Vector3 from = go.transform.localScale;
        return Add(go, t => go.transform.localScale = from + (to - from) * t, time);
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        Vector3 from = go.transform.localPosition;
        return Add(go, t => go.transform.localPosition = from + (to - from) * t, time);
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        float from = go.transform.localPosition.y;
        return Add(go, t => go.transform.localPosition = new Vector3(go.transform.localPosition.x, from + (to - from) * t, go.transform.localPosition.z), time);
    }

    public static void cancel(GameObject go) => tweens.RemoveAll(d => ReferenceEquals(d.target, go));

    static LTDescr Add(GameObject go, Action<float> apply, float time)
    {
        LTDescr d = new LTDescr { target = go, apply = apply, time = time };
        tweens.Add(d);
        return d;
    }

    internal static void Advance()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d)) continue;
            if (!d.target)
            {
                tweens.Remove(d);
                continue;
            }
            d.elapsed += Time.deltaTime;
            float t = d.time <= 0 || d.elapsed >= d.time ? 1 : d.elapsed / d.time;
            if (t < 1 && d.ease == LeanTweenType.easeOutSine) t = MathF.Sin(t * MathF.PI / 2);
            if (t < 1 && d.ease == LeanTweenType.easeInSine) t = 1 - MathF.Cos(t * MathF.PI / 2);
            Engine.Safe(() => d.apply(t));
            if (t < 1) continue;
            tweens.Remove(d);
            if (d.onComplete != null) Engine.Safe(d.onComplete);
        }
    }
}
