/*
 * Confirmation popup for warping to a stage picked on the map. Create replaces any earlier popup
 * and places it in the popup layer, and SetData stores the target in the static g_MapGoto and
 * shows the confirm pane. Yes sends a stage-change packet with that stage and tag and then closes
 * all UI. No clears the target and destroys the popup.
 */
using UnityEngine;

using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;

public class MapWarpParams
{
	public uint m_StageId = 0;
	public byte m_PortalTag = 1;
}

public class MapWarpWnd : MonoBehaviour
{
	public static MapWarpWnd g_Instance;
	public static MapWarpParams g_MapGoto;

	public GameObject m_WndConfirm;

	public GameObject m_WndWarp;
	public UILabel m_TextPortalName;
	public UILabel m_TextWarp;

	public static MapWarpWnd Create(GameObject anchor, MapWarpParams p)
	{
		if (g_Instance != null)
		{
			Destroy(g_Instance.gameObject);
		}

		g_Instance = DataLoadManager.Instance.LoadUI<MapWarpWnd>("CalraRio/MapWnd/MapWarpWnd", true);
		g_Instance.transform.parent = MainPanel.Instance.Popup;
		g_Instance.transform.localPosition = new Vector3(0, 165f, 0);

		g_Instance.SetInitial();
		g_Instance.SetData(p);

		return g_Instance;
	}

	void SetInitial()
	{
	}

	void SetData(MapWarpParams p)
	{
		g_MapGoto = p;

		if (null != m_TextPortalName && p != null)
		{
			// The name label is filled only when both the label and the params exist, looked up by
			// stage id.
			_STAGE_ setting = _GAME_SETTING_<uint, _STAGE_>.GetData(p.m_StageId);
			m_TextPortalName.text = setting.pName;
		}

		m_WndConfirm.SetActive(true);
		m_WndWarp.SetActive(false);
	}

    void OnClose()
    {
        Destroy(this.gameObject);
    }

	// ボタンイベント
	void OnBtnBack()
	{
		OnClose();
	}

	void OnBtnExit()
	{
		MainPanel.CloseAllUI(new GameObject[0]);
	}
	
	public void OnBtnWarpYes()
	{
		m_WndConfirm.SetActive(false);

		// The packet is built from the static g_MapGoto, so SetData must have run on this popup
		// before the button is pressed.
		NetworkTask.PostPacket(new C2M_ChangeStage
		{
			stageId = g_MapGoto.m_StageId,
			tag = g_MapGoto.m_PortalTag,
			isQuestWarpChecking = true
		});
		OnBtnExit();
	}

	public void OnBtnWarpNo()
	{
		g_MapGoto = null;
		OnBtnBack();
	}
}
