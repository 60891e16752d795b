/*
 * Draws one item or skill icon node: its level or count text, equipped marker, lock marker, icon
 * sprite and rank border. NodeItemInitParams carries the target node, item, optional skill group,
 * optional atlas and sprite override, anchor and display settings into Refresh. Refresh either
 * reuses the given node, keeps it through Create, or swaps it for a freshly loaded prefab. A new
 * node is laid out by SetAll, which stores the parameters, scales the node and calls
 * UpdateDisplay. UpdateDisplay takes the skill path when there is no item and the skill group is
 * nonzero, and the item path otherwise.
 */
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using UnityEngine;
using TELRELIN.Game;
using System;
using TELRELIN.Data;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.ItemSystem;
public class NodeItemDispParams
{
	/// <summary>
	/// Target display size in UI units. 110 equals ICON_SIZE_REAL, which gives a scale of 1 in
	/// SetTransformAndScale.
	/// </summary>
	public uint m_size							= 110;
	public bool showItemLV						= true;
	public bool showItemEquipped				= true;
	public NodeItemDispParams() {}
	public NodeItemDispParams(uint uSize) {
		m_size		= uSize;
	}
}
public class NodeItemInitParams
{
	public NodeItem m_NodeItem;
	public DB_ITEM_DATA m_eqpItem;
	public string m_atlas						= string.Empty;
	public string m_sprite						= string.Empty;
	public GameObject m_Anchor;
	/// <summary>
	/// A nonzero value marks the node as a skill icon; see IsSkill.
	/// </summary>
	public uint m_skillGroup					= 0;
	public NodeItemDispParams DisParam			= new NodeItemDispParams();
	/// <summary>
	/// When set, its EqpData is used instead of loading equip data from the item.
	/// </summary>
	public IItemPanel ItemPanel					;
}
public class NodeItem : IBaseUI<NodeItem>
{
	public enum ICON_SIZE : uint
	{
		Px110						= 110,
		Px100						= 100,
		Px80						= 80,
		Px90						= 90,
	}
	/// <summary>
	/// Reference size the icon art is laid out for; display sizes are divided by it.
	/// </summary>
	private const uint ICON_SIZE_REAL	= (uint)ICON_SIZE.Px110;
	public const uint SLOT_SIZE_DEFAULT = 80;
	public const uint ITEM_SIZE_DEFAULT = 110;


	public uint SkillGroup { get; private set; }
	public bool IsSkill() {
		return (0 != this.SkillGroup);
	}

	public UILabel m_ItemName;
	public UILabel m_ItemLV;
    public UISprite m_ItemIcon;
	public UISprite m_ItemBackground;
	public UISprite m_ItemEquip;
	public UISprite m_RankBorder;
    public UISprite m_SpriteLock;
    public GameObject m_NodeCanScale;
    public GameObject m_NodeNoScale;
    public DB_ITEM_DATA m_ItemDataDB;
	private NodeItemInitParams m_Param;
	private string m_atlas = string.Empty;
	private string m_sprite = string.Empty;

