/*
 * Animates one delivered dress item icon. Init stores the holder, loads its icon, names the object
 * after the holder id and starts at zero scale at initPos. Show then grows it to 1.25 scale and
 * moves it to initPos + showOffset over 0.5 s with ease-out. FlyToTargetPos cancels that pop,
 * shrinks the item to 0.9 scale and moves it in world space, calling endAction when the move
 * finishes.
 */
using ZenmeNia;
using System;
using UnityEngine;

namespace Game
{
    public class GamePersonalDeliveryItem : TabTale.GameView
    {
        [SerializeField]
        private UnityEngine.UI.Image m_IconImage;


        public TallenorRoleDressItemHolder ItemHolder { get; private set; }
        public void Init(TallenorRoleDressItemHolder itemHolder, Vector3 initPos, Vector3 showOffset)
        {
            this.ItemHolder = itemHolder;

            ItemHolder.LinkedDressItemHolder.LoadIconImage(m_IconImage, true);
            name = itemHolder.id;
            transform.localPosition = initPos;
            transform.localScale = Vector3.zero;

            Show(showOffset);
        }


        private void Show(Vector3 showOffset)
        {
            var targetLocalPos =  transform.localPosition + showOffset; 
            float time = 0.5f;
            LeanTween.scale(gameObject, Vector3.one * 1.25f, time).setEase(LeanTweenType.easeOutQuad);
            LeanTween.moveLocal(gameObject, targetLocalPos, time).setEase(LeanTweenType.easeOutQuad);
        }


        public void FlyToTargetPos(Vector3 targetPos, Action endAction)
        {
            LeanTween.cancel(gameObject);
            TallenorAudio.PlaySound(TallenorAudioID.Photobooth_Photo, false);
            float time = 0.3f;
            LeanTween.scale(gameObject, Vector3.one * 0.9f, time);
            LeanTween.move(gameObject, targetPos, time).onComplete = endAction;
        }
    }
}
