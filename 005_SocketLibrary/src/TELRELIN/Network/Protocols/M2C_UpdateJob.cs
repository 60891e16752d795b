// Auto Generated. Don't modify unless you know what you are doing.

using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network.Protocols;
using System;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// Message carrying a nested job record followed by a signed 64-bit AddExp value, in the same
	/// order in the binary and text forms.
	/// </summary>
	public class M2C_UpdateJob : ProtocolBase
	{
		public DB_JOB_DATA job;
		/// <summary>
		/// Packed after the job record and printed in hexadecimal, so 1000 appears as "3e8,".
		/// </summary>
		public Int64 AddExp;
		public M2C_UpdateJob()
		{
			// Each instance gets this ID when constructed, so both Load overloads return an object
			// that already carries it.
			ID = ProtocolID.M2C_UpdateJob;
		}

		static public M2C_UpdateJob Load(System.Byte[] d)
		{
			var ret = new M2C_UpdateJob();
			ret.Unpack(d);
			return ret;
		}

		static public M2C_UpdateJob Load(string s)
		{
			var ret = new M2C_UpdateJob();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			// Skip serialize protocol ID if needed.

			var packer = new BinaryPacker();

			if (packID)
			{
				// A true packID puts the 32-bit ID ahead of the members, and the reader must pass
				// a matching unpackID.
				packer.PackU32((UInt32)this.ID);
			}

			this.PackMembers(ref packer);

			return packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// job is written first with the same false flag that GetProtocolBase uses when
			// UnpackMembers reads it back, and AddExp follows it.
			p.PackProtocolBase(job, false);
			p.Pack_int64(AddExp);
		}

		public override Int32 DefaultUnpack(Byte[] d, bool unpackID)
		{
			// Skip deserialize protocol ID if needed.

			var unpacker = new BinaryUnpacker(d);

			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}

			this.UnpackMembers(ref unpacker);
			// Returns the unpacker's Index after AddExp has been read.
			return unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			job = u.GetProtocolBase<DB_JOB_DATA>(false);
			AddExp = u.Get_int64();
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
			// The job record's text goes inside braces with a trailing comma, ahead of AddExp.
			sb.Append('{').Append(job).Append("},");
			sb.AppendFormat("{0:x}", AddExp).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref String p)
		{
			if(String.IsNullOrEmpty(p))
			{
				// When p is null or empty, the method reports success and leaves both fields
				// untouched.
				return true;
			}

			if(p[0] == '{')
			{
				string tmp = p.Substring(1);
				if(base.DefaultParse(ref tmp))
				{
					int iEnd = tmp.IndexOf("},", StringComparison.Ordinal);
					if( iEnd >= 0 )
					{
						// After the base parse succeeds, p keeps only the text that follows the
						// first "},".
						p = tmp.Substring(iEnd + 2);
					}
				}
			}

			// job, an out argument, is replaced on every return of ParseProtocol, and AddExp is
			// read only when that step succeeds.
			if(!ParseProtocol(ref p, out job)) return false;
			if(!ParseLong(ref p, ref AddExp)) return false;
			return true;
		}


	} // class M2C_UpdateJob
} // namespace TELRELIN.Network.Protocols
