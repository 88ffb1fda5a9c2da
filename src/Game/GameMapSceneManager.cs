using System.Collections;
using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    // The map scene's own part, on the object with its camera controller: the first-time flow's step that is due each
    // time the map is shown, and the entering of a tapped building's scene.
    public class GameMapSceneManager : GameView
    {
        private const string DailyBonusPopupName = "DailyBonusPopup";

        [Inject]
        public GameGLDControl GldControl { get; set; }
        [Inject]
        public GameMapData MapData { get; set; }
        [Inject]
        public GameMapBtnClickSignal MapBtnClickSignal { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            MapBtnClickSignal.AddListener(OnMapBtnClick);
        }

        protected override void RemoveListeners()
        {
            MapBtnClickSignal.RemoveListener(OnMapBtnClick);
            base.RemoveListeners();
        }

        public void RunFirstFlow()
        {
            StartCoroutine(OnFirstFlow());
        }

        // Each time: the age gate, which signs a stored age in at once. While the flow is not over: the daily bonus,
        // then the lock onto the next step's building, each after the one before has closed. After it: the daily bonus
        // when today's gift is there.
        private IEnumerator OnFirstFlow()
        {
            GameGLDSceneUnit sceneUnit = GldControl.SceneUnit;
            bool ageGateOpens = !TallenorGcGpgsService.Instance.AgeGateAgeSelected;
            TallenorGcGpgsService.Instance.ShowAgeGatePopup();
            if (ageGateOpens)
            {
                yield return TallenorWait.WaitForFunc(() => Object.FindObjectOfType<TallenorGenericPopupBase>() != null);
            }
            if (sceneUnit.IsFirstFlowOver)
            {
                if (DailyBonusData.Instance.DailyGiftAvailable)
                {
                    TallenorMainController.ShowPopup(DailyBonusPopupName);
                }
                yield break;
            }
            if (!sceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.DailyBonus))
            {
                TallenorMainController.ShowPopup(DailyBonusPopupName);
                yield return TallenorWait.WaitForFunc(() => Object.FindObjectOfType<TallenorGenericPopupBase>() != null);
            }

            GameMapCameraController cameraController = GetComponent<GameMapCameraController>();
            if (!sceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.SpecialDelivery))
            {
                cameraController.LockBtn(GameMapCameraController.PERSONAL_RECT);
            }
            else if (!sceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.Advice))
            {
                cameraController.LockBtn(GameMapCameraController.DRESSUP_RECT);
            }
            else if (!sceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.Contest_SecondTime))
            {
                cameraController.LockBtn(GameMapCameraController.CONTEST_RECT);
            }
        }

        private void OnMapBtnClick(TallenorUIButtonID btnId, Vector3 worldPos)
        {
            StartCoroutine(OnEnterBuilding(btnId, worldPos));
        }

        private IEnumerator OnEnterBuilding(TallenorUIButtonID btnId, Vector3 worldPos)
        {
            yield return StartCoroutine(GetComponent<GameMapCameraController>().CameraEnter(worldPos));
            TallenorMainController.EnterScene(MapData.GetSceneIdByBtnId(btnId));
        }
    }
}
