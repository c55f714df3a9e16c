// Stand-in for the Mr1 waypoint package: the scene's named paths of points.
using System.Collections.Generic;
using UnityEngine;

namespace Mr1
{
    /// <summary>
    /// Holds the level's paths; the latest one awake is the instance.
    /// </summary>
    public class WaypointManager : MonoBehaviour
    {
        public static WaypointManager instance;

        public List<PathData> pathList = new List<PathData>();

        void Awake()
        {
            instance = this;
        }

        /// <summary>The path with that name, or null.</summary>
        public PathData GetPathData(string name)
        {
            for (int i = 0; i < pathList.Count; i++)
            {
                if (pathList[i].pathName == name)
                    return pathList[i];
            }
            return null;
        }
    }
}
