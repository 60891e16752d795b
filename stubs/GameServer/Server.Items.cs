// Stand-in for the game's account and map servers (not rebuilt): the item requests (use, sell, lock, storage,
// merge, refine) and the equipment sets, applied to the player's items on the shared rules and answered with the
// item updates the client's item windows wait for. A time-limited item (time_limit.xml) leaves its holder when its time is over.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public partial class Server
	{
		void ItemAnswers()
		{
			On<C2M_UseItem>(UseItem);
			On<C2M_SellItem>(SellItem);
			On<C2M_LockItem>(LockItem);
			On<C2M_ItemStorage>(ItemStorage);
			On<C2M_ItemRefine>(ItemRefine);
			On<C2M_ItemMerge>(ItemMerge);
			On<C2M_EqpsetSave>(EqpsetSave);
			On<C2M_EqpsetLoad>(EqpsetLoad);
			On<C2M_SwitchEqpset>(SwitchEqpset);
		}

		/// <summary>Uses the item: an equipment is worn (in its slot of the actual set), a potion heals its first parameter of
		/// HP, an experience item gives the chosen job (one he holds) its second parameter of experience, a revive item
		/// revives its dead holder where he fell, a pet card or pet food goes to the pet (Server.Pets.cs).</summary>
		void UseItem(Session session, C2M_UseItem use)
		{
			Player player = session.Player;
			DB_ITEM_DATA item = player.Items.GetBagItemByUniqueID(use.item);
			if (item == null || item.ItemData == null)
			{
				Log("no answer for {0}: the player has no item {1}", use.ID, use.item);
				return;
			}
			_ITEM_ setting = item.ItemData;
			if (setting.IsEquipment())
			{
				player.EquipManager.SetActual(SlotOf(setting.type), item);
				SendEquips(session);
				return;
			}
			switch (setting.type)
			{
				case ItemType.Water:
					player.Heal(setting.uParam[0], 0);
					Send(session, new M2C_Items { items = new[] { player.Items.Take(item, 1) } });
					Send(session, player.State);
					break;
				case ItemType.Exp:
					if (player.Jobs.GetDataByType((uint)use.Target) == null)
					{
						Log("no answer for {0}: an experience item for job {1}, which the player doesn't hold", use.ID, use.Target);
						break;
					}
					Send(session, new M2C_Items { items = new[] { player.Items.Take(item, 1) } });
					AddJobExp(session, (uint)use.Target, setting.uParam[1]);
					break;
				case ItemType.Reborn:
					if (player.State.HP > 0)
					{
						Log("no answer for {0}: a revive item of a player who has HP left", use.ID);
						break;
					}
					Send(session, new M2C_Items { items = new[] { player.Items.Take(item, 1) } });
					ReviveHere(session);
					break;
				case ItemType.Pet:
					UsePetCard(session, item);
					break;
				case ItemType.PetFood:
					FeedPet(session, item);
					break;
				default:
					Log("no answer for {0} of a {1} item", use.ID, setting.type);
					break;
			}
		}

		/// <summary>The slot an equipment of the type goes to.</summary>
		static EquipSlot SlotOf(ItemType type)
		{
			switch (type)
			{
				case ItemType.Shield:
				case ItemType.Wrist:
					return EquipSlot.SHIELD;
				case ItemType.Head:
				case ItemType.Hair:
					return EquipSlot.HEAD;
				case ItemType.Face: return EquipSlot.FACE;
				case ItemType.Suit: return EquipSlot.SUIT;
				case ItemType.Back: return EquipSlot.BACK;
				case ItemType.Armor: return EquipSlot.ARMOR;
				case ItemType.Boots: return EquipSlot.BOOTS;
				case ItemType.Decoration: return EquipSlot.DECORATION;
				case ItemType.Ring: return EquipSlot.RING;
				default: return EquipSlot.WEAPON;
			}
		}

		/// <summary>The actual equipment set changed: the player gets it and his attributes with it, everyone his new look.</summary>
		void SendEquips(Session session)
		{
			Player player = session.Player;
			Send(session, new M2C_UpdateEquip { equips = player.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET) });
			player.WearEquipAttributes();
			Send(session, player.State);
			SendOutlook(session);
		}

		/// <summary>The look follows the visible slots of the actual set (the visual set's items first), leaving out
		/// the slots the player's nude flags hide.</summary>
		void SendOutlook(Session session)
		{
			Player player = session.Player;
			CharacterFlag flags = (CharacterFlag)player.SelfData.uFlag;
			System.Func<EquipSlot, CharacterFlag, uint> look = (slot, nude) => {
				DB_ITEM_DATA item = player.EquipManager.GetVisual(slot) ?? player.EquipManager.GetActual(slot);
				return item == null || (flags & nude) != 0 ? 0 : item.ItemID;
			};
			M2C_Outlook outlook = player.Outlook;
			outlook.weapon = look(EquipSlot.WEAPON, CharacterFlag.None);
			outlook.shield = look(EquipSlot.SHIELD, CharacterFlag.None);
			outlook.suit = look(EquipSlot.SUIT, CharacterFlag.NudeSuit);
			outlook.head = look(EquipSlot.HEAD, CharacterFlag.NudeHead);
			outlook.face = look(EquipSlot.FACE, CharacterFlag.NudeFace);
			outlook.back = look(EquipSlot.BACK, CharacterFlag.NudeBack);
			SendAll(new M2C_UpdateOutlook { stop = StopOf(player), outlook = outlook });
		}

		static M2C_Stop StopOf(Player player)
		{
			return new M2C_Stop { id = player.LoginID, pos = player.Position };
		}

		void SellItem(Session session, C2M_SellItem sell)
		{
			Player player = session.Player;
			List<long> sold = new List<long>();
			foreach (long id in sell.item)
			{
				DB_ITEM_DATA item = player.Items.GetBagItemByUniqueID(id);
				if (item == null || item.ItemData == null || item.IsLocked || player.EquipManager.IsContain(item))
					continue;
				player.Money += (long)item.ItemData.nPriceRate * item.nCount;
				player.Items.Remove(id);
				sold.Add(id);
			}
			Send(session, new M2C_SellItem { item = sold.ToArray() });
			Send(session, player.SelfData.ResourcesData);
		}

		void LockItem(Session session, C2M_LockItem lockItem)
		{
			DB_ITEM_DATA item = session.Player.Items.GetItemByUniqueID(lockItem.itemID);
			if (item == null || item.ItemData == null || !item.ItemData.Lockable)
			{
				Log("no answer for {0}: item {1} can't be locked", lockItem.ID, lockItem.itemID);
				return;
			}
			item.IsLocked = !item.IsLocked;
			Send(session, new M2C_Items { items = new[] { item } });
		}

		void ItemStorage(Session session, C2M_ItemStorage storage)
		{
			PlayerItems items = session.Player.Items;
			List<DB_ITEM_DATA> moved = new List<DB_ITEM_DATA>();
			foreach (long id in storage.PutInUniqueIDs.Concat(storage.TakeOutUniqueIDs))
			{
				DB_ITEM_DATA item = items.GetItemByUniqueID(id);
				if (item == null || session.Player.EquipManager.IsContain(item))
					continue;
				item.InBox = storage.PutInUniqueIDs.Contains(id);
				moved.Add(item);
			}
			Send(session, new M2C_Items { items = moved.ToArray() });
		}

		/// <summary>Merges the sacrifices into the equipment: reinforcing feeds it their reinforce experience (half as much
		/// again from a reinforce stone of its element, as ItemWndMergeMat previews it) up to its reinforce limit, for their
		/// reinforce cost; breaking through takes one equipment of the same item and rank, for its break cost. Each sacrifice
		/// gives one of its stack.</summary>
		void ItemMerge(Session session, C2M_ItemMerge merge)
		{
			Player player = session.Player;
			DB_ITEM_DATA target = player.Items.GetBagItemByUniqueID(merge.TargetItemID);
			DB_EQUIP_ITEM_DATA equip = target == null ? null : DB_EQUIP_ITEM_DATA.Load(target);
			List<DB_ITEM_DATA> sacrifices = merge.SacrificeItemID.Distinct().Select(player.Items.GetBagItemByUniqueID).ToList();
			bool breaking = merge.ItemMixType == (byte)C2M_ItemMerge.MixType.BREAK;
			if (equip == null || sacrifices.Count == 0 || sacrifices.Any(i => i == null || i.ItemData == null || i == target || i.IsLocked || player.EquipManager.IsContain(i))
				|| (breaking && (equip.IsBreakMax(target) || sacrifices.Count != 1 || sacrifices[0].ItemID != target.ItemID || sacrifices[0].cRank != target.cRank)))
			{
				Log("no answer for {0}: {1} can't take these sacrifices", merge.ID, merge.TargetItemID);
				return;
			}
			long cost = breaking ? sacrifices[0].GetBreakMoneyCost() : sacrifices.Sum(i => i.GetReinforceMoneyCost());
			if (player.Money < cost)
			{
				Send(session, new M2C_ItemMerge { pMessage = _STRING_.GetString(451), MergeItem = target });
				return;
			}
			if (breaking)
				equip.BreakThru++;
			else
			{
				equip.EXP += sacrifices.Sum(i => (long)(i.GetReinforceExpGain() * (i.ItemType == ItemType.Reinforce && i.ItemData.cMainElement == target.ItemData.cMainElement ? 1.5f : 1f)));
				equip.reinforce = (byte)Math.Min(_EXP_.g_ItemExp.FindLevel(equip.EXP) - 1, equip.CalcMaxReinforceLevel(target) - 1);
			}
			target.pCustom = equip.ToString();
			player.Money -= cost;
			Send(session, new M2C_Items { items = sacrifices.Select(i => player.Items.Take(i, 1)).ToArray() });
			Send(session, player.SelfData.ResourcesData);
			Send(session, new M2C_ItemMerge { isSuccess = true, pMessage = string.Empty, MergeItem = target, DeleterItems = sacrifices.Select(i => i.UniqID).ToArray() });
		}

		/// <summary>Refines the item by its _REFINE_ row: pays the price and the materials (item, count pairs), and on
		/// success (by the row's rate) turns the item into the product; the message names what the item is now.</summary>
		void ItemRefine(Session session, C2M_ItemRefine refine)
		{
			Player player = session.Player;
			DB_ITEM_DATA item = player.Items.GetBagItemByUniqueID(refine.TargetItemID);
			_REFINE_ row = item == null || item.ItemData == null ? null : _REFINE_.GetData(item.ItemData.RefineID);
			if (row == null || player.Money < row.lPrice)
			{
				Log("no answer for {0}: item {1} has no refine row or the player too little money", refine.ID, refine.TargetItemID);
				return;
			}
			for (int i = 0; i + 1 < row.uMaterials.Length; i += 2)
				if (player.Items.CountBagItemsBySettingID(row.uMaterials[i]) < row.uMaterials[i + 1])
				{
					Log("no answer for {0}: too few of material {1}", refine.ID, row.uMaterials[i]);
					return;
				}
			player.Money -= row.lPrice;
			List<DB_ITEM_DATA> changed = new List<DB_ITEM_DATA>();
			for (int i = 0; i + 1 < row.uMaterials.Length; i += 2)
				changed.AddRange(TakeBySetting(player, row.uMaterials[i], (int)row.uMaterials[i + 1]));
			if (s_Random.Next(100) < row.nSuccessRate)
			{
				item.ResetItemData(row.uProduct);
				changed.Add(item);
			}
			Send(session, new M2C_Items { items = changed.ToArray() });
			Send(session, player.SelfData.ResourcesData);
			Send(session, new M2C_ItemRefine { pMessage = item.ItemData == null ? string.Empty : item.ItemData.pName });
		}

		/// <summary>Takes count items of the setting from the bag's stacks; returns the items changed.</summary>
		static List<DB_ITEM_DATA> TakeBySetting(Player player, uint itemID, int count)
		{
			List<DB_ITEM_DATA> changed = new List<DB_ITEM_DATA>();
			foreach (DB_ITEM_DATA stack in player.Items.GetBagItemsBySettingID(itemID).ToList())
			{
				if (count <= 0)
					break;
				int take = Math.Min(count, stack.nCount);
				changed.Add(player.Items.Take(stack, take));
				count -= take;
			}
			return changed;
		}

		static readonly System.Random s_Random = new System.Random();

		/// <summary>The time-limited items: time_limit.xml's rows (the project's TimeLimitSetting), each by the item of its id.</summary>
		void LoadTimeLimits()
		{
			string file = System.IO.Path.Combine(SettingFolder, "time_limit.xml");
			Settings.TimeLimit.Clear();
			if (System.IO.File.Exists(file))
				using (System.IO.Stream stream = System.IO.File.OpenRead(file))
					Settings.TimeLimit.Load(TELRELIN.Settings.Serialization.SettingIO.ReadXml<TimeLimitSetting>(stream, "time_limit"), true);
		}

		/// <summary>The time-limited items whose time (TimeLimitSetting.GetRemainderTime, counted from the holder's login) is
		/// over leave the players online (M2C_ItemsRemoveUpdate).</summary>
		void ExpireItems()
		{
			foreach (Session session in m_Sessions.Where(s => s.Player != null))
			{
				Player player = session.Player;
				long[] over = player.Items.All.Where(i => Settings.TimeLimit.All.Any(l => l.id == i.ItemID
					&& l.GetRemainderTime(DateTime.Now, DateTime.MinValue, player.LastLoginTime) <= TimeSpan.Zero)).Select(i => i.UniqID).ToArray();
				if (over.Length == 0)
					continue;
				foreach (long id in over)
					player.Items.Remove(id);
				Send(session, new M2C_ItemsRemoveUpdate { ItemsRemoved = over });
			}
		}

		void EqpsetSave(Session session, C2M_EqpsetSave save)
		{
			Player player = session.Player;
			DB_EQPSET_DATA set = save.eqpset;
			foreach (long id in set.EquipSet1ItemIDs.Concat(set.EquipSet2ItemIDs))
				if (id != 0 && player.Items.GetItemByUniqueID(id) == null)
				{
					Log("no answer for {0}: the player has no item {1}", save.ID, id);
					return;
				}
			player.EquipManager.SetEqpset(set);
			Send(session, new M2C_EqpsetSave { eqpset = set });
			if (set.cId == DB_EQPSET_DATA.ACTUAL_EQPSET || set.cId == DB_EQPSET_DATA.SUPP_WEAPON || set.cId == DB_EQPSET_DATA.SUPP_SHIELD)
			{
				player.WearEquipAttributes();
				Send(session, player.State);
			}
			if (set.cId == DB_EQPSET_DATA.ACTUAL_EQPSET || set.cId == DB_EQPSET_DATA.VISUAL_EQPSET)
				SendOutlook(session);
		}

		/// <summary>Puts the saved set's items on the actual set.</summary>
		void EqpsetLoad(Session session, C2M_EqpsetLoad load)
		{
			Player player = session.Player;
			DB_EQPSET_DATA saved = player.EquipManager.GetEqpset(load.cId);
			if (saved == null)
			{
				Log("no answer for {0}: no set {1}", load.ID, load.cId);
				return;
			}
			DB_EQPSET_DATA actual = player.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			actual.CurrentSetItems = saved.CurrentSetItems.ToArray();
			SendEquips(session);
		}

		void SwitchEqpset(Session session, C2M_SwitchEqpset switchSet)
		{
			if (!DB_EQPSET_DATA.CheckSwitchSetValue(switchSet.SwitchSet))
			{
				Log("no answer for {0}: no switch set {1}", switchSet.ID, switchSet.SwitchSet);
				return;
			}
			session.Player.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET).CurrentSwitchSet = switchSet.SwitchSet;
			SendEquips(session);
		}
	}
}
