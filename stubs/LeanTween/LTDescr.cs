// Stand-in for the LeanTween tweening package: the handle of one running tween, with its chained settings.
using System;
using UnityEngine;

/// <summary>
/// One tween: its target, duration, easing and callbacks. Setters return this for chaining.
/// </summary>
public class LTDescr
{
    internal GameObject target;
    internal bool hasTarget;
    internal float time;
    internal float passed;
    internal bool started;
    internal bool done;
    internal bool ignoreTimeScale;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal float valueFrom;
    internal float valueTo;
    internal Action init;
    internal Action<float> apply;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>Called each frame with the current value (value tweens) or the eased progress (others).</summary>
    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    /// <summary>With true the tween runs on unscaled time, so it keeps going while the game is paused.</summary>
    public LTDescr setIgnoreTimeScale(bool ignoreTimeScale)
    {
        this.ignoreTimeScale = ignoreTimeScale;
        return this;
    }
}
