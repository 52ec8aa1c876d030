// Plain stand-in for Standard Assets' AutoCam camera rig (its settings made public, as the project's copy has them); it does not move.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class AutoCam : MonoBehaviour
    {
        public enum UpdateType { FixedUpdate, LateUpdate }

        public UpdateType m_UpdateType;
        public float m_TurnSpeed = 1f;
        public bool m_FollowTilt = true;
    }
}
