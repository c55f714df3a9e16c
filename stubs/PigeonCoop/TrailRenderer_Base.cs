// Stand-in for the PigeonCoop Better Trails package: the base of trail effects, which records the points it leaves behind.
using System.Collections.Generic;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    /// <summary>
    /// While Emit is on, records the object's position each frame; ClearSystem wipes them.
    /// </summary>
    public class TrailRenderer_Base : MonoBehaviour
    {
        public bool Emit = true;

        protected readonly List<Vector3> points = new List<Vector3>();

        protected virtual void Update()
        {
            if (Emit)
                points.Add(transform.position);
        }

        /// <summary>Drops every recorded point and sets whether the trail keeps emitting.</summary>
        public void ClearSystem(bool emitState)
        {
            points.Clear();
            Emit = emitState;
        }
    }
}
