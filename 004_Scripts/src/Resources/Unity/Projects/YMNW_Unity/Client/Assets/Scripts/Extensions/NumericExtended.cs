namespace TELRELIN.Utilities
{
    public static class NumericExtended
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }
    }
}
