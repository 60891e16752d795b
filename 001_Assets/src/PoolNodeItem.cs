using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.Structure;

/// <summary>
/// Pool of NodeItem entries, with its count set to 100 at startup.
/// </summary>
public class PoolNodeItem : UIPool<NodeItem> {

	// Use this for initialization
	void Start () {
        SetCount(100);
	}
}
