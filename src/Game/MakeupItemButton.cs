using System;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
    // A makeup item in its category's list, named "<category>_<place from 1, three digits>", which is its lock's key. The
    // model's own eyebrow, eye colour and eyelashes (the first of each) are the player's; of the others, by place, every
    // third is free to unlock, the one after it costs coins, the one before it a rewarded video. A click on an item
    // unlocks it where it can and, once it is the player's, puts it on. A bubble is the stylist's suggestion: a click on
    // it unlocks a free or locked item, else hands the item on (bubbleAction).
    public class MakeupItemButton : TallenorScrollDragButton
    {
        // Normal: the player's.
        public enum LabelStateType
        {
            Normal,
            Locked
        }

        private const int Price = 100;

        [SerializeField]
        private Image m_Icon;
        public GameObject m_Selected;

        private GameButtonStateControl m_ButtonState;
        private bool m_IsBubble;

        public Action<MakeupItemButton> bubbleAction;
        // Puts the item on.
        public Action<MakeupItemButton> onItemClick;
        public bool PlayFreeEffect;

        [Inject]
        public GameGLDControl gldControl { get; set; }
        [Inject]
        public GameGlobalData GlobalData { get; set; }
        [Inject]
        public TallenorDressStateModel dressStateModel { get; set; }

        public TallenorMakeupItemData MakeupItemData { get; private set; }

        public LabelStateType LabelState
        {
            get { return m_ButtonState.IsPurchased ? LabelStateType.Normal : LabelStateType.Locked; }
        }

        public static MakeupItemButton Create(string prefabPath, Transform parent, bool isBubble)
        {
            MakeupItemButton button = TallenorLoad.Instantiate<MakeupItemButton>(prefabPath, parent, TallenorLoad.TransStayOption.Non);
            button.m_IsBubble = isBubble;
            return button;
        }

        public void InitInfo(TallenorMakeupItemData data)
        {
            MakeupItemData = data;
            name = string.Format("{0}_{1:D3}", data.Category, data.m_Index + 1);
            m_Icon.SetSprite(data.m_IconPaths[0]);
            m_Selected.SetActive(MakeupRoleData.Instance.ContainsData(data));

            int place = data.m_Index + 1;
            TallenorLockableItemData lockData = new TallenorLockableItemData
            {
                itemId = name,
                storeProductId = TallenorStoreID.AllItems,
                flurryKey = GameGlobalData.GetFlurrySceneName(GlobalData.CurSceneID) + "_" + name
            };
            if (place == 1 && (data.Category == TallenorMakeupCategory.Eyebrow || data.Category == TallenorMakeupCategory.Eyecolor || data.Category == TallenorMakeupCategory.Eyelash))
            {
                lockData.lockType = TallenorLockType.Non;
            }
            else
            {
                lockData.lockType = place % 3 == 0 ? TallenorLockType.UnlockWithFree : place % 3 == 1 ? TallenorLockType.Coins : TallenorLockType.WatchAd;
                lockData.price = Price;
            }
            m_ButtonState = GetComponentInChildren<GameButtonStateControl>();
            m_ButtonState.InitState(lockData, dressStateModel);
            m_ButtonState.OnReleased = OnClick;
        }

        public void Click()
        {
            OnClick();
        }

        protected override void OnClick()
        {
            if (m_IsBubble)
            {
                AdviceContorl.m_AdviceControl.Flurry_StylistSuggestionClicked();
                TallenorLockableStateControl.LabelState label = m_ButtonState.m_LabelState;
                if (label == TallenorLockableStateControl.LabelState.GetFree || label == TallenorLockableStateControl.LabelState.Lock || (label == TallenorLockableStateControl.LabelState.Price && !gldControl.RoleProfileUnit.IsMainRoleCurrencySufficient(Price)))
                {
                    m_ButtonState.Work();
                    PlayFreeEffect = label == TallenorLockableStateControl.LabelState.GetFree;
                    return;
                }
                AdviceContorl.OperatorItem();
                TallenorAudio.PlaySound(TallenorAudioID.Button_Click_03);
                bubbleAction(this);
                return;
            }
            // An unlock puts the item on through OnReleased.
            if (!m_ButtonState.IsPurchased)
            {
                m_ButtonState.Work();
                return;
            }
            TallenorAudio.PlaySound(TallenorAudioID.Button_Click_03);
            onItemClick(this);
            if (AdviceContorl.m_AdviceControl != null)
            {
                AdviceContorl.m_AdviceControl.ChooseItem(name, m_ButtonState.m_LabelState, false);
            }
        }
    }
}
