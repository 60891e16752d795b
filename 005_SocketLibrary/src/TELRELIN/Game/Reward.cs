/*
 * Collects one quest's payout: money, EXP per EXP_TYPE, wallet points indexed by WalletType, extra
 * slot counts per SLOT_TYPE, and a sorted map from item to count. QuestManagerBase.GetReward fills
 * it. Accumulate merges rewards by adding element-wise, and BuildCollectAwardMessage turns the
 * totals into text.
 */
using System.Collections.Generic;
using System.Text;
using TELRELIN.GameData;

namespace TELRELIN.Game
{
    public class Reward
    {
        public enum SLOT_TYPE : byte
        {
            BAG = 0,
            BANK,
            SUPP_WEAPON,
            SUPP_SHIELD,
            /// <summary>
            /// MAX is not a slot; it sizes the Slots array, as EXP_TYPE.MAX sizes EXP.
            /// </summary>
            MAX
        }
        public enum EXP_TYPE : byte
        {
            MAIN = 0,
            JOB,
            GUILD,
            MAX
        }

        public _QUEST_ QuestData;
        public long Money;
        public string GiftName = string.Empty;
        public long[] EXP = new long[(int)EXP_TYPE.MAX];
        public long[] Points = new long[3];
        public uint[] Slots = new uint[(int)SLOT_TYPE.MAX];
        public readonly IDictionary<ItemRankData, int> RewardItems = new SortedList<ItemRankData, int>();

        public Reward()
        {
            this.QuestData = null;
        }

        public bool IsItemToGiftBox { get { return !string.IsNullOrEmpty(GiftName); } }

        public long this[WalletType type]
        {
            // The wallet type is cast straight to an index into Points, which has three entries,
            // so only WalletType values 0 to 2 fit.
            get { return Points[(int)type]; }
            set { Points[(int)type] = value; }
        }

        public uint SlotWeapon()
        {
            return Slots[(int)SLOT_TYPE.SUPP_WEAPON];
        }

        public uint SlotShield()
        {
            return Slots[(int)SLOT_TYPE.SUPP_SHIELD];
        }

        public long GEXP()
        {
            return EXP[(int)EXP_TYPE.GUILD];
        }

        public long JEXP()
        {
            return EXP[(int)EXP_TYPE.JOB];
        }


        public string BuildCollectAwardMessage()
        {
            // Each non-zero part is preceded by a line break, so a non-empty message starts with
            // one. Only money, free points, main EXP, and items whose _ITEM_ setting exists
            // appear, using format strings 192, 193, 195 and 196.
            var result = new StringBuilder();
            {
                long moneyValue = Money;
                if (moneyValue > 0)
                    result.AppendLine().Append(_STRING_.Format(192, moneyValue));
            }
            {
                long point_free = this[WalletType.Free];
                if (point_free > 0)
                    result.AppendLine().Append(_STRING_.Format(193, point_free));
            }
            {
                long EXPValue = EXP[(int)EXP_TYPE.MAIN];
                if (EXPValue > 0)
                    result.AppendLine().Append(_STRING_.Format(195, EXPValue));
            }

            foreach (var item in this.RewardItems)
            {
                var itemSize = _ITEM_.GetData(item.Key.ItemID);
                if (itemSize != null)
                    result.AppendLine().Append(_STRING_.Format(196, itemSize.pName)).Append(" x").Append(item.Value);
            }

            return result.ToString();
        }

        public void Accumulate(Reward rwd2)
        {
            for (int i = 0; i < this.EXP.Length; i++)
                this.EXP[i] += rwd2.EXP[i];
            this.Money += rwd2.Money;
            for (int i = 0; i < this.Points.Length; i++)
                this.Points[i] += rwd2.Points[i];
            for (int i = 0; i < this.Slots.Length; i++)
                this.Slots[i] += rwd2.Slots[i];
            foreach (var x in rwd2.RewardItems)
            {
                int getVal;
                // A missing key leaves getVal at 0, so new items are inserted and existing ones
                // have their counts added.
                this.RewardItems.TryGetValue(x.Key, out getVal);
                this.RewardItems[x.Key] = getVal + x.Value;
            }
        }
    }
}
