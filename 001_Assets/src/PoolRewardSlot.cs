using UnityEngine;
using TELRELIN.Game.Client;

/// <summary>
/// Pool of RewardSlot items, with its count set to 100 at Start.
/// </summary>
public class PoolRewardSlot : UIPool<RewardSlot> {

	// Use this for initialization
	void Start () {
		SetCount (100);
	}
}
