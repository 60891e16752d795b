/*
 * In-stage HUD menu holding the hotkey panel, cooldown area, heal-potion hotkey, equipment-set
 * toggle, auto-battle switch, party-search toggle, emotion picker and main menu button. Create
 * keeps a single instance by destroying the previous one, and attaches quest info. Awake builds
 * the child panels and wires the click handlers; Start resets the equipment counters and creates
 * the auto-battle effect. Button handlers either send packets (item use, equipment-set switch) or
 * change local UI state, and some are blocked during a tutorial. DisplayEqpPoint compares the
 * bag's equipment count with the last count to flag slot types for newly gained items.
 */
using UnityEngine;

using System.Linq;

using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Utilities;

public class StageMenu : MonoBehaviour
{
	public Transform m_SkillArea;
	public Transform m_DialogArea;
	public Transform m_PotionArea;
	
	public Transform m_PetInfoTrans;

	public GameObject m_PanelHotkeyAnchor;
	public NodeHotkeyPanel m_PanelHotkey;

	public GameObject[] m_CoolTime;
	public GameObject m_CoolTimeAnchor;
	private DisplayBuffArea m_CoolTimeArea;

	public static StageMenu Instance { get; private set; }

	/// <summary>
	/// One flag per equipment slot type, indexed by NODE_OPTION.TYPE values cast to int;
	/// DisplayEqpPoint sets them and Start clears them.
	/// </summary>
	public bool[] m_EqpSlotFlag = new bool[10];

	// 補品設定

	// 現在耐療水ID
	private long HealItemId = 0;
	public GameObject HealItemEmptyHotKey;
	public GameObject HealItemHotKey;
	public BoxCollider HealItemHotKeyCollider;
	public UIButtonScale HealItemHotKeyScale;
	public UISprite HealItemHotKeyIcon;
	public UILabel HealItemHotKeyCount;

	public UISprite EquipSetIcon;
	public GameObject EquipSetButton;

	public bool m_PartySearchMode = false;
	public UISprite m_PartySearchButtonBG;
	public GameObject PartySearchButton;

	public UISprite m_RecomEqpSprite;

	public GameObject MenuButton;

	// 自動戦闘スイッチ
	public UISprite AutoBattleIcon;
	public UILabel AutoBattleLabel;

	/// <summary>
	/// The setter returns early when the value is unchanged, so the button visuals update only on a
	/// real change.
	/// </summary>
	public bool AutoBattle
	{
		get { return _AutoBattle; }
		set
		{
			if (_AutoBattle == value)
			{
				return;
			}

			_AutoBattle = value;
			UpdateAutoBattleButton();
		}
	}
	private bool _AutoBattle = false;

	public GameObject m_AutoBattleEffect;

	// 表情
	public GameObject m_EmotionWnd;
	public UIGrid m_EmotionGrid;
	public EmotionObj m_EmotionObjProto;
	public GameObject EmotionButton;
	public GameObject EmotionWndCloseButton;
	public GameObject EmotionWndBackgroundMask;

	//クイックチャット
	public GameObject QuickChatButton;

	public Marquee Marquee;

	public static StageMenu Create(GameObject parent)
	{
		// Unity's bool check on objects also treats an already destroyed instance as false.
		if(Instance)
		{
			GameObject.Destroy(Instance.gameObject);
		}

		GameObject goStageMenu = DataLoadManager.Instance.LoadGameObject("CalraRio/MainScreen/StageMenu", true);
		if (MainPanel.Instance != null && goStageMenu != null)
		{
			goStageMenu.transform.parent = parent.transform;
			Instance = goStageMenu.GetComponent<StageMenu>();
			QuestInfo.Create(Instance.gameObject);
		}

		return Instance;
	}

	public void UpdateAutoBattleButton()
	{
		// The sprite becomes "k0067_on" or "k0067_off", and the label turns red while auto battle
		// is on.
		AutoBattleIcon.spriteName = string.Format("k0067_{0}", (AutoBattle ? "on" : "off"));
		AutoBattleLabel.color = (AutoBattle ? Color.red : Color.white);

		m_AutoBattleEffect.SetActive(this.AutoBattle);
	}

