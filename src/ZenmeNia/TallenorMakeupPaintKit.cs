using System;
using UnityEngine;

namespace ZenmeNia
{
    // A brush: its texture (the alpha is how much a stamp paints, the colour what it mixes in), its size in canvas pixels
    // and the longest step between two stamps along a stroke.
    public class TallenorMakeupBrush
    {
        public TallenorMakeupBrush(Texture2D texture)
        {
            Texture = texture;
            Size = Vector3.one * 32;
            PointMaxSpacing = Size / 2;
        }

        public Texture2D Texture { get; private set; }
        public Vector3 Size { get; set; }
        public Vector3 PointMaxSpacing { get; set; }
    }

    // Where paint may go: its alpha, stretched over the canvas.
    public class TallenorMakeupMask
    {
        public TallenorMakeupMask(Texture2D texture)
        {
            Texture = texture;
        }

        public Texture2D Texture { get; private set; }
    }

    // What is painted: a texture stretched over the whole canvas, or over each stamp of the brush.
    public class TallenorMakeupPattern
    {
        public enum FillMode
        {
            CanvasArea,
            BrushArea
        }

        public TallenorMakeupPattern(Texture2D texture, FillMode fillMode)
        {
            Texture = texture;
            Mode = fillMode;
        }

        public Texture2D Texture { get; private set; }
        public FillMode Mode { get; private set; }
    }

    // Paints into the canvas layers of a material: layer n is its texture "_LayerTex<n>" (one already there is painted on,
    // else a blank one is made). Paint stamps the brush at a texture coordinate, and along the stroke from the last one
    // until PaintEnd; each pixel under a stamp becomes PaintPixelFunc(layer colour, mask alpha, brush alpha, brush colour,
    // pattern colour), by default the pattern laid over the layer as far as brush and mask let it.
    public class TallenorMakeupPaintKit
    {
        public delegate Color32 PaintPixel(Color32 layerColor, byte maskAlpha, byte brushAlpha, Color32 brushMixColor, Color32 patternColor);

        private const int BlankCanvasSize = 64;

        private readonly Material m_Target;
        private Texture2D m_Canvas;
        private bool m_InStroke;
        private Vector2 m_LastPoint;

        public TallenorMakeupPaintKit(Material target)
        {
            m_Target = target;
            PaintPixelFunc = LayPattern;
        }

        public TallenorMakeupBrush CurrentBrush { get; set; }
        public TallenorMakeupMask CurrentPaintMask { get; set; }
        public TallenorMakeupPattern CurrentPattern { get; set; }
        public PaintPixel PaintPixelFunc { get; set; }

        public static string GetLayerProperty(int layer)
        {
            return "_LayerTex" + layer;
        }

        public void SetCurrentCanvasLayer(int layer)
        {
            SetCurrentCanvas(GetLayerProperty(layer));
        }

        // Paints into the material's texture of that property (a makeup layer, say) from now on.
        public void SetCurrentCanvas(string property)
        {
            PaintEnd();
            m_Canvas = m_Target.GetTexture(property) as Texture2D;
            if (m_Canvas == null)
            {
                m_Canvas = new Texture2D(BlankCanvasSize, BlankCanvasSize) { name = m_Target.name + property };
                m_Target.SetTexture(property, m_Canvas);
            }
        }

        // Stamps the brush at the texture coordinate, and along the way from the stroke's last stamp.
        public void Paint(Vector2 uv)
        {
            Color32[] pixels = m_Canvas.GetPixels32();
            Color32[] brushPixels = CurrentBrush.Texture.GetPixels32();
            Color32[] maskPixels = CurrentPaintMask.Texture.GetPixels32();
            Color32[] patternPixels = CurrentPattern.Texture.GetPixels32();
            Vector2 point = new Vector2(uv.x * m_Canvas.width, uv.y * m_Canvas.height);
            int steps = 1;
            if (m_InStroke)
            {
                float spacing = Mathf.Max(1f, Mathf.Min(CurrentBrush.PointMaxSpacing.x, CurrentBrush.PointMaxSpacing.y));
                steps = Mathf.Max(1, (int)Math.Ceiling(Vector2.Distance(m_LastPoint, point) / spacing));
            }
            for (int i = 1; i <= steps; i++)
            {
                Stamp(pixels, brushPixels, maskPixels, patternPixels, m_InStroke ? Vector2.Lerp(m_LastPoint, point, (float)i / steps) : point);
            }
            m_InStroke = true;
            m_LastPoint = point;
            m_Canvas.SetPixels32(pixels);
            m_Canvas.Apply();
        }

        public void PaintEnd()
        {
            m_InStroke = false;
        }

        // Wipes the current layer clear.
        public void ClearCanvas()
        {
            PaintEnd();
            m_Canvas.SetPixels32(new Color32[m_Canvas.width * m_Canvas.height]);
            m_Canvas.Apply();
        }

        public void ApplyToTarget()
        {
            m_Canvas.Apply();
        }

        private void Stamp(Color32[] pixels, Color32[] brushPixels, Color32[] maskPixels, Color32[] patternPixels, Vector2 center)
        {
            Texture2D brush = CurrentBrush.Texture;
            float left = center.x - CurrentBrush.Size.x / 2f;
            float bottom = center.y - CurrentBrush.Size.y / 2f;
            int xMin = Mathf.Max(0, (int)Math.Floor(left));
            int xMax = Mathf.Min(m_Canvas.width, (int)Math.Ceiling(left + CurrentBrush.Size.x));
            int yMin = Mathf.Max(0, (int)Math.Floor(bottom));
            int yMax = Mathf.Min(m_Canvas.height, (int)Math.Ceiling(bottom + CurrentBrush.Size.y));
            for (int y = yMin; y < yMax; y++)
            {
                for (int x = xMin; x < xMax; x++)
                {
                    float bu = (x + 0.5f - left) / CurrentBrush.Size.x;
                    float bv = (y + 0.5f - bottom) / CurrentBrush.Size.y;
                    float cu = (x + 0.5f) / m_Canvas.width;
                    float cv = (y + 0.5f) / m_Canvas.height;
                    Color32 brushColor = Sample(brush, brushPixels, bu, bv);
                    if (brushColor.a == 0)
                    {
                        continue;
                    }
                    Color32 pattern = CurrentPattern.Mode == TallenorMakeupPattern.FillMode.CanvasArea ? Sample(CurrentPattern.Texture, patternPixels, cu, cv) : Sample(CurrentPattern.Texture, patternPixels, bu, bv);
                    int i = y * m_Canvas.width + x;
                    pixels[i] = PaintPixelFunc(pixels[i], Sample(CurrentPaintMask.Texture, maskPixels, cu, cv).a, brushColor.a, brushColor, pattern);
                }
            }
        }

        private static Color32 Sample(Texture2D texture, Color32[] pixels, float u, float v)
        {
            int x = Mathf.Clamp((int)(u * texture.width), 0, texture.width - 1);
            int y = Mathf.Clamp((int)(v * texture.height), 0, texture.height - 1);
            return pixels[y * texture.width + x];
        }

        private static Color32 LayPattern(Color32 layerColor, byte maskAlpha, byte brushAlpha, Color32 brushMixColor, Color32 patternColor)
        {
            int amount = maskAlpha * brushAlpha / 255;
            return new Color32(Mix(layerColor.r, patternColor.r, amount), Mix(layerColor.g, patternColor.g, amount), Mix(layerColor.b, patternColor.b, amount), Mix(layerColor.a, patternColor.a, amount));
        }

        private static byte Mix(byte from, byte to, int amount)
        {
            return (byte)(from + (to - from) * amount / 255);
        }
    }
}
