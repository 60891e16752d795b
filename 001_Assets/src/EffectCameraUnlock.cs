/*
 * Clears Cameras.Instance.PauseTraceStageSelf when the effect starts and removes itself on the
 * first update after that.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectCameraUnlock : EffectBase
{
    protected override bool OnStart()
    {
        Cameras.Instance.PauseTraceStageSelf = false;
        return true;
    }
    protected override void OnUpdate(float time)
    {
        Destroy(this);
    }
}
