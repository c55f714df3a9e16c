// Stand-in for the LeanTween tweening package: the easing curves a tween can use.
/// <summary>
/// Easing curves; linear is the default.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeInOutQuad,
    easeInCubic,
    easeOutCubic,
    easeOutBack
}
