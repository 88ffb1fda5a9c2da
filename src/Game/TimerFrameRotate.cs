using UnityEngine;

namespace Game
{
    // The round timer's frame, turning while the round runs.
    public class TimerFrameRotate : MonoBehaviour
    {
        // Degrees a second.
        [SerializeField]
        private float m_Speed = 90f;

        private bool m_IsRotating;

        public void StartRotate()
        {
            m_IsRotating = true;
        }

        public void StopRotate()
        {
            m_IsRotating = false;
        }

        private void Update()
        {
            if (m_IsRotating)
            {
                transform.Rotate(Vector3.forward, -m_Speed * Time.deltaTime, Space.Self);
            }
        }
    }
}
