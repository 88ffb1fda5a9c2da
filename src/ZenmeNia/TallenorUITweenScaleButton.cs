/*
 * A Unity Button that passes clicks on only while handleClick is true. It can loop a pulse that
 * grows it to 1.1 scale and back, taking 0.4 seconds each way.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZenmeNia
{
    // A button that takes clicks only while handleClick, and can pulse its scale to draw the eye.
    public class TallenorUITweenScaleButton : Button
    {
        public bool handleClick = true;

        private bool m_Pulsing;

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (handleClick)
            {
                base.OnPointerClick(eventData);
            }
        }

        public void PlayTweenScale()
        {
            // Stopping first ensures two pulse chains never run at once.
            StopTweenScale();
            m_Pulsing = true;
            Pulse();
        }

        public void StopTweenScale()
        {
            m_Pulsing = false;
            LeanTween.cancel(gameObject);
            // Cancelling alone could leave the button mid-scale, so its resting size is restored.
            transform.localScale = Vector3.one;
        }

        private void Pulse()
        {
            LeanTween.scale(gameObject, Vector3.one * 1.1f, 0.4f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
            {
                LeanTween.scale(gameObject, Vector3.one, 0.4f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                {
                    // The flag is checked after each 0.8-second cycle.
                    if (m_Pulsing)
                    {
                        Pulse();
                    }
                });
            });
        }
    }
}
