// Stand-in for the DOTween tweening package: src imports DG.Tweening without using it, so only the namespace is needed.
namespace DG.Tweening
{
    /// <summary>
    /// Placeholder so the namespace exists.
    /// </summary>
    public static class DOTween
    {
    }
}
