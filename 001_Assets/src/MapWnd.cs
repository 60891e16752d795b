/*
 * Map window that shows stage portals filtered by a city, field or dungeon tab, and lets the inner
 * map panel be dragged sideways. The selected tab lives in the static g_MapShowType, which MapSlot
 * reads. Each tab handler sets it and then refreshes the panel. Start opens the tab that matches
 * the current stage's type. OnOpenWarpConfirm, called by a tapped portal, opens the warp popup
 * unless that portal is the one recorded as the player's location.
 */
using UnityEngine;

using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Game.StageSyatem;

public class MapWnd : BaseWnd
{
	public static MapPortal g_MapNowIn;	// 内側にある自分のいるMAPオブジェクト

	public GameObject m_AnchorWarpWnd;

	public GameObject m_TabCity;
	public GameObject m_TabField;
	public GameObject m_TabDungeon;

	public GameObject m_MapInnerPanel;
	private Vector3 m_PosInnerPanel;
	private float m_BeginMapScale;
	private float m_MapScale = 1f; // 内側のパネルサイズの倍率
	public static StageType g_MapShowType;

	private const float MAX_ZOOM_SCALE = 2.0f;
	private const float MIN_ZOOM_SCALE = 0.6f;
	private const float UNIT_ZOOM_SCALE = 0.14f;

	public static MapWnd g_Instance = null;

	// 移行先のWNDに画面遷移を移動させる
	public override void Resume()
	{
		base.Resume();
		MapWnd.Create(true);
	}

	public static MapWnd Create(bool isIgnorePreviousWnd = false)
	{
		// Only one map window is kept; an existing one is destroyed before the prefab is loaded
		// again.
		if (g_Instance != null)
		{
			Destroy(g_Instance.gameObject);
		}

		g_Instance = DataLoadManager.Instance.LoadUI<MapWnd>("CalraRio/MapWnd/MapWnd", true);
		
        g_Instance.transform.parent = MainPanel.Instance.Main;
		g_Instance.ChangeNowWnd(isIgnorePreviousWnd);

        return g_Instance;
    }


	protected void OnDragMapInnerPanel(GameObject go, Vector2 delta)
	{
		// Only the horizontal drag delta is applied. If the new x passes a limit, x is clamped to
		// -381 or 379 and y and z are restored from before the move; for example, x 370 plus a
		// delta of 20 gives 390, which is set back to 379.
		Vector3 prevPos = go.transform.localPosition;

		var slip = new Vector3(delta.x, 0, 0);
		go.transform.localPosition += slip;

		// 横方向の限界
		if (go.transform.localPosition.x <= -381)
		{
			go.transform.localPosition = new Vector3(-381, prevPos.y, prevPos.z);
		}
		if (go.transform.localPosition.x >= 379)
		{
			go.transform.localPosition = new Vector3(379, prevPos.y, prevPos.z);
		}


	}

	public void MapJumpToNowIn()
	{
	}

	public void UpdateMapDisplay()
	{
		// The scale is applied to x and y only. Turning the panel off and on makes components
		// under it run OnEnable again, and MapSlot and MapPortal refresh there against
		// g_MapShowType.
		m_MapInnerPanel.transform.localScale = new Vector3(m_MapScale, m_MapScale, 1.0f);
		m_MapInnerPanel.SetActive(false);
		m_MapInnerPanel.SetActive(true);
	}

	public void OnMapJumpTo(Vector2 pos)
	{
		// The offset is added to the world position captured in Start; before Start that base is
		// zero.
		m_MapInnerPanel.transform.position = m_PosInnerPanel + new Vector3(pos.x, pos.y, 0); 
	}

	// 지도 안쪽을 확대
	public void OnBtnMapZoomIn()
	{
		UpdateMapDisplay();
	}
	// 지도 안쪽을 축소
	public void OnBtnMapZoomOut()
	{
		UpdateMapDisplay();
	}

	public void OnBtnMapShowCity()
	{
		g_MapShowType = StageType.CITY;
		m_TabCity.SetActive(true);
		m_TabField.SetActive(false);
		m_TabDungeon.SetActive(false);

		UpdateMapDisplay();
	}
	public void OnBtnMapShowField()
	{
		g_MapShowType = StageType.FIELD;
		m_TabCity.SetActive(false);
		m_TabField.SetActive(true);
		m_TabDungeon.SetActive(false);

		UpdateMapDisplay();
	}
	public void OnBtnMapShowDungeon()
	{
		g_MapShowType = StageType.DUNGEON;
		m_TabCity.SetActive(false);
		m_TabField.SetActive(false);
		m_TabDungeon.SetActive(true);

		UpdateMapDisplay();
	}
	// ゲート選択時凱追加
	public void OnOpenWarpConfirm(MapPortal mapp)
	{
		// 今いる街はキャンセル
		if (null != g_MapNowIn && g_MapNowIn.m_MapPortalId == mapp.m_MapPortalId && g_MapNowIn.m_MapPortalTag == mapp.m_MapPortalTag)
		{
			return;
		}

		MapWarpWnd.Create(MainPanel.Instance.Popup.gameObject, new MapWarpParams
		{
			m_StageId = mapp.m_MapPortalId,
			m_PortalTag = mapp.m_MapPortalTag
		});
	}

    void OnClose()
    {
        Destroy(this.gameObject);
    }

	void OnBtnBack()
	{
		BackToPreWnd();
	}

	void OnBtnExit()
	{
        OnClickExit();
    }

	protected override void Awake()
	{
		base.Awake();
		// Each new window starts on the city tab; Start may switch it to the current stage's type.
		g_MapShowType = StageType.CITY;
	}

    void Start()
    {
		// 内側のポジションを保持
		m_PosInnerPanel = m_MapInnerPanel.transform.position;

		UIEventListener.Get(m_MapInnerPanel).onDrag += OnDragMapInnerPanel;

		// フィールド→開いたときに地図のタブが変わっている(街になってる）
		if (StageWnd.Instance != null)
		{
			// Stage types other than city, field and dungeon fall back to the city tab, as does
			// having no stage window.
			switch (StageWnd.Instance.m_StageData.Type)
			{
			case StageType.CITY:
				OnBtnMapShowCity();
				break;
			case StageType.FIELD:
				OnBtnMapShowField();
				break;
			case StageType.DUNGEON:
				OnBtnMapShowDungeon();
				break;
			default:
				OnBtnMapShowCity();
				break;
			}
		}
		else
		{
			OnBtnMapShowCity();
		}
    }

	// Update is called once per frame
	void LateUpdate ()
	{
		// With two or more touches, dragging of the inner panel is turned off when either of the
		// first two touches begins and turned back on when either ends. With fewer than two
		// touches the setting is left as it was.
		int touchCount = Input.touchCount;

		if (touchCount >= 2)	// ピンチ中
		{
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];

			if (TouchPhase.Ended == touch0.phase || TouchPhase.Ended == touch1.phase)
			{
				// 前判定でドラッグ不可にしていたら、戻す
				m_MapInnerPanel.GetComponent<UIDragPanelContents>().enabled = true;
			}
			else if (TouchPhase.Began == touch0.phase || TouchPhase.Began == touch1.phase)
			{
				// pinch中はドラッグしない
				m_MapInnerPanel.GetComponent<UIDragPanelContents>().enabled = false;
			}
		}
	}
}
