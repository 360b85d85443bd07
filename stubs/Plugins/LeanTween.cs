// Small replacement of LeanTween, written from the game's callers: move, moveX, moveY, scale,
// rotate and alpha tweens that run over the engine stand-in's frames (Time.deltaTime), with
// setOnComplete and setEase. Each tween sets its final value at the end, then calls onComplete.
// A tween whose object was destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only linear and easeOutQuad exist in this stub; LeanTween's LeanTweenType offers many more
/// curves, such as easeInQuad and easeOutCubic.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutQuad
}

public class LTDescr
{
    internal GameObject target;
    internal float time;
    internal float passed;
    internal Action<float> apply;
    internal Action onComplete;
    internal LeanTweenType ease = LeanTweenType.linear;

    /// <summary>
    /// Only the Action form exists here; LeanTween also has a setOnComplete overload that takes an
    /// Action&lt;object&gt; and a parameter.
    /// </summary>
    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static readonly Action step = Step;
    static readonly Func<bool> busy = () => tweens.Count > 0;

    public static LTDescr move(RectTransform rt, Vector3 to, float time)
    {
        Vector2 from = rt.anchoredPosition;
        Vector2 end = to;
        return Add(rt.gameObject, time, t => rt.anchoredPosition = from + (end - from) * t);
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        Vector3 from = tr.position;
        return Add(go, time, t => tr.position = Vector3.Lerp(from, to, t));
    }

    public static LTDescr moveX(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        float from = tr.position.x;
        return Add(go, time, t =>
        {
            Vector3 p = tr.position;
            tr.position = new Vector3(from + (to - from) * t, p.y, p.z);
        });
    }

    public static LTDescr moveY(RectTransform rt, float to, float time)
    {
        float from = rt.anchoredPosition.y;
        return Add(rt.gameObject, time, t =>
        {
            Vector2 p = rt.anchoredPosition;
            rt.anchoredPosition = new Vector2(p.x, from + (to - from) * t);
        });
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        Vector3 from = tr.localScale;
        return Add(go, time, t => tr.localScale = Vector3.Lerp(from, to, t));
    }

    public static LTDescr rotate(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        Vector3 from = tr.localEulerAngles;
        return Add(go, time, t => tr.localEulerAngles = Vector3.Lerp(from, to, t));
    }

    // Fades the Graphic on the object.
    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        Graphic g = rt.GetComponent<Graphic>();
        float from = g != null ? g.color.a : to;
        return Add(rt.gameObject, time, t =>
        {
            if (g != null)
            {
                Color c = g.color;
                c.a = from + (to - from) * t;
                g.color = c;
            }
        });
    }

    static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        // Host.Reset empties Ticks and BusyChecks along with the scene: tweens left from before
        // belong to the dropped scene.
        if (!Host.Ticks.Contains(step))
        {
            tweens.Clear();
            Host.Ticks.Add(step);
        }
        if (!Host.BusyChecks.Contains(busy))
            Host.BusyChecks.Add(busy);
        LTDescr d = new LTDescr();
        d.target = target;
        d.time = time;
        d.apply = apply;
        tweens.Add(d);
        return d;
    }

    static void Step()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.target == null)
            {
                tweens.Remove(d);
                continue;
            }
            d.passed += dt;
            float t = d.time <= 0f ? 1f : Math.Min(1f, d.passed / d.time);
            if (t < 1f && d.ease == LeanTweenType.easeOutQuad)
                t = 1f - (1f - t) * (1f - t);
            try
            {
                d.apply(t);
                if (t >= 1f)
                {
                    tweens.Remove(d);
                    if (d.onComplete != null)
                        d.onComplete();
                }
            }
            catch (Exception e)
            {
                tweens.Remove(d);
                string line = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
                Host.Errors.Add(line);
                Debug.LogError(line);
            }
        }
    }
}
