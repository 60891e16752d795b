/*
 * Exposes a read-only Vector3 position that camera adjustment can target.
 */
using UnityEngine;

namespace TELRELIN.Game.Client 
{
    public interface ICameraAdjustTarget
    {
        Vector3 Position { get; }
    }
}
