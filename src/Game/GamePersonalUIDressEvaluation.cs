/*
 * Shows or hides the like/dislike evaluation panel when a signal asks and turns its button clicks
 * into a like result. Listeners are added and removed with the view's lifecycle. Clicks arrive
 * through a shared button signal, so each one is filtered by button ID and ignored while the panel
 * is not shown. Choosing like or dislike dispatches the evaluation signal with true or false, then
 * hides the panel.
 */
using ZenmeNia;
using UnityEngine;

namespace Game
{
    public class GamePersonalUIDressEvaluation : TabTale.GameView
    {
        private TallenorTweenShowOrHide m_ShowOrHide;

        [Inject]
        public GamePersonalUIShowOrHideEvaluationSignal uiShowOrHideEvaluationSignal { get; set; }
        [Inject]
        public TallenorUIButtonClickSignal uIButtonClickSignal { get; set; }
        [Inject]
        public GamePersonalUIEvaluationLikeSignal uiEvaluationLikeSignal { get; set; }


        #region listener
        protected override void AddListeners()
        {
            base.AddListeners();
            uiShowOrHideEvaluationSignal.AddListener(OnShowOrHideEvaluation);
            uIButtonClickSignal.AddListener(OnButtonClick);
        }


        protected override void RemoveListeners()
        {
            uiShowOrHideEvaluationSignal.RemoveListener(OnShowOrHideEvaluation);
            uIButtonClickSignal.RemoveListener(OnButtonClick);
            base.RemoveListeners();
        }
        #endregion


        private TallenorTweenShowOrHide ShowOrHide
        {
            get
            {
                if (m_ShowOrHide == null)
                {
                    // Found among children on first access, then cached.
                    m_ShowOrHide = GetComponentInChildren<TallenorTweenShowOrHide>();
                }
                return m_ShowOrHide;
            }
        }

        #region 外部调用
        private void OnShowOrHideEvaluation(bool show)
        {
            if (show)
            {
                ShowOrHide.Show();
            }
            else
            {
                ShowOrHide.Hide();
            }
        }
        #endregion

        #region 自身
        private void OnButtonClick(TallenorUINormalButton button)
        {
            // The click signal carries every button's clicks, so this guard stops a hidden panel
            // from sending a vote.
            if (!ShowOrHide.IsShowed)
            {
                return;
            }

            // Buttons with other IDs fall through with no effect.
            switch (button.ButtonID)
            {
            // 喜欢
            case TallenorUIButtonID.Personal_DressLike:
                LikeDress(true);
                break;
            // 不喜欢
            case TallenorUIButtonID.Personal_DressDislike:
                LikeDress(false);
                break;
            }
        }


        private void LikeDress(bool like)
        {
            // The choice is dispatched first, then the panel hides.
            uiEvaluationLikeSignal.Dispatch(like);
            ShowOrHide.Hide();
        }

        #endregion

        }
    }
