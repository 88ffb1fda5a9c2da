/*
 * Implements a selectable dress button bound to one dress item holder. Init uses the holder id for
 * both the object name and the button key, and either loads the icon or hides the main image. It
 * then wires an optional child GameButtonStateControl with lock data and the injected dress state
 * model. While that control reports the item as not purchased, clicks go to the control; otherwise
 * the normal selectable click runs. allowClick can block touches whatever the base class allows.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GamePersonalUIDressItem : TallenorUISelectableButton
    {
        public TallenorRoleDressItemHolder ItemHolder { get; private set; }
        public bool allowClick = true;

        public void Init(TallenorRoleDressItemHolder roleDressItemHolder, bool showIcon)
        {
            ItemHolder = roleDressItemHolder;
            name = ItemHolder.id;
            ButtonKey = ItemHolder.id;

            if (showIcon)
            {
                LoadIcon();
            }
            else
            {
                // Without an icon the main image is hidden; LoadIcon can turn it on later.
                MainImage.gameObject.SetActive(false);
            }

            InitStateControl();
        }

        public void LoadIcon()
        {
            MainImage.gameObject.SetActive(true);
            ItemHolder.LinkedDressItemHolder.LoadIconImage(MainImage, true);
        }

        public Image IconImage { get { return MainImage; } }


        protected override bool IsTouchEnabled
        {
            get
            {
                if (!allowClick)
                {
                    return false;
                }

                return base.IsTouchEnabled;
            }
        }


        protected override void OnClick()
        {
            // With no state control, or once purchased, the click falls through to normal
            // selection.
            if (m_StateControl != null && !m_StateControl.IsPurchased)
            {
                m_StateControl.Work();
            }
            else
            {
                base.OnClick();
            }
        }



        
        // 锁的状态
        /// <summary>
        /// 数据变化，控制锁的状态，创建时应注册
        /// </summary>
        [Inject]
        public TallenorDressStateModel dressStateModel { get; set; }


        private GameButtonStateControl m_StateControl;
        private void InitStateControl()
        {
            if (m_StateControl == null)
            {
                m_StateControl = GetComponentInChildren<GameButtonStateControl>();

            }

            if (m_StateControl == null)
            {
                return;
            }

            var stateData = CreateStateData(ItemHolder);
            m_StateControl.InitState(stateData, dressStateModel);
            // The control calls back into OnClick on release, which passes through the purchase
            // check again.
            m_StateControl.OnReleased = this.OnClick;
        }


        [Inject]
        public TallenorGlobalRecordModel globalRecordModel { get; set; }


        protected virtual TallenorLockableItemData CreateStateData(TallenorRoleDressItemHolder itemHolder)
        {
            var itemData = new TallenorLockableItemData();
            itemData.itemId = ItemHolder.id;
            // The store ID depends on the global B-version flag, while price 0 and lock type Non
            // are fixed here. The method is virtual, so subclasses can supply other lock data.
            itemData.storeProductId = GameGlobalData.IsBVersion ? TallenorStoreID.Inter : TallenorStoreID.Intra;
            itemData.price = 0;
            itemData.lockType = TallenorLockType.Non;

            return itemData;
        }


        public bool IsLocked
        {
            get
            {
                if (m_StateControl == null)
                {
                    // Without a state control the item counts as unlocked.
                    return false;
                }

                return m_StateControl.IsLocked;
            }
        }

    }
   
}
