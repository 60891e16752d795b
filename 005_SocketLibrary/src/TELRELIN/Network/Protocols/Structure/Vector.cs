/*
 * Represents a point or offset on the x–z plane, with no y component, and converts it between
 * binary and text like the other records. Unit builds vectors from angles, and two tests check
 * whether a position lies within a square or circle around a center. Both tests enlarge the area
 * by the target's size.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    public class Vector
        : ProtocolBase
    {
        public float x;
        public float z;

        public Vector()
        {
            ID = ProtocolID.Vector;
        }

        public static Vector Load(byte[] d)
        {
            var v = new Vector();
            v.Unpack(d);
            return v;
        }

        public static Vector Load(string s)
        {
            var v = new Vector();
            v.Parse(s);
            return v;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((UInt32)ID);
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Each coordinate goes through Pack_single and comes back through Get_single, x before
            // z.
            p.Pack_single(this.x);
            p.Pack_single(this.z);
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
            this.x = u.Get_single();
            this.z = u.Get_single();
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
            // Floats are written as decimals, not hex, using the current culture's number format.
            sb.Append(this.x).Append(',');
            sb.Append(this.z).Append(',');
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
                    var index = subP.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = subP.Substring(index + 2);
                    }
                }
            }
            if (!ProtocolBase.ParseFloat(ref p, ref this.x)) { return false; }
            if (!ProtocolBase.ParseFloat(ref p, ref this.z)) { return false; }
            return true;
        }

        public Vector(float x, float z)
            : this()
        {
            this.x = x;
            this.z = z;
        }

        public static Vector zero
        {
            // A new instance is made on every read, so changing one returned zero never affects
            // another.
            get { return new Vector(0, 0); }
        }

        /// <summary>
        /// The unit vector of a direction given in degrees (0 up the z axis, 90 right along x, as StageChar.Direction reads them)
        /// </summary>
        public static Vector Unit(float degree)
        {
            double rad = degree * Math.PI / 180;
            // Sine goes to x and cosine to z, so 30 degrees gives about (0.5, 0.866).
            return new Vector((float)Math.Sin(rad), (float)Math.Cos(rad));
        }

        /// <summary>
        /// Whether pos lies in the square around center spanned by range (x, z), widened by the target's own size
        /// </summary>
        public static bool PointInSquare(Vector center, Vector range, float targetSize, Vector pos)
        {
            // range holds half-widths: center (0,0), range (2,1) and size 0.5 accept pos (2.3,
            // 1.4), since 2.3 ≤ 2.5 and 1.4 ≤ 1.5.
            return Math.Abs(pos.x - center.x) <= range.x + targetSize
                && Math.Abs(pos.z - center.z) <= range.z + targetSize;
        }

        /// <summary>
        /// Whether pos lies in the circle around center of the radius range, widened by the target's own size
        /// </summary>
        public static bool PointInCircle(Vector center, Vector range, float targetSize, Vector pos)
        {
            // The larger of range.x and range.z becomes the radius, so range (3,1) with size 1
            // gives 4.
            float radius = Math.Max(range.x, range.z) + targetSize;
            float dx = pos.x - center.x, dz = pos.z - center.z;
            // Squared distances are compared to avoid a square root: pos (3,3) gives 18 against 16
            // and lies outside.
            return dx * dx + dz * dz <= radius * radius;
        }
    }
}
