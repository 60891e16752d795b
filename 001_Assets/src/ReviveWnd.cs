/*
 * Builds a revive popup whose options are cloned from m_CachedOption: revive at the stage's revive
 * point, which is always added, revive with a Reborn bag item if one exists, and a paid revive
 * when total points are positive. Create destroys any earlier window, loads a new one under the
 * popup panel and calls SetData. Each option's UIButtonMessage names its handler here. The item
 * and paid choices first ask for confirmation, and self-revive sends C2M_SelfRevive with type 0
 * (revive point) or 1 (paid).
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using TELRELIN.Game;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Data;



public class ReviveWnd : MonoBehaviour {


	protected List<_EVENT_> m_EventDatas;
	protected long m_EventID;	
	
	protected List<GameObject> m_Options = new List<GameObject>();
	public GameObject[] m_OptionPatternObj = new GameObject[2];
	public GameObject[] m_OptionRubyObj = new GameObject[2];
	
	public GameObject m_CachedOption;
	public UISprite m_OptionBG;
	public UISprite m_OptionInnerBG;

	/// <summary>
	/// Set by SetData to the first Reborn item in the bag and read by ReviveByFeather, whose button
	/// exists only when this was found.
	/// </summary>
	private DB_ITEM_DATA m_ReviveFeather;

    public static ReviveWnd g_Instance = null;
    public static void Create() {
        if (g_Instance) Destroy(g_Instance.gameObject);
        g_Instance = DataLoadManager.Instance.LoadUI<ReviveWnd>("CalraRio/MaidWnd/ReviveWnd");
		g_Instance.InitializeTransform(MainPanel.Instance.Popup);
        g_Instance.SetData();
        g_Instance.gameObject.SetActive(true);
    }
	
	public void SetData()
	{
		StageCameraMoving.FreeCamera();
		
		_STAGE_ pReviveMap = null;
		if(StageWnd.Instance != null && StageWnd.Instance.m_StageData != null)
		{
			pReviveMap = _GAME_SETTING_<uint, _STAGE_>.GetData(StageWnd.Instance.m_StageData.uReviveMap);
		}
		
#region 自由复活
		// The option list is rebuilt on every SetData call.
		m_Options.Clear();
			

		string reviveName = string.Empty;
		// Uses the configured revive map's name, falling back to the current stage's name, or to
		// empty when neither is available.
		if (pReviveMap != null)
		{
			reviveName = pReviveMap.pName;
		}
		else if (StageWnd.Instance != null && StageWnd.Instance.m_StageData != null)
		{
			reviveName = StageWnd.Instance.m_StageData.pName;
		}
		
		{
			var option = m_CachedOption.Duplicate();
			option.SetActive(true);
			option.transform.parent = m_CachedOption.transform.parent;
			option.GetComponentInChildren<UILabel>().text = _STRING_.Format(1077, reviveName);
			option.GetComponentInChildren<UIButtonMessage>().functionName = "RevivePointRevive";
			
			m_Options.Add(option);
		}
#endregion
		
		PlayerParams pParams = PlayerParams.Instance;
		m_ReviveFeather = pParams.Items.BagItems.FirstOrDefault(x=>x.ItemType == TELRELIN.Game.ItemSystem.ItemType.Reborn);
		if(m_ReviveFeather != null)
		{
			var option = m_CachedOption.Duplicate();
			option.SetActive(true);
			option.transform.parent = m_CachedOption.transform.parent;
			
			string featherName = m_ReviveFeather.ItemData.pName+"("+m_ReviveFeather.nCount+")";
			option.GetComponentInChildren<UILabel>().text = _STRING_.Format(1076, featherName);
			option.GetComponentInChildren<UIButtonMessage>().functionName = "ReviveByFeather";
	
			m_Options.Add(option);
		}
	
		PointManager pMng = pParams.m_PointManager;
		long sumPoint = pMng.GetTotalPoint();
		if(sumPoint > 0)
		{
			var option = m_CachedOption.Duplicate();
			option.SetActive(true);
			option.transform.parent = m_CachedOption.transform.parent;
			
			_SHOP_ pShop = _SHOP_.GetReviveItem();
			long sumPrice = pParams.SumShopDiscountsPrice(pShop);
			option.GetComponentInChildren<UILabel>().text = _STRING_.Format(1075, sumPrice);
			option.GetComponentInChildren<UIButtonMessage>().functionName = "PayToRevive";
			
			m_Options.Add(option);
		}
		
		
		for(int i = 0; i < m_Options.Count; i++)
		{
			// Options sit 115 units apart going down, e.g. offsets 57, -58 and -173 for three
			// options.
			int yOffset = 57 - i * (75 + 40);
			m_Options[i].transform.position = m_CachedOption.transform.position + Vector3.up * yOffset;
		}
		
		float PATTERN_BGHEIGHT = 92;
		float PATTERN_INTERVAL = 23;
		float PATTERN_INNER_OFFSET = 6;
		float ADJUST_HEIGHT = 50;

		// For example, one option gives 92 + 0 + 12 = 104, and three give 276 + 46 + 12 = 334.
		float optSize = PATTERN_BGHEIGHT * m_Options.Count + PATTERN_INTERVAL * (m_Options.Count-1) + PATTERN_INNER_OFFSET * 2;

		m_OptionBG.transform.AdjustLocalScale(y : 154 + ADJUST_HEIGHT + optSize);
		m_OptionInnerBG.transform.AdjustLocalScale(y : PATTERN_INNER_OFFSET * 2 + 30 + optSize);
		// The loop indexes both arrays by m_OptionPatternObj.Length, so m_OptionRubyObj must be at
		// least as long.
		for(int i = 0; i < m_OptionPatternObj.Length; i++)
		{
			// A larger optSize moves these objects down, keeping them below the grown background.
			m_OptionPatternObj[i].transform.AdjustLocalPosition(y : 331 - optSize);
			m_OptionRubyObj[i].transform.AdjustLocalPosition(y : 351 - optSize);

		}
	}
	
	public void RevivePointRevive()
	{
		SendSelfRevive(0);
		CloseCoolTimeBox();
	}
	
	public void ReviveByFeather()
	{
		string featherName = m_ReviveFeather.ItemData.pName+"("+m_ReviveFeather.nCount+")";
		System.Func<bool> Yes = () => {
			// Using the item only posts C2M_UseItem, and unlike the other two paths it does not
			// close the cool-time box here.
			NetworkTask.PostPacket(new C2M_UseItem(){ item = m_ReviveFeather.UniqID}, this);
			return true;
		};
		CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), 
			_STRING_.Format(1083, featherName), 
			Yes);
	}
	
	void SendSelfRevive(byte type)
	{
		NetworkTask.PostPacket(new C2M_SelfRevive(){cType = type}, this);
	}
	
	public void PayToRevive()
	{
		System.Func<bool> Yes = () => {
			SendSelfRevive(1);
			CloseCoolTimeBox();
			return true;
		};
		// The price is recomputed with shop discounts when the button is clicked, the same way
		// SetData computed it for the label.
		_SHOP_ pShop = _SHOP_.GetReviveItem();
		long sumPrice = PlayerParams.Instance.SumShopDiscountsPrice(pShop);
		CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), 
			_STRING_.Format(1082, sumPrice), 
			Yes);
	}
	private void CloseCoolTimeBox()
	{
		// Skipped when no buff area instance exists.
		if(DisplayBuffArea.g_Instance)
		{
			DisplayBuffArea.g_Instance.CloseCoolTimeBox();
		}
	}
}
