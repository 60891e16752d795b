/*
 * Runs a window for reinforcing one chosen item by using up material items from the player's bag.
 * SetData links three NodeItemChosen displays to one shared DataItemChosen, and Start records
 * panel positions before opening the material view for ItemWndDetail.g_ItemSelected. Adding or
 * removing materials changes that shared object's exp gain and money cost, up to 20 materials.
 * OnBtnMatGoMerge checks the selection and shows the confirm panel. SendOutItemMerge posts the
 * merge packet, and AnimeMergeResult plays the exp-bar animation before OnBtnJumpToMres shows
 * either the level-up or the result. Panels are switched by shifting root transforms sideways in
 * steps of 720 units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using UnityEngine;

public class ItemWndMergeMat : BaseWnd, TELRELIN.Game.Client.IItemListUI, TELRELIN.Game.Client.IItemMergeUI
{
	/// <summary>
	/// Horizontal distance between adjacent panels. Start uses it to work out the material,
	/// animation and result positions from the positions the roots have at startup.
	/// </summary>
	private const int MAX_WIDTH_GAME_FIELD = 720;
	public GameObject m_SkipBtn;
	/// <summary>
	/// Set by OnClickSpik. It ends the exp-bar loop in PlayMergeResult early and stops
	/// OnBtnJumpToMres from showing the level-up animation. ReadyToShowResult clears it.
	/// </summary>
	private bool m_SkipFlag;
	/// <summary>
	/// Holds the single live window. Create destroys any earlier instance before it replaces this
	/// reference.
	/// </summary>
	public static ItemWndMergeMat g_Instance;
	/// <summary>
	/// Screen positions that the root transforms are moved to. Start sets all five, so the jump
	/// methods must not be called before Start has run.
	/// </summary>
	private Vector3 m_posEqp;
	private Vector3 m_posMat;
	public GameObject m_WndRoot;
	public GameObject m_WndMergeResult;
	private Vector3 m_posMcfm;
	private Vector3 m_posMani;
	private Vector3 m_posMres;
	public GameObject m_WndMergeResultRoot;
	public NodeItemChosen m_ItemChosen;
	public NodeItemChosen m_ItemChosenConfirm;
	public NodeItemChosen m_ItemChosenAnime;
	public GameObject m_ItemChosenAnimeAnchor;
	public GameObject m_ItemChosenResultAnchor;
	public UISprite m_BlockerDark;
	/// <summary>
	/// Shared state for the chosen target item: its exp, the exp gained, the money cost and the
	/// list of displays. SetData creates it and all three NodeItemChosen displays are registered on
	/// it.
	/// </summary>
	private DataItemChosen m_DataChosen;
	public NodeItemList m_ItemListMat;
	private List<DataItemPanel> m_ItemSelected;
	public NodeResultPanel m_ResultPanel;
	public UILabel m_TextMatSelect;
	/// <summary>
	/// Running count of selected materials, capped at 20 by OnBtnMaterialAdd. ItemSelectedUpdate
	/// resyncs it from the list's actual selection.
	/// </summary>
	private int m_NumMatSelected;
	/// <summary>
	/// OldItemDB and OldEquDB capture the target before the merge packet is sent. NewItemDB holds
	/// the merged item passed to AnimeMergeResult. OnBtnJumpToMres compares the reinforce levels of
	/// OldEquDB and NewItemDB.
	/// </summary>
	private DB_ITEM_DATA OldItemDB;
	private DB_EQUIP_ITEM_DATA OldEquDB;
	private DB_ITEM_DATA NewItemDB;
	private ItemMergeAnime m_anime;
	public UIScrollBar m_MatScroll;
	public UIGrid m_MatGrid;
	public BoxCollider m_AnimeCover;
	/// <summary>
	/// Number of equipment items in the bag when SetData ran. OnBtnBack and OnBtnExit write it to
	/// PlayerPrefs under "EquipCount".
	/// </summary>
	private int m_MergeCount;
	/// <summary>
	/// Snapshot of bag items that passed IsProperMaterial when SetDataMatType last ran. The list
	/// reads it through CallBackEqpList, so it goes stale until SetDataMatType runs again.
	/// </summary>
	public List<DB_ITEM_DATA> m_AllEquipMatList = new List<DB_ITEM_DATA>();
	public override void Resume()
	{
		base.Resume();
		BaseWnd.PopPreWnd();
	}

	public DataItemChosen DataChosen
	{
		get
		{
			return this.m_DataChosen;
		}
	}
	/// <summary>
	/// Destroys any existing instance first, so at most one window is referenced by g_Instance. It
	/// loads the prefab, parents it under MainPanel.Instance.Main and passes isIgnorePreviousWnd on
	/// to ChangeNowWnd.
	/// </summary>
	public static ItemWndMergeMat Create(bool isIgnorePreviousWnd = false)
	{
		if (ItemWndMergeMat.g_Instance != null)
		{
			UnityEngine.Object.Destroy(ItemWndMergeMat.g_Instance.gameObject);
		}
		ItemWndMergeMat.g_Instance = DataLoadManager.Instance.LoadUI<ItemWndMergeMat>("CalraRio/ItemWnd/ItemWndMergeMat", true);
		ItemWndMergeMat.g_Instance.transform.parent = MainPanel.Instance.Main;
		ItemWndMergeMat.g_Instance.ChangeNowWnd(isIgnorePreviousWnd);
		return ItemWndMergeMat.g_Instance;
	}
	/// <summary>
	/// A non-null dbid replaces the global ItemWndDetail.g_ItemSelected, which StartJumpToMat later
	/// reads as the target. A null dbid keeps whatever target is already set there.
	/// </summary>
	public void SetData(DB_ITEM_DATA dbid = null)
	{
		if (dbid != null)
		{
			ItemWndDetail.g_ItemSelected = dbid;
		}
		this.m_ItemChosen.SetData(TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_MAT);
		this.m_ItemChosenConfirm.SetData(TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_CFM);
		this.m_ItemChosenAnime.SetData(TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_ANI);
		this.m_DataChosen = new DataItemChosen();
		this.m_DataChosen.AddDisplay(this.m_ItemChosen);
		this.m_DataChosen.AddDisplay(this.m_ItemChosenConfirm);
		this.m_DataChosen.AddDisplay(this.m_ItemChosenAnime);
		this.m_WndMergeResult.gameObject.SetActive(false);
		// Counts only bag items that _ITEM_EquipExpansion.IsEquipment accepts.
		this.m_MergeCount = TELRELIN.Data.PlayerParams.Instance.Items.BagItems.Where(delegate(DB_ITEM_DATA item)
		{
			return _ITEM_EquipExpansion.IsEquipment(item.ItemData);
		}).Count<DB_ITEM_DATA>();
	}
	/// <summary>
	/// Reverses OnBtnMaterialAdd by subtracting the same exp and money. Its multiplier must stay
	/// identical to GetExpGain, or adding and then removing a material leaves the totals off.
	/// </summary>
	public void OnBtnMaterialRemove(DB_ITEM_DATA itdb)
	{
		float num = 1f;
		if (itdb.ItemType == TELRELIN.Game.ItemSystem.ItemType.Reinforce && itdb.ItemData.cMainElement == this.m_DataChosen.m_DBItem.ItemData.cMainElement)
		{
			num += 0.5f;
		}
		long delta = (long)(itdb.GetReinforceExpGain() * num);
		long reinforceMoneyCost = itdb.GetReinforceMoneyCost();
		this.m_DataChosen.UpdateExpGet(-delta);
		this.m_DataChosen.UpdateMoneyCost(-reinforceMoneyCost);
		this.m_NumMatSelected--;
		this.m_TextMatSelect.text = string.Empty + _STRING_.Format(4174u, new object[]
		{
			this.m_NumMatSelected,
			20
		});
	}
	/// <summary>
	/// Returns false until a target is chosen. After that, a material must not be the target itself
	/// (compared by UniqID), locked, equipped, or in an equipment set checked with argument 0, and
	/// ItemWndMerge.CheckCanReinforce must accept the pair.
	/// </summary>
	public bool IsProperMaterial(DB_ITEM_DATA itdb)
	{
		if (this.m_DataChosen == null)
		{
			return false;
		}
		if (this.m_DataChosen.m_DBItem == null)
		{
			return false;
		}
		DB_ITEM_DATA dBItem = this.m_DataChosen.m_DBItem;
		return itdb.UniqID != dBItem.UniqID && !itdb.IsLocked && !TELRELIN.Data.PlayerParams.Instance.IsEquipped(itdb) && !TELRELIN.Data.PlayerParams.Instance.IsInEqpset(itdb, 0) && ItemWndMerge.CheckCanReinforce(dBItem, this.m_DataChosen.m_EquipData, itdb);
	}
	/// <summary>
	/// Reinforce-type materials whose main element matches the target's get a 1.5x multiplier. The
	/// product is truncated to long, so a base gain of 101 becomes 151, not 151.5. All other
	/// materials give their base gain.
	/// </summary>
	private long GetExpGain(DB_ITEM_DATA itdb)
	{
		float num = 1f;
		if (itdb.ItemType == TELRELIN.Game.ItemSystem.ItemType.Reinforce && itdb.ItemData.cMainElement == this.m_DataChosen.m_DBItem.ItemData.cMainElement)
		{
			num += 0.5f;
		}
		return (long)(itdb.GetReinforceExpGain() * num);
	}
	/// <summary>
	/// Returns false without touching any totals when the item is unsuitable or 20 materials are
	/// already selected, so the caller can refuse the selection.
	/// </summary>
	public bool OnBtnMaterialAdd(DB_ITEM_DATA itdb)
	{
		if (!this.IsProperMaterial(itdb))
		{
			return false;
		}
		if (this.m_NumMatSelected >= 20)
		{
			return false;
		}
		long expGain = this.GetExpGain(itdb);
		long reinforceMoneyCost = itdb.GetReinforceMoneyCost();
		this.m_DataChosen.UpdateExpGet(expGain);
		this.m_DataChosen.UpdateMoneyCost(reinforceMoneyCost);
		this.m_NumMatSelected++;
		this.m_TextMatSelect.text = string.Empty + _STRING_.Format(4174u, new object[]
		{
			this.m_NumMatSelected,
			20
		});
		return true;
	}
	/// <summary>
	/// Resets the counter label to 0 of 20 and clears the list's selection, so no materials chosen
	/// for an earlier target stay selected.
	/// </summary>
	public void OnBtnChooseItem(DB_ITEM_DATA itdb)
	{
		this.m_TextMatSelect.text = string.Empty + _STRING_.Format(4174u, new object[]
		{
			0,
			20
		});
		this.m_DataChosen.UpdateItemDB(itdb);
		if (this.m_ItemListMat != null)
		{
			this.m_ItemListMat.ItemListSelectNone();
		}
	}
	/// <summary>
	/// Rebuilds the material snapshot before the list is set to the MERGE_MAT filter and refreshed,
	/// then slides the main root to the material panel.
	/// </summary>
	public void OnBtnJumpToMat()
	{
		this.SetDataMatType();
		this.m_ItemListMat.SetData(NodeItemList.ItemSortType.GetTime, false, NodeItemList.ItemFilterType.MERGE_MAT, TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_MAT, null);
		this.m_ItemListMat.NoNeedDeleteAll = false;
		this.m_ItemListMat.UpdateData(null);
		this.m_WndRoot.transform.position = this.m_posMat;
	}
	public void OnBtnJumpToMcfn()
	{
		this.m_WndMergeResultRoot.transform.position = this.m_posMcfm;
	}
	public void OnBtnJumpToMani()
	{
		this.m_WndMergeResultRoot.transform.position = this.m_posMani;
	}
	public void OnBtnJumpToMres()
	{
		// If either the new item or the saved pre-merge item cannot be loaded as equipment, an
		// alert is shown and the window goes back.
		DB_EQUIP_ITEM_DATA dB_EQUIP_ITEM_DATA = DB_EQUIP_ITEM_DATA.Load(this.NewItemDB);
		if (dB_EQUIP_ITEM_DATA == null || this.OldEquDB == null)
		{
			CommonAskWnd.Alert(264u, 0u);
			this.OnBtnBack();
			return;
		}
		// The level-up animation plays only when the reinforce level rose and the player did not
		// skip. Otherwise the result is shown right away.
		if (dB_EQUIP_ITEM_DATA.reinforce > this.OldEquDB.reinforce && !this.m_SkipFlag)
		{
			this.ShowLevelUp();
		}
		else
		{
			this.ReadyToShowResult();
		}
	}
	/// <summary>
	/// Resets the merge flow for the next round. It rebuilds the material list, clears OldEquDB and
	/// the skip flag, hides the skip button, and moves the animated display under the result
	/// anchor. OnBtnResultExit moves it back.
	/// </summary>
	public void ReadyToShowResult()
	{
		AudioClip clip = DataLoadManager.Instance.LoadAsAudioClip("Data/sound/SEVoice/JINGLE_LEVELUP_EQUIP");
		NGUITools.PlaySound(clip);
		this.m_ResultPanel.ShowResult(this.OldItemDB, this.NewItemDB);
		this.OnBtnJumpToMat();
		this.OldEquDB = null;
		this.m_WndMergeResultRoot.transform.position = this.m_posMres;
		this.m_ItemChosenAnime.transform.parent = this.m_ItemChosenResultAnchor.transform;
		this.m_ItemChosenAnime.transform.position = this.m_ItemChosenResultAnchor.transform.position;
		this.m_SkipFlag = false;
		this.m_SkipBtn.SetActive(false);
	}
	private void OnClose()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
	/// <summary>
	/// Clears the global target and saves the equipment count before going back. OnBtnExit does the
	/// same before closing.
	/// </summary>
	private void OnBtnBack()
	{
		ItemWndDetail.g_ItemSelected = null;
		PlayerPrefs.SetInt("EquipCount", this.m_MergeCount);
		base.BackToPreWnd();
	}
	/// <summary>
	/// Drops the cached selection list and zeroes the counter. Until ItemSelectedUpdate runs again,
	/// m_ItemSelected is null.
	/// </summary>
	public void ItemSelectedClear()
	{
		TELRELIN.Logger.Instance.Notice(" -- -- -- ItemSelectedClear ", new object[0]);
		this.m_TextMatSelect.text = string.Empty + _STRING_.Format(4174u, new object[]
		{
			0,
			20
		});
		if (this.m_ItemSelected != null)
		{
			this.m_ItemSelected.Clear();
			this.m_ItemSelected = null;
		}
		this.m_NumMatSelected = 0;
	}
	public void ItemSelectedUpdate(NodeItemList nil)
	{
		this.ItemSelectedClear();
		this.m_ItemSelected = nil.GetItemListSelected();
		this.m_NumMatSelected = this.m_ItemSelected.Count;
	}
	/// <summary>
	/// Returns null when idx is past the end of the selection. It expects m_ItemSelected to have
	/// been filled by ItemSelectedUpdate first.
	/// </summary>
	public DB_ITEM_DATA ItemSelectedGetItemByIndex(int idx)
	{
		if (idx >= this.m_ItemSelected.Count)
		{
			return null;
		}
		return this.m_ItemSelected[idx].m_DBItem;
	}
	/// <summary>
	/// Runs three checks in order: there is at least one material, the merge is allowed and
	/// affordable, and whether any material has rank 1 or higher. In that last case StartGoMerge
	/// waits for the player to confirm in a yes/no dialog.
	/// </summary>
	public void OnBtnMatGoMerge()
	{
		Func<bool> EqpConfirm = delegate
		{
			this.StartGoMerge();
			return true;
		};
		// CheckSelectNumZero also refreshes m_ItemSelected from the list, and IsProperMerge below
		// depends on that.
		if (this.CheckSelectNumZero())
		{
			return;
		}
		if (!this.IsProperMerge())
		{
			return;
		}
		if (this.m_ItemSelected.Any((DataItemPanel item) => item.m_DBItem.cRank >= 1))
		{
			CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1011u), _STRING_.GetString(4234u), EqpConfirm, null);
		}
		else
		{
			this.StartGoMerge();
		}
	}
	/// <summary>
	/// Resets the material scroll bar, turns off the animation cover collider, and shows the result
	/// window on its confirm panel.
	/// </summary>
	private void StartGoMerge()
	{
		this.m_MatScroll.scrollValue = 0f;
		this.m_AnimeCover.enabled = false;
		this.m_WndMergeResult.gameObject.SetActive(true);
		this.OnBtnJumpToMcfn();
	}
	public bool EscError()
	{
		this.OnBtnResultExit();
		return true;
	}
	/// <summary>
	/// Puts the animated display back under its anchor and clears the material selection. If a
	/// merge result arrived, it becomes the new target, so its updated exp and level are shown.
	/// </summary>
	public void OnBtnResultExit()
	{
		this.m_WndMergeResult.gameObject.SetActive(false);
		this.m_ItemChosenAnime.transform.parent = this.m_ItemChosenAnimeAnchor.transform;
		this.m_ItemChosenAnime.transform.position = this.m_ItemChosenAnimeAnchor.transform.position;
		this.m_ItemListMat.ItemListSelectNone();
		if (this.NewItemDB != null)
		{
			this.m_DataChosen.UpdateItemDB(this.NewItemDB);
			this.NewItemDB = null;
		}
	}
	public void OnBtnMergeExit()
	{
		// Acts only when no merge animation exists and the result root sits exactly at the confirm
		// position. Once the animation has started, closing is ignored.
		if (this.m_anime == null && this.m_WndMergeResultRoot.transform.position == this.m_posMcfm)
		{
			this.m_WndMergeResult.gameObject.SetActive(false);
			this.m_TextMatSelect.text = string.Empty + _STRING_.Format(4174u, new object[]
			{
				this.m_NumMatSelected,
				20
			});
		}
	}
	public void OnBtnMergeConfirm()
	{
		if (this.m_anime == null && this.m_WndMergeResultRoot.transform.position == this.m_posMcfm)
		{
			// Same guard as OnBtnMergeExit, so a second tap cannot start another animation. The
			// skip button is wired to OnClickSpik at this point.
			this.m_anime = ItemMergeAnime.Create(base.gameObject);
			this.m_anime.SetFlyTo(this.m_ItemChosenConfirm.m_ItemPanel.m_NodeItem.m_ItemIcon.gameObject);
			this.m_anime.SetAndPlay(base.gameObject);
			this.m_SkipBtn.SetActive(true);
			UIEventListener.Get(this.m_SkipBtn).onClick = new UIEventListener.VoidDelegate(this.OnClickSpik);
		}
	}
	private bool IsProperMerge()
	{
		// Passes every selected material to ItemWndMerge.CheckCanReinforceOrShowFail. Then it
		// compares the player's money with the cost added up while materials were selected, and
		// shows a dialog when there is not enough.
		DB_ITEM_DATA[] dbids = (from p in this.m_ItemSelected
		select p.m_DBItem).ToArray<DB_ITEM_DATA>();
		if (!ItemWndMerge.CheckCanReinforceOrShowFail(this.m_DataChosen.m_DBItem, this.m_DataChosen.m_EquipData, dbids))
		{
			return false;
		}
		if (TELRELIN.Data.PlayerParams.Instance.m_lMoney < this.m_DataChosen.m_moneyCost)
		{
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011u), _STRING_.GetString(451u), null, null, "CalraRio/Common/CommonAskWnd");
			return false;
		}
		return true;
	}
	public void SendOutItemMerge()
	{
		// The pre-merge item and its equipment data are saved before posting, so OnBtnJumpToMres
		// can later compare reinforce levels. The packet holds the UniqIDs of all selected
		// materials and the target's UniqID, with mix type 0.
		this.OldItemDB = this.m_DataChosen.m_DBItem;
		this.OldEquDB = DB_EQUIP_ITEM_DATA.Load(this.OldItemDB);
		C2M_ItemMerge c2M_ItemMerge = new C2M_ItemMerge();
		c2M_ItemMerge.ItemMixType = 0;
		c2M_ItemMerge.SacrificeItemID = (from i in this.m_ItemSelected
		select i.m_DBItem.UniqID).ToArray<long>();
		c2M_ItemMerge.TargetItemID = this.m_DataChosen.m_DBItem.UniqID;
		NetworkTask.PostPacket(c2M_ItemMerge, this);
		this.OnBtnJumpToMani();
	}
	/// <summary>
	/// Stores the merged item, then animates. OnBtnJumpToMres needs NewItemDB to be set before the
	/// coroutine ends.
	/// </summary>
	public void AnimeMergeResult(DB_ITEM_DATA dbid)
	{
		this.NewItemDB = dbid;
		base.StartCoroutine(this.PlayMergeResult());
	}
	/// <summary>
	/// For up to one second, or until skipped, each frame moves every display's current-exp fill
	/// toward its next-exp fill. The lerp factor is the seconds elapsed, and the fill is read back
	/// each frame, so it eases in. At 0.5 s, a fill of 0.2 heading to 0.6 becomes 0.4. After that,
	/// the gained exp is folded into the current exp and the result step is called.
	/// </summary>
	public IEnumerator PlayMergeResult()
	{
		List<NodeItemChosen> list = this.m_DataChosen.m_ListDisplay;
		float now = Time.time;
		while (Time.time < now + 1f && !this.m_SkipFlag)
		{
			int i = 0;
			while (i < list.Count)
			{
				NodeItemChosen item = list[i];
				float expNow = item.m_SptExpNow.fillAmount;
				float expNext = item.m_SptExpNext.fillAmount;
				item.m_SptExpNow.fillAmount = Mathf.Lerp(expNow, expNext, Time.time - now);
				i++;
			}
			yield return null;
		}
		this.m_DataChosen.m_expNow += this.m_DataChosen.m_expGet;
		this.m_DataChosen.m_expGet = 0L;
		this.m_DataChosen.UpdateDisplay();
		// Copies the next-level label onto the item's level text, so the icon shows the level
		// after the merge.
		this.m_ItemChosenAnime.m_ItemPanel.m_NodeItem.m_ItemLV.text = "Lv." + this.m_ItemChosenAnime.m_LableLvNext.text;
		// Puts the material grid back at a fixed local position after the merge.
		this.m_MatGrid.transform.localPosition = new Vector3(-235f, -149f, 0f);
		this.m_AnimeCover.enabled = false;
		this.OnBtnJumpToMres();
		yield break;
	}
	private void ShowLevelUp()
	{
		LevelupAnime levelupAnime = LevelupAnime.Create(base.gameObject);
		levelupAnime.SetActive(true);
		levelupAnime.ResetAndPlay();
	}
	private void OnBtnExit()
	{
		ItemWndDetail.g_ItemSelected = null;
		PlayerPrefs.SetInt("EquipCount", this.m_MergeCount);
		base.OnClickExit();
	}
	/// <summary>
	/// Ends the exp-bar loop early and stops the level-up animation in OnBtnJumpToMres. It also
	/// closes the merge animation if one exists.
	/// </summary>
	public void OnClickSpik(GameObject obj)
	{
		this.m_SkipFlag = true;
		if (this.m_anime != null)
		{
			this.m_anime.CloseWnd();
		}
	}
	public void ClickCloseButton()
	{
		this.OnBtnExit();
	}
	public void ClickBackButton()
	{
		this.OnBtnBack();
	}
	/// <summary>
	/// Rebuilds the material snapshot first. With delayUpdate true, the list is only marked as
	/// needing an update; otherwise it refreshes right away.
	/// </summary>
	public void UpdateItemList(bool delayUpdate = false)
	{
		this.SetDataMatType();
		if (delayUpdate)
		{
			this.m_ItemListMat.NeedUpdate();
		}
		else
		{
			this.m_ItemListMat.UpdateData(null);
		}
	}
	private void Start()
	{
		this.m_posEqp = this.m_WndRoot.transform.position;
		// Panels sit side by side to the left. If the confirm root starts at x=0, the animation
		// panel is at x=-720 and the result panel at x=-1440 (two widths).
		this.m_posMat = this.m_posEqp + new Vector3(-MAX_WIDTH_GAME_FIELD, 0f, 0f);
		this.m_posMcfm = this.m_WndMergeResultRoot.transform.position;
		this.m_posMani = this.m_posMcfm + new Vector3(-MAX_WIDTH_GAME_FIELD, 0f, 0f);
		this.m_posMres = this.m_posMcfm + new Vector3(-1440f, 0f, 0f);
		// Opens the material view directly when a target was set before the window started.
		this.StartJumpToMat();
	}
	public void StartJumpToMat()
	{
		if (ItemWndDetail.g_ItemSelected != null)
		{
			this.OnBtnChooseItem(ItemWndDetail.g_ItemSelected);
			this.OnBtnJumpToMat();
		}
	}
	/// <summary>
	/// Opens SelectTypeWnd with the material list, the current count and OnBtnMatGoMerge as its one
	/// action.
	/// </summary>
	public void OnBtnMatSuggest()
	{
		List<Action> list = new List<Action>();
		list.Add(new Action(this.OnBtnMatGoMerge));
		SelectTypeWnd.Create(false);
		SelectTypeWnd.g_Instance.SetData(TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_MAT, this.m_ItemListMat, list, this.m_NumMatSelected);
	}
	public void SetDataMatType()
	{
		// Filters the whole bag through IsProperMaterial. With no target chosen, the snapshot is
		// empty.
		this.m_AllEquipMatList = (from x in TELRELIN.Data.PlayerParams.Instance.Items.BagItems
		where this.IsProperMaterial(x)
		select x).ToList<DB_ITEM_DATA>();
		this.m_ItemListMat.m_OnClickFilter = new Action<TELRELIN.Game.Client.INodeItemList>(ItemWndMergeMat.MergeMatFilter);
		this.m_ItemListMat.m_GetItemList = new NodeItemList.ItemListDelegate(this.CallBackEqpList);
	}
	public List<DB_ITEM_DATA> CallBackEqpList()
	{
		return this.m_AllEquipMatList;
	}
	/// <summary>
	/// Syncs the selection from the list and updates the label. It returns true, and clears the
	/// list selection, when nothing is selected.
	/// </summary>
	public bool CheckSelectNumZero()
	{
		this.ItemSelectedUpdate(this.m_ItemListMat);
		this.m_TextMatSelect.text = string.Empty + _STRING_.Format(4174u, new object[]
		{
			this.m_NumMatSelected,
			20
		});
		if (this.m_NumMatSelected == 0)
		{
			this.m_ItemListMat.ItemListSelectNone();
			return true;
		}
		return false;
	}
	/// <summary>
	/// Builds the filter window's buttons, keyed by string IDs, grouped as rank, element, weapon
	/// type, gear type and material or other. Entries with a null action set no filter when
	/// pressed. Each button calls nodeList.SetFilter, SetFilterElement or SetFilterItemType on the
	/// list it was given.
	/// </summary>
	public static void MergeMatFilter(TELRELIN.Game.Client.INodeItemList nodeList)
	{
		uint caption = 4180u;
		Dictionary<uint, FilterBtnSet> dictionary = new Dictionary<uint, FilterBtnSet>();
		dictionary.Add(4021u, new FilterBtnSet(false, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilter(NodeItemList.ItemFilterType.ALL);
		}));
		dictionary.Add(4028u, new FilterBtnSet(false, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilter(NodeItemList.ItemFilterType.JOB);
		}));
		dictionary.Add(5527u, new FilterBtnSet(false, null));
		dictionary.Add(4031u, new FilterBtnSet(false, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N);
		}));
		dictionary.Add(4032u, new FilterBtnSet(false, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R);
		}));
		dictionary.Add(4033u, new FilterBtnSet(false, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR);
		}));
		dictionary.Add(4034u, new FilterBtnSet(false, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR);
		}));
		dictionary.Add(5643u, new FilterBtnSet(false, null));
		dictionary.Add(641u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterElement(TELRELIN.Game.AttribSystem.Element.Earth);
		}));
		dictionary.Add(642u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterElement(TELRELIN.Game.AttribSystem.Element.Water);
		}));
		dictionary.Add(643u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterElement(TELRELIN.Game.AttribSystem.Element.Fire);
		}));
		dictionary.Add(644u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterElement(TELRELIN.Game.AttribSystem.Element.Air);
		}));
		dictionary.Add(645u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterElement(TELRELIN.Game.AttribSystem.Element.Light);
		}));
		dictionary.Add(646u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterElement(TELRELIN.Game.AttribSystem.Element.Dark);
		}));
		dictionary.Add(4182u, new FilterBtnSet(false, null));
		dictionary.Add(3803u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Dagger);
		}));
		dictionary.Add(3804u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Sword);
		}));
		dictionary.Add(3810u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Dual);
		}));
		dictionary.Add(3806u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Bow);
		}));
		dictionary.Add(3809u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Staff);
		}));
		dictionary.Add(3807u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Book);
		}));
		dictionary.Add(3808u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Stick);
		}));
		dictionary.Add(3805u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Epee);
		}));
		dictionary.Add(3811u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Gun);
		}));
		dictionary.Add(3812u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Boxing);
		}));
		dictionary.Add(4183u, new FilterBtnSet(false, null));
		dictionary.Add(3802u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Shield);
		}));
		dictionary.Add(3824u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Wrist);
		}));
		dictionary.Add(3814u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Head);
		}));
		dictionary.Add(3819u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Armor);
		}));
		dictionary.Add(3821u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Boots);
		}));
		dictionary.Add(3815u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Face);
		}));
		dictionary.Add(3822u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Decoration);
		}));
		dictionary.Add(3823u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Ring);
		}));
		dictionary.Add(3813u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Suit);
		}));
		dictionary.Add(3816u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Back);
		}));
		dictionary.Add(1052u, new FilterBtnSet(false, null));
		dictionary.Add(4029u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilter(NodeItemList.ItemFilterType.MATERIAL);
		}));
		dictionary.Add(4025u, new FilterBtnSet(true, delegate(ItemWndFilterBtn go)
		{
			nodeList.SetFilter(NodeItemList.ItemFilterType.ETC);
		}));
		ItemWndFilter.CreateGeneric(caption, dictionary, null, false);
	}
}
/// <summary>
/// Holds the settings for a picker window: a maximum item count, a filter type, title and caption
/// strings, and ItemWndPicker's selection and selection-check delegates.
/// </summary>
public class ItemWndPickerParam
{
	public uint uMaxItemNum;
	public NodeItemList.ItemFilterType FilterType;
	public string sWndTitle;
	public string sFilterCaption;
	public ItemWndPicker.SelectItemsDelegate onGetSelect;
	public ItemWndPicker.SelectCheckDelegate onCheckSelect;
}
