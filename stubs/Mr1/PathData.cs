// Stand-in for the Mr1 waypoint package: one named path of points.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mr1
{
    /// <summary>
    /// A path name and its points in world space, in order.
    /// </summary>
    [Serializable]
    public class PathData
    {
        public string pathName;
        public List<Vector3> linePoints = new List<Vector3>();
    }
}
