/*
 * Creates a makeup category tab from a prefab and keeps its category data. Its icon swaps between
 * the selected and normal sprite paths, and a click sends the tab itself through the category
 * click signal.
 */
using ZenmeNia;

namespace Game
{
    // A makeup category's tab, named by its category; a click chooses it.
    public class MakeupCategoryButton : TallenorUISelectableButton
    {
        [Inject]
        public MakeupCategoryClickSignal categoryClickSignal { get; set; }

        public TallenorMakeupCategoryData CategoryData { get; private set; }

        public static MakeupCategoryButton Create(TallenorMakeupCategoryData categoryData, UnityEngine.Transform parent)
        {
            MakeupCategoryButton button = TallenorLoad.Instantiate<MakeupCategoryButton>("prefabs/Makeup_Category", parent);
            button.name = categoryData.Category.ToString();
            button.CategoryData = categoryData;
            // The tab starts unselected, showing the normal icon. CategoryData must be assigned
            // first because SetSelected reads its icon paths.
            button.SetSelected(false);
            return button;
        }

        public void SetSelected(bool selected)
        {
            IsSelected = selected;
            MainImage.SetSprite(selected ? CategoryData.m_IconSelectedPath : CategoryData.m_IconNormalPath);
        }

        protected override void OnClick()
        {
            categoryClickSignal.Dispatch(this);
        }
    }
}
