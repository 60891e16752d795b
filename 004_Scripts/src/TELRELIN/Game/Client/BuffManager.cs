/*
 * Tracks the buffs of one player, keyed by buff id. Load replaces the whole set. An update
 * protocol inserts or overwrites entries whose target is this player's login id. A remove protocol
 * deletes the listed ids, and CanCost only tests whether an id is present.
 */
using System.Collections.Generic;

using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
    public class BuffManager
    {
        readonly PlayerParams Character;

        public BuffManager(PlayerParams character)
        {
            Character = character;
        }

        readonly IDictionary<uint, DB_BUFF_DATA> BuffID2Data = new Dictionary<uint, DB_BUFF_DATA>();

        public IEnumerable<DB_BUFF_DATA> Datas { get { return BuffID2Data.Values; } }

        /// <summary>
        /// Whether the player holds the buff a skill costs.
        /// </summary>
        public bool CanCost(uint buffID)
        {
            return BuffID2Data.ContainsKey(buffID);
        }

        public void Load(DB_BUFF_DATA[] buffs)
        {
            BuffID2Data.Clear();
            // A later duplicate buff id in the array overwrites the earlier one.
            for (int i = 0; i < buffs.Length; i++)
                BuffID2Data[buffs[i].buff] = buffs[i];
        }

        public void Receive(M2C_UpdateBuffs protocol)
        {
            // Targets and Buffs are read as parallel arrays, so index i pairs a target with its
            // buff.
            for (int i = 0; i < protocol.Targets.Length; i++)
            {
                if (protocol.Targets[i] != Character.m_lLoginID)
                    continue;

                // The indexer inserts a new buff or replaces the existing one with the same id.
                BuffID2Data[protocol.Buffs[i].buff] = protocol.Buffs[i];
            }
        }

        public void Receive(M2C_RemoveBuff protocol)
        {
            if (protocol.target == Character.m_lLoginID)
            {
                foreach (var buff in protocol.buffs)
                    BuffID2Data.Remove(buff);
            }
        }

    }

}
