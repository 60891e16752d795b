/*
 * Severity levels, each one bit, so several combine into a mask.
 */
using System;

namespace TELRELIN
{
    [Flags]
    public enum LogLevel : byte
    {
        Debug = 1 << 0,
        Notice = 1 << 1,
        Warning = 1 << 2,
        Severe = 1 << 3,
        Error = 1 << 4,
       
    }
}
