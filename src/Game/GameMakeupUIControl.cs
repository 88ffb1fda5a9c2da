/*
 * Category buttons are built once at Start from the injected makeup data; after that, category
 * clicks drive the item list. OnCategoryClick moves the selection and restarts the ListItems
 * coroutine, which rebuilds m_ItemButtons under the scroll's grid and routes each item's click to
 * OnItemClick. Both button lists are also exposed as enumerables for other components.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    // A makeup scene's tabs, one a category of its catalogue, and the chosen one's items; a click on an item has the
    // scene's MakeupNewControl put it on. The first tab is chosen at the start, and the stylist's suggestions begin.
    public class GameMakeupUIControl : GameView
    {
        [SerializeField]
        private Transform m_CategoryRoot;
        [SerializeField]
        private TallenorScrollControl m_ItemScroll;

        /// <summary>
        /// Filled once at Start in the order GetCategoryList returns, so index 0 is the first
        /// category of the catalogue.
        /// </summary>
        private readonly List<MakeupCategoryButton> m_CategoryButtons = new List<MakeupCategoryButton>();
        /// <summary>
        /// Holds only the shown category's buttons; ListItems empties it before refilling it.
        /// </summary>
        private readonly List<MakeupItemButton> m_ItemButtons = new List<MakeupItemButton>();

        [Inject]
        public ITallenorMakeupData MakeupData { get; set; }
        [Inject]
        public MakeupCategoryClickSignal categoryClickSignal { get; set; }

        public MakeupCategoryButton CurCategoryButton { get; private set; }

        public IEnumerable<MakeupCategoryButton> CategoryButtonList
        {
            get { return m_CategoryButtons; }
        }

        public IEnumerable<MakeupItemButton> ButtonList
        {
            get { return m_ItemButtons; }
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            categoryClickSignal.AddListener(OnCategoryClick);
        }

        protected override void RemoveListeners()
        {
            categoryClickSignal.RemoveListener(OnCategoryClick);
            base.RemoveListeners();
        }

        protected override void Start()
        {
            base.Start();
            foreach (TallenorMakeupCategoryData categoryData in MakeupData.GetCategoryList())
            {
                m_CategoryButtons.Add(MakeupCategoryButton.Create(categoryData, m_CategoryRoot));
            }
            // Takes the first button by index, so the catalogue needs at least one category.
            // CurCategoryButton is still null here, so nothing is deselected first.
            OnCategoryClick(m_CategoryButtons[0]);
            GetComponent<MakeupRandomButton>().InitRandom();
        }

        private void OnCategoryClick(MakeupCategoryButton button)
        {
            // A second click on the tab already shown returns here, so its items are not rebuilt.
            if (button == CurCategoryButton)
            {
                return;
            }
            if (CurCategoryButton != null)
            {
                CurCategoryButton.SetSelected(false);
            }
            CurCategoryButton = button;
            button.SetSelected(true);

            // Stops any earlier listing still waiting on its end-of-frame yield, so only the
            // latest category fills the grid. This stops every coroutine on this component, not
            // only ListItems.
            StopAllCoroutines();
            StartCoroutine(ListItems(button.CategoryData));
        }

        // The old items are gone by the frame's end; then the new ones are laid out.
        private IEnumerator ListItems(TallenorMakeupCategoryData categoryData)
        {
            m_ItemScroll.Clear();
            m_ItemButtons.Clear();
            yield return new WaitForEndOfFrame();
            // The category's grid layout is set before any item is created, so each item is placed
            // under that layout.
            m_ItemScroll.GridGroup.SetInfo(GameMakeupFaceData.GetGridInfo(categoryData.Category));
            foreach (TallenorMakeupItemData itemData in MakeupData.GetItemList(categoryData.Category))
            {
                MakeupItemButton item = MakeupItemButton.Create(categoryData.m_ItemPrefabsPath, m_ItemScroll.GridGroup.transform, false);
                item.InitInfo(itemData);
                item.onItemClick = OnItemClick;
                m_ItemButtons.Add(item);
            }
            m_ItemScroll.InitSize();
            Debug.Log("Makeup " + categoryData.Category + ": " + string.Join(", ", m_ItemButtons.ConvertAll(item => item.name)));
        }

        private void OnItemClick(MakeupItemButton button)
        {
            GetComponent<MakeupNewControl>().PutOn(button.MakeupItemData);
            // Exactly one item is marked: a button's m_Selected is active only when it is the
            // clicked one.
            m_ItemButtons.ForEach(item => item.m_Selected.SetActive(item == button));
        }
    }
}
