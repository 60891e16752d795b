/*
 * Extension methods that test, set and clear bit masks in a character's CharacterFlag value, with
 * UnsetFlag routed through SetFlag.
 */
namespace TELRELIN.Game
{
    /// <summary>
    /// Extension methods for working with ICharacter.CharacterFlag.
    /// </summary>
    public static class CharacterFlagHelper
    {
        public static bool HasFlag(this ICharacter holder, CharacterFlag mask)
        {
            // Returns true only if every bit in mask is set, so a multi-bit mask needs all of its
            // bits and a zero mask always passes.
            return (holder.CharacterFlag & mask) == mask;
        }

        public static void SetFlag(this ICharacter holder, CharacterFlag mask, bool value = true)
        {
            if (value)
            {
                holder.CharacterFlag |= mask;
            }
            else
            {
                holder.CharacterFlag &= ~mask;
            }
        }

        public static void UnsetFlag(this ICharacter holder, CharacterFlag mask)
        {
            holder.SetFlag(mask, false);
        }
    }
}
