// Stand-in for the LeanTween tweening package: tweens of position, scale, rotation, UI colour and plain values, advanced each engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static entry points; each call starts a tween and returns its LTDescr.
/// </summary>
public class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTweenRunner runner;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.position, r => t.position = Lerp(from, to, r));
    }

    /// <summary>Moves along the polyline through the points, at an even pace over its length.</summary>
    public static LTDescr move(GameObject gameObject, Vector3[] path, float time)
    {
        Transform t = gameObject.transform;
        Vector3[] pts = (Vector3[])path.Clone();
        // The points are followed as straight segments at an even pace along their total length,
        // unlike LeanTween, whose move with a point array reads them as a Bezier curve given in
        // groups of four points.
        return Add(gameObject, time, null, r => t.position = PointOnPath(pts, r));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.localPosition, r => t.localPosition = Lerp(from, to, r));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () => from = t.localPosition.x, r =>
        {
            Vector3 p = t.localPosition;
            p.x = from + (to - from) * r;
            t.localPosition = p;
        });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () => from = t.localPosition.y, r =>
        {
            Vector3 p = t.localPosition;
            p.y = from + (to - from) * r;
            t.localPosition = p;
        });
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = 0f;
        return Add(gameObject, time, () => from = t.position.y, r =>
        {
            Vector3 p = t.position;
            p.y = from + (to - from) * r;
            t.position = p;
        });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.localScale, r => t.localScale = Lerp(from, to, r));
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        return scale(rectTransform.gameObject, to, time);
    }

    /// <summary>Turns the euler angles from their current values to the given ones.</summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.eulerAngles, r => t.eulerAngles = Lerp(from, to, r));
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = t.localEulerAngles, r => t.localEulerAngles = Lerp(from, to, r));
    }

    /// <summary>Tweens a number; setOnUpdate receives the current value.</summary>
    public static LTDescr value(float from, float to, float time)
    {
        LTDescr d = Add(null, time, null, null);
        d.valueFrom = from;
        d.valueTo = to;
        return d;
    }

    /// <summary>Tweens the colour of the Graphic on the RectTransform, if it has one.</summary>
    public static LTDescr color(RectTransform rectTransform, Color to, float time)
    {
        Graphic g = rectTransform.GetComponent<Graphic>();
        Color from = to;
        return Add(rectTransform.gameObject, time, () => { if (g != null) from = g.color; }, r =>
        {
            if (g != null)
                g.color = new Color(from.r + (to.r - from.r) * r, from.g + (to.g - from.g) * r, from.b + (to.b - from.b) * r, from.a + (to.a - from.a) * r);
        });
    }

    /// <summary>Tweens only the alpha of the Graphic on the RectTransform, if it has one.</summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        Graphic g = rectTransform.GetComponent<Graphic>();
        float from = to;
        return Add(rectTransform.gameObject, time, () => { if (g != null) from = g.color.a; }, r =>
        {
            if (g != null)
            {
                Color c = g.color;
                c.a = from + (to - from) * r;
                g.color = c;
            }
        });
    }

    /// <summary>Stops every tween on the object without calling onComplete.</summary>
    public static void cancel(GameObject gameObject)
    {
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            if (tweens[i].hasTarget && tweens[i].target == gameObject)
            {
                tweens[i].done = true;
                tweens.RemoveAt(i);
            }
        }
    }

    /// <summary>Stops every running tween without calling onComplete.</summary>
    public static void cancelAll()
    {
        for (int i = 0; i < tweens.Count; i++)
            tweens[i].done = true;
        tweens.Clear();
    }

    static LTDescr Add(GameObject target, float time, Action init, Action<float> apply)
    {
        if (runner == null)
        {
            // A runner that is gone took its world with it; its tweens go too.
            tweens.Clear();
            GameObject go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        LTDescr d = new LTDescr();
        d.target = target;
        d.hasTarget = target != null;
        d.time = time;
        d.init = init;
        d.apply = apply;
        tweens.Add(d);
        return d;
    }

    /// <summary>Advances every tween by one frame; called by the runner.</summary>
    internal static void Step()
    {
        LTDescr[] list = tweens.ToArray();
        for (int i = 0; i < list.Length; i++)
        {
            LTDescr d = list[i];
            if (d.done)
                continue;
            if (d.hasTarget && d.target == null)
            {
                d.done = true;
                tweens.Remove(d);
                continue;
            }
            if (!d.started)
            {
                d.started = true;
                if (d.init != null)
                    d.init();
            }
            d.passed += d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = d.time <= 0f ? 1f : Mathf.Clamp01(d.passed / d.time);
            float r = Ease(d.ease, t);
            if (d.apply != null)
                d.apply(r);
            if (d.onUpdate != null)
                d.onUpdate(d.hasTarget || d.apply != null ? r : d.valueFrom + (d.valueTo - d.valueFrom) * r);
            if (t >= 1f && !d.done)
            {
                d.done = true;
                tweens.Remove(d);
                if (d.onComplete != null)
                    d.onComplete();
            }
        }
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float r)
    {
        return a + (b - a) * r;
    }

    static Vector3 PointOnPath(Vector3[] pts, float r)
    {
        if (pts.Length == 1)
            return pts[0];
        float total = 0f;
        for (int i = 1; i < pts.Length; i++)
            total += Vector3.Distance(pts[i - 1], pts[i]);
        float along = total * r;
        for (int i = 1; i < pts.Length; i++)
        {
            float seg = Vector3.Distance(pts[i - 1], pts[i]);
            if (along <= seg || i == pts.Length - 1)
                return seg <= 0f ? pts[i] : Lerp(pts[i - 1], pts[i], along / seg);
            along -= seg;
        }
        return pts[pts.Length - 1];
    }

    static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeOutBack:
                // Overshoots past the end and settles back (standard back constant 1.70158).
                const float s = 1.70158f;
                float u = t - 1f;
                return 1f + u * u * ((s + 1f) * u + s);
            default:
                return t;
        }
    }
}

/// <summary>
/// Hidden object that steps the tweens once per engine frame.
/// </summary>
internal sealed class LeanTweenRunner : MonoBehaviour
{
    void Update()
    {
        LeanTween.Step();
    }
}