	public void ResetHealItemToExtraHotKey()
	{		
		DB_ITEM_DATA itemData = null;

		PlayerParams playerData = PlayerParams.Instance;
		// Max HP is passed to FindMaxHealItem, used only when the player has set no potion.
		int plyerHealth = playerData.Attribute[_ATTRIB_.Index.MAX_HP];

		// 捷径里面有设置,就优先采用
		itemData = playerData.Items.GetPlayerSetPotionItem();

		// 没有设置就采用回复量最大的药
		if (itemData == null)
		{
			itemData = playerData.Items.FindMaxHealItem(plyerHealth);
		}

		if (itemData == null)
		{
			// HealItemId 0 means no potion: OnClickHealItemHotKey then sends nothing, and the
			// press scale effect is turned off.
			HealItemId = 0;
			HealItemHotKeyScale.enabled = false;

			HealItemEmptyHotKey.SetActive(!false);
			HealItemHotKey.SetActive(!true);
		}
		else
		{
			// The item's unique id is stored, and it is what the use-item packet sends.
			HealItemId = itemData.UniqID;
			HealItemHotKeyScale.enabled = true;

			var item = itemData.ItemData;
			HealItemHotKeyIcon.atlas = DataLoadManager.Instance.LoadAtlas(item.pAtlas, false);
			HealItemHotKeyIcon.spriteName = item.pSprite;
			HealItemHotKeyIcon.MakePixelPerfect();
			HealItemHotKeyCount.text = itemData.nCount.ToString();

			HealItemHotKey.SetActive(!false);
			HealItemEmptyHotKey.SetActive(!true);
		}
	}

	public void UpdateEquipSetToggle()
	{
		// Showing and switching both use the _ITEM equipment set. CurrentSwitchSet is zero-based,
		// so set 0 shows "k0065_1".
		DB_EQPSET_DATA equipSetData = PlayerParams.Instance.EquipManager.GetEqpset((byte)EqpsetType._ITEM);
		if (equipSetData != null)
		{
			EquipSetIcon.spriteName = string.Format("k0065_{0}", equipSetData.CurrentSwitchSet + 1);
		}
	}

	int m_ItemEquipCount = 0;

	public void DisplayEqpPoint()
	{
		int nCount = PlayerParams.Instance.Items.BagItems
			.Where(i => i.ItemData != null)
			.Count(x => _ITEM_EquipExpansion.IsEquipment(x.ItemData));

		// nNew is the growth since the last call. For example, 12 now after 10 gives 2, so the two
		// entries with the highest UniqID are treated as new. A drop or no change flags nothing
		// but still stores the new count.
		int nNew = nCount - m_ItemEquipCount;

		if (nNew > 0)
		{
			if (m_RecomEqpSprite)
			{
				// The recommend marker is recalculated only when equipment was gained.
				m_RecomEqpSprite.SetActive(PlayerParams.Instance.HasAnyRecommendEquip());
			}

			// Every bag item with data is sorted by descending UniqID, and the first nNew entries
			// are checked against slot types.
			DB_ITEM_DATA[] array = PlayerParams.Instance.Items.BagItems.Where(x => x.ItemData != null).OrderByDescending(x => x.UniqID).ToArray();

			for (int i = 0; i < nNew; i++)
			{
				_ITEM_ item = array[i].ItemData;
				// One item can raise several flags; a Decoration sets both the necklace and the
				// pendant flag.
				if (_ITEM_EquipExpansion.IsWeapon(item))
				{
					m_EqpSlotFlag[(int)NODE_OPTION.TYPE.ITEM_WEAPON] = true;
				}
				if (item.type == ItemType.Wrist)
				{
					m_EqpSlotFlag[(int)NODE_OPTION.TYPE.ITEM_ARMLET] = true;
				}
				if (item.type == ItemType.Decoration)
				{
					m_EqpSlotFlag[(int)NODE_OPTION.TYPE.ITEM_NECKLACE] = true;
				}
				if (item.type == ItemType.Head)
				{
					m_EqpSlotFlag[(int)NODE_OPTION.TYPE.ITEM_HELMET] = true;
				}
				if (item.type == ItemType.Armor)
				{
					m_EqpSlotFlag[(int)NODE_OPTION.TYPE.ITEM_COAT] = true;
				}
				if (item.type == ItemType.Boots)
				{
					m_EqpSlotFlag[(int)NODE_OPTION.TYPE.ITEM_SHOES] = true;
				}
				if (item.type == ItemType.Decoration)
				{
					m_EqpSlotFlag[(int)NODE_OPTION.TYPE.ITEM_PENDANT] = true;
				}
				if (item.type == ItemType.Ring)
				{
					m_EqpSlotFlag[(int)NODE_OPTION.TYPE.ITEM_RING] = true;
				}
				if (item.type == ItemType.Gloves)
				{
					m_EqpSlotFlag[(int)NODE_OPTION.TYPE.ITEM_GLOVE] = true;
				}
				if (item.type == ItemType.Back || item.type == ItemType.Back)
				{
					m_EqpSlotFlag[(int)NODE_OPTION.TYPE.ITEM_CAPE] = true;
				}
			}
		}

		m_ItemEquipCount = nCount;
	}

