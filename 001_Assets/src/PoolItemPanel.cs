/*
 * Pool of NodeItemPanel objects that calls SetCount(30) on Start.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.Structure;

public class PoolItemPanel : UIPool<NodeItemPanel> {

	void Start () {
        SetCount(30);
	}
}
