using UnityEngine;
using ZenmeNia;

// The hair salon's two lists: the hair shapes and the colours.
public enum HairsalonCategory
{
    HairDress,
    HairColor
}

public static class HairsalonCategoryExtensions
{
    // The colour presets (HairColorData's 1-based indexes) in the order the colour list shows them: by hue, the pattern's
    // own colour first; the presets added last (18 to 20) take their places among the others.
    private static readonly int[] s_ColorSortArray = { 1, 2, 20, 3, 4, 18, 5, 6, 7, 8, 9, 10, 11, 19, 12, 13, 14, 15, 16, 17 };

    public static string GetPrefabsName(this HairsalonCategory category)
    {
        return category == HairsalonCategory.HairDress ? "UI/button/HairSalonItemButton" : "UI/button/HairSalonColorButton";
    }

    public static GridInfo GetGridInfo(this HairsalonCategory category)
    {
        if (category == HairsalonCategory.HairDress)
        {
            return new GridInfo { padding = new RectOffset(0, 0, 20, 20), cellSize = new Vector2(140, 140), spacing = new Vector2(0, 20) };
        }
        return new GridInfo { padding = new RectOffset(0, 0, 20, 20), cellSize = new Vector2(100, 100), spacing = new Vector2(20, 20) };
    }

    // The shapes are the dress catalogue's hair items, in shape order (shape n is the n-th).
    public static int GetItemCount(this HairsalonCategory category)
    {
        if (category == HairsalonCategory.HairDress)
        {
            return TallenorRoot.GetInstance<TallenorAssetControl>().ConfigHolder.GetCategoryHolder("hair").itemHolders.Count;
        }
        return s_ColorSortArray.Length;
    }

    public static int[] GetSortArray(this HairsalonCategory category)
    {
        return s_ColorSortArray;
    }
}

// The advice control's curtains (AdviceContorl.Baffle) that the hair salon's item buttons raise.
public static class Sections
{
    public const int EyeCategory = 1;
    public const int HairCategory = 3;
}
