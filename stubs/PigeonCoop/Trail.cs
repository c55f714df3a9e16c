// Stand-in for the PigeonCoop Better Trails package: the plain trail component.
namespace PigeonCoopToolkit.Effects.Trails
{
    /// <summary>
    /// A plain trail.
    /// </summary>
    public class Trail : TrailRenderer_Base
    {
    }
}
