/*
 * Pool of chat entry objects, sized to 150 when it starts.
 */
using UnityEngine;

public class PoolCommonChatObj : UIPool<CommonChatObj> {
	
	void Start()
	{
		SetCount(150);
	}
}
