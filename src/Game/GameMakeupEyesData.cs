/*
 * Supplies eye makeup settings as two in-memory tables. One is a list of category entries, each
 * with icon, prefab, paint and layer settings. The other maps each category to a list of item
 * entries with icon and texture resource paths. Both tables are built on the first call to
 * GetCategoryList or GetItemList and then cached in the two fields for the life of the object. The
 * category list holds five entries, while the item table holds lists for ten categories. Paint
 * settings come from CreatePaintData_PaintTexture, brush sizes come from the virtual GetPaintSize,
 * and GetMaterialProperty maps head paint layers to shader texture property names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenmeNia;
namespace Game
{
    // 化眼妆数据
    public class GameMakeupEyesData : ITallenorMakeupData
    {

        /// <summary>
        /// Built once by InitCategoryData. It stays null until the first GetCategoryList or
        /// GetCategoryData call, and that null is the signal the lazy checks rely on.
        /// </summary>
        List<TallenorMakeupCategoryData> m_CategoryList;
        /// <summary>
        /// Maps each category to its item list and is built once by InitItemData on the first
        /// GetItemList call. Callers get these same list instances, so a caller that edits one
        /// changes the cached data for every later caller.
        /// </summary>
        Dictionary<TallenorMakeupCategory, List<TallenorMakeupItemData>> m_ItemDatas;

        /// <summary>
        /// Builds nothing; both tables stay null until they are first requested.
        /// </summary>
        public GameMakeupEyesData()
        {
        }

        /// <summary>
        /// Returns the cached list itself, not a copy. The method is virtual, and GetCategoryData
        /// goes through it, so an override also changes what GetCategoryData can find.
        /// </summary>
        public virtual List<TallenorMakeupCategoryData> GetCategoryList()
        {
            if (m_CategoryList == null)
            {
                InitCategoryData();
            }
            return m_CategoryList;
        }

        public virtual TallenorMakeupCategoryData GetCategoryData(TallenorMakeupCategory pCategory)
        {
            // Builds the list on first use through GetCategoryList. Returns null when the category
            // is not in the list.
            foreach (TallenorMakeupCategoryData item in GetCategoryList())
            {
                // The first entry with a matching category wins; this is a linear scan over the
                // few entries in the list.
                if (item.Category == pCategory)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Builds the item table on first use, then looks up the category. A category with no entry
        /// gives null rather than an empty list, so callers must check the result before using it.
        /// </summary>
        public List<TallenorMakeupItemData> GetItemList(TallenorMakeupCategory pCategory)
        {
            if (m_ItemDatas == null)
            {
                InitItemData();
            }
            if (m_ItemDatas.ContainsKey(pCategory))
            {
                return m_ItemDatas[pCategory];
            }
            return null;
        }

        // 获取化妆对应贴图属性
        public string GetMaterialProperty(TallenorMakeupPaintLayer layer)
        {
            // Example: the eyeshadow category paints into Head_Layer2, so its paint goes to
            // "_LayerTex2". Lipgloss, lipstick and painting use Head_Layer1 and get "_LayerTex1";
            // forehead painting uses Head_Layer3 and gets "_LayerTex3". Any other layer, such as
            // Head, EyeLine, EyeLash, EyeBrow or Eye, falls through to the empty string.
            switch (layer)
            {
                case TallenorMakeupPaintLayer.Head_Layer1:
                    return "_LayerTex1";
                case TallenorMakeupPaintLayer.Head_Layer2:
                    return "_LayerTex2";
                case TallenorMakeupPaintLayer.Head_Layer3:
                    return "_LayerTex3";
            }
            return string.Empty;

        }

        /// <summary>
        /// Must run only once, because each call appends new entries and a second call would
        /// duplicate every category. GetCategoryList makes sure of this by calling it only while
        /// the field is null.
        /// </summary>
        void InitCategoryData()
        {
            if (m_CategoryList == null)
            {
                m_CategoryList = new List<TallenorMakeupCategoryData>();
            }
            // This one instance is shared by the eyebrow and eyecolor categories, so any change to
            // its fields shows up in both.
            TallenorMakeupCategoryPaintData_ChangeTexture changeTextureData = new TallenorMakeupCategoryPaintData_ChangeTexture();
            // CreatePaintData_PaintTexture turns the mask tag "cheek" into the mask path
            // "mask/cheek_mask". The brush size falls to the 32x32 default in GetPaintSize.
            TallenorMakeupCategoryData cheekData = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Cheek,
                m_IconNormalPath = "Sprite/Category/makeup_icon_cheek",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_cheek",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Cheek",
                PaintData = CreatePaintData_PaintTexture("cheek", GetPaintSize(TallenorMakeupCategory.Cheek)),
                PaintLayer = TallenorMakeupPaintLayer.Head
            };


            TallenorMakeupCategoryData lipglossData = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Lipgloss,
                m_IconNormalPath = "Sprite/Category/makeup_icon_lipgloss",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_lipgloss",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Lipgloss",
                PaintData = CreatePaintData_PaintTexture("lipgloss", GetPaintSize(TallenorMakeupCategory.Lipgloss)),
                PaintLayer = TallenorMakeupPaintLayer.Head_Layer1
            };


            // Passes the lipgloss mask tag, so its mask path is "mask/lipgloss_mask", the same as
            // the lipgloss category.
            TallenorMakeupCategoryData lipstickData = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Lipstick,
                m_IconNormalPath = "Sprite/Category/makeup_icon_lipstick",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_lipstick",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Lipstick",
                PaintData = CreatePaintData_PaintTexture("lipgloss", GetPaintSize(TallenorMakeupCategory.Lipstick)),
                PaintLayer = TallenorMakeupPaintLayer.Head_Layer1
            };


            // An empty mask tag yields an empty mask path. The explicit third argument sets
            // paintLayerId to 1 instead of the default 0.
            TallenorMakeupCategoryData paintingData = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Painting,
                m_IconNormalPath = "Sprite/Category/makeup_icon_face_painting",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_face_painting",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Painting",
                PaintData = CreatePaintData_PaintTexture(string.Empty, GetPaintSize(TallenorMakeupCategory.Painting), 1),
                PaintLayer = TallenorMakeupPaintLayer.Head_Layer1
            };


            // Gets a 40x40 brush from GetPaintSize and paints into Head_Layer2, which
            // GetMaterialProperty maps to "_LayerTex2".
            TallenorMakeupCategoryData eyeshadowData = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Eyeshadow,
                m_IconNormalPath = "Sprite/Category/makeup_icon_eyeshadow",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_eyeshadow",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_EyeShadow",
                PaintData = CreatePaintData_PaintTexture("Eyeshadow", GetPaintSize(TallenorMakeupCategory.Eyeshadow)),
                PaintLayer = TallenorMakeupPaintLayer.Head_Layer2
            };


            // Passes paintLayerId 1 and gets the mask path "mask/Eyeline_mask", with the tag's
            // capital letter kept as given.
            TallenorMakeupCategoryData eyelineData = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Eyeline,
                m_IconNormalPath = "Sprite/Category/makeup_icon_eyeline",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_eyeline",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_EyeLine",
                PaintData = CreatePaintData_PaintTexture("Eyeline", GetPaintSize(TallenorMakeupCategory.Eyeline), 1),
                PaintLayer = TallenorMakeupPaintLayer.EyeLine
            };


            TallenorMakeupCategoryData eyelashData = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Eyelash,
                m_IconNormalPath = "Sprite/Category/makeup_icon_eyelash",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_eyelash",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_EyeLash",
                PaintData = CreatePaintData_PaintTexture("Eyelash", GetPaintSize(TallenorMakeupCategory.Eyelash)),
                PaintLayer = TallenorMakeupPaintLayer.EyeLash
            };

            TallenorMakeupCategoryData eyebrowData = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Eyebrow,
                m_IconNormalPath = "Sprite/Category/makeup_icon_eyebrow",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_eyebrow",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Eyebrow",
                PaintData = changeTextureData,
                PaintLayer = TallenorMakeupPaintLayer.EyeBrow
            };

            TallenorMakeupCategoryData eyecolorData = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Eyecolor,
                m_IconNormalPath = "Sprite/Category/makeup_icon_eyecolor",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_eyecolor",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_EyeColor",
                PaintData = changeTextureData,
                PaintLayer = TallenorMakeupPaintLayer.Eye
            };

            // Reuses the painting prefab path and the Painting brush size (32x32 by default) but
            // paints into Head_Layer3, which maps to "_LayerTex3". Its mask path is empty and its
            // paintLayerId is 1.
            TallenorMakeupCategoryData foreheadPaintingData = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.ForeheadPainting,
                m_IconNormalPath = "Sprite/Category/makeup_icon_forehead_painting",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_forehead_painting",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Painting",
                PaintData = CreatePaintData_PaintTexture(string.Empty, GetPaintSize(TallenorMakeupCategory.Painting), 1),
                PaintLayer = TallenorMakeupPaintLayer.Head_Layer3
            };

            // GetCategoryList returns entries in the order of these Add calls: eyeshadow, eyebrow,
            // eyelash, eyecolor, then forehead painting.
            m_CategoryList.Add(eyeshadowData);
            m_CategoryList.Add(eyebrowData);
            m_CategoryList.Add(eyelashData);
            m_CategoryList.Add(eyecolorData);
            m_CategoryList.Add(foreheadPaintingData);
        }
        /// <summary>
        /// Must run only once, because Dictionary.Add throws ArgumentException when a key is
        /// already present. A second call on the same dictionary would therefore fail at the first
        /// category. GetItemList calls this only while the field is null.
        /// </summary>
        void InitItemData()
        {
            if (m_ItemDatas == null)
            {
                m_ItemDatas = new Dictionary<TallenorMakeupCategory, List<TallenorMakeupItemData>>();
            }
            List<TallenorMakeupItemData> cheekItems = new List<TallenorMakeupItemData>();
            // Reused as the working variable for every category. Each iteration assigns a fresh
            // object to it, so no two items share an instance.
            TallenorMakeupItemData itemData;
            // m_Index is zero-based, while resource numbers are i + 1 padded to three digits. For
            // example, i = 0 gives "makeup_cheek_001" and i = 9 gives "makeup_cheek_010".
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Cheek;
                string iconPath = string.Format("Sprite/cheek/makeup_cheek_{0:D3}", i+1);
                string brushIconPath = string.Format("Sprite/cheek/makeup_cheek_shua_{0:D3}", i + 1);
                // The item icon comes first and the brush icon second. Lipstick, eyebrow, eyecolor
                // and eyeline items carry only the first of these.
                itemData.m_IconPaths = new string[] { iconPath , brushIconPath};
                itemData.m_TexturePath = string.Format("texture/cheek/cheek_{0:D3}", i + 1);
                cheekItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Cheek, cheekItems);




            List<TallenorMakeupItemData> lipglossItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Lipgloss;
                string iconPath = string.Format("Sprite/lipgloss/makeup_lipgloss_{0:D3}", i + 1);
                string brushIconPath = string.Format("Sprite/lipgloss/makeup_lipgloss_shua_{0:D3}", i + 1);
                itemData.m_IconPaths = new string[] { iconPath, brushIconPath };

                itemData.m_TexturePath = string.Format("texture/lipgloss/lipgloss_{0:D3}", i + 1);
                lipglossItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Lipgloss, lipglossItems);




            List<TallenorMakeupItemData> lipstickItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Lipstick;
                string iconPath = string.Format("Sprite/lipstick/makeup_lipstick_{0:D3}", i + 1);
                itemData.m_IconPaths = new string[] { iconPath};
                itemData.m_TexturePath = string.Format("texture/lipstick/lipstick_{0:D3}", i + 1);
                lipstickItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Lipstick, lipstickItems);




            List<TallenorMakeupItemData> paintingItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Painting;
                string iconPath = string.Format("Sprite/face painting/face_painting_{0:D3}", i + 1);
                // The format string has no placeholder, so the extra argument is ignored and all
                // ten items get the path "Sprite/face painting/face_painting_brush".
                string brushIconPath = string.Format("Sprite/face painting/face_painting_brush", i + 1);
                itemData.m_IconPaths = new string[] { iconPath, brushIconPath };
                itemData.m_TexturePath = string.Format("texture/painting/painting_{0:D3}", i + 1);
                paintingItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Painting, paintingItems);





            List<TallenorMakeupItemData> eyebrowItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Eyebrow;
                string iconPath = string.Format("Sprite/eyebrow/facemorph_eyebrow_{0:D3}", i + 1);
                itemData.m_IconPaths = new string[] { iconPath };
                // A lower-case "d3" formats an integer the same way as "D3", so i = 4 gives
                // "eyebrow_005".
                itemData.m_TexturePath = string.Format("texture/eyebrow/eyebrow_{0:d3}", i + 1);
                eyebrowItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyebrow, eyebrowItems);



            List<TallenorMakeupItemData> eyecolorItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Eyecolor;
                string iconPath = string.Format("Sprite/eyecolor/facemorph_eyecolor_{0:d3}", i + 1);
                itemData.m_IconPaths = new string[] { iconPath };
                // Eyecolor textures are read from the "texture/eye" folder; for example, i = 2
                // gives "texture/eye/eyecolor_003".
                itemData.m_TexturePath = string.Format("texture/eye/eyecolor_{0:d3}", i + 1);

                eyecolorItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyecolor, eyecolorItems);




            List<TallenorMakeupItemData> eyelashItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Eyelash;
                string iconPath = string.Format("Sprite/eyelash/eyelash_{0:d3}", i + 1);
                string brushIconPath = string.Format("Sprite/eyelash/eyelash_brush_{0:d3}", i + 1);
                itemData.m_IconPaths = new string[] { iconPath, brushIconPath };
                itemData.m_TexturePath = string.Format("texture/eyelash/eyelash_{0:d3}", i + 1);
                eyelashItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyelash, eyelashItems);




            List<TallenorMakeupItemData> eyelineItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Eyeline;
                string iconPath = string.Format("Sprite/eyeline/makeup_eyeline_{0:d3}", i + 1);
                itemData.m_IconPaths = new string[] { iconPath };
                itemData.m_TexturePath = string.Format("texture/eyeline/eyeline_{0:d3}", i + 1);
                eyelineItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyeline, eyelineItems);




            List<TallenorMakeupItemData> eyeshadowItems = new List<TallenorMakeupItemData>();
            // This loop makes eleven items instead of ten, so indices run from 0 to 10 and the
            // last texture path is "texture/eyeshadow/eyeshadow_011".
            for (int i = 0; i < 11; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Eyeshadow;
                string iconPath = string.Format("Sprite/eyeshadow/makeup_eyeshadow_{0:d3}", i + 1);
                string brushIconPath = string.Format("Sprite/eyeshadow/makeup_eyeshadow_shua_{0:d3}", i + 1);
                itemData.m_IconPaths = new string[] { iconPath, brushIconPath };
                itemData.m_TexturePath = string.Format("texture/eyeshadow/eyeshadow_{0:d3}", i + 1);
                eyeshadowItems.Add(itemData);
            }
            // Sorts by m_Index in ascending order. The loop assigned unique indices 0 to 10 in
            // order, so afterwards each item's list position equals its m_Index.
            eyeshadowItems.Sort((x, y) =>
            {
                return x.m_Index.CompareTo(y.m_Index);
            });
            m_ItemDatas.Add(TallenorMakeupCategory.Eyeshadow, eyeshadowItems);



            List<TallenorMakeupItemData> foreheadPaintingItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.ForeheadPainting;
                string iconPath = string.Format("Sprite/forehead painting/forehead_painting_{0:D3}", i + 1);
                // This format string also has no placeholder, so every forehead item gets the same
                // brush icon path.
                string brushIconPath = string.Format("Sprite/forehead painting/forehead_painting_brush", i + 1);
                itemData.m_IconPaths = new string[] { iconPath, brushIconPath };
                // The texture file name contains a space; for example, i = 0 gives
                // "texture/forehead/forehead painting_001".
                itemData.m_TexturePath = string.Format("texture/forehead/forehead painting_{0:D3}", i + 1);
                foreheadPaintingItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.ForeheadPainting, foreheadPaintingItems);






        }

        /// <summary>
        /// Every result uses the brush path "brush/brush". A null or empty maskTag gives an empty
        /// mask path, and any other tag becomes "mask/&lt;tag&gt;_mask". The optional arguments
        /// default to layer 0, no color blending, and turning the face to the camera while
        /// painting. Each call returns a new object, unlike the single change-texture instance
        /// shared in InitCategoryData.
        /// </summary>
        protected TallenorMakeupCategoryPaintData_PaintTexture CreatePaintData_PaintTexture(string maskTag, Vector2 brushSize, int paintLayerId = 0, bool blendColor = false, bool faceToCamera = true)
        {
            TallenorMakeupCategoryPaintData_PaintTexture paintData = new TallenorMakeupCategoryPaintData_PaintTexture();
            paintData.paintBrushPath = "brush/brush";
            if (!String.IsNullOrEmpty(maskTag))
            {
                paintData.paintMaskPath = "mask/" + maskTag + "_mask";
            }
            else
            {
                paintData.paintMaskPath = string.Empty;
            }
            paintData.paintLayerId = paintLayerId;
            paintData.BrushSize = brushSize;
            paintData.paintBlendColor = blendColor;
            paintData.faceToCameraWhenPaint = faceToCamera;
            return paintData;
        }

        /// <summary>
        /// Eyeshadow and Eyelash get 40x40, and every other category gets 32x32, including the
        /// explicit Lipgloss and Lipstick cases. InitCategoryData calls this method for each
        /// painted category, so an override changes the brush sizes stored in the category list.
        /// </summary>
        protected virtual Vector2 GetPaintSize(TallenorMakeupCategory category)
        {
            switch (category)
            {
                case TallenorMakeupCategory.Eyeshadow:
                case TallenorMakeupCategory.Eyelash:
                    return new Vector2(40, 40);
                case TallenorMakeupCategory.Lipgloss:
                    return new Vector2(32, 32);
                case TallenorMakeupCategory.Lipstick:
                    return new Vector2(32, 32);
            }
            return new Vector2(32, 32);
        }

    }
}
