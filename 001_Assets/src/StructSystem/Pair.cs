namespace StructSystem
{
    /// <summary>
    /// 兩個值的組合 (記錄用)
    /// </summary>
    public struct Pair<TFirst, TSecond>
    {
        public TFirst First;
        public TSecond Second;

        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public override string ToString()
        {
            // A null member concatenates as empty text, so a pair of null and 3 prints "(, 3)".
            return "(" + First + ", " + Second + ")";
        }
    }
}
