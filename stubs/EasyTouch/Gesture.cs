// Stand-in for the EasyTouch input package: the data handed to every gesture event.
namespace HedgehogTeam.EasyTouch
{
    /// <summary>
    /// A touch event; swipe is set for swipe gestures.
    /// </summary>
    public class Gesture : BaseFinger
    {
        public EasyTouch.SwipeDirection swipe;
    }
}
