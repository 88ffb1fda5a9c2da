using UnityEngine;

namespace Game
{
    // The camera's rig on the catwalk: it keeps up with the walking role until stopped.
    public class ContestCameraFollow : MonoBehaviour
    {
        private Transform m_Target;

        public void Follow(Transform target)
        {
            m_Target = target;
        }

        public void Stop()
        {
            m_Target = null;
        }

        private void LateUpdate()
        {
            if (m_Target != null)
            {
                transform.position = m_Target.position;
            }
        }
    }
}
