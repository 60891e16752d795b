/*
 * Two-level caching for effects. EffectCache maps a setting key to one per-setting cache object
 * and keeps at most a fixed number, evicting in creation order. EffectDataCache, inside those
 * objects, maps a key derived from the effect to a value, and the first write wins.
 * EffectCacheBase supplies the two key functions.
 */
using System;
using System.Collections.Generic;
using TELRELIN;
using UnityEngine;

public abstract class EffectCache<TCache> where TCache : EffectCacheBase
{
    private readonly int m_PoolMaxSize;

    protected EffectCache(int poolSize)
    {
        m_PoolMaxSize = poolSize;
    }

    public abstract TCache Create();

    private void PoolRemove()
    {
        if (m_Pool.Count == 0)
        {
            return;
        }

        ulong key = m_Pool.Dequeue();
        Release(CachedData[key]);
        CachedData.Remove(key);
    }

    private void PoolAdd(ulong key)
    {
        m_Pool.Enqueue(key);
    }

    public void Clear()
    {
        m_Pool.Clear();
        foreach (KeyValuePair<ulong, TCache> pair in CachedData)
        {
            Release(pair.Value);
        }
        CachedData.Clear();
    }

    public bool IsPoolFull()
    {
        return m_Pool.Count >= m_PoolMaxSize;
    }

    /// <summary>
    /// A hit returns the existing entry. A miss evicts the earliest-created entry when the pool is
    /// full, then creates and registers a new one. Eviction follows creation order, not use: with
    /// size 5, the sixth distinct key releases the first.
    /// </summary>
    public TCache By(EffectBase eb)
    {
        ulong key = eb.Setting.Key;
        TCache cache;
        if (CachedData.TryGetValue(key, out cache))
        {
            return cache;
        }

        if (IsPoolFull())
        {
            PoolRemove();
        }

        cache = Create();
        CachedData[key] = cache;
        PoolAdd(key);

        return cache;
    }

    public virtual void Release(TCache data)
    {
    }

    private readonly Queue<ulong> m_Pool = new Queue<ulong>();
    private readonly Dictionary<ulong, TCache> CachedData = new Dictionary<ulong, TCache>();
}

public abstract class EffectCacheBase
{
    protected EffectCacheBase()
    {
    }

    public static ulong GetDataKeyByTime(EffectBase effectBase)
    {
        return effectBase.GetTimeIndex();
    }

    /// <summary>
    /// Layout: time index in the bits above 16, model type in bits 8–15, direction in bits 0–7.
    /// Time index 3, model type 2 and direction 1 give 0x030201. Without a character both low bytes
    /// stay zero and the setting id is logged.
    /// </summary>
    public static ulong GetDataKeyByModel(EffectBase effectBase)
    {
        uint timeIndex = effectBase.GetTimeIndex();
        ulong key = (ulong) timeIndex << 8;

        if (effectBase.StageChar)
        {
            key |= (byte) effectBase.GetModelType();
        }
        else
        {
            TELRELIN.Logger.Instance.Warning(new { effectBase.Setting.id });
        }

        key <<= 8;
        if (effectBase.StageChar)
        {
            key |= (byte) effectBase.StageChar.Direction;
        }

        return key;
    }
}

public class EffectDataCache<TData> : EffectCacheBase
{
    private readonly Func<EffectBase, ulong> m_DataKeyGenerator;

    public readonly Dictionary<ulong, TData> CachedData;

    public EffectDataCache(Func<EffectBase, ulong> dataKeyGenerator)
    {
        CachedData = new Dictionary<ulong, TData>();
        m_DataKeyGenerator = dataKeyGenerator;
    }

    public void Clear()
    {
        CachedData.Clear();
    }

    public TData Get(EffectBase eb)
    {
        ulong key = m_DataKeyGenerator(eb);
        TData ret;
        // A missing key yields the type's default, which is null for reference types.
        CachedData.TryGetValue(key, out ret);

        return ret;
    }

    /// <summary>
    /// The first save for a key wins, and later saves for the same key are ignored.
    /// </summary>
    public void Save(EffectBase eb, TData data)
    {
        ulong key = m_DataKeyGenerator(eb);
        if (!CachedData.ContainsKey(key))
        {
            CachedData[key] = data;
        }
    }

    public bool Have(EffectBase eb)
    {
        ulong key = m_DataKeyGenerator(eb);
        return CachedData.ContainsKey(key);
    }
}
