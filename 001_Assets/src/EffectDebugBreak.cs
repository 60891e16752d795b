/*
 * Pauses the editor with Debug.Break when the effect starts, then removes itself.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectDebugBreak : EffectBase
{
	protected override bool OnStart()
	{
		Debug.Break();
		Destroy(this);

		return true;
	}

	protected override void OnUpdate(float time){}
}
