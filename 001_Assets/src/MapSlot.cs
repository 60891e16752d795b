/*
 * Holds a fixed stage id and portal tag for one spot on the map and keeps a MapPortal under its
 * anchor in step with them through MapPortal.Refresh. The portal is shown only when its stage type
 * matches the tab currently selected in MapWnd. The check runs again whenever the slot is
 * re-enabled after Start. A slot id of 0 produces no portal.
 */
using UnityEngine;

using TELRELIN.Game.StageSyatem;
using TELRELIN.GameData;
using TELRELIN.Data;

public class MapSlot : MonoBehaviour
{
	// 只读
	public int m_MapSlotId = 0;
	
	public int m_MapSlotTag = 1;
	
	// 组件
	public GameObject m_AnchorImage;
	public GameObject m_Anchor;

	private MapPortal m_MapPortal = null;
	private bool m_isOnLoad = false;

	public void UpdateBySelfId()
	{
		// マップポータル生成
		MapPortalInitParams p = new MapPortalInitParams();
		p.m_MapPortal = m_MapPortal;
		p.m_StageId = (uint)m_MapSlotId;
		p.m_PortalTag = (byte)m_MapSlotTag;
		p.m_Anchor = m_Anchor;
		
		m_MapPortal = MapPortal.Refresh(p);
		
		// 現在選択中のものでなければ非表示
		if (m_MapPortal != null && m_MapPortal.m_MapPortalId != 0)
		{
			_STAGE_ setting = _GAME_SETTING_<uint, _STAGE_>.GetData(m_MapPortal.m_MapPortalId);
			m_MapPortal.gameObject.SetActive((setting != null && MapWnd.g_MapShowType == setting.Type));
		}
	}

	protected void OnEnable()
	{
		if (!m_isOnLoad) return;

		UpdateBySelfId();
	}

	void Awake()
	{
		m_isOnLoad = false;
	}

	void Start()
	{
		m_isOnLoad = true;

		m_AnchorImage.SetActive(false);
		UpdateBySelfId();
		if (m_MapPortal != null)
		{
			m_MapPortal.transform.localScale = Vector3.one;
		}
	}

}
