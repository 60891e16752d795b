using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded objects kept by path for reuse, parked inactive under a node of their owner; past the soft limit,
/// the least recently used ones are destroyed.
/// </summary>
public class ObjectLruCachePool
{
    private readonly GameObject m_Owner;
    private readonly int m_SoftSizeLimit;
    private readonly Func<string, GameObject> m_LoadForCache;
    /// <summary>
    /// Each path maps to its node in m_UseOrder. The front is the most recently used entry and the
    /// back is evicted first. Both collections change together, only through Remove.
    /// </summary>
    private readonly Dictionary<string, LinkedListNode<KeyValuePair<string, GameObject>>> m_Entries = new Dictionary<string, LinkedListNode<KeyValuePair<string, GameObject>>>();
    private readonly LinkedList<KeyValuePair<string, GameObject>> m_UseOrder = new LinkedList<KeyValuePair<string, GameObject>>();
    private Transform m_Node;

    /// <summary>
    /// Name of the object under the owner that holds the cached objects.
    /// </summary>
    public string NodeName = "ObjectLruCachePool";

    public ObjectLruCachePool(GameObject owner, int cacheSoftSizeLimit, Func<string, GameObject> loadForCache = null)
    {
        m_Owner = owner;
        m_SoftSizeLimit = cacheSoftSizeLimit;
        m_LoadForCache = loadForCache;
    }

    /// <summary>
    /// The object cached for the path, loaded into the cache first if the pool has a loader; else null.
    /// </summary>
    public GameObject Get(string path)
    {
        LinkedListNode<KeyValuePair<string, GameObject>> entry;
        if (m_Entries.TryGetValue(path, out entry))
        {
            // The Unity null check catches an object destroyed from outside. Its stale entry is
            // dropped and the path is reloaded.
            if (entry.Value.Value != null)
            {
                m_UseOrder.Remove(entry);
                m_UseOrder.AddFirst(entry);
                return entry.Value.Value;
            }
            Remove(entry);
        }

        if (m_LoadForCache == null)
            return null;

        // A null load is not cached, so the next Get tries the loader again.
        GameObject loaded = m_LoadForCache(path);
        if (loaded != null)
            Put(path, loaded);
        return loaded;
    }

    public void Put(string path, GameObject go)
    {
        LinkedListNode<KeyValuePair<string, GameObject>> old;
        if (m_Entries.TryGetValue(path, out old))
        {
            // Putting a different object under an existing path destroys the old one. Putting the
            // same instance again only moves it to the front.
            if (old.Value.Value != null && old.Value.Value != go)
                UnityEngine.Object.Destroy(old.Value.Value);
            Remove(old);
        }

        // Under the inactive node the object is hidden. Get returns it still parented there.
        go.transform.parent = Node;
        m_Entries[path] = m_UseOrder.AddFirst(new KeyValuePair<string, GameObject>(path, go));

        // The entry is added first, then trimmed from the back. With a limit of 0 or less, even
        // the object just put is destroyed.
        while (m_UseOrder.Count > m_SoftSizeLimit)
        {
            LinkedListNode<KeyValuePair<string, GameObject>> last = m_UseOrder.Last;
            if (last.Value.Value != null)
                UnityEngine.Object.Destroy(last.Value.Value);
            Remove(last);
        }
    }

    private void Remove(LinkedListNode<KeyValuePair<string, GameObject>> entry)
    {
        m_UseOrder.Remove(entry);
        m_Entries.Remove(entry.Value.Key);
    }

    private Transform Node
    {
        get
        {
            // Created on first use. The Unity null check recreates the node if it was destroyed.
            if (m_Node == null)
            {
                var node = new GameObject(NodeName);
                node.SetActive(false);
                node.transform.parent = m_Owner.transform;
                m_Node = node.transform;
            }
            return m_Node;
        }
    }
}
