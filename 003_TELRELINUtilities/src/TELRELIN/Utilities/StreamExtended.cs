using System.IO;

namespace TELRELIN.Utilities
{
    public static class StreamExtended
    {
        /// <summary>
        /// Copies from the source's current position to its end.
        /// </summary>
        public static void CopyTo(Stream source, Stream destination)
        {
            source.CopyTo(destination);
        }
    }
}
