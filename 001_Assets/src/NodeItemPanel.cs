/*
 * Shows the item selected for reinforcement: its current and predicted level, experience bar,
 * experience text and money cost. NodeItemChosen loads a fixed item panel lazily in SetData.
 * UpdateDisplay stores the chosen data through UpdateDataChosen before SetExpBarAuto and the
 * labels read it, so that order matters. OnEnable redraws from the merge window's current choice.
 * The other two classes hold scratch lists for updating an item panel section and a snapshot of a
 * list's category, filter, sort and grid position.
 */
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Game;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.Client;
public class NodeItemChosen : MonoBehaviour
{
	public NodeItemPanel	m_ItemPanel;
	public GameObject		m_ItemPanelAnchor;
	public UISprite			m_SptExpNow;
	public UISprite			m_SptExpNext;
	public UILabel			m_LableLvNow;
	public UILabel			m_LableLvNext;
	public UILabel			m_LableExpNext;
	public UILabel			m_LableMoneyCost;
	private ITEM.UI_GROUP	m_groupId;
	private DataItemChosen	m_DataChosenRef;

	public void SetData(ITEM.UI_GROUP gId) {
		m_groupId = gId;
		// The group is stored on every call, but the panel is loaded only once; later calls keep
		// the existing panel.
		if (null != m_ItemPanel)
			return;
		m_ItemPanel = NodeItemPanel.LoadPrefabBody();
		if (null != m_ItemPanel) {
			m_ItemPanel.SetDataAsFixed(null, m_groupId, ITEM.Index_Chosen, m_ItemPanelAnchor);
			m_ItemPanel.m_ItemPanelBackground.SetActive(false);
		}
	}
	public void SetExpBarAuto() {
		DB_ITEM_DATA	dbid		= m_ItemPanel.m_DBItem;
		DB_EQUIP_ITEM_DATA eqpData	= DB_EQUIP_ITEM_DATA.Load(dbid);
		// No equip data shows an empty bar and a maxed item shows a full one. Otherwise the bar
		// uses the chosen data's fractions, which needs m_DataChosenRef to be set.
		if (null == eqpData)
			SetExpBar(0, 1);
		else if (eqpData.IsReinforceMax(dbid))
			SetExpBar(1, 1);
		else
			SetExpBar(m_DataChosenRef.FloatExpNow(), m_DataChosenRef.FloatExpNext());
	}
	public void SetExpBar(float now, float next) {
		m_SptExpNow.fillAmount = now;
		m_SptExpNext.fillAmount = next;
	}
	public void UpdateDataChosen(DataItemChosen chosen) {
		m_DataChosenRef = chosen;
		if (null != chosen.m_DBItem)
			m_ItemPanel.SetItemOnly(chosen.m_DBItem);
	}
	public void UpdateDisplay(DataItemChosen chosen) {
		// Nothing is drawn while this node is inactive or no item is chosen.
		if (!this.gameObject.activeSelf) return;
		if (!gameObject.activeInHierarchy) return;
		if (null == chosen.m_DBItem) return;
		UpdateDataChosen(chosen);
		SetExpBarAuto();
		// 强化
		m_LableLvNow.text = (m_DataChosenRef.m_LvNow+1).ToString();
		// Levels are zero-based internally and shown plus one. The predicted level comes from
		// total experience (now plus gained) and is capped at the item's maximum reinforce level
		// minus one. Example: FindLevel 6 gives 5, which is capped to 3 when the maximum is 4 and
		// shown as "4".
		byte LvNext = (byte)(_EXP_.g_ItemExp.FindLevel(m_DataChosenRef.m_expNow+m_DataChosenRef.m_expGet) - 1);
		DB_EQUIP_ITEM_DATA	eqpData = null;
		if (null == chosen || null == chosen.m_DBItem)
			LvNext = 0;
		else {
			eqpData					= DB_EQUIP_ITEM_DATA.Load(chosen.m_DBItem);
			byte maxReinforceLevel	= (null == eqpData) ? LvNext : (byte)(eqpData.CalcMaxReinforceLevel(chosen.m_DBItem) - 1);
			if (LvNext > maxReinforceLevel)
				LvNext = maxReinforceLevel;
		}
		m_LableLvNext.text = (LvNext + 1).ToString();
		TweenAlpha ta = m_LableLvNext.gameObject.GetComponent<TweenAlpha>();
		if (null != ta) {
			// A level gain turns the label green and restarts its fade tween.
			if (LvNext > m_DataChosenRef.m_LvNow) {
				ta.Reset();
				ta.enabled = true;
				m_LableLvNext.color = Color.green;
			}
			else {
				ta.enabled = false;
				m_LableLvNext.color = Color.white;
			}
		}
		// 经验
		if (null != m_DataChosenRef.m_DBItem && null != eqpData && m_DataChosenRef.m_EquipData.IsReinforceMax(m_DataChosenRef.m_DBItem))
			m_LableExpNext.text = _STRING_.GetString(4216);
		else if (null != m_DataChosenRef.m_DBItem && null != eqpData) {
			// Both numbers subtract the experience GetExp returns for m_LvNow + 1. With that at
			// 100, total experience 150 and m_expTotal 300, the text reads "50/200". Reaching the
			// capped level shows string 4216 instead.
			long expMy = _EXP_.g_ItemExp.GetExp((byte)(m_DataChosenRef.m_LvNow + 1));
			long expNow = m_DataChosenRef.m_expNow + m_DataChosenRef.m_expGet - expMy;
			byte maxReinforceLevel = (byte)(eqpData.CalcMaxReinforceLevel(chosen.m_DBItem) - 1);
			if (LvNext >= maxReinforceLevel)
				m_LableExpNext.text = _STRING_.GetString(4216);
			else
				m_LableExpNext.text = expNow + "/" + (m_DataChosenRef.m_expTotal - expMy);
		}
		else
			m_LableExpNext.text = "/";
		// 金钱
		m_LableMoneyCost.text = m_DataChosenRef.m_moneyCost.ToString();
		ta = m_LableMoneyCost.gameObject.GetComponent<TweenAlpha>();
		// A cost above the player's money turns red and pulses; otherwise the label is white and
		// its tween is stopped.
		if (m_DataChosenRef.m_moneyCost > PlayerParams.Instance.m_lMoney) {
			m_LableMoneyCost.color = Color.red;
			if (null != ta) {
				ta.Reset();
				ta.enabled = true;
			}
		}
		else {
			m_LableMoneyCost.color = Color.white;
			if (null != ta)
				ta.enabled = false;
		}
	}
	protected void OnEnable() {
		if (BaseWnd.NowWndItemMerge != null && BaseWnd.NowWndItemMerge.DataChosen.m_DBItem != null)
			UpdateDisplay(BaseWnd.NowWndItemMerge.DataChosen);
	}
}
public class UpdateItemPanelSectionInnerParam
{
	public bool						isHeadTailOnly;//暂时使用
	public bool						bFindHead;
	public DataItemPanel			pTail;
	public float					vUP;
	public float					vDN;
	public float					gridY; // Grid Current地方的Y坐标
	public List<DataItemPanel>		toDel;
	public List<DataItemPanel>		toMake;
	public UpdateItemPanelSectionInnerParam() {
		bFindHead		= false;
		pTail			= null;
		gridY				= 0;
		toDel			= new List<DataItemPanel>();
		toMake			= new List<DataItemPanel>();
	}
	/// <summary>
	/// toDel is kept when IsHeadIdx is true, and toMake is always cleared. gridY, vUP and vDN keep
	/// their values.
	/// </summary>
	public void Reset(bool IsHeadIdx) {
		bFindHead		= false;
		pTail			= null;
		if(!IsHeadIdx)
		toDel.Clear();
		toMake.Clear();
	}
}
public class NodeItemListStyle
{
	public NodeItemList.CategoryType		Category;
	public NodeItemList.ItemFilterType		FilterType;
	public NodeItemList.ItemSortType		SortType;
	public bool								OrderByAsc;
	public float							GridY;
	public NodeItemListStyle(TELRELIN.Game.Client.INodeItemList nil) {
		Category	= nil.Category;
		FilterType	= nil.FilterType;
		SortType	= nil.SortType;
		OrderByAsc	= nil.OrderByAsc;
		// Takes the grid's world-space Y, not its local position.
		GridY		= nil.Grid.transform.position.y;
	}
}