	public void HideBuffBox(uint group)
	{
		// DisplayBuffArea.Create may return null, so the call is guarded.
		if (m_CoolTimeArea != null) m_CoolTimeArea.HideBuffBox(group);
	}

    void Awake()
	{
		Instance = this;
		// Each created child panel is moved onto its anchor's layer.
		m_CoolTimeArea = DisplayBuffArea.Create(m_CoolTimeAnchor);
		if (m_CoolTimeArea != null)
		{
			NGUITools.SetLayer(m_CoolTimeArea.gameObject, m_CoolTimeAnchor.gameObject.layer);
		}

		m_PanelHotkey = NodeHotkeyPanel.Create(m_PanelHotkeyAnchor);
		NGUITools.SetLayer(m_PanelHotkey.gameObject, m_PanelHotkeyAnchor.gameObject.layer);

		// These two handlers are assigned with =, replacing any earlier handler, while the later
		// buttons add theirs with +=.
		UIEventListener.Get(HealItemHotKeyCollider.gameObject).onClick = o => OnClickHealItemHotKey();
		UIEventListener.Get(EquipSetButton).onClick = o => OnClickEquipSetSwitch();

		// 自動戦闘ボタン
		var autoBattleSwitch = AutoBattleIcon.gameObject.GetComponentInParent<BoxCollider>().GetOrAddComponent<UIButtonScale>();
		autoBattleSwitch.hover = Vector3.one;
		autoBattleSwitch.pressed = new Vector3(0.9f, 0.9f, 1f);
		UIEventListener.Get(autoBattleSwitch.gameObject).onClick = o =>
		{
			AutoBattle = !this.AutoBattle;
		};

		m_PartySearchMode = false;
		// Party search starts off and shows "Button0039"; "Button0038" marks it on.
		m_PartySearchButtonBG.spriteName = m_PartySearchMode ? "Button0038" : "Button0039";
		UIEventListener.Get(PartySearchButton).onClick += o => OnClickPartySearchButton();

		// The emotion button, the close button and the background mask all toggle the same window.
		UIEventListener.Get(EmotionButton.gameObject).onClick += o => OnClickEmotionButton();
		UIEventListener.Get(EmotionWndCloseButton.gameObject).onClick += o => OnClickEmotionButton();
		UIEventListener.Get(EmotionWndBackgroundMask.gameObject).onClick += o => OnClickEmotionButton();

		UIEventListener.Get(MenuButton.gameObject).onClick += HandleMenuButtonClick;
	}

	void HandleMenuButtonClick(GameObject go)
	{
		if (StageWnd.Instance)
		{
			// In these two special city stages the click shows alert 903 and opens nothing.
			if (StageWnd.Instance.StageID == (uint)StageSpecialCity.MAP_ID.SYLPH ||
				StageWnd.Instance.StageID == (uint)StageSpecialCity.MAP_ID.DEVILFACE)
			{
				CommonAskWnd.Alert(903, 0);
				return;
			}
		}

		// Clicks are ignored while quest movement is locked.
		if (QuestInfo.LockMoving)
		{
			return;
		}

		// The main function buttons open even if an attribute window exists; only a second
		// AttribWnd is prevented.
		MainScreenControll.g_Instance.OpenMainFunctionButtons();

		if (AttribWnd.g_Instance != null)
		{
			return;
		}

		AttribWnd.Create(false);
	}