	/// <summary>
	/// With reUse and an existing node, the node is rebound to p and redrawn without being moved.
	/// Otherwise Create decides the outcome. A null result returns null. If the same node comes
	/// back, only its level text is refreshed and its stored parameters stay as before. A new node
	/// goes through full setup in SetAll. p.m_NodeItem is updated in place, so callers holding p
	/// see the new node.
	/// </summary>
	public static NodeItem Refresh(NodeItemInitParams p, bool reUse=false) {
		NodeItem nodeItemOld = p.m_NodeItem;
		if (reUse && p.m_NodeItem != null) {
			p.m_NodeItem.SetParam(p);
			p.m_NodeItem.UpdateDisplay();
			return p.m_NodeItem;
		}
		p.m_NodeItem = Create(p.m_NodeItem, p.m_eqpItem, p.m_skillGroup);
		if (p.m_NodeItem == null) ;
		else if (nodeItemOld == p.m_NodeItem)
			p.m_NodeItem.SetLV(p.m_eqpItem);
		else
			p.m_NodeItem.SetAll(p);
		return p.m_NodeItem;
	}
	/// <summary>
	/// An existing node is kept only if it already shows the same item, or if neither side has an
	/// item and the skill group matches. Same item means the same UniqID and nCount, for example
	/// UniqID 7 with count 3 both times, and in that case the lock icon is also refreshed. Any
	/// other existing node is destroyed. A new prefab is then loaded when skillGroup is nonzero or
	/// the item has ItemData; otherwise null is returned and no node remains.
	/// </summary>
	private static NodeItem Create(NodeItem ni, DB_ITEM_DATA eqpItem, uint skillGroup=0) {
		if (ni != null && ni.m_ItemDataDB != null && eqpItem != null) {
			if (ni.m_ItemDataDB.UniqID == eqpItem.UniqID && ni.m_ItemDataDB.nCount == eqpItem.nCount) {
				ni.m_SpriteLock.gameObject.SetActive(ni.NeedShowLockIcon(eqpItem));
				return ni;
			}
			Destroy(ni.gameObject);
		}
		else if (ni != null && ni.m_ItemDataDB != null && eqpItem == null) {
			Destroy(ni.gameObject);
		}
		else if (ni != null && ni.m_ItemDataDB == null && eqpItem == null) {
			if (skillGroup == ni.SkillGroup)
				return ni;
			Destroy(ni.gameObject);
		}
		else if (ni != null && ni.m_ItemDataDB == null && eqpItem != null) {
			Destroy(ni.gameObject);
		}
        if (skillGroup != 0)
            return DataLoadManager.Instance.LoadUI<NodeItem>("CalraRio/ItemWnd/Components/NodeItem");
        if (eqpItem != null && eqpItem.ItemData != null)
            return DataLoadManager.Instance.LoadUI<NodeItem>("CalraRio/ItemWnd/Components/NodeItem");
		return null;
	}
    /// <summary>
    /// True only for a locked item while at least one of the listed windows has an instance. dbid
    /// must not be null.
    /// </summary>
    public bool NeedShowLockIcon(DB_ITEM_DATA dbid) {
        return dbid.IsLocked &&
            (null != ItemWndBag.g_Instance
            || null != ItemWndDetail.g_Instance
            || null != ItemWndMergeEqp.g_Instance
            || null != BaseWnd.NowWndItemMerge
            || null != EquipChangeWnd.g_Instance
            || null != ItemWndBreakThru.g_Instance
            || null != ItemWndPicker.g_Instance
            || null != AttribWnd.g_Instance   );
    }
    /// <summary>
    /// An item counts as the player's when its PlayerID equals the login ID and the bag holds an
    /// item with the same unique ID.
    /// </summary>
    public bool IsMyItem(DB_ITEM_DATA itemData) {
		if (null == itemData)
			return false;
		if (itemData.PlayerID != PlayerParams.Instance.LoginID)
			return false;
		return null != PlayerParams.Instance.Items.GetBagItemByUniqueID(itemData.UniqID);
	}
    public bool UpdateDisplay(bool isInit=false) {
        DB_ITEM_DATA dbid    = m_ItemDataDB;
        uint skillGroup      = SkillGroup;
        // m_Param is read before any branch, so SetParam must have run first or this line throws.
        float scaleSize      = m_Param.DisParam.m_size;
        // Skill branch: no level text, no equipped marker, an icon taken from the magic data, and
        // the default border.
        if (null == dbid && 0 != skillGroup) {
            m_ItemLV.text = string.Empty;
            SetSpriteAsSkill(skillGroup);
            m_ItemEquip.gameObject.SetActive(false);
            SetBorderSprite(scaleSize);
            m_ItemDataDB = null;
        }
        else if (null != dbid) {
            if (m_Param.DisParam.showItemLV)
                SetLV(dbid);
            else
                m_ItemLV.text = string.Empty;
            if (m_Param.DisParam.showItemEquipped)
                SetEquip();
            else
                m_ItemEquip.gameObject.SetActive(false);
            SetSprite(dbid.ItemData);
            SetBorderSprite(scaleSize);
            m_SpriteLock.gameObject.SetActive(NeedShowLockIcon(dbid));
		}
		else {
            m_ItemDataDB = null;
            return false;
        }
        return true;
    }
	private void SetParam(NodeItemInitParams p) {
		m_Param				= p;
		m_ItemDataDB		= p.m_eqpItem;
		SkillGroup			= p.m_skillGroup;
		m_atlas = p.m_atlas;
		m_sprite = p.m_sprite;
	}
	private void SetAll(NodeItemInitParams p) {
		GameObject acr		= p.m_Anchor;
		NGUITools.SetLayer(this.gameObject, acr.layer); // first
		// SetParam must run before SetTransformAndScale, which reads the size from m_Param.
		SetParam(p);
		SetTransformAndScale(acr);
		UpdateDisplay(true);
	}

