/*
 * Reads a reward's flat ItemsId array as (item ID, count) pairs and matches each pair with the
 * rank at the same pair position in ItemsRank. GetItems turns the pairs into a dictionary keyed by
 * ItemRankData. GetReward then sorts those entries into free points, two slot counters, money or
 * ordinary reward items.
 */
using TELRELIN.GameData;
using System.Linq;
using System.Collections.Generic;

namespace TELRELIN.Game
{
  public static class IRewardItemHelper
  {
    /// <summary>
    /// Integer division drops an odd trailing element of ItemsId, so a length of 5 gives 2 pairs.
    /// </summary>
    public static int GetItemsLength(this IRewardItem reward)
    {
      return reward.ItemsId.Length / 2;
    }

    private static uint GetItemID(this IRewardItem reward, int i)
    {
      // 報酬データが作成されているのは偶数だけ。奇数はアイテムごとの数。
      var index = (i * 2) + 0;
      return reward.ItemsId.ElementAtOrDefault(index);
    }

    private static int GetItemNum(this IRewardItem reward, int i)
    {
      // 報酬データが作成されているのは偶数だけ。奇数はアイテムごとの数。
      var index = (i * 2) + 1;
      return (int)reward.ItemsId.ElementAtOrDefault(index);
    }
    
    private static byte GetItemRank(this IRewardItem reward, int i)
    {
      // If the rank list is shorter than the pair count, the missing positions get rank 0.
      var ranks = reward.ItemsRank.DefaultIfEmpty<byte>(0);
      return ranks.ElementAtOrDefault(i);
    }

    /// <summary>
    /// キーはアイテムのランク
    /// バリューはアイテムの個数
    /// </summary>
    public static IDictionary<ItemRankData, int> GetItems(this IRewardItem reward)
    {
      var items = new Dictionary<ItemRankData, int>();

      // Example: ItemsId {10, 3, 20, 1} with ItemsRank {2} gives (10, rank 2) -> 3 and (20, rank
      // 0) -> 1. If two pairs produce equal ItemRankData keys, Add throws.
      for (int i = 0; i < reward.GetItemsLength(); i++)
      {
        var rankData = new ItemRankData(reward.GetItemID(i), reward.GetItemRank(i));
        items.Add(rankData, reward.GetItemNum(i));
      }

      return items;
    }

    public static Reward GetReward(this IRewardItem rewardItem)
    {
      var reward = new Reward();
      foreach (var rewardItemValue in rewardItem.GetItems())
      {
        // The special IDs below ignore the rank, and only ordinary items keep their ItemRankData
        // key.
        var item = (QUEST.SP_RWD_ITEM_ID)rewardItemValue.Key.ItemID;
        switch (item)
        {
          case QUEST.SP_RWD_ITEM_ID.FREE_POINT:
            reward[WalletType.Free] += rewardItemValue.Value;
            break;
          case QUEST.SP_RWD_ITEM_ID.SLOT_WEAPON:
            reward.Slots[2] += (uint)rewardItemValue.Value;
            break;
          case QUEST.SP_RWD_ITEM_ID.SLOT_SHIELD:
            reward.Slots[3] += (uint)rewardItemValue.Value;
            break;
          case QUEST.SP_RWD_ITEM_ID.MONEY:
            reward.Money += rewardItemValue.Value;
            break;
          default:
            reward.RewardItems.Add(rewardItemValue.Key, rewardItemValue.Value);
            break;
        }
      }

      return reward;
    }


  }
}
