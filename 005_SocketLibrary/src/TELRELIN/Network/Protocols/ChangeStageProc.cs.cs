/*
 * Defines C2M_ChangeStage, a message with stageId, tag and isQuestWarpChecking. Its binary form is
 * the optional 32-bit ID, the base members, then the three fields in that order. Its text form
 * writes the two numbers in lower-case hex and the flag as 1 or 0, each followed by a comma, and
 * DefaultParse reads them back in the same order.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	#region C2M_ChangeStage
	public class C2M_ChangeStage : ProtocolBase
	{
		public uint	stageId	; // 뒈暠Id
		public byte	tag	; // 뒈暠Id
		public bool	isQuestWarpChecking	; // 뒈暠Id

		public C2M_ChangeStage()
		{
			ID = ProtocolID.C2M_ChangeStage;
		}

		/// <summary>
		/// bytes단竟괺횅럿쀼돨MSG_C2M_ChangeStage뚠진
		/// </summary>
		public static C2M_ChangeStage Load(byte[] d)
		{
			C2M_ChangeStage p = new C2M_ChangeStage();
			p.Unpack(d);
			return p;
		}

		/// <summary>
		/// string단竟괺횅럿쀼돨MSG_C2M_ChangeStage뚠진
		/// </summary>
		public static C2M_ChangeStage Load(string s)
		{
			C2M_ChangeStage p = new C2M_ChangeStage();
			p.Parse(s);
			return p;
		}

        #region DefaultHandle
        public override byte[] DefaultPack(bool packID)
        {
            var p = new TELRELIN.Network.BinaryPacker();
            if(packID) p.PackU32((uint)this.ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_uint32(this.stageId);
			p.Pack_byte(this.tag);
			// The flag is packed after tag. Adding a field anywhere but the end of both
			// PackMembers and UnpackMembers would shift every later value.
			p.Pack_boolean(this.isQuestWarpChecking);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var bp = new TELRELIN.Network.BinaryUnpacker(d);
			if (unpackID) this.ID = (ProtocolID)bp.GetU32();
			UnpackMembers(ref bp);
			return bp.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.stageId = u.Get_uint32();
			this.tag = u.Get_byte();
			this.isQuestWarpChecking = u.Get_boolean();
		}

		public override string DefaultToString()
		{
			var sbpt = ProtocolStringBuilderCache.Acquire( 128 )
				.Append(base.DefaultToString());
			if (sbpt.Length > 0) sbpt.Insert(0, '{').Append("},");

			sbpt.AppendFormat("{0:x}", this.stageId).Append(',');
			sbpt.AppendFormat("{0:x}", this.tag).Append(',');
			// Example: stageId 300, tag 2 and the flag set give "12c,2,1,".
			sbpt.Append(this.isQuestWarpChecking ? "1," : "0,");

			return ProtocolStringBuilderCache.GetStringAndRelease(sbpt);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{') {
				var substr = p.Substring(1);
				if (base.DefaultParse(ref substr)) {
					var i = substr.IndexOf("},", StringComparison.Ordinal);
					if (i >= 0) p = substr.Substring(i + 2);
				}
			}
						if (!ParseUInt(ref p, ref this.stageId)) return false;
						if (!ParseByte(ref p, ref this.tag)) return false;
						// The parsers run stageId, tag, flag, as written; the first failure
						// returns false and leaves the later fields unchanged.
						if (!ParseBool(ref p, ref this.isQuestWarpChecking)) return false;
			return true;
		}
        #endregion
	}
	#endregion
}
