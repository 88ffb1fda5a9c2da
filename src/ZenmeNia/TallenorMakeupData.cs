using System.Collections.Generic;
using UnityEngine;

namespace ZenmeNia
{
    public enum TallenorMakeupCategory
    {
        Eyeline,
        Cheek,
        Lipgloss,
        Lipstick,
        Painting,
        Eyebrow,
        Eyecolor,
        Eyelash,
        Eyeshadow,
        ForeheadPainting
    }

    // Where a category's makeup goes: a part of the role's face (its object of that name; Head_Layer<n> is a layer of the
    // head's material).
    public enum TallenorMakeupPaintLayer
    {
        Head,
        Head_Layer1,
        Head_Layer2,
        Head_Layer3,
        EyeLine,
        EyeLash,
        EyeBrow,
        Eye
    }

    // A makeup scene's catalogue: its categories, the items of each, and the material texture a paint layer goes into.
    public interface ITallenorMakeupData
    {
        List<TallenorMakeupCategoryData> GetCategoryList();

        TallenorMakeupCategoryData GetCategoryData(TallenorMakeupCategory pCategory);

        List<TallenorMakeupItemData> GetItemList(TallenorMakeupCategory pCategory);

        string GetMaterialProperty(TallenorMakeupPaintLayer layer);
    }

    // A category: its tab's icons, its items' button prefab, how its items are put on and where.
    public class TallenorMakeupCategoryData
    {
        public TallenorMakeupCategory Category;
        public string m_IconNormalPath;
        public string m_IconSelectedPath;
        public string m_ItemPrefabsPath;
        public TallenorMakeupCategoryPaintData PaintData;
        public TallenorMakeupPaintLayer PaintLayer;
    }

    // How a category's items are put on.
    public class TallenorMakeupCategoryPaintData
    {
    }

    // Painted: the item's texture laid through the mask (none: everywhere) into the paint layer's texture, or where the
    // layer names none, into the part's canvas layer paintLayerId.
    public class TallenorMakeupCategoryPaintData_PaintTexture : TallenorMakeupCategoryPaintData
    {
        public string paintBrushPath;
        public string paintMaskPath;
        public int paintLayerId;
        public Vector2 BrushSize;
        public bool paintBlendColor;
        public bool faceToCameraWhenPaint;
    }

    // Swapped: the item's texture becomes the part's own.
    public class TallenorMakeupCategoryPaintData_ChangeTexture : TallenorMakeupCategoryPaintData
    {
    }

    // An item: its place in its category (from 0), its icons and its texture.
    public class TallenorMakeupItemData
    {
        public int m_Index;
        public TallenorMakeupCategory Category;
        public string[] m_IconPaths;
        public string m_TexturePath;
    }
}
