// Stand-in for the EasyTouch input package: touch and gesture events raised from the frame's mouse input.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>
    /// Static gesture events. Adding a handler starts the hidden input reader.
    /// </summary>
    public class EasyTouch
    {
        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);
        public delegate void SimpleTapHandler(Gesture gesture);
        public delegate void SwipeEndHandler(Gesture gesture);

        public enum GestureType
        {
            None,
            Tap,
            Drag,
            Swipe
        }

        public enum SwipeDirection
        {
            None,
            Left,
            Right,
            Up,
            Down
        }

        static TouchDownHandler touchDown;
        static TouchUpHandler touchUp;
        static SimpleTapHandler simpleTap;
        static SwipeEndHandler swipeEnd;

        /// <summary>Raised on the press and on every frame the touch is held, with the move since the last frame.</summary>
        public static event TouchDownHandler On_TouchDown
        {
            add { EasyTouchInput.Ensure(); touchDown += value; }
            remove { touchDown -= value; }
        }

        /// <summary>Raised when the touch is released.</summary>
        public static event TouchUpHandler On_TouchUp
        {
            add { EasyTouchInput.Ensure(); touchUp += value; }
            remove { touchUp -= value; }
        }

        /// <summary>Raised on a release close to where the touch was pressed.</summary>
        public static event SimpleTapHandler On_SimpleTap
        {
            add { EasyTouchInput.Ensure(); simpleTap += value; }
            remove { simpleTap -= value; }
        }

        /// <summary>Raised on a release after a longer move, with the direction of the move.</summary>
        public static event SwipeEndHandler On_SwipeEnd
        {
            add { EasyTouchInput.Ensure(); swipeEnd += value; }
            remove { swipeEnd -= value; }
        }

        internal static void RaiseTouchDown(Gesture g)
        {
            TouchDownHandler h = touchDown;
            if (h != null)
                h(g);
        }

        internal static void RaiseTouchUp(Gesture g)
        {
            TouchUpHandler h = touchUp;
            if (h != null)
                h(g);
        }

        internal static void RaiseSimpleTap(Gesture g)
        {
            SimpleTapHandler h = simpleTap;
            if (h != null)
                h(g);
        }

        internal static void RaiseSwipeEnd(Gesture g)
        {
            SwipeEndHandler h = swipeEnd;
            if (h != null)
                h(g);
        }
    }
}
