using UnityEngine;
using System;
using System.Collections.Generic;
using ZenmeNia;
namespace Game
{
    // 化眼妆数据
    public class GameMakeupEyesData : ITallenorMakeupData
    {

        List<TallenorMakeupCategoryData> m_CategoryList;
        Dictionary<TallenorMakeupCategory, List<TallenorMakeupItemData>> m_ItemDatas;

        public GameMakeupEyesData()
        {
        }

        public virtual List<TallenorMakeupCategoryData> GetCategoryList()
        {
            // Lazy build: the list is created on first call and the same instance is returned
            // afterwards.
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
                if (item.Category == pCategory)
                {
                    return item;
                }
            }
            return null;
        }
        public List<TallenorMakeupItemData> GetItemList(TallenorMakeupCategory pCategory)
        {
            // Built once on first request. InitItemData uses Dictionary.Add, which throws on a
            // duplicate key, so it must not run again on a filled dictionary.
            if (m_ItemDatas == null)
            {
                InitItemData();
            }
            // Unknown categories return null rather than an empty list, so callers must check.
            if (m_ItemDatas.ContainsKey(pCategory))
            {
                return m_ItemDatas[pCategory];
            }
            return null;
        }

        // 获取化妆对应贴图属性
        public string GetMaterialProperty(TallenorMakeupPaintLayer layer)
        {
            // Only the three Head_Layer values map to shader texture slots. Every other layer
            // falls through to string.Empty.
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

        void InitCategoryData()
        {
            if (m_CategoryList == null)
            {
                m_CategoryList = new List<TallenorMakeupCategoryData>();
            }
            // A single instance is shared by the eyebrow and eye colour categories, so a change to
            // it affects both.
            TallenorMakeupCategoryPaintData_ChangeTexture TransData = new TallenorMakeupCategoryPaintData_ChangeTexture();
            TallenorMakeupCategoryData mCheek = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Cheek,
                m_IconNormalPath = "Sprite/Category/makeup_icon_cheek",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_cheek",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Cheek",
                PaintData = CreatePaintData_PaintTexture("cheek", GetPaintSize(TallenorMakeupCategory.Cheek)),
                PaintLayer = TallenorMakeupPaintLayer.Head
            };


            TallenorMakeupCategoryData mLipgloss = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Lipgloss,
                m_IconNormalPath = "Sprite/Category/makeup_icon_lipgloss",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_lipgloss",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Lipgloss",
                PaintData = CreatePaintData_PaintTexture("lipgloss", GetPaintSize(TallenorMakeupCategory.Lipgloss)),
                PaintLayer = TallenorMakeupPaintLayer.Head_Layer1
            };


