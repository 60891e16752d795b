/*
 * Converts Unity colors to and from a packed 32-bit ARGB integer, and builds colors from byte
 * channels or from hue, saturation and value. ToUInt32 clamps each channel to 0..1, scales it to
 * 0..255 and packs it. FromUInt32 unpacks the four bytes and hands them to the byte overload of
 * NewColor, which divides each by 255.
 */
using UnityEngine;

using TELRELIN.Utilities;

public static class Colors
{
    public static uint ToUInt32(this Color color)
    {
        float a = NumericExtended.Clamp(color.a, 0, 1);
        // The cast truncates rather than rounds. For example, 0.5 gives 127.5, which becomes 127,
        // so a round trip through FromUInt32 can drop a channel by one step.
        uint _a = (uint)(a * 255);
        float r = NumericExtended.Clamp(color.r, 0, 1);
        uint _r = (uint)(r * 255);
        float g = NumericExtended.Clamp(color.g, 0, 1);
        uint _g = (uint)(g * 255);
        float b = NumericExtended.Clamp(color.b, 0, 1);
        uint _b = (uint)(b * 255);

        // Alpha goes in the top byte, then red, green and blue.
        return _a << 24 | _r << 16 | _g << 8 | _b;
    }

    public static Color FromUInt32(uint argbCode)
    {
        // Each byte cast keeps only the low 8 bits left after the shift.
        return NewColor((byte)(argbCode >> 16), (byte)(argbCode >> 8), (byte)argbCode, (byte)(argbCode >> 24));
    }

    public static Color NewColor(byte r, byte g, byte b, byte a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    #region Convert HSV To RGB
    public static Color NewColor(float h, float s, float v, float a)
    {
        // Zero saturation yields a gray of brightness v, and the hue is ignored.
        if (s == 0)
        {
            return new Color(v, v, v, a);
        }

        // h is in degrees, and dividing by 60 picks one of six sectors. For example, h=90 gives
        // 1.5, so i=1 and f=0.5.
        h /= 60.0f;
        int i = Mathf.FloorToInt(h);
        float f = h - i;

        float p = v * (1.0f - s);
        float q = v * (1.0f - s * f);
        float t = v * (1.0f - s * (1.0f - f));

        switch (i)
        {
            case 0:
                {
                    return new Color(v, t, p, a);
                }
            case 1:
                {
                    return new Color(q, v, p, a);
                }
            case 2:
                {
                    return new Color(p, v, t, a);
                }
            case 3:
                {
                    return new Color(p, q, v, a);
                }
            case 4:
                {
                    return new Color(t, p, v, a);
                }
            // Handles sector 5 and any other i, such as h at or above 360 or negative h.
            default:
                {
                    return new Color(v, p, q, a);
                }
        }
    }

    #endregion
}
