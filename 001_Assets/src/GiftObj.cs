/*
 * Shows one award as a tile that a press either selects or, on a long hold, opens as an item
 * detail window. SetData fills the labels and icons from the award. It also reads the picked list
 * and bag size shared through GiftWnd.g_Instance to set the selection marker and the blocker.
 * StartTimer starts a coroutine that checks the press every 0.1 seconds until a release, a drag or
 * the hold time ends it, and then calls ClickAction. ClickAction edits the picked list and asks
 * the window to refresh every blocker.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.GameData;
using TELRELIN.Game.Client;

public class GiftObj : MonoBehaviour
{
	public UILabel m_Title;
	public UILabel m_CountLabel;
	public UILabel m_ContainLable;
	public UILabel m_DueTimeLabel;
	public GameObject m_Blocker;
	public GameObject m_Pointer;
	public UISprite m_Icon;
	public UISprite m_Element;
	public UISprite m_Frame;

	/// <summary>
	/// Award shown by this tile; its UniqID is the key in GiftWnd's picked list.
	/// </summary>
	public DB_ACTIVITYAWARD_DATA m_DBActivityAward;

	/// <summary>
	/// True only when the award resolves to item data; GiftWnd.UpdateBlocker blocks only such
	/// tiles.
	/// </summary>
	public bool isItem;
	/// <summary>
	/// Seconds held, counted in 0.1 steps by PressAction; ClickAction reads it to tell a long hold
	/// from a tap.
	/// </summary>
	private float Timer;
	private bool TimerRun;

	private UICamera.MouseOrTouch m_Touch;

	public void SetData( DB_ACTIVITYAWARD_DATA data )
	{
		m_DBActivityAward = data;
		// An award is treated as an item first, then as points, then as money; one with none of
		// these destroys its own tile.
		if( _ITEM_.GetData(m_DBActivityAward.Item) != null ){
			isItem = true;
			var d = _ITEM_.GetData(m_DBActivityAward.Item);
			m_Title.text = data.Name;
			m_ContainLable.text = d.pName;
			m_DueTimeLabel.text = _STRING_.GetString( 3137 ) + data.ExpireTime.ToString("yyyy/MM/dd HH:mm:ss");
			if( data.cItemCount > 1 )
			{
				m_CountLabel.text = data.cItemCount.ToString();
			}
			else
			{
				m_CountLabel.text = string.Empty;
			}

			var items = PlayerParams.Instance.Items;
			m_Icon.atlas = DataLoadManager.Instance.LoadObject( d.pAtlas ).GetComponent<UIAtlas>();
			m_Icon.spriteName = d.pSprite;
			m_Icon.MakePixelPerfect();
			// The element frame index is offset by 23, so cMainElement 2 gives the sprite name
			// BGFrame0025.
			m_Element.spriteName = "BGFrame" + (23 + d.cMainElement).ToString("0000");
			m_Pointer.SetActive( GiftWnd.g_Instance.m_PickedList.ContainsKey( m_DBActivityAward.UniqID ) );
			m_Frame.atlas = DataLoadManager.Instance.LoadObject( d.pAtlas ).GetComponent<UIAtlas>();
			m_Frame.spriteName = ITEM.GetItemRankFrame( m_DBActivityAward.Rank ,0);
			int MaxSlots = (int)items.GetBagItemSlotLimit();
			int OwnerItems = items.BagItems.Count();
			int PickedItems = GiftWnd.g_Instance.m_PickedList.Values.Count(award => award.Item != 0);
			// Picked item awards count as taking a bag slot: with 48 slots, 45 owned and 3 picked,
			// isFull is true. Every unpicked item tile then gets the blocker, while picked ones
			// stay free so they can be unpicked.
			bool isFull = OwnerItems + PickedItems >= MaxSlots;
			m_Blocker.SetActive(!m_Pointer.activeInHierarchy && isFull);
		}
		else if(m_DBActivityAward.Point > 0){
			isItem = false;
			m_Title.text = data.Name;
			m_ContainLable.text = _STRING_.GetString( 4810u );
			m_DueTimeLabel.text = _STRING_.GetString( 3137 ) + data.ExpireTime.ToString("yyyy/MM/dd HH:mm:ss");
			m_CountLabel.text = m_DBActivityAward.Point.ToString();
			m_Icon.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main", false);
			m_Icon.spriteName = "Icon0072";
			m_Icon.MakePixelPerfect();
			m_Pointer.SetActive( GiftWnd.g_Instance.m_PickedList.ContainsKey( m_DBActivityAward.UniqID ) );
			// Points take no bag slot, so this tile is never blocked.
			m_Blocker.SetActive(false);
		}
		else if(m_DBActivityAward.Money > 0){
			isItem = false;
			m_Title.text = data.Name;
			m_ContainLable.text = _STRING_.GetString( 394u );
			m_DueTimeLabel.text = _STRING_.GetString( 3137 ) + data.ExpireTime.ToString("yyyy/MM/dd HH:mm:ss");
			m_CountLabel.text = m_DBActivityAward.Money.ToString();
			m_Icon.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main", false);
			m_Icon.spriteName = "Icon0001";
			m_Icon.MakePixelPerfect();
			m_Pointer.SetActive( GiftWnd.g_Instance.m_PickedList.ContainsKey( m_DBActivityAward.UniqID ) );
			m_Blocker.SetActive(false);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void ClickAction()
	{
		// A hold that ran to the time limit only opens the detail window for item awards and
		// leaves the selection unchanged.
		if( Timer > 0.7f )
		{
			if( isItem )
			{
				DB_ITEM_DATA item = DB_ITEM_DATA.CreateItem( m_DBActivityAward.Item, 0, m_DBActivityAward.Rank );
				ItemWndDetail.Create( item );
			}
		}
		else
		{
			// A blocked tile can't be added, since the bag has no room for another item.
			if( m_Blocker.activeInHierarchy )
			{
				return ;
			}
			if( GiftWnd.g_Instance.m_PickedList.ContainsKey( m_DBActivityAward.UniqID ) )
			{
				GiftWnd.g_Instance.m_PickedList.Remove( m_DBActivityAward.UniqID );
				m_Pointer.SetActive(false);
			}
			else
			{
				GiftWnd.g_Instance.m_PickedList.Add( m_DBActivityAward.UniqID, m_DBActivityAward );
				m_Pointer.SetActive(true);
			}
		}
		// The selection may have changed, so every tile's blocker and the counter label are
		// recomputed.
		GiftWnd.g_Instance.UpdateBlocker();
	}

	public void StartTimer()
	{
		Timer = 0f;
		TimerRun = true;
		// Keeps the press so PressAction can read how far it has moved.
		m_Touch = UICamera.currentTouch;
		this.StartCoroutine(PressAction());
	}

	public void StopTimer()
	{
		// PressAction sees this after its next wait and treats it as a release, calling
		// ClickAction as a tap.
		TimerRun = false;
	}

	private IEnumerator PressAction()
	{
		if( !TimerRun )
		{
			yield break;
		}
		yield return new WaitForSeconds(0.1f);
		Timer += 0.1f;
		// A drag beyond a squared distance of 5 ends the press with no action, so scrolling the
		// list doesn't toggle a tile.
		if( m_Touch != null && m_Touch.totalDelta.sqrMagnitude > 5f )
		{
			TimerRun = false;
		} else if ( Timer >= 0.7f || !TimerRun )
		{
			TimerRun = false;
			this.ClickAction();
		} else {
			// Still held and not moved, so the next 0.1-second tick runs as a fresh coroutine.
			this.StartCoroutine(PressAction());
		}
	}
}