	private void SetTransformAndScale(GameObject acr) {
		this.transform.parent = acr.transform;
		this.transform.position = acr.transform.position + new Vector3(0, 0, 0);
		// Transform Local Scale
		float ui_scale = (float)m_Param.DisParam.m_size / ICON_SIZE_REAL;
		this.m_NodeCanScale.transform.localScale = new Vector3(ui_scale, ui_scale, 1);
	}
	/// <summary>
	/// Whenever a panel is set, its equip data is returned regardless of the dbid passed.
	/// </summary>
	private DB_EQUIP_ITEM_DATA GetEqpData(DB_ITEM_DATA dbid) {
		if (null != m_Param.ItemPanel)
			return m_Param.ItemPanel.EqpData;
		return DB_EQUIP_ITEM_DATA.Load(dbid);
	}

	public void SetGray(bool isGray) {
		UtilityUI.SetGrayOne(this.m_ItemName.gameObject, isGray);
		UtilityUI.SetGrayOne(this.m_ItemLV.gameObject, isGray);
		UtilityUI.SetGrayOne(this.m_ItemIcon.gameObject, isGray);
		UtilityUI.SetGrayOne(this.m_ItemBackground.gameObject, isGray);
		UtilityUI.SetGrayOne(this.m_ItemEquip.gameObject, isGray);
		UtilityUI.SetGrayOne(this.m_RankBorder.gameObject, isGray);
		UtilityUI.SetGrayOne(this.m_SpriteLock.gameObject, isGray);
	}
	public void SetLV(DB_ITEM_DATA itemData) {
		m_ItemLV.text = string.Empty;
		if (null == itemData)
			return;
		// LV
		bool isDouble = false;
		int countData = itemData.nCount; //#위력도(8) * 255 + 색깔(4) * 255 + 갯수(16bit)
		int countExtra = 0;
		// A negative count means the top bit is set and the value holds two numbers: bits 16–30 go
		// to countExtra and the low 16 bits to countData. Example: 0x80050003 gives countExtra 5
		// and countData 3, shown as "5/3".
		if (countData < 0) {
			isDouble = true;
			countExtra = (countData >> 16) & 0x7FFF; //15 bit+하나를 버림
			countData &= 0x0FFFF; // 16 bit
		}
		DB_EQUIP_ITEM_DATA eqpData = GetEqpData(itemData);
		// Equipment the player owns shows its reinforce level as one-based, so reinforce 0 reads
		// "Lv.1". Other equipment and non-equipment items show the count instead.
		if (null != eqpData) {
			if (IsMyItem(itemData))
				m_ItemLV.text = "Lv." + (eqpData.reinforce + 1);
			else
				m_ItemLV.text = isDouble ? string.Format("{0}/{1}", countExtra, countData) : countData.ToString();
		}
		else
			m_ItemLV.text = isDouble ? string.Format("{0}/{1}", countExtra, countData) : countData.ToString();
	}
    public void SetSpriteAsSkill(uint skillGroup) {
		// Levels below 1 are looked up as level 1, so an unlearned skill still finds its magic
		// data. If no data is found, the icon is left unchanged.
		byte currentMagicLevel = PlayerParams.Instance.Magics.GetMagicCurrentLevel(skillGroup);
        _MAGIC_ magic = _MAGIC_.GetMagicGroupLevel(skillGroup, currentMagicLevel < 1 ? (byte)1 : currentMagicLevel);
		if (null == magic)
			return;
		// An empty atlas or sprite name falls back to the magic's test atlas or test sprite.
		string	atlasName	= string.IsNullOrEmpty(magic.pAtlas) ? magic.GetTestAtlas() : magic.pAtlas;
		m_ItemIcon.atlas	= DataLoadManager.Instance.LoadAtlas(atlasName);
		if (string.IsNullOrEmpty(magic.pSprite))
			m_ItemIcon.spriteName = magic.GetTestSprite();
		else {
			m_ItemIcon.spriteName = magic.pSprite;
			// With a real sprite, any sprite animation component on the icon is removed. The
			// test-sprite path leaves it in place.
			UISpriteAnimation spriteAni = m_ItemIcon.gameObject.GetComponent<UISpriteAnimation>();
			if (spriteAni != null)
				Destroy(spriteAni);
		}
	}
	private void ScaleSpriteSimple(_ITEM_ itemData) {
        // Applies a fixed 110 by 110 scale, used when the frame rate is low.
        m_ItemIcon.transform.localScale = new UnityEngine.Vector3(ICON_SIZE_REAL, ICON_SIZE_REAL, 1);
	}
	/// <summary>
	/// Measures the sprite's pixel size from its outer UV rectangle in the atlas texture and keeps
	/// the signs of the current scale, so a mirrored icon stays mirrored. It then scales so the
	/// longer side becomes 100. Example: a 200×100 sprite with pixel size 1 gives realScale 0.5 and
	/// a 100×50 scale. Without a texture, both sides start at 110 and end near 90.9.
	/// </summary>
	private void ScaleSpriteComplex(_ITEM_ itemData) {
		Texture iconTex		= m_ItemIcon.mainTexture;
		Vector3 iconScale	= m_ItemIcon.cachedTransform.localScale;
		float pixelX		= ICON_SIZE_REAL;
		float pixelY		= ICON_SIZE_REAL;
		if (iconTex != null)
		{
			Rect uvRect = NGUIMath.ConvertToPixels(m_ItemIcon.outerUV, iconTex.width, iconTex.height, true);
			float pixelSize = m_ItemIcon.atlas.pixelSize;
			pixelX = Mathf.RoundToInt(uvRect.width * pixelSize) * Mathf.Sign(iconScale.x);
			pixelY = Mathf.RoundToInt(uvRect.height * pixelSize) * Mathf.Sign(iconScale.y);
		}
		float pixelMax		= pixelX > pixelY ? pixelX : pixelY;
		float realScale		= (float)ICON_SIZE.Px100 / pixelMax;
		pixelX *= realScale;
		pixelY *= realScale;
		// A zero-sized sprite gives 100 / 0 = infinity, and 0 × infinity = NaN; any such side
		// falls back to 110.
		if (float.IsNaN(pixelX))
			pixelX = ICON_SIZE_REAL;
		if (float.IsNaN(pixelY))
			pixelY = ICON_SIZE_REAL;
		m_ItemIcon.transform.localScale = new UnityEngine.Vector3(pixelX, pixelY, 1);
	}

