/*
 * Supplies a fixed table of hair colours and uses it to tint hair as the player paints.
 * HairColorData is a singleton, built on first use, that holds twenty painting entries looked up
 * by a 1-based colour number. HairPaintColorControl sits beside a HairSalonRoleControl. Its Init
 * builds a makeup paint kit on the hair material, SetPaintData takes a painting entry, and Paint
 * and PaintEnd turn screen touches into strokes at the hair mesh's texture coordinates. The kit
 * calls back into PaintPixel for each touched pixel, which reads the current entry and the brush
 * sharpness to blend the hair pattern into the layer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Game;
using System.Collections.Generic;
using TabTale;
using ZenmeNia;

namespace Game
{
    public class HairColorData
    {
        /// <summary>
        /// Position i holds the entry whose index field is i + 1, and GetPaintData relies on that
        /// order.
        /// </summary>
        List<HairPaintingData> paintingDatas;
        HairColorData()
        {
            InitPaintData();
        }

        /// <summary>
        /// Created on the first Instance read, so the table is built once and shared by every
        /// caller.
        /// </summary>
        static HairColorData _this = null;
        public static HairColorData Instance
        {
            get {
                if (_this == null)
                    _this = new HairColorData();
                return _this;
            }
        }

        /// <summary>
        /// Builds twenty entries in index order. Entry 1 keeps the pattern's own hue because
        /// replaceHue is false. The rest replace it with the listed hue, which PaintPixel divides
        /// by 359 to get a 0–1 fraction; 172 gives about 0.479. Only entries 4, 19 and 20 set
        /// lightFix, so the others pass whatever that field starts with. Hues do not follow entry
        /// order: entry 18 (hue 58) comes after entry 17 (hue 348).
        /// </summary>
        void InitPaintData()
        {
            paintingDatas = new List<HairPaintingData>();
            HairPaintingData paintData = new HairPaintingData();
            paintData.replaceHue = false;
            paintData.hue = 0;
            paintData.saturationFix = new Vector3(0.0f, 1, 0.1f);
            paintData.index = 1;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 11;
            paintData.saturationFix = new Vector3(0.0f, 1, 0.1f);
            paintData.index = 2;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 26;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 3;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 36;
            paintData.saturationFix = new Vector3(1.1f, 1f, -0.2f);
            paintData.lightFix = new Vector3(0.4f, 0.9f, -0.05f);
            paintData.index = 4;
            paintingDatas.Add(paintData);

            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 80;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 5;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 98;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 6;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 118;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 7;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 172;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 8;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 192;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 9;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 214;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 10;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 234;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 11;
            paintingDatas.Add(paintData);
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 259;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 12;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 271;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 13;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 291;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 14;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 316;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 15;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 333;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 16;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 348;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 17;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 58;
            paintData.saturationFix = new Vector3(0, 1, 0.1f);
            paintData.index = 18;
            paintingDatas.Add(paintData);
            
            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 241;
            paintData.saturationFix = new Vector3(1.1f, 0.06f, 0.01f);
            paintData.lightFix = new Vector3(0.9f, 0.9f, 0.1f);
            paintData.index = 19;
            paintingDatas.Add(paintData);

            paintData = new HairPaintingData();
            paintData.replaceHue = true;
            paintData.hue = 21;
            paintData.saturationFix = new Vector3(1.1f, 1f, 0.01f);
            paintData.lightFix = new Vector3(0.1f, 0.5f, 0f);
            paintData.index = 20;
            paintingDatas.Add(paintData);

        }

        /// <summary>
        /// Maps a 1-based colour number to the list: 1 returns the first entry and 20 the last.
        /// Zero, negatives or anything above the entry count return null instead of throwing.
        /// </summary>
        public HairPaintingData GetPaintData(int color_index)
        {
            int index = color_index - 1;
            if (index < 0 || index >= paintingDatas.Count)
                return null;
            return paintingDatas[index];
        }


        
    }
    
}

/// <summary>
/// Start fetches a HairSalonRoleControl from the same GameObject, and Paint reads its head and body
/// colliders.
/// </summary>
public class HairPaintColorControl : GameView
{
    /// <summary>
    /// Multiplier on each brush pixel's alpha in PaintPixel. Values above 1 push more brush pixels
    /// to full alpha, and 0 makes every stamp leave the layer unchanged.
    /// </summary>
    public float BrushSharpness { get; set; }
    public string brushAssetPath = "test/hair_brush_01";

    /// <summary>
    /// Sets a uniform brush size and keeps stamp spacing at half of it, so 32 gives spacing 16 on
    /// each axis. The setter writes through m_PaintKit.CurrentBrush, so it works only after
    /// InitPaintKit.
    /// </summary>
    public float BrushSize
    {
        get { return m_PaintKit.CurrentBrush.Size.x; }
        set
        {
            m_PaintKit.CurrentBrush.Size = Vector3.one * value;
            m_PaintKit.CurrentBrush.PointMaxSpacing = m_PaintKit.CurrentBrush.Size / 2;
        }
    }
    
    protected TallenorMakeupPaintKit m_PaintKit;
    private Texture2D m_PatternTexture;
    HairPaintingData m_PaintingData = null;
    MeshCollider m_PaintCollider;
    HairSalonRoleControl  m_RoleControl;
    
    [SerializeField]
    Slider m_SizeSlider;
    
    [SerializeField]
    Slider m_SharpnessSlider;

    protected override void Start()
    {
        base.Start();
        m_RoleControl = GetComponent<HairSalonRoleControl>();
    }

    /// <summary>
    /// Squares the slider value before scaling: 0 gives 10, 0.5 gives 71.5 and 1 gives 256.
    /// </summary>
    void OnSizeChanged(float value)
    {
        BrushSize = Mathf.Pow(value, 2) * 246 + 10;
        Debug.LogError("BrushSize  " + BrushSize);
    }

    /// <summary>
    /// Fourth power of the slider value times 10: 0 gives 0, 0.5 gives 0.625 and 1 gives 10.
    /// </summary>
    void OnSharpnessChanged(float value)
    {
        BrushSharpness = Mathf.Pow(value, 4) * 10;
        Debug.LogError("BrushSharpness  " + BrushSharpness);
    }

    /// <summary>
    /// True between strokes. The first Paint of a stroke clears it and hides the advice bubble, and
    /// PaintEnd sets it again.
    /// </summary>
    bool m_NoStrokeInProgress = true;

    /// <summary>
    /// Skips the reapply when the same entry is passed again. PaintPixel reads the stored entry for
    /// every pixel, so a non-null entry must be set before painting. A null from GetPaintData for
    /// an out-of-range number would reach it.
    /// </summary>
    public void SetPaintData(HairPaintingData data)
    {
        if (m_PaintingData != null  && m_PaintingData == data)
            return;
        
        m_PaintingData = data;
        m_PaintKit.ApplyToTarget();
    }
    
    /// <summary>
    /// Adds or reuses a MeshCollider on the hair renderer and gives it the renderer's shared mesh,
    /// because Unity fills RaycastHit.textureCoord only for mesh colliders. Each call builds a
    /// fresh paint kit. It then loads the pattern named by hair_index padded to three digits, so 7
    /// gives girl_hair_007.
    /// </summary>
    public void Init(SkinnedMeshRenderer meshRenderer, int hair_index)
    {
        m_PaintCollider = TallenorLoad.GetOrAddComponent<MeshCollider>(meshRenderer);
        m_PaintCollider.sharedMesh = meshRenderer.sharedMesh;
        InitPaintKit(meshRenderer.material);
        
        string pattern_path = string.Format("role/hair/common/textures/girl_hair_{0:D3}", hair_index);
        var pattern_tex2d = Resources.Load<Texture2D>(pattern_path);
        
        // Only a different pattern is swapped in. Unused assets are unloaded first, to free the
        // previous pattern. The new paint kit takes the pattern either way.
        if (pattern_tex2d != m_PatternTexture)
        {
            Resources.UnloadUnusedAssets();
            m_PatternTexture = pattern_tex2d;
        }
        m_PaintKit.CurrentPattern = new TallenorMakeupPattern(m_PatternTexture, TallenorMakeupPattern.FillMode.CanvasArea);
    }

    /// <summary>
    /// Creates the kit on the given material, with the brush texture from brushAssetPath and an
    /// all-white mask. The brush must be assigned before BrushSize, whose setter writes through
    /// CurrentBrush. Sharpness ends at 2.31 and size at 32.
    /// </summary>
    void InitPaintKit(Material TargetMaterial)
    {
        m_PaintKit = new TallenorMakeupPaintKit(TargetMaterial);
        Texture2D brushTexture2D = Resources.Load<Texture2D>(brushAssetPath);
        m_PaintKit.CurrentBrush = new TallenorMakeupBrush(brushTexture2D);
        m_PaintKit.CurrentPaintMask = new TallenorMakeupMask(Texture2D.whiteTexture);
        m_PaintKit.PaintPixelFunc = PaintPixel;
        
        BrushSharpness = 1;
        m_PaintKit.SetCurrentCanvasLayer(0);
        BrushSize = 32;
        BrushSharpness = 2.31f;
    }
    
    /// <summary>
    /// Returns true only when a stamp was laid on the hair. A touch on the head or body collider,
    /// or a ray that misses the hair collider, ends the kit's current stroke and returns false.
    /// </summary>
    public bool Paint(Vector3 screenPos)
    {
        if (m_NoStrokeInProgress)
        {
            AdviceContorl.m_AdviceControl.JustShowHideBubble(false);
            m_NoStrokeInProgress = false;
        }

   
        var hit = CCCollider.GetTouchHit();

        Collider collider = hit.collider;

        if (collider == m_RoleControl.HeadCollider || collider == m_RoleControl.BodyCollider)
        {
            m_PaintKit.PaintEnd();
            return false;
        }
        
        // The hair is tested on its own collider at screenPos, and the hit's textureCoord is the
        // UV position the kit paints at.
        var hairHit = CCCollider.GetColliderHit(m_PaintCollider, screenPos);

        if (hairHit.collider != null)
        {
            m_PaintKit.Paint(hairHit.textureCoord);
            return true;
        }
        else
        {
            m_PaintKit.PaintEnd();
            return false;
        }
    }

    /// <summary>
    /// Ends the stroke and shows the advice bubble again when an advice control exists. It then
    /// rearms the flag so the next Paint hides the bubble.
    /// </summary>
    public void PaintEnd()
    {
        m_PaintKit.PaintEnd();
        if (AdviceContorl.m_AdviceControl != null)
        {
            AdviceContorl.m_AdviceControl.JustShowHideBubble(true);
        }
        m_NoStrokeInProgress = true;
    }
    
    /// <summary>
    /// Per-pixel callback from the kit. It returns the layer colour unchanged when the mask or the
    /// sharpened brush alpha is zero. Otherwise the layer's old colour is replaced outright by the
    /// blend below, and only its alpha builds up.
    /// </summary>
    Color32 PaintPixel(Color32 pLayerColor, byte pMaskAlpha, byte pBrushAlpha, Color32 pBrushMixColor, Color32 pPatternColor)
    {
        if (pMaskAlpha == 0)
            return pLayerColor;
        
        // Scales the brush alpha by BrushSharpness and clamps it. With sharpness 2.31, a brush
        // alpha of 200 gives 0.784 × 2.31 = 1.81, which clamps to 1, so 255.
        float calc_brush_alpha = pBrushAlpha / 255.0f;

        {
            calc_brush_alpha *= BrushSharpness;
            calc_brush_alpha = Mathf.Clamp01(calc_brush_alpha);
            pBrushAlpha = (byte)(calc_brush_alpha * 255);
            
            if (pBrushAlpha == 0)
            {
                return pLayerColor;
            }
        }

        if (m_PaintingData.replaceHue)
        {
            // The pattern's own alpha is kept in place of ReplaceHue's, because the alpha cap
            // below depends on it.
            byte pattern_alpha = pPatternColor.a;

            pPatternColor = ZenmeNia.TallenorColorBlend.ReplaceHue(pPatternColor, m_PaintingData.hue / 359.0f, m_PaintingData.saturationFix, m_PaintingData.lightFix);
           
            pPatternColor.a = pattern_alpha;
        }
        
        // Summed in an int so it can pass 255 before the cap. The layer alpha never rises above
        // the pattern's alpha: 100 + 255 = 355 is capped at a pattern alpha of 200.
        int new_la = pLayerColor.a + pBrushAlpha;

        if (new_la > pPatternColor.a)
            new_la = pPatternColor.a;
        
        // Overlay blend of the pattern channel with the brush mix colour: channels below 128
        // multiply and lighter ones screen. Pattern 64 with mix 255 gives 128. Pattern 200 with
        // mix 128 gives 255 − 2·55·127/255 = 255 − 54 = 201 by integer division. Both branches
        // stay within 0–255, so the byte cast cannot wrap.
        pLayerColor.r = (byte)(pPatternColor.r < 128 ? 2 * pPatternColor.r * pBrushMixColor.r / 255 : 255 - 2 * (255 - pPatternColor.r) * (255 - pBrushMixColor.r) / 255);
        pLayerColor.g = (byte)(pPatternColor.g < 128 ? 2 * pPatternColor.g * pBrushMixColor.g / 255 : 255 - 2 * (255 - pPatternColor.g) * (255 - pBrushMixColor.g) / 255);
        pLayerColor.b = (byte)(pPatternColor.b < 128 ? 2 * pPatternColor.b * pBrushMixColor.b / 255 : 255 - 2 * (255 - pPatternColor.b) * (255 - pBrushMixColor.b) / 255);
        pLayerColor.a = (byte)new_la;
        
        return pLayerColor;
    }
}