            TallenorMakeupCategoryData mLipstick = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Lipstick,
                m_IconNormalPath = "Sprite/Category/makeup_icon_lipstick",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_lipstick",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Lipstick",
                PaintData = CreatePaintData_PaintTexture("lipgloss", GetPaintSize(TallenorMakeupCategory.Lipstick)),
                PaintLayer = TallenorMakeupPaintLayer.Head_Layer1
            };


            TallenorMakeupCategoryData mPainting = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Painting,
                m_IconNormalPath = "Sprite/Category/makeup_icon_face_painting",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_face_painting",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Painting",
                PaintData = CreatePaintData_PaintTexture(string.Empty, GetPaintSize(TallenorMakeupCategory.Painting), 1),
                PaintLayer = TallenorMakeupPaintLayer.Head_Layer1
            };


            TallenorMakeupCategoryData mEyeshadow = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Eyeshadow,
                m_IconNormalPath = "Sprite/Category/makeup_icon_eyeshadow",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_eyeshadow",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_EyeShadow",
                PaintData = CreatePaintData_PaintTexture("Eyeshadow", GetPaintSize(TallenorMakeupCategory.Eyeshadow)),
                PaintLayer = TallenorMakeupPaintLayer.Head_Layer2
            };


            // Eyeline paints with paintLayerId 1, while the other masked categories keep the
            // default 0.
            TallenorMakeupCategoryData mEyeLine = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Eyeline,
                m_IconNormalPath = "Sprite/Category/makeup_icon_eyeline",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_eyeline",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_EyeLine",
                PaintData = CreatePaintData_PaintTexture("Eyeline", GetPaintSize(TallenorMakeupCategory.Eyeline), 1),
                PaintLayer = TallenorMakeupPaintLayer.EyeLine
            };


            TallenorMakeupCategoryData mEyelash = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Eyelash,
                m_IconNormalPath = "Sprite/Category/makeup_icon_eyelash",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_eyelash",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_EyeLash",
                PaintData = CreatePaintData_PaintTexture("Eyelash", GetPaintSize(TallenorMakeupCategory.Eyelash)),
                PaintLayer = TallenorMakeupPaintLayer.EyeLash
            };

            // Eyebrow and eye colour swap textures rather than painting, so no brush size or mask
            // applies to them.
            TallenorMakeupCategoryData mEyebrow = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Eyebrow,
                m_IconNormalPath = "Sprite/Category/makeup_icon_eyebrow",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_eyebrow",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Eyebrow",
                PaintData = TransData,
                PaintLayer = TallenorMakeupPaintLayer.EyeBrow
            };

            TallenorMakeupCategoryData mEyecolor = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.Eyecolor,
                m_IconNormalPath = "Sprite/Category/makeup_icon_eyecolor",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_eyecolor",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_EyeColor",
                PaintData = TransData,
                PaintLayer = TallenorMakeupPaintLayer.Eye
            };

            TallenorMakeupCategoryData mForeheadPainting = new TallenorMakeupCategoryData()
            {
                Category = TallenorMakeupCategory.ForeheadPainting,
                m_IconNormalPath = "Sprite/Category/makeup_icon_forehead_painting",
                m_IconSelectedPath = "Sprite/Category/makeup_icon_forehead_painting",
                m_ItemPrefabsPath = "prefabs/Makeup_Item_Painting",
                PaintData = CreatePaintData_PaintTexture(string.Empty, GetPaintSize(TallenorMakeupCategory.Painting), 1),
                PaintLayer = TallenorMakeupPaintLayer.Head_Layer3
            };

            // Insertion order here is the order GetCategoryList hands back. Only the five
            // categories added below are returned, although item lists exist for more.
            m_CategoryList.Add(mEyeshadow);
            m_CategoryList.Add(mEyebrow);
            m_CategoryList.Add(mEyelash);
            m_CategoryList.Add(mEyecolor);
            m_CategoryList.Add(mForeheadPainting);
        }
        void InitItemData()
        {
            if (m_ItemDatas == null)
            {
                m_ItemDatas = new Dictionary<TallenorMakeupCategory, List<TallenorMakeupItemData>>();
            }
            List<TallenorMakeupItemData> mCheekList = new List<TallenorMakeupItemData>();
            TallenorMakeupItemData mItemData = new TallenorMakeupItemData();
            for (int i = 0; i < 10; i++)
            {
                mItemData = new TallenorMakeupItemData();
                mItemData.m_Index = i;
                mItemData.Category = TallenorMakeupCategory.Cheek;
                // The item index is zero-based and file numbers start at 1, padded to three
                // digits: i = 0 gives "makeup_cheek_001", i = 9 gives "makeup_cheek_010".
                string pIcon = string.Format("Sprite/cheek/makeup_cheek_{0:D3}", i+1);
                string pIconDress = string.Format("Sprite/cheek/makeup_cheek_shua_{0:D3}", i + 1);
                // The icon array holds two entries here: the swatch first, then the brush ("shua")
                // icon. Some categories below hold only one.
                mItemData.m_IconPaths = new string[] { pIcon , pIconDress};
                mItemData.m_TexturePath = string.Format("texture/cheek/cheek_{0:D3}", i + 1);
                mCheekList.Add(mItemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Cheek, mCheekList);




            List<TallenorMakeupItemData> mLipglossList = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                mItemData = new TallenorMakeupItemData();
                mItemData.m_Index = i;
                mItemData.Category = TallenorMakeupCategory.Lipgloss;
                string pIcon = string.Format("Sprite/lipgloss/makeup_lipgloss_{0:D3}", i + 1);
                string pIconDress = string.Format("Sprite/lipgloss/makeup_lipgloss_shua_{0:D3}", i + 1);
                mItemData.m_IconPaths = new string[] { pIcon, pIconDress };

                mItemData.m_TexturePath = string.Format("texture/lipgloss/lipgloss_{0:D3}", i + 1);
                mLipglossList.Add(mItemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Lipgloss, mLipglossList);




            List<TallenorMakeupItemData> mLipstickList = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                mItemData = new TallenorMakeupItemData();
                mItemData.m_Index = i;
                mItemData.Category = TallenorMakeupCategory.Lipstick;
                string pIcon = string.Format("Sprite/lipstick/makeup_lipstick_{0:D3}", i + 1);
                // Lipstick items carry a single icon, with no brush icon.
                mItemData.m_IconPaths = new string[] { pIcon};
                mItemData.m_TexturePath = string.Format("texture/lipstick/lipstick_{0:D3}", i + 1);
                mLipstickList.Add(mItemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Lipstick, mLipstickList);




            List<TallenorMakeupItemData> mPaintList = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                mItemData = new TallenorMakeupItemData();
                mItemData.m_Index = i;
                mItemData.Category = TallenorMakeupCategory.Painting;
                string pIcon = string.Format("Sprite/face painting/face_painting_{0:D3}", i + 1);
                // The format string has no placeholder, so the index argument is ignored and every
                // item gets the same brush icon path.
                string pIconBrush = string.Format("Sprite/face painting/face_painting_brush", i + 1);
                mItemData.m_IconPaths = new string[] { pIcon, pIconBrush };
                mItemData.m_TexturePath = string.Format("texture/painting/painting_{0:D3}", i + 1);
                mPaintList.Add(mItemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Painting, mPaintList);





            List<TallenorMakeupItemData> mEyebrowList = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                mItemData = new TallenorMakeupItemData();
                mItemData.m_Index = i;
                mItemData.Category = TallenorMakeupCategory.Eyebrow;
                string pIcon = string.Format("Sprite/eyebrow/facemorph_eyebrow_{0:D3}", i + 1);
                mItemData.m_IconPaths = new string[] { pIcon };
                // Lowercase "d3" pads the same way as "D3": i = 0 gives "eyebrow_001".
                string pTexture = string.Format("texture/eyebrow/eyebrow_{0:d3}", i + 1);
                mItemData.m_TexturePath = pTexture;
                mEyebrowList.Add(mItemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyebrow, mEyebrowList);



            List<TallenorMakeupItemData> mEyecolorList = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                mItemData = new TallenorMakeupItemData();
                mItemData.m_Index = i;
                mItemData.Category = TallenorMakeupCategory.Eyecolor;
                string pIcon = string.Format("Sprite/eyecolor/facemorph_eyecolor_{0:d3}", i + 1);
                mItemData.m_IconPaths = new string[] { pIcon };
                // Eye colour textures live under "texture/eye", not "texture/eyecolor".
                string pTexture = string.Format("texture/eye/eyecolor_{0:d3}", i + 1);
                mItemData.m_TexturePath = pTexture;

                mEyecolorList.Add(mItemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyecolor, mEyecolorList);




            List<TallenorMakeupItemData> mEyelashList = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                mItemData = new TallenorMakeupItemData();
                mItemData.m_Index = i;
                mItemData.Category = TallenorMakeupCategory.Eyelash;
                string pIcon = string.Format("Sprite/eyelash/eyelash_{0:d3}", i + 1);
                string pIconDress = string.Format("Sprite/eyelash/eyelash_brush_{0:d3}", i + 1);
                mItemData.m_IconPaths = new string[] { pIcon, pIconDress };
                string pTexture = string.Format("texture/eyelash/eyelash_{0:d3}", i + 1);
                mItemData.m_TexturePath = pTexture;
                mEyelashList.Add(mItemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyelash, mEyelashList);




            List<TallenorMakeupItemData> mEyelineList = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                mItemData = new TallenorMakeupItemData();
                mItemData.m_Index = i;
                mItemData.Category = TallenorMakeupCategory.Eyeline;
                string pIcon = string.Format("Sprite/eyeline/makeup_eyeline_{0:d3}", i + 1);
                mItemData.m_IconPaths = new string[] { pIcon };
                string pTexture = string.Format("texture/eyeline/eyeline_{0:d3}", i + 1);
                mItemData.m_TexturePath = pTexture;
                mEyelineList.Add(mItemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyeline, mEyelineList);




            List<TallenorMakeupItemData> mEyeShadowList = new List<TallenorMakeupItemData>();
            // Eye shadow has 11 items, files 001 to 011; the other categories have 10.
            for (int i = 0; i < 11; i++)
            {
                mItemData = new TallenorMakeupItemData();
                mItemData.m_Index = i;
                mItemData.Category = TallenorMakeupCategory.Eyeshadow;
                string pIcon = string.Format("Sprite/eyeshadow/makeup_eyeshadow_{0:d3}", i + 1);
                string pIconDress = string.Format("Sprite/eyeshadow/makeup_eyeshadow_shua_{0:d3}", i + 1);
                mItemData.m_IconPaths = new string[] { pIcon, pIconDress };
                string pTexture = string.Format("texture/eyeshadow/eyeshadow_{0:d3}", i + 1);
                mItemData.m_TexturePath = pTexture;
                mEyeShadowList.Add(mItemData);
            }
            // Items were added in ascending m_Index already and each index is unique, so this sort
            // leaves the order as it was.
            mEyeShadowList.Sort((x, y) =>
            {
                return x.m_Index.CompareTo(y.m_Index);
            });
            m_ItemDatas.Add(TallenorMakeupCategory.Eyeshadow, mEyeShadowList);



            List<TallenorMakeupItemData> mForeheadPaintingList = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                mItemData = new TallenorMakeupItemData();
                mItemData.m_Index = i;
                mItemData.Category = TallenorMakeupCategory.ForeheadPainting;
                string pIcon = string.Format("Sprite/forehead painting/forehead_painting_{0:D3}", i + 1);
                // This format string also has no placeholder, so all forehead items share one
                // brush icon.
                string pIconBrush = string.Format("Sprite/forehead painting/forehead_painting_brush", i + 1);
                mItemData.m_IconPaths = new string[] { pIcon, pIconBrush };
                // The file name contains a space ("forehead painting_001"), unlike the other
                // texture names.
                mItemData.m_TexturePath = string.Format("texture/forehead/forehead painting_{0:D3}", i + 1);
                mForeheadPaintingList.Add(mItemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.ForeheadPainting, mForeheadPaintingList);






        }

        /// <summary>
        /// Builds brush-paint settings. Every category gets the same brush, "brush/brush". A
        /// non-empty maskTag becomes "mask/&lt;tag&gt;_mask", for example "cheek" gives
        /// "mask/cheek_mask". By default the layer id is 0, color blending is off and the face
        /// turns toward the camera while painting.
        /// </summary>
        protected TallenorMakeupCategoryPaintData_PaintTexture CreatePaintData_PaintTexture(string maskTag, Vector2 brushSize, int paintLayerId = 0, bool blendColor = false, bool faceToCamera = true)
        {
            TallenorMakeupCategoryPaintData_PaintTexture mPaintData = new TallenorMakeupCategoryPaintData_PaintTexture();
            mPaintData.paintBrushPath = "brush/brush";
            // A null or empty tag means no mask, stored as an empty path rather than null.
            if (!String.IsNullOrEmpty(maskTag))
            {
                mPaintData.paintMaskPath = "mask/" + maskTag + "_mask";
            }
            else
            {
                mPaintData.paintMaskPath = string.Empty;
            }
            mPaintData.paintLayerId = paintLayerId;
            mPaintData.BrushSize = brushSize;
            mPaintData.paintBlendColor = blendColor;
            mPaintData.faceToCameraWhenPaint = faceToCamera;
            return mPaintData;
        }

        protected virtual Vector2 GetPaintSize(TallenorMakeupCategory category)
        {
            // Eye shadow and eyelash get a 40x40 brush. Every other category, including ones not
            // listed here, falls back to 32x32.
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