	public void SetSprite(_ITEM_ itemData) {
		// An atlas and sprite override from the parameters takes precedence and uses a fixed
		// background frame. Otherwise the item's own atlas and sprite are used, and the background
		// follows the item.
		if (string.Empty != m_atlas && string.Empty != m_sprite) {
			m_ItemIcon.atlas = DataLoadManager.Instance.LoadAtlas(m_atlas);
			m_ItemIcon.spriteName = m_sprite;
			m_ItemBackground.spriteName = "IconFrame0006";
		}
		else {
			m_ItemIcon.atlas = DataLoadManager.Instance.LoadAtlas(itemData.pAtlas);
			m_ItemIcon.spriteName = itemData.pSprite;
			UtilityUI.SetItemElement(m_ItemBackground, itemData);
		}
		// Above 20 frames per second the measured scaling is used; otherwise the cheaper fixed
		// scaling.
		if (SingletonMonoBehaviour<FpsCounter>.Instance.FPS > 20)
			ScaleSpriteComplex(itemData);
		else
			ScaleSpriteSimple(itemData);
	}
	// size = m_Param.DisParam.m_size
	private void SetBorderSprite(float size) {
		// Items get a frame chosen by rank and breakthrough count, with a count of 0 when there is
		// no equip data. Skill nodes get a fixed frame. The border is then scaled to size by size,
		// for example 80×80.
		if (m_ItemDataDB != null) {
			byte breakThru = 0;
			DB_EQUIP_ITEM_DATA eqpData = GetEqpData(m_ItemDataDB);
			if (null != eqpData)
				breakThru = eqpData.BreakThru;
			m_RankBorder.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame(m_ItemDataDB.cRank, breakThru);
		}
		else
			m_RankBorder.spriteName = "k0020";
		AdjustBorderSpriteScale(m_RankBorder, size, size);
	}

