/*
 * Builds a partial list of 500 mob rows, each loaded from a UI prefab and given a one-based id
 * from its zero-based index.
 */
using UnityEngine;

using TELRELIN.Data;

public class DataMobList : DataAnyList
{
	// Create
	public GameObject CallBackCreateMobOneRow(int idx)
	{
		MobDataOneRow mobOneRow = DataLoadManager.Instance.LoadUI<MobDataOneRow>("CalraRio/MobAlbumWnd/MobDataOneRow", true);
		mobOneRow.SetData((uint)(idx + 1));
		return (mobOneRow.gameObject);
	}

	public override int AnyListCount()
	{
		return 500;
	}
	
	void Awake()
	{
		isPartialMake = true;
		onCreateOneRow = CallBackCreateMobOneRow;
	}
}
