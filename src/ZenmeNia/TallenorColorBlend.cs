using UnityEngine;

namespace ZenmeNia
{
    public static class TallenorColorBlend
    {
        // The colour with its hue replaced, in HSL (hue, saturation, light), its saturation and light fixed:
        //   hue        = hue01 (0..1 around the colour wheel; the hair presets give degrees / 359)
        //   saturation = clamp01(sf.y * s^sf.x + sf.z)                 saturationFix: (exponent, scale, offset)
        //   light      = clamp01(lf.y * l^lf.x + (1 - lf.y) * l^lf.z)  lightFix: (exponent, weight, exponent)
        // where s and l are the colour's own (l no darker than 1/255, so that a negative exponent stays finite); the
        // alpha stays. Read from the presets: the default saturationFix (0, 1, 0.1) paints every colour fully saturated
        // whatever the pattern's own saturation (s^0 = 1), the gold preset's offset -0.2 dulls it to blonde and the
        // silver preset's scale 0.06 leaves its blue all but grey. The light is a mix of two gamma curves: the default
        // (2, 0.5, 3) darkens a light pattern into a deep colour, the blonde (0.4, 0.9, -0.05) lifts it, the silver
        // (0.9, 0.9, 0.1) keeps it near its own light and (0.1, 0.5, 0) makes it pale.
        // Worked: (100, 200, 50) with hue 11/359 and the default fixes: s = 0.6, l = 0.4902 -> saturation 1,
        // light 0.5 * 0.2403 + 0.5 * 0.1178 = 0.1790 -> (0.3581, 0.0658, 0) = (91, 17, 0) in bytes.
        public static Color ReplaceHue(Color c, float hue01, Vector3 saturationFix, Vector3 lightFix)
        {
            float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
            float min = Mathf.Min(c.r, Mathf.Min(c.g, c.b));
            float l = (max + min) / 2f;
            float s = max == min ? 0f : (max - min) / (1f - Mathf.Abs(2f * l - 1f));
            l = Mathf.Max(l, 1f / 255f);

            float saturation = Mathf.Clamp01(saturationFix.y * Mathf.Pow(s, saturationFix.x) + saturationFix.z);
            float light = Mathf.Clamp01(lightFix.y * Mathf.Pow(l, lightFix.x) + (1f - lightFix.y) * Mathf.Pow(l, lightFix.z));

            float chroma = (1f - Mathf.Abs(2f * light - 1f)) * saturation;
            float sector = hue01 % 1f * 6f;
            float x = chroma * (1f - Mathf.Abs(sector % 2f - 1f));
            float m = light - chroma / 2f;
            Vector3 rgb;
            if (sector < 1f) rgb = new Vector3(chroma, x, 0f);
            else if (sector < 2f) rgb = new Vector3(x, chroma, 0f);
            else if (sector < 3f) rgb = new Vector3(0f, chroma, x);
            else if (sector < 4f) rgb = new Vector3(0f, x, chroma);
            else if (sector < 5f) rgb = new Vector3(x, 0f, chroma);
            else rgb = new Vector3(chroma, 0f, x);
            return new Color(rgb.x + m, rgb.y + m, rgb.z + m, c.a);
        }
    }
}
