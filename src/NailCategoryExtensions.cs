/*
 * Maps each NailCategory to the resource paths, prefab names, item counts, grid layout and RV keys
 * that the nail screens load. Most methods put the segment from CCEnum.Get(category, 0) into a
 * fixed path template, with indexes zero-padded to three digits, so item 7 becomes "_007". Shape
 * items pick their model and collider files by a letter computed from the texture index; Asc and
 * Chr convert between one-character strings and ASCII codes to get it.
 */
using System;
using System.Text;
using UnityEngine;

public static class NailCategoryExtensions
{
    public static string GetCategorySpritePath(this NailCategory category, bool pSelect)
    {
        return string.Format("UI/nail_category/ico_{0}", CCEnum.Get(category, 0));
    }
    /// <summary>
    /// {0} appears twice, so the category segment names both the folder and the file prefix; pIndex
    /// 7 gives UI/nail_item/&lt;segment&gt;/&lt;segment&gt;_007.
    /// </summary>
    public static string GetItemSpritePath(this NailCategory category, int pIndex)
    {
        return string.Format("UI/nail_item/{0}/{0}_{1:D3}",CCEnum.Get(category, 0), pIndex);
    }
    public static string GetItemToolPath(this NailCategory category, int pIndex)
    {
        return string.Format("UI/nail_item/{0}/{0}_brush_{1:D3}", CCEnum.Get(category, 0), pIndex);
    }
    public static string GetTexturePath(this NailCategory category, int pIndex)
    {
        return string.Format("nail/{0}/{0}_{1:D3}", CCEnum.Get(category, 0), pIndex);
    }
    public static string GetName(this NailCategory pType)
    {
        // ToLower applies to the whole formatted string, so the prefix also comes out as
        // "nailsalon_".
        return string.Format("NailSalon_{0}", CCEnum.Get(pType, 0)).ToLower();
    }
    public static string GetItemButtonPrefabsName(this NailCategory category)
    {
        // Polish and Sticker share one button prefab, and any category not listed falls back to
        // the generic item button.
        switch (category)
        {
            case NailCategory.Shape:
                return "UI/button/NailShapeButton";
            case NailCategory.Polish:
            case NailCategory.Sticker:
                return "UI/button/NailPolishButton";
            case NailCategory.Pattern:
                return "UI/button/NailPatternButton";
            case NailCategory.Rhinestone:
                return "UI/button/NailRhinestoneButton";
            case NailCategory.Bracelets:
                return "UI/button/NailAccessoryButton";
            case NailCategory.Ring:
                return "UI/button/NailringButton";
            default:
                return "UI/button/NailItemButton";
        }
    }
    public static int GetCount(this NailCategory category)
    {        
        switch (category)
        {
            case NailCategory.Shape:
                return 6;
            case NailCategory.Pattern:
                return 12;
            default:
                return 12;
        }
    }

    /// <summary>
    /// Only Polish has an order, eleven entries from 2 through 12; every other category returns
    /// null, so callers must check for it.
    /// </summary>
    public static int[] GetSortArray(this NailCategory category)
    {
        switch (category)
        {
            case NailCategory.Polish:
                return new int[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12};
        }
        return null;
    }
    public static int GetStartIndex(this NailCategory category)
    {
        switch (category)
        {
            case NailCategory.Shape:
            case NailCategory.Pattern:
                return 2;
            default:
                return 1;
        }
    }
    public static string GetRVKey(this NailCategory category, int pIndex)
    {
        // With segment S and pIndex 5 the key is "nailsalon_S_005"; NailColliderControl uses this
        // key to name each collider object.
        return string.Format("{0}_{1}_{2:D3}", "nailsalon", CCEnum.Get(category, 0), pIndex);
    }
    public static GridInfo GetGridInfo(this NailCategory category)
    {
        GridInfo info = new GridInfo();
        // Every category gets top and bottom padding of 25 except Ring, which overrides the top
        // with 32.
        info.padding = new RectOffset(0, 0, 25, 25);
        switch (category)
        {
            case NailCategory.Ring:
                info.padding = new RectOffset(0, 0, 32, 25);
                info.cellSize = new Vector2(150, 60);
                info.spacing = new Vector2(0, 70);
                break;
            case NailCategory.Bracelets:
                info.cellSize = new Vector2(150, 90);
                info.spacing = new Vector2(0, 48);
                break;
            case NailCategory.Polish:
            case NailCategory.Sticker:
                info.cellSize = new Vector2(150, 150);
                info.spacing = new Vector2(0, 15);
                break;
            case NailCategory.Pattern:
            case NailCategory.Rhinestone:
                info.cellSize = new Vector2(150, 150);
                info.spacing = new Vector2(0, 18);
                break;
            // Shape is the only layout with narrow, tall cells.
            case NailCategory.Shape:
                info.cellSize = new Vector2(79, 148);
                info.spacing = new Vector2(0, 15);
                break;
            default:
                info.cellSize = new Vector2(150, 150);
                info.spacing = new Vector2(0, 60);
                break;
        }
        return info;
    }

    public static string GetModelPath(this NailCategory category, int finger_index, int texture_index)
    {
        switch (category)
        {
            case NailCategory.Shape:
                // Texture index 1 maps to "a" (97), 2 to "b", and so on; texture 3 on finger 4
                // gives 97 + 2 = 99, which is "c", and the path nail/shape/nail_c_04.
                string letter = NailCategoryExtensions.Chr(NailCategoryExtensions.Asc("a") + (texture_index - 1));
                return string.Format("nail/shape/nail_{0}_{1:D2}", letter, finger_index);
            case NailCategory.Ring:
                return string.Format("nail/ring/models/ring_{0:D3}", texture_index);
            case NailCategory.Bracelets:
                return string.Format("nail/bracelets/models/bracelets_{0:D3}", texture_index);
            default:
                return null;
        }
    }
    public static string GetColliderPath(this NailCategory category, int finger_index, int texture_index)
    {
        // Uses the same letter scheme as the Shape model path, so a collider file pairs with its
        // shape file by letter and finger number.
        string letter = NailCategoryExtensions.Chr(NailCategoryExtensions.Asc("a") + (texture_index - 1));
        return string.Format("nail/collider/nail_{0}_{1:D2}", letter, finger_index);
    }
    /// <summary>
    /// 取得 ASCII code  
    /// </summary>
    public static int Asc(string character)
    {
        // Only one-character strings are accepted; anything else, including an empty string,
        // throws, and a null string fails on the Length check.
        if (character.Length == 1)
        {
            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            // ASCIIEncoding replaces a character outside the ASCII range with "?", so such input
            // returns 63 instead of throwing.
            return asciiEncoding.GetBytes(character)[0];
        }
        else
        {
            throw new System.Exception("Character is not valid.");
        }
    }
    /// <summary>
    /// 取得ASCII碼對應的字元
    /// </summary>
    public static string Chr(int asciiCode)
    {
        if (asciiCode >= 0 && asciiCode <= 255)
        {
            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            // Inside the checked range the cast to byte keeps the value, and the decoded string
            // has exactly one character.
            byte[] byteArray = new byte[] { (byte)asciiCode };
            return asciiEncoding.GetString(byteArray);
        }
        else
        {
            throw new System.Exception("ASCII Code is not valid.");
        }
    }
}
