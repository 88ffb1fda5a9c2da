using System.Collections.Generic;
using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    // A prop's item in the accessories' panel: the prop (its role config id) beside the item.
    public class GamePersonalUIPropItem : GamePersonalUIDressItem
    {
        public string propId;
    }

    // The lever beside the dress panel: a click on it (Personal_DressLever) brings a new batch of items. Its
    // LeverStateModel keeps unlocks for the session only, as the contest's views use it.
    public class GamePersonalUIDressLever : MonoBehaviour
    {
        public class LeverStateModel : global::GamePersonalUIDressLever.LeverStateModel
        {
        }
    }

    // The dress panel: a batch's items as buttons, shown a group of GroupSize at a time (the previous and next buttons
    // turn the groups). An item delivered without its icon shows it once its delivery item has flown onto it; each group
    // so filled, and the last, dispatches GamePersonalDressPanelGroupFillFullSignal.
    public class GamePersonalUIDressPanel : GameView
    {
        private const string IdleKey = GamePersonalConfigData.IDLE_KEY_DRESS_PANEL;

        [SerializeField]
        private Transform m_ItemParent;
        [SerializeField]
        private GamePersonalUIDressItem m_ItemPrefab;
        [SerializeField]
        private GamePersonalUIPropItem m_PropItemPrefab;
        [SerializeField]
        private int m_GroupSize = 5;

        public TallenorUISelectableButton prevButton;
        public TallenorUISelectableButton nextButton;

        [Inject]
        public GamePersonalDeliveryItemFlyToDressPanel deliveryItemFlyToDressPanel { get; set; }
        [Inject]
        public GamePersonalDressPanelGroupFillFullSignal dressPanelGroupFillFullSignal { get; set; }
        [Inject]
        public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
        [Inject]
        public GameSceneIdleSetPosDataSignal sceneIdleSetPosDataSignal { get; set; }
        [Inject]
        public GameSceneIdleRemovePosDataSignal sceneIdleRemovePosDataSignal { get; set; }

        private readonly List<GamePersonalUIDressItem> m_Items = new List<GamePersonalUIDressItem>();
        private int m_FilledCount;
        private int m_Group;

        protected override void AddListeners()
        {
            base.AddListeners();
            deliveryItemFlyToDressPanel.AddListener(OnDeliveryItemFly);
            uiButtonClickSignal.AddListener(OnButtonClick);
        }

        protected override void RemoveListeners()
        {
            deliveryItemFlyToDressPanel.RemoveListener(OnDeliveryItemFly);
            uiButtonClickSignal.RemoveListener(OnButtonClick);
            base.RemoveListeners();
        }

        public void InitItemList(List<TallenorRoleDressItemHolder> itemHolders, bool showIcon)
        {
            (itemHolders ?? new List<TallenorRoleDressItemHolder>()).ForEach(holder => AddItem(m_ItemPrefab, holder, showIcon));
            m_FilledCount = showIcon ? m_Items.Count : 0;
            ShowGroup(0);
            Debug.Log("Dress panel: " + string.Join(" ", m_Items.ConvertAll(item => item.name)));
        }

        // Each prop's items, with the prop they are worn by.
        public void InitPropItemList(List<TallenorRoleDressHolder> propHolders)
        {
            propHolders.ForEach(prop => prop.sceneHolders.ForEach(scene => scene.items.Values.ForEach(items => items.ForEach(holder =>
            {
                ((GamePersonalUIPropItem)AddItem(m_PropItemPrefab, holder, true)).propId = prop.id;
            }))));
            m_FilledCount = m_Items.Count;
            ShowGroup(0);
            Debug.Log("Prop panel: " + string.Join(" ", m_Items.ConvertAll(item => item.name)));
        }

        private GamePersonalUIDressItem AddItem(GamePersonalUIDressItem prefab, TallenorRoleDressItemHolder holder, bool showIcon)
        {
            GamePersonalUIDressItem item = TallenorLoad.Instantiate<GamePersonalUIDressItem>(prefab.gameObject, m_ItemParent);
            item.Init(holder, showIcon);
            m_Items.Add(item);
            return item;
        }

        public void Show(System.Action onShowed)
        {
            GetComponent<TallenorTweenShowOrHide>().Show(onShowed);
        }

        public void Hide(System.Action onHidden)
        {
            GetComponent<TallenorTweenShowOrHide>().Hide(onHidden);
        }

        // Shows the group's items only, and the previous and next buttons where there is a group to turn to.
        private void ShowGroup(int group)
        {
            m_Group = group;
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].gameObject.SetActive(i / m_GroupSize == group);
            }
            EnableTurn(prevButton, group > 0);
            EnableTurn(nextButton, (group + 1) * m_GroupSize < m_Items.Count);
        }

        private static void EnableTurn(TallenorUISelectableButton button, bool enabled)
        {
            button.enabled = enabled;
            button.IsSelected = !enabled;
        }

        private void OnButtonClick(TallenorUINormalButton button)
        {
            if (button == prevButton)
            {
                ShowGroup(m_Group - 1);
            }
            else if (button == nextButton)
            {
                ShowGroup(m_Group + 1);
            }
        }

        // The delivery item flies onto its item's button (the group turned to it), which then shows its icon.
        private void OnDeliveryItemFly(GamePersonalDeliveryItem deliveryItem)
        {
            GamePersonalUIDressItem item = m_Items.Find(i => i.ItemHolder == deliveryItem.ItemHolder && !i.IconImage.gameObject.activeSelf);
            if (item == null)
            {
                return;
            }
            int group = m_Items.IndexOf(item) / m_GroupSize;
            if (group != m_Group)
            {
                ShowGroup(group);
            }
            deliveryItem.FlyToTargetPos(item.transform.position, () =>
            {
                item.LoadIcon();
                Destroy(deliveryItem.gameObject);
                m_FilledCount++;
                if (m_FilledCount % m_GroupSize == 0 || m_FilledCount == m_Items.Count)
                {
                    dressPanelGroupFillFullSignal.Dispatch();
                }
            });
        }

        // The hint to tap the shown group's first item.
        public void SendIdlePosData()
        {
            if (m_Items.Count == 0)
            {
                return;
            }
            TallenorInCameraPos pos = new TallenorInCameraPos(m_Items[m_Group * m_GroupSize].transform.position, TallenorMainController.UICamera);
            sceneIdleSetPosDataSignal.Dispatch(new GameSceneIdlePosData(IdleKey, 5f, new IGameSceneIdlePos[] { new GameSceneIdleTapPos(pos) }), 0f, true);
        }

        public void CancelIdlePosData()
        {
            sceneIdleRemovePosDataSignal.Dispatch(IdleKey);
        }
    }
}
