/// <summary>
/// A pair of values handed to the logger as one format argument; it prints as "first:second".
/// </summary>
public struct km<T1, T2>
{
    public readonly T1 First;
    public readonly T2 Second;

    public km(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }

    public override string ToString()
    {
        // Example: km(3, "a") prints "3:a". A null part prints as empty.
        return string.Format("{0}:{1}", First, Second);
    }
}