	void Start()
	{
		
		{
			// 最初はquestInfoを非表示.(Start(void)内ですべき)
			if (PlayerParams.Instance.QuestManager.CurrentMainQuest == null) QuestInfo.g_Instance.m_MainUI.SetActive(false);
		}

		// The starting count is taken so DisplayEqpPoint reacts only to equipment gained after
		// start; all slot flags are then cleared.
		m_RecomEqpSprite.SetActive(false);
		m_ItemEquipCount = PlayerParams.Instance.Items.BagItems.Count(x => x.ItemData != null && _ITEM_EquipExpansion.IsEquipment(x.ItemData));
		for (int i = 0; i < m_EqpSlotFlag.Length; i++)
		{
			m_EqpSlotFlag[i] = false;
		}

		MakeAutoBattleEffec();
	}

	#region チュートリアル用関数
	public void ActiveTutorialTargets(bool active, params string[] targetTags)
	{
		// Tutorial targets under this menu whose Tag is in targetTags are shown or hidden; with no
		// tags given, none match.
		var targets = gameObject.GetComponentsInChildren<TutorialTarget>().Where(tt => targetTags.Contains(tt.Tag));
		targets.ForEach(tt => tt.gameObject.SetActive(active));
	}
	#endregion

	#region アイテム・装備プリセット

	// 回復薬のホットキーをクリックしたら,その回復薬を使用する
	private void OnClickHealItemHotKey()
	{
		// Nothing is sent when no potion was found, and the voice plays only together with the
		// packet.
		if (HealItemId > 0)
		{
			NetworkTask.PostPacket(new C2M_UseItem { item = HealItemId });
			VoiceManager.Stage.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerBattleVoice.item_use);
		}
	}

	#endregion

	#region パーティー検索

	private void OnClickPartySearchButton()
	{
		if (TutorialWnd.CheckInTutorialOrAlert())
		{
			return;
		}

		// The mode is a local toggle; only the background sprite changes here.
		m_PartySearchMode = !m_PartySearchMode;
		m_PartySearchButtonBG.spriteName = m_PartySearchMode ? "Button0038" : "Button0039";
	}
	#endregion

	#region 装備を転換する(入れ替え)

	private void OnClickEquipSetSwitch()
	{
		if (TutorialWnd.CheckInTutorialOrAlert())
		{
			return;
		}

		DB_EQPSET_DATA equipSetData = PlayerParams.Instance.EquipManager.GetEqpset((byte)EqpsetType._ITEM);
		if (equipSetData != null)
		{
			var packet = new C2M_SwitchEqpset();
			// Requests the other set: 0 becomes 1, and any other value becomes 0.
			packet.SwitchSet = (byte)(equipSetData.CurrentSwitchSet == 0 ? 1 : 0);
			NetworkTask.PostPacket(packet);
		}
	}

	#endregion

	#region エモティコン

	private void OnClickEmotionButton()
	{
		// Emotion entries are built from the prototype only while the grid has no children, so
		// only the first open creates them. Later clicks just toggle the window.
		if (m_EmotionGrid.transform.childCount <= 0)
		{
			foreach (string emotion in EmotionObj.Emotions)
			{
				EmotionObj emotionObj = m_EmotionObjProto.Duplicate(false);
				emotionObj.transform.parent = m_EmotionGrid.transform;
				emotionObj.InitData(emotion);
				emotionObj.gameObject.SetActive(true);
			}

			m_EmotionGrid.repositionNow = true;
		}

		m_EmotionWnd.SetActive(!m_EmotionWnd.activeSelf);
	}
	#endregion

	#region 自動戦闘エフェクト作成

	private void MakeAutoBattleEffec()
	{
		// A child object on the menu's layer hosts the effect, which a coroutine loads. The
		// parent's visibility follows AutoBattle.
		GameObject atkObj = new GameObject("EffectObject");
		NGUITools.SetLayer(atkObj, gameObject.layer);
		atkObj.transform.parent = m_AutoBattleEffect.transform;
		atkObj.transform.localPosition = Vector3.zero;
		StartCoroutine(DataLoadManager.Instance.LoadEffect(new DataLoadManager.LoadEffectParam("Data/par0002/Num-1_0001_atk"), atkObj, null));

		m_AutoBattleEffect.SetActive(this.AutoBattle);
	}

	#endregion
	
	#region クイックチャット

	private void OnClickQuickChatButton()
	{
		// Each call creates a new quick chat menu under the current StageMenu instance.
		QuickChatMenu quickChatMenu = QuickChatMenu.Create();
		quickChatMenu.transform.parent = Instance.transform;
	}
	#endregion
}