	private void AdjustBorderSpriteScale(UISprite spt, float pixelX, float pixelY) {
		spt.gameObject.transform.localScale = new Vector3(pixelX, pixelY, 1);
	}

	private bool IsTheSameToMe(DB_ITEM_DATA dbid) {
		// Assumes m_ItemDataDB is set; SetEquip checks for that before using this.
		return null != dbid && dbid.UniqID == m_ItemDataDB.UniqID;
	}
	public void SetEquip() {
		if (null == m_ItemDataDB) return;
		bool					isEquip		= false;
		PlayerParams			pp			= PlayerParams.Instance;
		EquipManager			equips		= pp.EquipManager;
		_JOB_					jod			= _GAME_SETTING_<uint, _JOB_>.GetData(pp.Jobs.CurrentType);
		// Slot checks run only when the current job can equip the item. Weapons are matched
		// against the weapon slot, other types against the slot the switch picks, and unlisted
		// types stay unmarked.
		if (_ITEM_EquipExpansion.CanEquip(m_ItemDataDB.ItemData, jod)) {
			Func<EquipSlot, bool> testEquipSlot = (slot) => IsTheSameToMe(equips.GetActual(slot));
			if (_ITEM_EquipExpansion.IsWeapon(m_ItemDataDB.ItemData))
				isEquip =  testEquipSlot(EquipSlot.WEAPON);
			else
				switch (m_ItemDataDB.ItemType) {
				case ItemType.Armor:
					isEquip = testEquipSlot(EquipSlot.ARMOR); break;
				case ItemType.Head:
					isEquip = testEquipSlot(EquipSlot.HEAD); break;
				case ItemType.Wrist:
					isEquip = testEquipSlot(EquipSlot.RING); break;
				case ItemType.Boots:
					isEquip = testEquipSlot(EquipSlot.BOOTS); break;
				case ItemType.Ring:
					isEquip = testEquipSlot(EquipSlot.RING); break;
				case ItemType.Decoration:
					isEquip = testEquipSlot(EquipSlot.DECORATION); break;
				case ItemType.Face:
					isEquip = testEquipSlot(EquipSlot.FACE); break;
				case ItemType.Shield:
					isEquip = testEquipSlot(EquipSlot.SHIELD); break;
				case ItemType.Suit:
					isEquip = testEquipSlot(EquipSlot.SUIT); break;
				case ItemType.Back:
					isEquip = testEquipSlot(EquipSlot.BACK); break;
				default:
					break;
				}
		}
		// The marker also shows when the item is in equipment set 208 or 209, regardless of the
		// job check.
		isEquip = isEquip || pp.IsInEqpset(m_ItemDataDB, 208) || pp.IsInEqpset(m_ItemDataDB, 209);
		m_ItemEquip.gameObject.SetActive(isEquip);
	}
	void Start() {
		// Clears the name label when the node starts.
		m_ItemName.text = string.Empty;
	}
}
