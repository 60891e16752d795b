/*
 * Places one stage portal button on a map anchor and shows it as enabled, disabled or current,
 * based on the player's visited stages and present stage. Refresh calls Create, which keeps the
 * existing portal when its id already matches the requested stage and destroys it otherwise, then
 * loads a new prefab for any nonzero stage id. Only a newly loaded portal gets its data set and is
 * parented at the anchor. Tapping the enabled button passes the portal to the map window's warp
 * confirmation.
 */
using UnityEngine;

using TELRELIN.Game.StageSyatem;
using TELRELIN.GameData;
using TELRELIN.Data;

public class MapPortalInitParams
{
    public MapPortal m_MapPortal = null;
    public GameObject m_Anchor = null;
	public uint m_StageId = 0;
	public byte m_PortalTag = 1;
}

public class MapPortal : MonoBehaviour
{
	// 只读
	public uint m_MapPortalId = 0;
	public byte m_MapPortalTag;

	// 组件
	public UISprite m_Button;
	public UISprite m_ButtonDisabled;
	public GameObject m_ImageYouAreHere;
	public UILabel m_PortalName;

	private bool m_isOnLoad = false;

	// 外部可利用设置
	public void SetData(MapPortalInitParams p)
	{
		m_MapPortalId = p.m_StageId;
		m_MapPortalTag = p.m_PortalTag;

		UpdateDisplay();
	}

	public static MapPortal Refresh(MapPortalInitParams p)
	{
		MapPortal oldPortal = p.m_MapPortal;

		// Create may destroy the old portal and clear p.m_MapPortal before it returns, so the old
		// reference is captured first to detect a replacement.
		p.m_MapPortal = Create(p);
		if( p.m_MapPortal == null ){
			return(null);
		}

		// When the same portal comes back, its data and position already match, so setup is
		// skipped.
		if (oldPortal != p.m_MapPortal)
		{
			p.m_MapPortal.SetData(p);
			p.m_MapPortal.transform.parent = p.m_Anchor.transform;
			p.m_MapPortal.transform.position = p.m_Anchor.transform.position + new Vector3(0f, 0f, 0f);
		}

		return(p.m_MapPortal);
	}
	
	public static MapPortal Create(MapPortalInitParams p)
	{
		if( p.m_MapPortal != null ){
			if( p.m_MapPortal.m_MapPortalId == p.m_StageId ){
				return(p.m_MapPortal);
			}else{
				Destroy( p.m_MapPortal.gameObject );
				p.m_MapPortal = null;
			}
		}
		
		if (p.m_StageId != 0)
		{
			p.m_MapPortal = DataLoadManager.Instance.LoadUI<MapPortal>("CalraRio/MapWnd/MapPortal", true);

			return(p.m_MapPortal);
		}
		return( null );
	}

	void MapPortalOnClickActions(GameObject go)
	{
		if (MapWnd.g_Instance != null)
		{
			MapWnd.g_Instance.OnOpenWarpConfirm(this);
		}
	}

	public void UpdateDisplay()
	{
		uint mapId = m_MapPortalId;
		_STAGE_ setting = _GAME_SETTING_<uint, _STAGE_>.GetData(mapId);
		if (setting != null)
		{
			// ボタン画像の設定
			m_ButtonDisabled.spriteName = m_Button.spriteName = "Icon" + (61 + (int)setting.Type).ToString("0000");

			// 移動表示
			if (PlayerParams.Instance.m_StageVisited.Contains(mapId) )
			{
				// Visited stages show their name and the tappable button; unvisited ones hide the
				// name and show the disabled sprite.
				m_PortalName.text = setting.pName;
				m_Button.gameObject.SetActive(true);
				m_ButtonDisabled.gameObject.SetActive(false);
			}
			else
			{
				m_PortalName.text = string.Empty;
				m_Button.gameObject.SetActive(false);
				m_ButtonDisabled.gameObject.SetActive(true);
			}

			// 現在の位置を示標示
			if (mapId == PlayerParams.Instance.StageID)
			{
				m_ImageYouAreHere.SetActive(true);
				// Records this portal as the player's location, which MapWnd uses to ignore taps
				// on it.
				MapWnd.g_MapNowIn = this;
			}
			else
			{
				m_ImageYouAreHere.SetActive(false);
			}
		}
	}

	void OnEnable()
	{
		// The first enable comes before Start and is skipped; later enables refresh the display in
		// case visits or the current stage changed.
		if (!m_isOnLoad) return;
		UpdateDisplay();
	}

	void Awake()
	{
		m_isOnLoad = false;
	}

	void Start()
	{
		m_isOnLoad = true;

		// Only the enabled button gets the tap handler, so the disabled sprite opens no warp
		// confirmation.
		UIEventDispatcher.Get(m_Button.gameObject).onTap += MapPortalOnClickActions;
	}
}
