/*
 * Loads the buff-status panel as a prefab, stores it in the static g_Instance and parents it under
 * a given object. It owns a fixed pool of slot objects. ShowBuffBox fills free slots with the
 * local player's timed buffs, first hiding any shown slot of the same group. The hide methods
 * deactivate slots, which returns them to the pool.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using UnityEngine;

/// <summary>
/// 顯示buff狀態用 界面
/// </summary>
public class DisplayBuffArea : MonoBehaviour
{
	public static DisplayBuffArea g_Instance = null;
	
	public GameObject[] m_CoolTime;

	public static DisplayBuffArea Create (GameObject p)
	{
		g_Instance = DataLoadManager.Instance.LoadUI<DisplayBuffArea>("CalraRio/MainScreen/DisplayBuffArea");
		g_Instance.transform.parent = p.gameObject.transform;
		g_Instance.transform.localPosition = Vector3.zero;
		return g_Instance;
	}
	public void CloseCoolTimeBox()
	{
		foreach (GameObject CoolTime in m_CoolTime)
		{
			CoolTime.SetActive(false);
		}
	}
	public void HideBuffBox(uint group)
	{
		// Only active slots are searched, and only the first one with a matching group is hidden.
		GameObject m_CoolTime = this.m_CoolTime.FirstOrDefault(x => x.activeSelf && x.GetComponent<DisplayBuffBox>().m_BuffGroup == group);
		if (m_CoolTime != null)
		{
			m_CoolTime.SetActive(false);
		}
	}
	/// <summary>
	/// 顯示buff表格
	/// </summary>
	/// <param name="update"></param>
	public void ShowBuffBox(M2C_UpdateBuffs update)
	{
		// 顯示出buff表格
		for (int i = 0; i<update.Targets.Length; i++) {
            // Targets and Buffs are parallel arrays read at the same index.
            var buffdata = update.Buffs[i];

            // Skips buffs on other targets, buffs whose expiry equals DateTime.MaxValue ticks, and
            // buffs with no sprite.
            if (update.Targets[i] != PlayerParams.Instance.m_lLoginID
                || buffdata.expire == DateTime.MaxValue.Ticks
                || string.IsNullOrEmpty(buffdata.BuffData.pSprite))
            {
                continue;
            }

            HideBuffBox(buffdata.BuffData.uGroup);

            // Takes the first inactive slot; when every slot is active, the buff is not shown.
            foreach (GameObject CoolTime in m_CoolTime)
            {
                if (CoolTime.activeSelf) continue;

                var script = CoolTime.GetOrAddComponent<DisplayBuffBox>();
                script.SetInfo(buffdata.BuffData, buffdata.expire);

                break;
            }
        }
	}

}
