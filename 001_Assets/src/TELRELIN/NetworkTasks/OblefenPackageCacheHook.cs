using System;
using System.Linq;
using TELRELIN.Network;

namespace TELRELIN.NetworkTasks
{
    /// <summary>
    /// A request whose answer is kept until it expires, so that the same request asked again is answered from the cache.
    /// </summary>
    public class OblefenPackageCacheHook
    {
        public readonly ProtocolBase Request;
        public readonly DateTime Expire;
        public ProtocolBase Ack;

        private readonly byte[] m_RequestData;

        public OblefenPackageCacheHook(ProtocolBase request, DateTime expire, ProtocolBase ack)
        {
            Request = request;
            Expire = expire;
            Ack = ack;
            // The request is packed once here. IsSameRequest packs the other request and compares
            // the bytes, so requests match by value rather than by reference.
            m_RequestData = request.Pack();
        }

        public bool IsExpired
        {
            // Compared with local time, so Expire has to be given in DateTime.Now terms. A hook
            // whose Expire is at or before now is expired at once.
            get { return DateTime.Now >= Expire; }
        }

        /// <summary>
        /// The same protocol with the same values.
        /// </summary>
        public bool IsSameRequest(ProtocolBase request)
        {
            return request.ID == Request.ID && request.Pack().SequenceEqual(m_RequestData);
        }
    }
}
