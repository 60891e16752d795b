/*
 * One item slot in the storage window. Setting Data redraws the icon, element background, rank
 * frame, equipped mark and count, and null hides them. Selection lives only in the active flag of
 * SelectedIndicator. A tap toggles it and raises OnCheckChangedByUser, which ItemPanel uses to
 * store check state, and a press opens the item detail window. Create sets CanSelect and
 * ShowEquipMark after loading, and both gate what the slot may show.
 */
using System;
using TELRELIN;
using TELRELIN.Client;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using CalraRio;
using UnityEngine;

namespace CalraRio.StorageWnd
{
	public class ItemObject : MonoBehaviour
	{
		public UISprite IconSprite;
		public UISprite BackgroundBaseSprite;
		public UISprite ElementBackgroundSprite;
		public UISprite FrameSprite;
		public UISprite EquipedSprite;
		public UILabel CountLabel;
		public UISprite SelectedIndicator;

		public event Action<ItemObject, bool> OnCheckChangedByUser;

		/// <summary>
		/// False when no data is set; equipped items cannot be toggled by a tap.
		/// </summary>
		private bool IsEquipped
		{
			get
			{
				return data != null && PlayerParams.Instance.EquipManager.IsEquipped(data);
			}
		}
        private DB_ITEM_DATA data;
        /// <summary>
        /// Get or set a DB_ITEM_DATA instance.
        /// </summary>
        /// <remarks>
        /// If this value is null, then the corresponding attributes will be reset.
        /// </remarks>
        public DB_ITEM_DATA Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
                // A record whose ItemData is null is drawn as an empty slot as well.
                _ITEM_ item = data == null ? null : data.ItemData;
                if (value == null || item == null)
                {
					ElementBackgroundSprite.spriteName = "IconFrame0001";
                    IconSprite.gameObject.SetActive(false);
                    FrameSprite.gameObject.SetActive(false);
                    EquipedSprite.gameObject.SetActive(false);
                    CountLabel.gameObject.SetActive(false);
                }
                else
                {
					// Element background
					UtilityUI.SetItemElement(ElementBackgroundSprite, data.ItemData);

					// count or reinforce level.
					DB_EQUIP_ITEM_DATA equipData = DB_EQUIP_ITEM_DATA.Load(value);
					// Equipment shows its reinforce level counted from one, so reinforce 0 reads
					// Lv.1; other items show their stack count.
					CountLabel.text = equipData == null ? data.nCount.ToString() : "Lv." + (equipData.reinforce + 1);
					// Non-equipment uses break-through 0 when the rank frame is picked.
					byte breakThru = equipData == null ? (byte)0 : equipData.BreakThru;

                    // Icon
                    IconSprite.atlas = DataLoadManager.Instance.LoadAtlas(item.pAtlas, false);
                    IconSprite.spriteName = item.pSprite;
                    IconSprite.MakePixelPerfect();
					IconSprite.gameObject.SetActive(true);

					// Tween of Icon
					IconSprite.GetComponents<UITweener>().ResetAllToPlay(true);

					// Frame
					FrameSprite.atlas = DataLoadManager.Instance.LoadAtlas(data.ItemData.pAtlas, false);
					FrameSprite.spriteName = ITEM.GetItemRankFrame(data.cRank, breakThru);
					FrameSprite.gameObject.SetActive(true);

					// Equiped indicator
					EquipedSprite.gameObject.SetActive(ShowEquipMark && IsEquipped);

					// Count label
					CountLabel.gameObject.SetActive(true);
                }
            }
        }

		/// <summary>
		/// Get or set whether item icon is checked.
		/// </summary>
		public bool Selected
		{
			get
			{
				return SelectedIndicator.gameObject.activeSelf;
			}
			set
			{
				// A request to select is ignored while CanSelect is false, and the indicator stays
				// hidden.
				if (CanSelect && value)
				{
					SelectedIndicator.gameObject.SetActive(true);
					var tween = SelectedIndicator.GetComponent<TweenScale>();
					if (tween != null)
					{
						tween.ResetToPlay(true);
					}
				}
				else
				{
					SelectedIndicator.gameObject.SetActive(false);
				}
			}
		}

		private bool CanSelect;
		private bool ShowEquipMark;
		
		/// <summary>
		/// Loads the slot prefab and gives it the parent's layer so it renders with the parent's
		/// UI; the two flags are set only after loading.
		/// </summary>
		public static ItemObject Create(GameObject parent, bool canSelect, bool showEquipMark)
		{
			var o = DataLoadManager.Instance.LoadUI<ItemObject>(
				"CalraRio/StorageWnd/ItemObject", true);
			NGUITools.SetLayer(o.gameObject, parent.layer);
			o.transform.parent = parent.transform;
			o.transform.localPosition = Vector3.zero;
			o.CanSelect = canSelect;
			o.ShowEquipMark = showEquipMark;
			return o;
		}
		
		/// <summary>
		/// Starts unselected and empty, so a new slot shows nothing until Data is set.
		/// </summary>
		private void Awake()
		{
			Selected = false;
			Data = null;
			SelectedIndicator.atlas = DataLoadManager.Instance.LoadAtlas(
				"Data/icon1/icon1", false);
			UIEventDispatcher.Get(gameObject).onTap += OnIconObjectTap;
			UIEventDispatcher.Get(gameObject).onPressed += OnIconObjectPressed;
		}
		
		// click event
		private void OnIconObjectTap(GameObject obj)
		{
			// Only a slot holding an unequipped item responds, and listeners hear the new state
			// after the indicator has changed.
			if (Data != null && !IsEquipped)
			{
				bool value = !Selected;
				Selected = value;
				
				if (OnCheckChangedByUser != null)
				{
					OnCheckChangedByUser(this, value);
				}
			}
		}

		private void OnIconObjectPressed(GameObject obj)
		{
			if (Data != null)
			{
				ItemWndDetail.Create(Data);
			}
		}
	}
}
