/*
 * Caches pool-draw group settings by Id and the player's draw records by GroupId. Handle replaces
 * both from a server reply, and UpdateRecord overwrites a single record.
 */
using System.Collections.Generic;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
    public class PoolDrawManager
    {
        protected readonly IDictionary<uint, DB_POOL_DRAW_GROUP> Settings = new Dictionary<uint, DB_POOL_DRAW_GROUP>();
        protected readonly IDictionary<uint, DB_POOL_DRAW_RECORD> Records = new Dictionary<uint, DB_POOL_DRAW_RECORD>();

        public PoolDrawManager() { }

        public DB_POOL_DRAW_GROUP GetSetting(uint id)
        {
            return Settings.TryGetValue(id, out var result) ? result : null;
        }

        public void LoadSetting(DB_POOL_DRAW_GROUP[] datas)
        {
            // Replaces all settings; Dictionary.Add throws on a repeated Id, so ids in the array
            // must be unique, and the same holds for GroupId in LoadRecord.
            Settings.Clear();
            foreach (var data in datas)
             Settings.Add(data.Id, data);
        }

        public DB_POOL_DRAW_RECORD GetRecord(uint groupId)
        {
            // Returns null when the group has no record.
            Records.TryGetValue(groupId, out var result);
            return result;
        }

        public void LoadRecord(DB_POOL_DRAW_RECORD[] datas)
        {
            Records.Clear();
            foreach (var data in datas)
                Records.Add(data.GroupId, data);
        }

        public void Handle(M2C_RequestPoolDrawData protocol)
        {
            LoadSetting(protocol.Settings);
            LoadRecord(protocol.Records);
        }

        public void UpdateRecord(DB_POOL_DRAW_RECORD data)
        {
            // Adds or overwrites the record for its GroupId.
            Records[data.GroupId] = data;
        }
    }
}
