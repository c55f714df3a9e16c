// Stand-in for the EasyTouch input package: the touch data shared by fingers and gestures.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>
    /// Where a touch is, how far it moved since the last frame, and the object under it.
    /// </summary>
    public class BaseFinger
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public GameObject pickedObject;
    }
}
