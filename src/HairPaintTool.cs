/*
 * Dresses a role entity in a hair shape and colours it in one step, without touch input. SetHair
 * makes a tool that it does not keep. SetRoleHair looks up the hair item and asks the role to
 * dress it. When the dress callback delivers the model set, the tool builds a paint kit on the
 * first item renderer, selects the colour entry and lays one large stamp at the UV centre. The kit
 * then calls PaintPixel, which tints the hair pattern with the same blend as the salon's
 * interactive painter.
 */
using UnityEngine;

using Game;
using ZenmeNia;

public class HairPaintTool
{
    public float BrushSharpness { get; set; }
    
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
    
    TallenorRoleEntity  m_Role;

    public static void SetHair(TallenorRoleEntity role, int shapeIndex, int colorIndex)
    {
        HairPaintTool tool = new HairPaintTool();
        tool.SetRoleHair(role, shapeIndex, colorIndex);
    }

    /// <summary>
    /// shapeIndex is 1-based into the hair category's items, so 1 reads itemHolders[0], and it is
    /// also the pattern number passed to Init. colorIndex goes to HairColorData.GetPaintData, whose
    /// null for an out-of-range number would reach PaintPixel.
    /// </summary>
    public void SetRoleHair(TallenorRoleEntity role, int shapeIndex, int colorIndex)
    {
        m_Role = role;
        
        TallenorAssetControl assetControl = TallenorRoot.GetInstance<TallenorAssetControl>();
        
        TallenorDressCategoryHolder hairCategory = assetControl.ConfigHolder.GetCategoryHolder("hair");
        TallenorDressItemHolder hairItem = hairCategory.itemHolders[shapeIndex - 1];

        role.Dress.AddDressItem(hairItem.id, modelSet =>
        {
            // Init must come first, since it creates the kit that SetPaintData and Paint use.
            Init(modelSet.ItemRenderers[0], (shapeIndex));
            SetPaintData(HairColorData.Instance.GetPaintData(colorIndex));
            m_PaintKit.Paint(new Vector2(0.5f, 0.5f));
        });
    }
    
    
    public void SetPaintData(HairPaintingData data)
    {
        if (m_PaintingData != null  && m_PaintingData == data)
            return;
        
        m_PaintingData = data;
        m_PaintKit.ApplyToTarget();
    }
    
    /// <summary>
    /// No collider is added, because painting uses a fixed UV position and no raycast. The pattern
    /// is set only when the loaded texture differs from the stored one. On a new tool, such as the
    /// one SetHair makes, the stored texture is null, so any loaded texture is set.
    /// </summary>
    public void Init(SkinnedMeshRenderer meshRenderer, int hair_index)
    {
        InitPaintKit(meshRenderer.material);
        
        string pattern_path = string.Format("role/hair/common/textures/girl_hair_{0:D3}", hair_index);
        var pattern_tex2d = Resources.Load<Texture2D>(pattern_path);
        
        if (pattern_tex2d != m_PatternTexture)
        {
            Resources.UnloadUnusedAssets();
            m_PatternTexture = pattern_tex2d;
            m_PaintKit.CurrentPattern = new TallenorMakeupPattern(m_PatternTexture, TallenorMakeupPattern.FillMode.CanvasArea);
        }
    }

    /// <summary>
    /// The brush uses a plain white texture instead of a loaded one, with size 512 where the
    /// interactive painter uses 32.
    /// </summary>
    void InitPaintKit(Material TargetMaterial)
    {
        m_PaintKit = new TallenorMakeupPaintKit(TargetMaterial);
        m_PaintKit.CurrentBrush = new TallenorMakeupBrush(Texture2D.whiteTexture);
        m_PaintKit.CurrentPaintMask = new TallenorMakeupMask(Texture2D.whiteTexture);
        m_PaintKit.PaintPixelFunc = PaintPixel;
        
        BrushSharpness = 1;
        m_PaintKit.SetCurrentCanvasLayer(0);
        BrushSize = 512;
        BrushSharpness = 2.31f;
    }
    
   
    /// <summary>
    /// Uses the same per-pixel blend as HairPaintColorControl.PaintPixel. A zero mask or zero
    /// sharpened brush alpha leaves the pixel unchanged. Otherwise the hue may be replaced while
    /// the pattern alpha is kept, alpha builds up to the pattern's alpha, and colour is an overlay
    /// of the pattern and the brush mix colour.
    /// </summary>
    Color32 PaintPixel(Color32 pLayerColor, byte pMaskAlpha, byte pBrushAlpha, Color32 pBrushMixColor, Color32 pPatternColor)
    {
        if (pMaskAlpha == 0)
            return pLayerColor;
        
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
            byte pattern_alpha = pPatternColor.a;

            pPatternColor = ZenmeNia.TallenorColorBlend.ReplaceHue(pPatternColor, m_PaintingData.hue / 359.0f, m_PaintingData.saturationFix, m_PaintingData.lightFix);
           
            pPatternColor.a = pattern_alpha;
        }
        
        int new_la = pLayerColor.a + pBrushAlpha;

        if (new_la > pPatternColor.a)
            new_la = pPatternColor.a;
        
        pLayerColor.r = (byte)(pPatternColor.r < 128 ? 2 * pPatternColor.r * pBrushMixColor.r / 255 : 255 - 2 * (255 - pPatternColor.r) * (255 - pBrushMixColor.r) / 255);
        pLayerColor.g = (byte)(pPatternColor.g < 128 ? 2 * pPatternColor.g * pBrushMixColor.g / 255 : 255 - 2 * (255 - pPatternColor.g) * (255 - pBrushMixColor.g) / 255);
        pLayerColor.b = (byte)(pPatternColor.b < 128 ? 2 * pPatternColor.b * pBrushMixColor.b / 255 : 255 - 2 * (255 - pPatternColor.b) * (255 - pBrushMixColor.b) / 255);
        pLayerColor.a = (byte)new_la;
        
        return pLayerColor;
    }
}
