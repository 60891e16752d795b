/*
 * The storage window pairs a bag panel and a box panel, each an ItemPanel that UpdateData fills
 * from the player's ItemManager. Checking items in one panel and pressing its button asks the
 * server to move them to the other side. The destination's slot limit is checked first, and if the
 * move would overflow it, a notice window opens instead. Create keeps one window in Instance and
 * destroys any previous one.
 */
using System.Linq;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;

namespace CalraRio.StorageWnd
{
	public class StorageWnd : BaseWnd
	{
		public static StorageWnd Instance { get; private set; }

		private static ItemManager Items
		{
			get
			{
				return PlayerParams.Instance.Items;
			}
		}

		private ItemPanel BagItemPanel;
		private ItemPanel BoxItemPanel;

		// Static factory
		public static StorageWnd Create(bool isResume = false)
		{
			if (Instance != null)
			{
				// Unity's Destroy takes effect at the end of the frame, and by then Instance
				// already points to the new window.
				Destroy(Instance.gameObject);
			}
			Instance = DataLoadManager.Instance.LoadUI<StorageWnd>("CalraRio/StorageWnd/StorageWnd",
			                                                       true);
			Instance.transform.parent = MainPanel.Instance.Main;
			Instance.gameObject.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
			Instance.ChangeNowWnd(isResume);
			return Instance;
		}

		public void ClickCloseButton()
		{
			OnClickExit();
		}

		public void UpdateData()
		{
			BagItemPanel.SetAllData(Items.BagItems.ToArray(), Items.GetBagItemSlotLimit());
			BoxItemPanel.SetAllData(Items.BoxItems.ToArray(), Items.GetBoxItemSlotLimit());
		}
		
		public override void Resume()
		{
			base.Resume();
			// Resuming builds a fresh window rather than reusing this one.
			Create(true);
		}

		protected override void Awake()
		{
			base.Awake();

			BagItemPanel = ItemPanel.Create(gameObject, new UnityEngine.Vector3(0, 365));
			BagItemPanel.name = "BagItemPanel";
			BagItemPanel.CountLabelText = _STRING_.GetString(2404);
			BagItemPanel.TakeButtonText = _STRING_.GetString(2402);
			// The bag panel's button sends its checked items as PutInUniqueIDs, and the check
			// against the box limit comes first.
			BagItemPanel.OnTakeItemIDs += OnBagPanelTakeItem;

			BoxItemPanel = ItemPanel.Create(gameObject, new UnityEngine.Vector3(0, -85));
			BoxItemPanel.name = "BoxItemPanel";
			BoxItemPanel.CountLabelText = _STRING_.GetString(2405);
			BoxItemPanel.TakeButtonText = _STRING_.GetString(2403);
			BoxItemPanel.OnTakeItemIDs += OnBoxPanelTakeItem;
		}

		protected override void Start()
		{
			base.Start();
			UpdateData();
		}

		private void OnBagPanelTakeItem(ItemPanel panel, long[] checkedItemsID)
		{
			// With nothing checked, no request is sent and no notice is shown.
			if (checkedItemsID.Length == 0)
				return;
			// could be slow when there are much items
			if (Items.BoxItems.Count() + checkedItemsID.Length 
			    > Items.GetBoxItemSlotLimit())
			{
				// For example, 95 box items plus 6 checked makes 101, which is over a limit of
				// 100, so the notice opens and nothing is sent.
				CommonAskWnd.CreateCommonAskWnd(null, _STRING_.GetString(2410),
				                                null, null,
				                                "CalraRio/Common/CommonAskWnd");
			}
			else
			{
				// The panels are not refreshed here; UpdateData has to run again before the new
				// contents show.
				NetworkTask.PostPacket(new C2M_ItemStorage() {
					PutInUniqueIDs = checkedItemsID
				});
			}
		}

		private void OnBoxPanelTakeItem(ItemPanel panel, long[] checkedItemsID)
		{
			if (checkedItemsID.Length == 0)
				return;
			// could be slow when there are much items
			if (Items.BagItems.Count() + checkedItemsID.Length 
			    > Items.GetBagItemSlotLimit())
			{
				CommonAskWnd.CreateCommonAskWnd(null, _STRING_.GetString(2409),
				                                null, null,
				                                "CalraRio/Common/CommonAskWnd");
			}
			else
			{
				NetworkTask.PostPacket(new C2M_ItemStorage() {
					TakeOutUniqueIDs = checkedItemsID
				});
			}
		}
	}
}
