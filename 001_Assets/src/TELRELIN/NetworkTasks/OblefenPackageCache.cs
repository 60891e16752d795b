using System.Collections.Generic;
using TELRELIN.Network;

namespace TELRELIN.NetworkTasks
{
    /// <summary>
    /// The answers of the requests sent with NetworkTask.PostPacketCached.
    /// </summary>
    public class OblefenPackageCache
    {
        /// <summary>
        /// Hooks stay in the order they were added, so an incoming answer goes to the oldest hook
        /// still waiting for that protocol id.
        /// </summary>
        private readonly List<KeyValuePair<ProtocolID, OblefenPackageCacheHook>> m_Hooks = new List<KeyValuePair<ProtocolID, OblefenPackageCacheHook>>();

        /// <summary>
        /// The next protocol of the id that comes in is the answer to the hook's request.
        /// </summary>
        public void SetAckReceiver(ProtocolID ackId, OblefenPackageCacheHook hook)
        {
            // One hook per request: asking the same request again drops the earlier hook, and any
            // answer it kept, before the new hook is added.
            m_Hooks.RemoveAll(h => h.Value.IsSameRequest(hook.Request));
            m_Hooks.Add(new KeyValuePair<ProtocolID, OblefenPackageCacheHook>(ackId, hook));
        }

        /// <summary>
        /// Keeps a protocol that came in as the answer of the oldest request waiting for its id.
        /// </summary>
        public void SetCachedAck(ProtocolBase ack)
        {
            foreach (var hook in m_Hooks)
            {
                // A hook that already holds an answer is skipped, so two requests waiting on the
                // same id are filled in turn. An answer that no hook is waiting for is dropped.
                if (hook.Key == ack.ID && hook.Value.Ack == null)
                {
                    hook.Value.Ack = ack;
                    return;
                }
            }
        }

        /// <summary>
        /// The answer kept for the same request, or null.
        /// </summary>
        public ProtocolBase GetCachedAck(ProtocolBase request)
        {
            foreach (var hook in m_Hooks)
            {
                // Expired answers are never returned, even before Recycle removes them.
                if (hook.Value.Ack != null && !hook.Value.IsExpired && hook.Value.IsSameRequest(request))
                    return hook.Value.Ack;
            }
            return null;
        }

        /// <summary>
        /// Forgets the expired answers.
        /// </summary>
        public void Recycle()
        {
            m_Hooks.RemoveAll(h => h.Value.IsExpired);
        }

        public void Release()
        {
            m_Hooks.Clear();
        }
    }
}
