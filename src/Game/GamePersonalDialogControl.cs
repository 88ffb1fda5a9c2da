/*
 * Runs a scripted sequence of dialog boxes over a scene mask and reports whether every answer was
 * good. ShowDialogFlow loads the flow data and shows the first box. Each box's onClosed callback
 * chains to ShowNextDialog, which ends the flow once the data has no dialog left at the next
 * index. Button clicks close the current box, and a "bad" answer clears the shared result flag
 * that the finish callback receives.
 */
using UnityEngine;
using ZenmeNia;
using System;
using TabTale;

namespace Game {
    public class GamePersonalDialogControl : GamePersonalControlBase {
        /// <summary>
        /// Registers the base listeners first; RemoveListeners undoes this in reverse order.
        /// </summary>
        protected override void AddListeners() {
            base.AddListeners();
            this.uIButtonClickSignal.AddListener(this.OnButtonClick);
        }

        protected override void RemoveListeners() {
            this.uIButtonClickSignal.RemoveListener(this.OnButtonClick);
            base.RemoveListeners();
        }

        public override void Init(GamePersonalSceneManager owner) {
            base.Init(owner);
            // The mask stays hidden until a flow starts.
            this.m_DialogSceneMaskGo.SetActive(false);
        }

        public void ShowDialogFlow(GamePersonalDialogFlowType flowType) {
            Debug.LogErrorFormat("{0}->ShowDialogFlow: flow type [{1}]", this.GetType().Name, flowType);
            this.m_DialogFlowData = this.configData.GetDialogFlowData(flowType);
            this.m_CurDialogIndex = 0;
            this.m_DialogSceneMaskGo.SetActive(true);
            // Resets the flag so one flow's bad answer does not carry into the next flow.
            this.m_IsCurrDialogResultGood = true;
            this.ShowNextDialog();
        }

        public void InterrupteDialogFlow() {
            if (this.m_CurrDialogBox != null) {
                // Clears the callback before closing, so this close does not chain into
                // ShowNextDialog and advance the flow.
                this.m_CurrDialogBox.onClosed = null;
                this.m_CurrDialogBox.Close(true);
                this.m_CurrDialogBox = null;
            }
        }

        void OnDialogFlowFinished() {
            this.InterrupteDialogFlow();
            this.m_DialogSceneMaskGo.SetActive(false);
            if (this.onDialogFlowFinished != null) {
                this.onDialogFlowFinished(this.m_IsCurrDialogResultGood);
            }
        }

        public void ShowNextDialog() {
            // Post-increment: the index already points at the following dialog when this box is
            // closed. A null result means the flow is exhausted.
            var dialogData = this.m_DialogFlowData.GetDialogData(this.m_CurDialogIndex++);
            if (dialogData == null) {
                this.OnDialogFlowFinished();
                return;
            }
            var assetPath = dialogData.AssetPath;
            this.m_CurrDialogBox = TallenorLoad.Instantiate<GamePersonalUIDialogBox>(assetPath, this.m_DialogParent, TallenorLoad.TransStayOption.Local);
            // Closing the box from a button or the mask calls this method again, so the flow
            // advances one box per close.
            this.m_CurrDialogBox.onClosed = this.ShowNextDialog;
            if (this.m_CurrDialogBox.HasButton) {
                this.Owner.ShowCompleteButtonInDialogFlow();
            }
        }

        [Inject]
        public GamePersonalConfigData configData {
            get;
            set;
        }

        [Inject]
        public GameGLDControl gldControl {
            get;
            set;
        }

        [Inject]
        public TallenorUIButtonClickSignal uIButtonClickSignal {
            get;
            set;
        }

        void OnButtonClick(TallenorUINormalButton button) {
            switch (button.ButtonID) {
                case TallenorUIButtonID.Personal_Dialog_Good:
                    if (this.m_CurrDialogBox != null) {
                        this.m_CurrDialogBox.Close(false);
                    }
                break;
                case TallenorUIButtonID.Personal_Dialog_Bad:
                    if (this.m_CurrDialogBox != null) {
                        // Any single bad answer makes the whole flow report false.
                        this.m_IsCurrDialogResultGood = false;
                        this.m_CurrDialogBox.Close(false);
                    }
                break;
                case TallenorUIButtonID.Personal_SceneMask:
                    // Tapping the mask only dismisses boxes that have no answer buttons of their
                    // own.
                    if (this.m_CurrDialogBox != null && !this.m_CurrDialogBox.HasButton) {
                        this.m_CurrDialogBox.Close(false);
                    }
                break;
            }
        }

        public Action<bool> onDialogFlowFinished;

        [SerializeField]
        Transform m_DialogParent;

        [SerializeField]
        GameObject m_DialogSceneMaskGo;

        GamePersonalDialogFlowData m_DialogFlowData;

        GamePersonalUIDialogBox m_CurrDialogBox;

        int m_CurDialogIndex;

        bool m_IsCurrDialogResultGood = true;
    }
}
