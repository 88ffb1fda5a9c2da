/*
 * Supplies the face makeup catalog, remembers the eye and brow choices for a character, and plays
 * particle effects for each makeup category. GameMakeupFaceData builds its category list and its
 * per-category item lists from fixed resource paths on the first call to GetCategoryList or
 * GetItemList. Later calls return the same cached objects. MakeupRoleData is a lazily created
 * shared instance that records an index only for Eyebrow and Eyecolor. MakeupEffectControl gathers
 * MakeupEffectItem components in Start, so Play must not run before Start, and it picks the near
 * or far set by the state last passed to SetCameraState.
 */
using System.Collections.Generic;
using ZenmeNia;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Implements ITallenorMakeupData with hard-coded data. Five categories carry paint settings,
    /// while nine categories have item lists of ten entries each. So Eyebrow, Eyecolor, Eyelash and
    /// Eyeshadow have items but no category entry.
    /// </summary>
    public class GameMakeupFaceData : ITallenorMakeupData
    {
        /// <summary>
        /// Built once by InitCategoryData; null means it has not been built yet.
        /// </summary>
        List<TallenorMakeupCategoryData> m_CategoryList = null;
        /// <summary>
        /// Maps each category to its ten items; InitItemData fills it once, and it stays null until
        /// then.
        /// </summary>
        Dictionary<TallenorMakeupCategory, List<TallenorMakeupItemData>> m_ItemDatas = null;

        #region ITallenorMakeupData Method

        /// <summary>
        /// Builds the list on first use and returns the same list instance afterwards, so a caller
        /// that modifies the returned list changes the cached catalog.
        /// </summary>
        public List<TallenorMakeupCategoryData> GetCategoryList()
        {
            if (m_CategoryList == null)
            {
                InitCategoryData();
            }
            return m_CategoryList;
        }

        /// <summary>
        /// Scans the five built entries in order and returns the first match. Eyebrow, Eyecolor,
        /// Eyelash, Eyeshadow and any other category not built in InitCategoryData give null.
        /// </summary>
        public TallenorMakeupCategoryData GetCategoryData(TallenorMakeupCategory pCategory)
        {
            foreach (var item in GetCategoryList())
            {
                if (item.Category == pCategory)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the cached list itself, or null for a category with no items. For example, Cheek
        /// yields ten items with m_Index 0 to 9.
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

        /// <summary>
        /// Maps the three numbered head layers to shader texture property names.
        /// </summary>
        public string GetMaterialProperty(TallenorMakeupPaintLayer layer)
        {
            switch (layer)
            {
                case TallenorMakeupPaintLayer.Head_Layer1:
                    return "_LayerTex1";
                case TallenorMakeupPaintLayer.Head_Layer2:
                    return "_LayerTex2";
                case TallenorMakeupPaintLayer.Head_Layer3:
                    return "_LayerTex3";
            }
            // Every other layer gives an empty string, including Head (used by cheek) and EyeLine
            // (used by eyeline), so no property name comes back for those categories.
            return string.Empty;
        }

        #endregion

        #region Init Data

        /// <summary>
        /// Appends five category entries in a fixed order: eyeline, cheek, lip gloss, lipstick,
        /// painting. It is reached only while m_CategoryList is null, so the entries are never
        /// added twice.
        /// </summary>
        private void InitCategoryData()
        {
            if (m_CategoryList == null)
            {
                m_CategoryList = new List<TallenorMakeupCategoryData>();
            }

            //眼线
            TallenorMakeupCategoryData eyelineData = new TallenorMakeupCategoryData();
            eyelineData.Category = TallenorMakeupCategory.Eyeline;
            eyelineData.m_IconNormalPath = "Sprite/Category/makeup_icon_eyeline";
            eyelineData.m_IconSelectedPath = "Sprite/Category/makeup_icon_eyeline";
            eyelineData.m_ItemPrefabsPath = "prefabs/Makeup_Item_EyeLine";
            // Eyeline is the only masked category painted with layer id 1 and the EyeLine paint
            // layer; its mask path becomes mask/Eyeline_mask.
            eyelineData.PaintData = CreatePaintData_PaintTexture("Eyeline", this.GetPaintSize(eyelineData.Category), 1, false, true);
            eyelineData.PaintLayer = TallenorMakeupPaintLayer.EyeLine;

            //腮红
            TallenorMakeupCategoryData cheekData = new TallenorMakeupCategoryData();
            cheekData.Category = TallenorMakeupCategory.Cheek;
            cheekData.m_IconNormalPath = "Sprite/Category/makeup_icon_cheek";
            cheekData.m_IconSelectedPath = "Sprite/Category/makeup_icon_cheek";
            cheekData.m_ItemPrefabsPath = "prefabs/Makeup_Item_Cheek";
            // Cheek paints on layer id 0 of the Head paint layer through mask/cheek_mask.
            cheekData.PaintData = CreatePaintData_PaintTexture("cheek", this.GetPaintSize(TallenorMakeupCategory.Cheek), 0, false, true);
            cheekData.PaintLayer = TallenorMakeupPaintLayer.Head;

            //唇彩
            TallenorMakeupCategoryData lipglossData = new TallenorMakeupCategoryData();
            lipglossData.Category = TallenorMakeupCategory.Lipgloss;
            lipglossData.m_IconNormalPath = "Sprite/Category/makeup_icon_lipgloss";
            lipglossData.m_IconSelectedPath = "Sprite/Category/makeup_icon_lipgloss";
            lipglossData.m_ItemPrefabsPath = "prefabs/Makeup_Item_Lipgloss";
            lipglossData.PaintData = CreatePaintData_PaintTexture("lipgloss", this.GetPaintSize(TallenorMakeupCategory.Lipgloss), 0, false, true);
            lipglossData.PaintLayer = TallenorMakeupPaintLayer.Head_Layer1;

            //唇膏
            TallenorMakeupCategoryData lipstickData = new TallenorMakeupCategoryData();
            lipstickData.Category = TallenorMakeupCategory.Lipstick;
            lipstickData.m_IconNormalPath = "Sprite/Category/makeup_icon_lipstick";
            lipstickData.m_IconSelectedPath = "Sprite/Category/makeup_icon_lipstick";
            lipstickData.m_ItemPrefabsPath = "prefabs/Makeup_Item_Lipstick";
            // Lipstick passes the "lipgloss" tag, so it uses mask/lipgloss_mask just like lip
            // gloss, and both share Head_Layer1 and a 32 by 32 brush.
            lipstickData.PaintData = CreatePaintData_PaintTexture("lipgloss", this.GetPaintSize(TallenorMakeupCategory.Lipstick), 0, false, true);
            lipstickData.PaintLayer = TallenorMakeupPaintLayer.Head_Layer1;

            //花绘
            TallenorMakeupCategoryData paintingData = new TallenorMakeupCategoryData();
            paintingData.Category = TallenorMakeupCategory.Painting;
            paintingData.m_IconNormalPath = "Sprite/Category/makeup_icon_face_painting";
            paintingData.m_IconSelectedPath = "Sprite/Category/makeup_icon_face_painting";
            paintingData.m_ItemPrefabsPath = "prefabs/Makeup_Item_Painting";
            // The empty tag gives painting no mask path at all; it paints with layer id 1 on
            // Head_Layer1.
            paintingData.PaintData = CreatePaintData_PaintTexture(string.Empty, this.GetPaintSize(TallenorMakeupCategory.Painting), 1, false, true);
            paintingData.PaintLayer = TallenorMakeupPaintLayer.Head_Layer1;

            // GetCategoryList returns the entries in this order, and GetCategoryData searches them
            // in this order.
            m_CategoryList.Add(eyelineData);
            m_CategoryList.Add(cheekData);
            m_CategoryList.Add(lipglossData);
            m_CategoryList.Add(lipstickData);
            m_CategoryList.Add(paintingData);
        }

        /// <summary>
        /// Builds ten items for each of nine categories. Like InitCategoryData, it is reached only
        /// while the dictionary is null, so Dictionary.Add never meets an existing key here.
        /// </summary>
        private void InitItemData()
        {
            if (m_ItemDatas == null)
            {
                m_ItemDatas = new Dictionary<TallenorMakeupCategory, List<TallenorMakeupItemData>>();
            }

            List<TallenorMakeupItemData> cheekItems = new List<TallenorMakeupItemData>();
            TallenorMakeupItemData itemData;

            //腮红
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Cheek;
                // The index is zero-based, but file numbers are one-based and padded to three
                // digits: i = 0 gives makeup_cheek_001 and i = 9 gives makeup_cheek_010.
                string iconPath = string.Format("Sprite/cheek/makeup_cheek_{0:D3}", i + 1);
                string brushIconPath = string.Format("Sprite/cheek/makeup_cheek_shua_{0:D3}", i + 1);
                // Cheek items carry two icons, the swatch first and the brush icon second. Lip
                // gloss, painting, eyelash and eyeshadow items use the same two-entry shape.
                itemData.m_IconPaths = new string[] { 
                    iconPath, 
                    brushIconPath
                };
                itemData.m_TexturePath = string.Format("texture/cheek/cheek_{0:D3}", i + 1);
                cheekItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Cheek, cheekItems);

            //唇彩
            List<TallenorMakeupItemData> lipglossItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Lipgloss;
                itemData.m_IconPaths = new string[] { 
                    string.Format("Sprite/lipgloss/makeup_lipgloss_{0:D3}",i+1), 
                    string.Format("Sprite/lipgloss/makeup_lipgloss_shua_{0:D3}",i+1) 
                };
                itemData.m_TexturePath = string.Format("texture/lipgloss/lipgloss_{0:D3}", i + 1);
                lipglossItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Lipgloss, lipglossItems);

            //唇膏
            List<TallenorMakeupItemData> lipstickItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Lipstick;
                // Lipstick, eyebrow, eye color and eyeline items carry a single icon path, so
                // their m_IconPaths has length one.
                itemData.m_IconPaths = new string[] { string.Format("Sprite/lipstick/makeup_lipstick_{0:D3}", (i + 1)) };
                itemData.m_TexturePath = string.Format("texture/lipstick/lipstick_{0:D3}", (i + 1));
                lipstickItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Lipstick, lipstickItems);

            //花绘
            List<TallenorMakeupItemData> paintingItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Painting;
                // Every painting item uses the same face_painting_brush icon as its second path;
                // only the first path and the texture change with the index.
                itemData.m_IconPaths = new string[] { 
                    string.Format("Sprite/face painting/face_painting_{0:D3}",i+1),
                    string.Format("Sprite/face painting/face_painting_brush")
                };
                itemData.m_TexturePath = string.Format("texture/painting/painting_{0:D3}", i + 1);
                paintingItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Painting, paintingItems);

            //眉毛
            List<TallenorMakeupItemData> eyebrowItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Eyebrow;
                itemData.m_IconPaths = new string[] { string.Format("Sprite/eyebrow/facemorph_eyebrow_{0:D3}", i + 1) };
                // The lowercase d3 format pads the same way as D3 for integers, so i = 0 still
                // gives eyebrow_001.
                itemData.m_TexturePath = string.Format("texture/eyebrow/eyebrow_{0:d3}", i + 1);
                eyebrowItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyebrow, eyebrowItems);

            //眼睛颜色
            List<TallenorMakeupItemData> eyecolorItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Eyecolor;
                itemData.m_IconPaths = new string[] { string.Format("Sprite/eyecolor/facemorph_eyecolor_{0:d3}", i + 1) };
                // Eye color textures sit under texture/eye rather than under a folder named after
                // the category.
                itemData.m_TexturePath = string.Format("texture/eye/eyecolor_{0:d3}", i + 1);
                eyecolorItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyecolor, eyecolorItems);

            //睫毛
            List<TallenorMakeupItemData> eyelashItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Eyelash;
                itemData.m_IconPaths = new string[] { 
                    string.Format("Sprite/eyelash/eyelash_{0:d3}",i+1), 
                    string.Format("Sprite/eyelash/eyelash_brush_{0:d3}",i+1) 
                };
                itemData.m_TexturePath = string.Format("texture/eyelash/eyelash_{0:d3}", i + 1);
                eyelashItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyelash, eyelashItems);

            //眼线
            List<TallenorMakeupItemData> eyelineItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Eyeline;
                itemData.m_IconPaths = new string[] { 
                    string.Format("Sprite/eyeline/makeup_eyeline_{0:d3}",i+1) 
                };
                itemData.m_TexturePath = string.Format("texture/eyeline/eyeline_{0:d3}", i + 1);
                eyelineItems.Add(itemData);
            }
            m_ItemDatas.Add(TallenorMakeupCategory.Eyeline, eyelineItems);

            //眼影
            List<TallenorMakeupItemData> eyeshadowItems = new List<TallenorMakeupItemData>();
            for (int i = 0; i < 10; i++)
            {
                itemData = new TallenorMakeupItemData();
                itemData.m_Index = i;
                itemData.Category = TallenorMakeupCategory.Eyeshadow;
                itemData.m_IconPaths = new string[] { 
                    string.Format("Sprite/eyeshadow/makeup_eyeshadow_{0:d3}",i+1), 
                    string.Format("Sprite/eyeshadow/makeup_eyeshadow_shua_{0:d3}",i+1) 
                };
                itemData.m_TexturePath = string.Format("texture/eyeshadow/eyeshadow_{0:d3}", i + 1);
                eyeshadowItems.Add(itemData);
            }
            // Orders the eyeshadow items by m_Index ascending, so they run 0 through 9.
            eyeshadowItems.Sort(delegate (TallenorMakeupItemData x, TallenorMakeupItemData y)
            {
                return x.m_Index.CompareTo(y.m_Index);
            });
            m_ItemDatas.Add(TallenorMakeupCategory.Eyeshadow, eyeshadowItems);
        }

        /// <summary>
        /// Builds the paint settings for a category: the same brush asset for all, an optional mask
        /// derived from the tag, and the given brush size, layer id, color blending and
        /// face-to-camera flags. All five callers pass false and true for the last two arguments,
        /// matching the defaults.
        /// </summary>
        protected TallenorMakeupCategoryPaintData_PaintTexture CreatePaintData_PaintTexture(
            string maskTag,
            Vector2 brushSize,
            int paintLayerId = 0,
            bool blendColor = false,
            bool faceToCamera = true)
        {
            TallenorMakeupCategoryPaintData_PaintTexture paintData = new TallenorMakeupCategoryPaintData_PaintTexture();
            paintData.paintBrushPath = "brush/brush";
            // A null or empty tag means no mask, stored as an empty string rather than null.
            if (string.IsNullOrEmpty(maskTag))
            {
                paintData.paintMaskPath = string.Empty;
            }
            else
            {
                paintData.paintMaskPath = "mask/" + maskTag + "_mask";
            }
            paintData.paintLayerId = paintLayerId;
            paintData.BrushSize = brushSize;
            paintData.paintBlendColor = blendColor;
            paintData.faceToCameraWhenPaint = faceToCamera;
            return paintData;
        }

        /// <summary>
        /// Virtual and called through this in InitCategoryData, so a subclass override changes the
        /// brush sizes stored in the category data when it is first built.
        /// </summary>
        protected virtual Vector2 GetPaintSize(TallenorMakeupCategory category)
        {
            switch (category)
            {
                case TallenorMakeupCategory.Eyeshadow:
                case TallenorMakeupCategory.Eyelash:
                    // None of the five categories built in InitCategoryData is Eyeshadow or
                    // Eyelash, so this class gives every one of them 32 by 32.
                    return new Vector2(40f, 40f);
                case TallenorMakeupCategory.Lipstick:
                case TallenorMakeupCategory.Lipgloss:
                    return new Vector2(32, 32);
            }

            return new Vector2(32f, 32f);
        }

        /// <summary>
        /// Returns the item grid layout for a category. Every branch uses 25 pixels of top and
        /// bottom padding and a cell width of 168; only cell height and vertical spacing vary. For
        /// example, Lipgloss gives cells 118 high with a vertical spacing of 20.
        /// </summary>
        public static GridInfo GetGridInfo(TallenorMakeupCategory category)
        {
            GridInfo gridData = new GridInfo();
            switch (category)
            {
                case TallenorMakeupCategory.Eyeline:
                    // RectOffset takes left, right, top and bottom, so this pads 25 above and
                    // below with no side padding.
                    gridData.padding = new RectOffset(0, 0, 25, 25);
                    gridData.cellSize = new Vector2(168, 115);
                    gridData.spacing = new Vector2(0, 0);
                    break;
                case TallenorMakeupCategory.Lipstick:
                    gridData.padding = new RectOffset(0, 0, 25, 25);
                    gridData.cellSize = new Vector2(168, 135);
                    gridData.spacing = new Vector2(0, 0);
                    break;
                case TallenorMakeupCategory.Lipgloss:
                    gridData.padding = new RectOffset(0, 0, 25, 25);
                    gridData.cellSize = new Vector2(168, 118);
                    gridData.spacing = new Vector2(0, 20);
                    break;
                case TallenorMakeupCategory.Cheek:
                // Cheek and Painting get the same values as the default branch.
                case TallenorMakeupCategory.Painting:
                    gridData.padding = new RectOffset(0, 0, 25, 25);
                    gridData.cellSize = new Vector2(168, 160);
                    gridData.spacing = new Vector2(0, 10);
                    break;
                default:
                    gridData.padding = new RectOffset(0, 0, 25, 25);
                    gridData.cellSize = new Vector2(168, 160);
                    gridData.spacing = new Vector2(0, 10);
                    break;
            }
            return gridData;
        }
        #endregion
    }

    /// <summary>
    /// 角色妆容 记录眼睛和眉毛的选项
    /// </summary>
    public class MakeupRoleData
    {
        /// <summary>
        /// The shared instance is created on the first read of Instance. The public constructor
        /// still allows separate instances, each with its own record.
        /// </summary>
        private static MakeupRoleData _this;

        /// <summary>
        /// Stored index per category; only Eyebrow and Eyecolor ever become keys.
        /// </summary>
        Dictionary<TallenorMakeupCategory, int> m_SavaData = null;

        /// <summary>
        /// Seeds both tracked categories with index 0, so a fresh record reports the first eyebrow
        /// and the first eye color as chosen.
        /// </summary>
        public MakeupRoleData()
        {
            m_SavaData = new Dictionary<TallenorMakeupCategory, int>();
            m_SavaData.Add(TallenorMakeupCategory.Eyebrow, 0);
            m_SavaData.Add(TallenorMakeupCategory.Eyecolor, 0);
        }

        public static MakeupRoleData Instance
        {
            get
            {
                if (_this == null)
                {
                    _this = new MakeupRoleData();
                }
                return _this;
            }
        }

        /// <summary>
        /// Ignores every category other than Eyebrow and Eyecolor. For those two it overwrites the
        /// stored index, with no range check against the ten items.
        /// </summary>
        public void SetData(TallenorMakeupCategory category, int textureIndex)
        {
            if (category != TallenorMakeupCategory.Eyebrow && category != TallenorMakeupCategory.Eyecolor)
            {
                return;
            }
            if (m_SavaData.ContainsKey(category))
            {
                m_SavaData[category] = textureIndex;
            }
            else
            {
                m_SavaData.Add(category, textureIndex);
            }
        }

        /// <summary>
        /// True only when the category is tracked and its stored index equals textureIndex. After
        /// SetData(Eyebrow, 3), ContainsData(Eyebrow, 3) is true and ContainsData(Eyebrow, 0) is
        /// false.
        /// </summary>
        public bool ContainsData(TallenorMakeupCategory category, int textureIndex)
        {
            if (category != TallenorMakeupCategory.Eyebrow && category != TallenorMakeupCategory.Eyecolor)
            {
                return false;
            }
            if (!m_SavaData.ContainsKey(category))
            {
                return false;
            }
            return m_SavaData[category] == textureIndex;
        }

        /// <summary>
        /// Unlike the ContainsData overload, this has no null check, so data must not be null.
        /// </summary>
        public void SetData(TallenorMakeupItemData data)
        {
            SetData(data.Category, data.m_Index);
        }

        /// <summary>
        /// Null data counts as not chosen.
        /// </summary>
        public bool ContainsData(TallenorMakeupItemData data)
        {
            if (data == null)
            {
                return false;
            }
            return ContainsData(data.Category, data.m_Index);
        }

        /// <summary>
        /// Returns -1 for any untracked category. For Eyebrow and Eyecolor it returns 0 or the last
        /// index set, since the constructor seeds both.
        /// </summary>
        public int GetTextureIndex(TallenorMakeupCategory category)
        {
            if (!m_SavaData.ContainsKey(category))
            {
                return -1;
            }
            return m_SavaData[category];
        }
    }

    /// <summary>
    /// Sends a play request for a category to a particle effect chosen by camera distance state,
    /// and falls back to a single serialized particle system.
    /// </summary>
    public class MakeupEffectControl : MonoBehaviour
    {
        /// <summary>
        /// Holds the enum's default value until SetCameraState is called.
        /// </summary>
        private MakeupEffectState m_CameraState;
        private Dictionary<TallenorMakeupCategory, MakeupEffectItem> m_EffectDict_Near;
        private Dictionary<TallenorMakeupCategory, MakeupEffectItem> m_EffectDict_Far;

        [SerializeField]
        private ParticleSystem m_Particle;

        /// <summary>
        /// Indexes the effect items found on this object and its children by state and category.
        /// Items with a state other than Near or Far are left out.
        /// </summary>
        void Start()
        {
            m_EffectDict_Near = new Dictionary<TallenorMakeupCategory, MakeupEffectItem>();
            m_EffectDict_Far = new Dictionary<TallenorMakeupCategory, MakeupEffectItem>();
            // This overload skips inactive children, so items on them are never indexed or played.
            MakeupEffectItem[] items = GetComponentsInChildren<MakeupEffectItem>();
            foreach (var item in items)
            {
                if (item.state == MakeupEffectState.Far)
                {
                    // Dictionary.Add throws if two items share the same category and state, which
                    // stops the indexing in Start at that point.
                    m_EffectDict_Far.Add(item.category, item);
                }
                else if (item.state == MakeupEffectState.Near)
                {
                    m_EffectDict_Near.Add(item.category, item);
                }
            }
        }

        /// <summary>
        /// Only stores the state; it takes effect on the next Play call.
        /// </summary>
        public void SetCameraState(MakeupEffectState state)
        {
            m_CameraState = state;
        }

        /// <summary>
        /// Plays the category's effect item for the camera state; a category with none plays the
        /// one serialized particle system, and m_Particle must be assigned in the inspector.
        /// </summary>
        public void Play(TallenorMakeupCategory category)
        {
            // Near selects the near set; any other state value selects the far set.
            Dictionary<TallenorMakeupCategory, MakeupEffectItem> effects = m_CameraState == MakeupEffectState.Near ? m_EffectDict_Near : m_EffectDict_Far;
            if (effects.ContainsKey(category))
            {
                effects[category].Play();
                return;
            }
            m_Particle.Play();
        }
    }

    /// <summary>
    /// A particle effect bound to one category and one camera state; MakeupEffectControl finds it
    /// in its Start.
    /// </summary>
    public class MakeupEffectItem : MonoBehaviour
    {
        public TallenorMakeupCategory category;
        public MakeupEffectState state;
        private ParticleSystem m_Particle;

        /// <summary>
        /// Caches the particle system on the same GameObject; the field stays null if there is
        /// none.
        /// </summary>
        void Awake()
        {
            m_Particle = GetComponent<ParticleSystem>();
        }

        /// <summary>
        /// Does nothing when Awake found no particle system.
        /// </summary>
        public void Play()
        {
            if (m_Particle != null)
            {
                m_Particle.Play();
            }
        }
    }
}
