/*
 * Drives a 3D delivery box through a show, shake, open and hide cycle using LeanTween tweens, an
 * Animation component and coroutines. Init hides the body and disables the collider. Show turns
 * them back on, activates both particle effects and starts a loop that replays the "shake" clip
 * every two seconds while m_IsShaking is true. Open clears that flag, so the loop ends after its
 * current wait. It then tweens the box to its show pose over 0.4 s and plays "open"; 1.8 s later
 * it plays the open sound and effect and calls the callback. OpenAgain skips the tween and waits
 * only 0.3 s. Hide stops the effects, slides the box away and turns the body off when the move
 * completes.
 */
using ZenmeNia;
using System.Collections;
using System;
using UnityEngine;

namespace Game
{
    public class GamePersonalDeliveryBox : TabTale.GameView
    {
        [SerializeField]
        private Animation m_BodyAnim;
        [SerializeField]
        private ParticleSystem m_ShowEffect;
        [SerializeField]
        private ParticleSystem m_OpenEffect;
        [SerializeField]
        private Collider m_Collider;

        /// <summary>
        /// Loop condition for Shake: Show's coroutine sets it true, and Open sets it false so the
        /// loop exits after its current two-second wait.
        /// </summary>
        private bool m_IsShaking = false;

        /// <summary>
        /// Local-space targets: Open tweens to the show position and rotation, and Hide moves to
        /// the hide position.
        /// </summary>
        private Vector3 m_DeliveryShowTargetPos = new Vector3(0, 0.13f, 0.6f);
        private Vector3 m_DeliveryShowTargetEulerAngles = new Vector3(0, 10, 0);
        private Vector3 m_DeliveryHideTargetPos = new Vector3(0, 0, 0.77f);
        private Vector3 m_DeliveryShowDressOffset = new Vector3(0, 0.0765f, 0f);


        public void Init()
        {
            EnableBody(false);
        }


        public void Open(Action endAction = null)
        {
            m_IsShaking = false;

            TallenorAudio.PlaySound(TallenorAudioID.Box_Click, false);

            float time = 0.4f;
            LeanTween.rotateLocal(gameObject, m_DeliveryShowTargetEulerAngles, time);
            LeanTween.moveLocal(gameObject, m_DeliveryShowTargetPos, time).onComplete = () =>
            {
                // Layer 9 is applied to the box and all its children only once the show tween has
                // arrived.
                this.transform.SetSelfAndChildLayer(9);
                m_BodyAnim.Play("open");

                StartCoroutine(TallenorWait.WaitForTime(1.8f, () =>
                {
                    TallenorAudio.PlaySound(TallenorAudioID.Box_Open, false);
                    m_OpenEffect.Play(true);

                    if (endAction != null)
                    {
                        endAction();
                    }
                }));
            };
        }


        public void OpenAgain(Action endAction = null)
        {
            m_BodyAnim.Play("open_again");
            StartCoroutine(TallenorWait.WaitForTime(0.3f, () =>
            {
                TallenorAudio.PlaySound(TallenorAudioID.Box_Open, false);
                m_OpenEffect.Play(true);

                if (endAction != null)
                {
                    endAction();
                }
            }));
        }


        public void Show()
        {
            EnableBody(true);
            m_ShowEffect.gameObject.SetActive(true);
            m_OpenEffect.gameObject.SetActive(true);
            m_ShowEffect.Play(true);
            StartCoroutine(Shake());
        }


        public void Hide(Action endAction = null)
        {
            m_ShowEffect.Stop(true);
            m_OpenEffect.Stop(true);

            // Cancelling first stops any Open tween still running on this object, so it cannot
            // keep moving the box against the hide move.
            LeanTween.cancel(gameObject);
            LeanTween.moveLocal(gameObject, m_DeliveryHideTargetPos, 0.3f).onComplete = () =>
            {
                EnableBody(false);
                m_ShowEffect.gameObject.SetActive(false);
                m_OpenEffect.gameObject.SetActive(false);

                if (endAction != null)
                {
                    endAction();
                }
            };
        }


        public bool IsTouched(Collider collider)
        {
            // Falls back to a collider on this GameObject when none was assigned in the inspector.
            if (m_Collider == null)
            {
                m_Collider = GetComponent<Collider>();
            }

            return collider == m_Collider;
        }


        private IEnumerator Shake()
        {
            m_IsShaking = true;
            while (m_IsShaking)
            {
                m_BodyAnim.Play("shake");
                yield return new WaitForSeconds(2);
            }
        }


        private void EnableBody(bool enabled)
        {
            m_BodyAnim.gameObject.SetActive(enabled);
            m_Collider.enabled = enabled;
        }
    }
}
