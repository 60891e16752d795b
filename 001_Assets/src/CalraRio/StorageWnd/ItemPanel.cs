/*
 * A paged grid of 15 item slots with up to 5 numbered page tabs that keeps a checked flag for each
 * item across refreshes. SetAllData syncs the item set into Item2CheckState, a list sorted by
 * UniqID, so slots show items in UniqID order whatever the array's order. Each change of Page
 * clamps the value and redraws the slots and tabs. Slot taps write back into the map, and the take
 * button raises OnTakeItemIDs with the checked UniqIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Utilities;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

namespace CalraRio.StorageWnd
{
	public class ItemPanel : MonoBehaviour
	{
		private const int TabsDisplayPrePage = 5;
		private const int ItemsDisplayPrePage = 15;
		
		public UIGrid TabGrid;
		public UIGrid ItemGrid;
		public UILabel CountLabel;
		public UILabel Count;
		public GameObject PreviousPageButton;
		public GameObject NextPageButton;
		public GameObject TakeButton;

		public event Action<ItemPanel, long[]> OnTakeItemIDs;

		public string CountLabelText
		{
			get
			{
				return CountLabel.text;
			}
			set
			{
				CountLabel.text = value;
			}
		}

		public string TakeButtonText
		{
			get
			{
				return TakeButtonLabel.text;
			}
			set
			{
				TakeButtonLabel.text = value;
			}
		}

		private int page = 1;
		public int Page
		{
			get
			{
				return page;
			}
			set
			{
				// The clamp keeps Previous, Next and tab clicks in range; for example, Page-- on
				// page 1 leaves it at 1.
				page = value.Clamp(1, MaxPage);
				UpdateItemObjects();
				UpdatePageControls();
			}
		}

		public int MaxPage { get; private set; }

		public long[] CheckedItemsID
		{
			get
			{
				return Item2CheckState
					.Where(pair => pair.Value)
					.Select(pair => pair.Key.UniqID)
					.ToArray();
			}
		}

		private static readonly ItemDataComparer ItemDataComparer = new ItemDataComparer();

		private readonly IDictionary<
			DB_ITEM_DATA, // Item
			bool          // whether item in this panel is checked
		>
			Item2CheckState = new SortedList<DB_ITEM_DATA, bool>(ItemDataComparer);
		private readonly PageTab[] PageTabs = new PageTab[TabsDisplayPrePage];
		private readonly ItemObject[] ItemObjects = new ItemObject[ItemsDisplayPrePage];
		private UILabel TakeButtonLabel
		{
			get
			{
				return TakeButton.GetComponentInChildren<UILabel>();
			}
		}

		public static ItemPanel Create(GameObject parent, Vector3 position)
		{
			var o = DataLoadManager.Instance.LoadUI<ItemPanel>(
				"CalraRio/StorageWnd/ItemPanel", true);
			o.transform.parent = parent.transform;
			o.transform.localPosition = position;
			return o;
		}

		public void SetAllData(DB_ITEM_DATA[] items, uint limit)
		{
			// Change max page
			int itemcount = items.Length;
			// Ceiling division with a floor of one page: 31 items give 2 full pages plus 1, so 3,
			// and 0 items still give 1.
			int newMaxPage = itemcount / ItemsDisplayPrePage;
			if (itemcount % ItemsDisplayPrePage > 0)
			{
				newMaxPage += 1;
			}
			if (newMaxPage == 0)
			{
				newMaxPage += 1;
			}
			MaxPage = newMaxPage;

			// remove absent items
			foreach (DB_ITEM_DATA item in Item2CheckState.Keys.ToArray())
			{
				// The keys were copied to an array first, so removing entries inside this loop
				// does not break its enumeration.
				if (!items.Contains(item, ItemDataComparer))
				{
					Item2CheckState.Remove(item);
				}
			}

			// add checked state for new items
			foreach (DB_ITEM_DATA item in items)
			{
				// Entries already present are left alone, so items that remain keep their checked
				// state, while new ones start unchecked.
				if (!Item2CheckState.Keys.Contains(item, ItemDataComparer))
				{
					Item2CheckState[item] = false;
				}
			}

			// update item object display
			UpdateItemObjects();
			// Both are drawn at the old page first; if the list shrank below it, the clamp that
			// follows sets Page and draws again.
			UpdatePageControls();

			// check page bound
			if (Page > MaxPage)
				Page = MaxPage;

			// set count label
			Count.text = string.Format("{0}/{1}", items.Length, limit);
		}
		
		private void Awake()
		{
			for (int i = 0; i < TabsDisplayPrePage; ++i)
			{
				var tab = PageTab.Create(TabGrid.gameObject, i);
				PageTabs[i] = tab;
				tab.OnClick += OnPageTabClick;
			}
			TabGrid.Reposition();

			for (int i = 0; i < ItemsDisplayPrePage; ++i)
			{
				ItemObjects[i] = ItemObject.Create(ItemGrid.gameObject, true, true);
				// Each slot's icon tweens get a delay of i × 0.03 s, so slot 10 starts 0.3 s after
				// slot 0.
				ItemObjects[i].IconSprite.GetComponents<UITweener>()
					.ForEach(tw => tw.delay = i * 0.03f);
				ItemObjects[i].OnCheckChangedByUser += OnItemCheckChanged;
			}
			ItemGrid.Reposition();
			
			UIEventListener.Get(PreviousPageButton).onClick += o => Page--;
			UIEventListener.Get(NextPageButton).onClick += o => Page++;
			UIEventListener.Get(TakeButton).onClick += OnTakeButtonClick;
		}

		private void Start()
		{
			PageTabs[0].Selected = true;
		}
		
		private void OnPageTabClick(PageTab tabClicked)
		{
			foreach (var tab in PageTabs)
			{
				// The clicked tab is highlighted at once; setting Page then works out the
				// selection again from the page number.
				tab.Selected = (tab == tabClicked);
			}
			Page = tabClicked.Number;
		}

		private void OnItemCheckChanged(ItemObject item, bool check)
		{
			if (item.Data != null)
			{
				// Data instances come from this map's keys, so the flag lands on the entry with
				// that UniqID.
				Item2CheckState[item.Data] = check;
			}
		}

		private void OnTakeButtonClick(GameObject obj)
		{
			if (OnTakeItemIDs != null)
			{
				OnTakeItemIDs(this, CheckedItemsID);
			}
		}

		private void UpdateItemObjects()
		{
			for (int i = 0; i < ItemsDisplayPrePage; ++i)
			{
				// Page 2, slot 0 maps to item 15; past the end ElementAtOrDefault gives null,
				// which empties the slot.
				int itemIndex = (Page - 1) * ItemsDisplayPrePage + i;
				DB_ITEM_DATA item = Item2CheckState.Keys.ElementAtOrDefault(itemIndex);
				ItemObjects[i].Data = item;
				ItemObjects[i].Selected = item != null && Item2CheckState[item];
			}
			ItemGrid.repositionNow = true;
		}

		private void UpdatePageControls()
		{
			// Index of the five-tab group that holds Page: page 7 gives group 1, so the tabs read
			// 6 to 10, and any above MaxPage are hidden.
			int firstVisiblePageNumber = (Page - 1) / TabsDisplayPrePage;
			foreach (var tab in PageTabs)
			{
				var pageNumber = firstVisiblePageNumber * TabsDisplayPrePage + tab.IndexInTabBar + 1;
				tab.Number = pageNumber;
				if (tab.Number <= MaxPage)
				{
					tab.Selected = tab.Number == Page;
					tab.gameObject.SetActive(true);
				}
				else
				{
					tab.gameObject.SetActive(false);
				}
			}
			TabGrid.repositionNow = true;
			// Previous is hidden on page 1 and Next on the last page.
			PreviousPageButton.SetActive((Page > 1));
			NextPageButton.SetActive((Page < MaxPage));
		}

	}
}
