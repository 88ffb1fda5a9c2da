using System;
using UnityEngine;

namespace ZenmeNia
{
    // Shows an object by scaling it up from nothing, and hides it by scaling it down and switching it off; IsShowed once
    // it is fully shown, till a hide begins.
    public class TallenorTweenShowOrHide : MonoBehaviour
    {
        [SerializeField]
        private float m_Time = 0.3f;

        public bool IsShowed { get; private set; }

        public void Show(Action onShowed = null)
        {
            if (!gameObject.activeSelf)
            {
                transform.localScale = Vector3.zero;
                gameObject.SetActive(true);
            }
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, Vector3.one, m_Time).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                IsShowed = true;
                if (onShowed != null)
                {
                    onShowed();
                }
            });
        }

        public void Hide(Action onHidden = null)
        {
            IsShowed = false;
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, Vector3.zero, m_Time).setOnComplete(() =>
            {
                gameObject.SetActive(false);
                if (onHidden != null)
                {
                    onHidden();
                }
            });
        }
    }
}
