/*
 * Carries the ids of selected items in the protocol's binary and text forms. It answers which
 * magic group replaces which by looking each id up in the equipment skill-replacement settings.
 * The query methods re-read ItemIds and repeat the lookups on every call, skip ids without a
 * setting, and let the first match in array order win.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// The equipment items whose skill replacement (_EQUIP_SKILL_REPLACE_, keyed by item id) the player selected
    /// </summary>
    public class DB_EQUIP_SKILL_REPLACE_DATA
        : ProtocolBase
    {
        /// <summary>
        /// Starts empty rather than null, so the queries yield nothing on an instance that was
        /// never loaded.
        /// </summary>
        public uint[] ItemIds = new uint[0];

        public DB_EQUIP_SKILL_REPLACE_DATA()
        {
            ID = ProtocolID.DB_EQUIP_SKILL_REPLACE_DATA;
        }

        public static DB_EQUIP_SKILL_REPLACE_DATA Load(byte[] d)
        {
            var v = new DB_EQUIP_SKILL_REPLACE_DATA();
            v.Unpack(d);
            return v;
        }

        public static DB_EQUIP_SKILL_REPLACE_DATA Load(string s)
        {
            var v = new DB_EQUIP_SKILL_REPLACE_DATA();
            v.Parse(s);
            return v;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                // The id goes first only when packID is set, and DefaultUnpack must be called with
                // the same flag to read it back.
                p.PackU32((UInt32)ID);
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Stays in the same position as the read in UnpackMembers, since the unpacker reads
            // fields back in the order they were written.
            p.PackArray(this.ItemIds);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.ItemIds = u.GetArray_uint();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            sb.Append(ProtocolBase.ArrayToString(this.ItemIds)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                var subP = p.Substring(1);
                if (base.DefaultParse(ref subP))
                {
                    // Once the base members are parsed, the rest starts past the first '},'. If
                    // the base parse fails or no '},' remains, p keeps its leading brace and the
                    // array is parsed from the original text.
                    var index = subP.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = subP.Substring(index + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseArray(ref p, out this.ItemIds)) { return false; }
            return true;
        }

        private IEnumerable<_EQUIP_SKILL_REPLACE_> Selected
        {
            get
            {
                // Each id is looked up on every enumeration, and ids the setting table lacks are
                // dropped. For example, ItemIds {5, 9}, where only 9 has a setting (original group
                // 100, target 200), yields just item 9's setting.
                return this.ItemIds
                    .Select(itemId => _GAME_SETTING_<uint, _EQUIP_SKILL_REPLACE_>.GetData(itemId))
                    .Where(setting => setting != null);
            }
        }

        /// <summary>
        /// Gives the group that replaces originalGroup, if a selected item replaces it
        /// </summary>
        public bool TryReplace(uint originalGroup, ref uint targetGroup)
        {
            // With that example, TryReplace(100, ref t) sets t to 200 and returns true. On a miss,
            // targetGroup keeps whatever the caller passed in.
            var setting = this.Selected.FirstOrDefault(s => s.OriginalMagicGroup == originalGroup);
            if (setting == null)
            {
                return false;
            }
            targetGroup = setting.TargetMagicGroup;
            return true;
        }

        /// <summary>
        /// Gives the group that targetGroup replaces, if a selected item put it in place
        /// </summary>
        public bool TryReverse(uint targetGroup, out uint originalGroup)
        {
            var setting = this.Selected.FirstOrDefault(s => s.TargetMagicGroup == targetGroup);
            // The out value must be set on every path, so a miss gives 0. In the example,
            // TryReverse(200, out g) gives g = 100.
            originalGroup = setting == null ? 0 : setting.OriginalMagicGroup;
            return setting != null;
        }

        public bool IsTargetGroup(uint group)
        {
            return this.Selected.Any(s => s.TargetMagicGroup == group);
        }
    }
}
