using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    // The gold readout on a scene's gold bar. It shows the role's coins when it starts; coins that arrive one share at a
    // time (already credited) are added to the shown count; (0, true) shows the role's coins again.
    public class GameGoldPlayControl : GameView
    {
        [Inject]
        public GoldUpdateSignal GoldUpdateSignal { get; set; }
        [Inject]
        public GameGLDControl GldControl { get; set; }

        [SerializeField]
        private Text m_GoldText;

        private int m_ShownGold;

        protected override void Start()
        {
            base.Start();
            ShowGold(GldControl.GLDStateModel.MainRoleCurrency);
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            GoldUpdateSignal.AddListener(OnGoldUpdate);
        }

        protected override void RemoveListeners()
        {
            GoldUpdateSignal.RemoveListener(OnGoldUpdate);
            base.RemoveListeners();
        }

        private void OnGoldUpdate(int amount, bool refresh)
        {
            ShowGold(refresh ? GldControl.GLDStateModel.MainRoleCurrency : m_ShownGold + amount);
        }

        private void ShowGold(int gold)
        {
            m_ShownGold = gold;
            m_GoldText.text = gold.ToString();
        }

        // The short pulse of the bar as coins land on it.
        public void PlayGoldArrive()
        {
            LeanTween.scale(gameObject, Vector3.one * 1.2f, 0.1f).setOnComplete(() => LeanTween.scale(gameObject, Vector3.one, 0.1f));
        }
    }
}
