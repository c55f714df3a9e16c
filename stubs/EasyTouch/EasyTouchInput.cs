// Stand-in for the EasyTouch input package: the hidden reader that turns mouse button 0 into touch gestures.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>
    /// Reads the mouse each frame and raises the EasyTouch events.
    /// </summary>
    internal sealed class EasyTouchInput : MonoBehaviour
    {
        /// <summary>Moves up to this many pixels still count as a tap; longer ones are swipes.</summary>
        const float TapTolerance = 15f;

        static EasyTouchInput instance;

        bool pressing;
        Vector2 startPosition;
        Vector2 lastPosition;

        internal static void Ensure()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("~EasyTouch");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<EasyTouchInput>();
            }
        }

        void Update()
        {
            Vector2 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                pressing = true;
                startPosition = pos;
                lastPosition = pos;
            }
            if (!pressing)
                return;
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
            {
                EasyTouch.RaiseTouchDown(Make(pos, pos - lastPosition));
                lastPosition = pos;
            }
            if (Input.GetMouseButtonUp(0))
            {
                pressing = false;
                EasyTouch.RaiseTouchUp(Make(pos, pos - lastPosition));
                Vector2 move = pos - startPosition;
                if (move.magnitude <= TapTolerance)
                {
                    EasyTouch.RaiseSimpleTap(Make(pos, pos - lastPosition));
                }
                else
                {
                    Gesture swipe = Make(pos, move);
                    if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
                        swipe.swipe = move.x > 0f ? EasyTouch.SwipeDirection.Right : EasyTouch.SwipeDirection.Left;
                    else
                        swipe.swipe = move.y > 0f ? EasyTouch.SwipeDirection.Up : EasyTouch.SwipeDirection.Down;
                    EasyTouch.RaiseSwipeEnd(swipe);
                }
            }
        }

        static Gesture Make(Vector2 position, Vector2 delta)
        {
            Gesture g = new Gesture();
            g.position = position;
            g.deltaPosition = delta;
            g.pickedObject = Pick(position);
            return g;
        }

        /// <summary>
        /// The object of the 2D collider under the screen point whose object sits closest to the
        /// point: the thing touched rather than a large background around it.
        /// </summary>
        static GameObject Pick(Vector2 screenPosition)
        {
            Camera cam = Camera.main;
            if (cam == null)
                return null;
            Vector2 world = cam.ScreenToWorldPoint(screenPosition);
            Collider2D[] hits = Physics2D.OverlapPointAll(world);
            Collider2D best = null;
            float bestDistance = 0f;
            for (int i = 0; i < hits.Length; i++)
            {
                float distance = Vector2.Distance(hits[i].transform.position, world);
                if (best == null || distance < bestDistance)
                {
                    best = hits[i];
                    bestDistance = distance;
                }
            }
            return best != null ? best.gameObject : null;
        }
    }
}
