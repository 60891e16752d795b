/*
 * Sets Cameras.Instance.PauseTraceStageSelf when the effect starts and removes itself on the first
 * update after that.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectCameraLock : EffectBase
{
    protected override bool OnStart()
    {
        Cameras.Instance.PauseTraceStageSelf = true;
        return true;
    }
    protected override void OnUpdate(float time)
    {
        Destroy(this);
    }
}
