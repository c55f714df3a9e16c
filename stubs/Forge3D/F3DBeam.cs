// Stand-in for the Forge3D effects package: a beam effect whose length is capped by MaxBeamLength.
using UnityEngine;

namespace Forge3D
{
    /// <summary>
    /// Beam effect; callers set how far it reaches.
    /// </summary>
    public class F3DBeam : MonoBehaviour
    {
        public float MaxBeamLength = 20f;
    }
}
