/*
 * Bundles the state of a stage: server and stage numbers, a login ID, a nested state record, and
 * six arrays of pet attributes, talkables, colliders, players, monsters and pets. All four
 * conversions walk these fields in the same fixed order after the base members. Adding or moving a
 * field therefore means changing PackMembers, UnpackMembers, DefaultToString and DefaultParse
 * together. A cached stage-definition object sits beside them; it is never packed or parsed and is
 * reached through StageData, keyed by stage.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	public class M2C_StageData : ProtocolBase
	{
		public uint MapServerID;
		public uint stage;
		public long login_id;
		public M2C_UpdateState state;
		/// <summary>
		/// Each array begins empty, so a message that is packed or printed before being filled
		/// passes no null to the array helpers.
		/// </summary>
		public M2C_PetAttrib[] pet_attrib = new M2C_PetAttrib[0];
		public M2C_Talkable[] talkables = new M2C_Talkable[0];
		public M2C_Collider[] colliders = new M2C_Collider[0];
		public M2C_Player[] players = new M2C_Player[0];
		public M2C_Monster[] monsters = new M2C_Monster[0];
		public M2C_Pet[] pets = new M2C_Pet[0];
		/// <summary>
		/// This field belongs to neither the binary form nor the text form. A copy produced by Load
		/// starts with its default value, whatever the sender held.
		/// </summary>
		protected TELRELIN.GameData._STAGE_ m_StageData;

		public M2C_StageData()
		{
			ID = ProtocolID.M2C_StageData;
		}

		public static M2C_StageData Load(byte[] d)
		{
			var p = new M2C_StageData();
			p.Unpack(d);
			return p;
		}

		public static M2C_StageData Load(string s)
		{
			var p = new M2C_StageData();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID) {
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_uint32(MapServerID);
			p.Pack_uint32(stage);
			p.Pack_int64(login_id);
			p.PackProtocolBase(state, false);
			// The six arrays follow in a fixed sequence. Each is read back by the matching
			// GetArray_ProtocolBase call with the same element type, so the lists cannot be
			// reordered on one side only.
			p.PackArray(pet_attrib);
			p.PackArray(talkables);
			p.PackArray(colliders);
			p.PackArray(players);
			p.PackArray(monsters);
			p.PackArray(pets);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
			if (unpackID) {
				ID = (ProtocolID)u.GetU32();
			}
			UnpackMembers(ref u);
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			MapServerID = u.Get_uint32();
			stage = u.Get_uint32();
			login_id = u.Get_int64();
			state = u.GetProtocolBase<M2C_UpdateState>(false);
			pet_attrib = u.GetArray_ProtocolBase<M2C_PetAttrib>();
			talkables = u.GetArray_ProtocolBase<M2C_Talkable>();
			colliders = u.GetArray_ProtocolBase<M2C_Collider>();
			players = u.GetArray_ProtocolBase<M2C_Player>();
			monsters = u.GetArray_ProtocolBase<M2C_Monster>();
			pets = u.GetArray_ProtocolBase<M2C_Pet>();
		}

		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) {
				sb.Insert(0, '{').Append("},");
			}
			// Example: MapServerID 2, stage 101 and login_id 4660 print as "2,65,1234," ahead of
			// the braced state and the six arrays.
			sb.AppendFormat("{0:x}", MapServerID).Append(',');
			sb.AppendFormat("{0:x}", stage).Append(',');
			sb.AppendFormat("{0:x}", login_id).Append(',');
			sb.Append('{').Append(state).Append("},");
			sb.Append(ArrayToString(pet_attrib)).Append(',');
			sb.Append(ArrayToString(talkables)).Append(',');
			sb.Append(ArrayToString(colliders)).Append(',');
			sb.Append(ArrayToString(players)).Append(',');
			sb.Append(ArrayToString(monsters)).Append(',');
			sb.Append(ArrayToString(pets)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) {
				return true;
			}
			if (p[0] == '{') {
				var q = p.Substring(1);
				if (base.DefaultParse(ref q)) {
					var b = q.IndexOf("},", StringComparison.Ordinal);
					if (b >= 0) {
						p = q.Substring(b + 2);
					}
				}
			}
			if (!ParseUInt(ref p, ref MapServerID)) return false;
			if (!ParseUInt(ref p, ref stage)) return false;
			if (!ParseLong(ref p, ref login_id)) return false;
			if (!ParseProtocol(ref p, out state)) return false;
			if (!ParseArray(ref p, out pet_attrib)) return false;
			if (!ParseArray(ref p, out talkables)) return false;
			if (!ParseArray(ref p, out colliders)) return false;
			if (!ParseArray(ref p, out players)) return false;
			if (!ParseArray(ref p, out monsters)) return false;
			if (!ParseArray(ref p, out pets)) return false;
			return true;
		}

		public TELRELIN.GameData._STAGE_ StageData {
			// Passes the cached m_StageData and stage to EnsureAvailable, along with m_StageData
			// by ref so the helper can store into the cache. The property returns whatever the
			// helper returns.
			get { return TELRELIN.GameData.Verification.EnsureAvailable(m_StageData, stage, ref m_StageData); }
		}
	}
}
