/*
 * Runs a dress-up scene: it puts the current role on stage, fills the category tabs and, for the
 * chosen tab, the item list. Start first shows every tab unselected and then selects the first
 * one. SelectCategory builds the list from the role's dress holder for this scene's id and that
 * category. RequestAdvice offers a random unworn item as a bubble, and tapping the bubble goes
 * through SelectCategory to reach the same list button. Putting an item on plays the animation of
 * its category. Every path reads m_Role, which initCharacter sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game
{
    // The root of the dress-up scenes. It shows the current role in its dress-up stand-by, fills the category tabs (the
    // view names each by its category id) from TallenorDressupData, and for the chosen tab lists the items that the
    // role's dress offers in this scene's group; an item put on plays its category's animation.
    public class GameDressupSceneManage : GameGenericSceneBase, ISceneAnimationData
    {
        /// <summary>
        /// The animator name handed to ShowRole along with this scene, which supplies the stand-by
        /// clip through GetNextAnimData.
        /// </summary>
        private const string AnimatorName = "dressup_animator";

        [SerializeField]
        private Transform m_CategoryRoot;
        [SerializeField]
        private TallenorScrollControl m_ItemScroll;

        // The nail decorations shown on the role.
        public List<NailItemTag> Nails = new List<NailItemTag>();

        [Inject]
        public TallenorRoleControl roleControl { get; set; }
        [Inject]
        public TallenorDressupItemBtnClickSignal dressupItemBtnClickSignal { get; set; }

        /// <summary>
        /// Holds the category data for every tab, including paths, grid info and animations, looked
        /// up by category id, which is also the tab's GameObject name.
        /// </summary>
        private readonly TallenorDressupData m_DressupData = new TallenorDressupData();
        /// <summary>
        /// Null until Start selects the first tab, so that first SelectCategory has no previous tab
        /// to restyle.
        /// </summary>
        private TallenorUISelectableButton m_CurCategoryButton;
        private TallenorRoleEntity m_Role;

        protected override void Awake()
        {
            base.Awake();
            SetStyingSceneType(GameGLDStylingSceneType.Dressup);
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            // RemoveListeners removes this before calling the base, mirroring this order.
            dressupItemBtnClickSignal.AddListener(OnDressupItemBtnClick);
        }

        protected override void RemoveListeners()
        {
            dressupItemBtnClickSignal.RemoveListener(OnDressupItemBtnClick);
            base.RemoveListeners();
        }

        // The first visit to a dress-up scene is part of the first-time flow until the stylist's advice is taken; the
        // scene's new-reward mark goes once it is played.
        protected override void Start()
        {
            base.Start();
            // The tutorial flag is set before any item button is created in this method.
            TallenorDressupData.isInGuide = !gldControl.SceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.Advice);
            gldControl.StateUnit.RemoveNewRewardDressScene(globalData.CurSceneID);
            // Start needs at least one selectable button under m_CategoryRoot, because the first
            // one is selected below.
            TallenorUISelectableButton[] categoryButtons = m_CategoryRoot.GetComponentsInChildren<TallenorUISelectableButton>();
            foreach (TallenorUISelectableButton button in categoryButtons)
            {
                // All tabs start unselected because SelectCategory only restyles the old tab and
                // the new one.
                ShowCategoryButton(button, false);
            }
            SelectCategory(categoryButtons[0]);
            // Runs after the first tab is built, since the bubble's tap looks up buttons in the
            // item grid.
            RequestAdvice();
        }

        protected override void initCharacter()
        {
            base.initCharacter();
            m_Role = roleControl.CurRole;
            ShowRole(m_Role, AnimatorName, this);
        }

        // Between the items' animations the role stands by.
        public CCAnimationData GetNextAnimData()
        {
            return m_DressupData.CA_Dressup_Standby;
        }

        protected override void OnButtonClickWithButtonName(TallenorUINormalButton button, string buttonName)
        {
            base.OnButtonClickWithButtonName(button, buttonName);
            // Only selectable buttons whose name is a known category id switch tabs; every other
            // click is left to the base class.
            if (button is TallenorUISelectableButton && m_DressupData.GetCategoryData(buttonName) != null)
            {
                SelectCategory((TallenorUISelectableButton)button);
            }
        }

        private void SelectCategory(TallenorUISelectableButton button)
        {
            // Clicking the tab that is already open does nothing, so its list is not rebuilt.
            if (button == m_CurCategoryButton)
            {
                return;
            }
            if (m_CurCategoryButton != null)
            {
                ShowCategoryButton(m_CurCategoryButton, false);
            }
            m_CurCategoryButton = button;
            ShowCategoryButton(button, true);

            TallenorDressupCategoryData category = m_DressupData.GetCategoryData(button.name);
            // The old item buttons are cleared before the grid takes the new category's layout.
            m_ItemScroll.Clear();
            m_ItemScroll.GridGroup.SetInfo(category.m_ItemGridInfo);
            string sceneId = m_DressupData.GetSceneID(globalData.CurSceneID);
            // A scene holder for this scene's id must exist in the role's dress holder; otherwise
            // sceneHolder is null on the next lines.
            TallenorRoleDressSceneHolder sceneHolder = m_Role.Dress.DressHolder.sceneHolders.Find(holder => holder.id == sceneId);
            // For example, a scene flurry name "A" and category "Top" give "A_Top", which every
            // item button of the list receives.
            string flurryKeyPrefix = GameGlobalData.GetFlurrySceneName(globalData.CurSceneID) + "_" + category.CategoryID;
            List<TallenorRoleDressItemHolder> items = sceneHolder.GetItemHolders(category.CategoryID);
            foreach (TallenorRoleDressItemHolder item in items)
            {
                TallenorDressupItemButton.Create(category.m_ItemPrefabsPath, item, m_ItemScroll.GridGroup.transform, flurryKeyPrefix);
            }
            Debug.Log("Dress-up " + category.CategoryID + ": " + string.Join(", ", items.ConvertAll(item => item.id)));
        }

        // The stylist suggests an item of the scene that the role isn't wearing (the first-time flow's Advice step); a tap on
        // the bubble opens the item's tab and wears it from there.
        private void RequestAdvice()
        {
            // Uses the same scene-holder lookup as SelectCategory.
            TallenorRoleDressSceneHolder sceneHolder = m_Role.Dress.DressHolder.sceneHolders.Find(holder => holder.id == m_DressupData.GetSceneID(globalData.CurSceneID));
            List<KeyValuePair<string, TallenorRoleDressItemHolder>> items = new List<KeyValuePair<string, TallenorRoleDressItemHolder>>();
            foreach (KeyValuePair<string, List<TallenorRoleDressItemHolder>> category in sceneHolder.items)
            {
                // Collects every unworn item of each category, paired with its category key so the
                // tab can be found later.
                category.Value.FindAll(item => !m_Role.Dress.ItemIsDressed(item.id)).ForEach(item => items.Add(new KeyValuePair<string, TallenorRoleDressItemHolder>(category.Key, item)));
            }
            // When every item is worn, no bubble is shown.
            if (items.Count == 0)
            {
                return;
            }
            KeyValuePair<string, TallenorRoleDressItemHolder> suggested = items[Random.Range(0, items.Count)];
            TallenorDressupCategoryData categoryData = m_DressupData.GetCategoryData(suggested.Key);
            string flurryKeyPrefix = GameGlobalData.GetFlurrySceneName(globalData.CurSceneID) + "_" + suggested.Key;
            // The bubble has no parent transform, unlike the list buttons.
            TallenorDressupItemButton bubble = TallenorDressupItemButton.Create(categoryData.m_ItemPrefabsPath, suggested.Value, null, flurryKeyPrefix, true);
            bubble.bubbleAction = button =>
            {
                SelectCategory(m_CategoryRoot.Find(suggested.Key).GetComponent<TallenorUISelectableButton>());
                // The grid button is found by the bubble's name, so a list button must carry the
                // same name as the bubble made from its item.
                m_ItemScroll.GridGroup.transform.Find(button.name).GetComponent<TallenorDressupItemButton>().OnBubbleClick();
            };
            AdviceContorl.BeginAdvice(new List<GameObject> { bubble.gameObject });
            // Once this advice is used up, the advice control can call back here for a fresh pick.
            AdviceContorl.m_AdviceControl.RequestItem = RequestAdvice;
            AdviceContorl.m_AdviceControl.UpdateCategoryList = item => { };
        }

        private void ShowCategoryButton(TallenorUISelectableButton button, bool selected)
        {
            TallenorDressupCategoryData category = m_DressupData.GetCategoryData(button.name);
            button.IsSelected = selected;
            TallenorSprite.SetSprite(button.MainImage, selected ? category.m_IconSelectedPath : category.m_IconNormalPath);
            TallenorSprite.SetSprite(button.GetComponent<Image>(), selected ? category.m_BGSelectPath : category.m_BGNormalPath);
        }

        private void OnDressupItemBtnClick(TallenorDressupItemButton button)
        {
            TallenorRoleDressItemHolder item = button.DressupItemData;
            if (m_Role.Dress.ItemIsDressed(item.id))
            {
                // Only an item that is worn after the click plays an animation, chosen by the
                // category id of its linked holder's parent.
                m_Role.Animation.Play(m_DressupData.GetCategoryData(item.LinkedDressItemHolder.ParentHolder.id).m_Animation);
            }
        }
    }
}
