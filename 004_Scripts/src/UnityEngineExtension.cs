/*
 * Extension helpers for Unity objects. They get or add components, parent a transform while
 * resetting its local values, copy objects, destroy components and children, log and sum
 * asset-bundle hashes, list children and scale vectors per axis. Component and GameObject
 * overloads forward to the GameObject or Transform versions.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using UnityEngine;

using TELRELIN;
using TELRELIN.Utilities;

public static class UnityEngineExtension
{
    #region GetOrAddComponent

    public static T GetOrAddComponent<T>(this Component c) where T : Component
    {
        return c.gameObject.GetOrAddComponent<T>();
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        var t = go.GetComponent<T>();

        // Unity's == null is also true for a destroyed component, in which case a new one is
        // added.
        return t == null
            ? go.AddComponent<T>()
            : t;
    }

    #endregion

    public static void InitializeTransform(this Component self, Transform parent,
                                           Vector3? localPosition = null, Vector3? localRotation = null, Vector3? localScale = null)
    {
        self.transform.InitializeTransform(parent, localPosition, localRotation, localScale);
    }

    public static void InitializeTransform(this Component self, GameObject parent,
                                           Vector3? localPosition = null, Vector3? localRotation = null, Vector3? localScale = null)
    {
        self.transform.InitializeTransform(parent.transform, localPosition, localRotation, localScale);
    }

    public static void InitializeTransform(this GameObject self, GameObject parent,
                                           Vector3? localPosition = null, Vector3? localRotation = null, Vector3? localScale = null)
    {
        self.transform.InitializeTransform(parent.transform, localPosition, localRotation, localScale);
    }

    public static void InitializeTransform(this Transform self, Transform parent, Vector3? localPosition = null, Vector3? localRotation = null, Vector3? localScale = null)
    {
        // The layer is copied from the parent unless the object has a UIPanel.
        if (self.GetComponent<UIPanel>() == null)
            NGUITools.SetLayer(self.gameObject, parent.gameObject.layer);

        // The parent is set first so that the following local values are relative to the new
        // parent.
        self.parent = parent;
        // An omitted position or rotation resets to zero or identity, but an omitted scale is left
        // as it was.
        self.localPosition = localPosition.HasValue ? localPosition.Value : Vector3.zero;
        // The rotation is given as Euler angles in degrees.
        self.localRotation = Quaternion.Euler(localRotation ?? Vector3.zero);

        if (localScale.HasValue)
            self.localScale = localScale.Value;
    }

    public static void SetActive(this Component c, bool active)
    {
        c.gameObject.SetActive(active);
    }

    public static T Duplicate<T>(this T source, bool keepOriginalName = false) where T : UnityEngine.Object
    {
        // Instantiate appends "(Clone)" to the name, and keepOriginalName restores the source's
        // name.
        var newObj = UnityEngine.Object.Instantiate(source);
        if (keepOriginalName)
            newObj.name = source.name;
        return newObj;
    }

    public static void DestroyComponentIfGot<T>(this Component c) where T : Component
    {
        c.gameObject.DestroyComponentIfGot<T>();
    }

    public static void DestroyComponentIfGot<T>(this GameObject go) where T : Component
    {
        var t = go.GetComponent<T>();

        // Destroy takes effect at the end of the frame, not immediately.
        if (t != null)
            UnityEngine.Object.Destroy(t);
    }

    public static void DestroyChildrenObjects(this GameObject go)
    {
        go.transform.DestroyChildrenObjects();
    }

    public static void DestroyChildrenObjects(this Component c)
    {
        c.transform.DestroyChildrenObjects();
    }

    public static void DestroyChildrenObjects(this Transform transform)
    {
        // Because Destroy is deferred, childCount stays the same during the loop. DetachChildren
        // then unparents the children at once, so childCount reads 0 straight away.
        for (int i = 0; i < transform.childCount; ++i)
            UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);

        transform.DetachChildren();
    }

    public static void Dump(this AssetBundleManifest manifest)
    {
        var builder = new System.Text.StringBuilder().AppendLine("AssetBundleManifest");

        foreach (var bundleName in manifest.GetAllAssetBundles())
        {
            // Bundles whose names start with "map" are left out of the log.
            if (bundleName.StartsWith("map", StringComparison.Ordinal))
                continue;
            builder.Append(bundleName).Append(": ").Append(manifest.GetAssetBundleHash(bundleName)).AppendLine();
        }

        TELRELIN.Logger.Instance.Notice(builder);
    }

    public static uint TotalHash(this AssetBundleManifest manifest)
    {
        // Reads non-public Hash128 fields named m_u32_* through reflection. If no field matches,
        // every hash sums to 0.
        var flags = BindingFlags.Instance
            | BindingFlags.NonPublic
            ;
        FieldInfo[] fields = typeof(Hash128).GetFields(flags)
            .Where(f => f.Name.StartsWith("m_u32_", StringComparison.Ordinal))
            .ToArray();

        // Uses unchecked uint addition, so a sum above uint.MaxValue wraps around.
        Func<Hash128, uint> sumHash = (h) => fields.Select(f => (uint)f.GetValue(h)).Aggregate(0u, (s, v) => s + v);

        // Addition does not depend on order, so bundle order does not change the result.
        var sum = manifest.GetAllAssetBundles().Select(b => sumHash(manifest.GetAssetBundleHash(b))).Aggregate(0u, (s, v) => s + v);

        return sum;
    }

    /// <summary>
    /// Lazy, so children are read only when the result is enumerated and filter runs once per child
    /// at that point.
    /// </summary>
    public static IEnumerable<GameObject> GetChildrens(this GameObject go, Func<GameObject, bool> filter = null)
    {
        for (var i = 0; i < go.transform.childCount; i++)
        {
            var child = go.transform.GetChild(i).gameObject;
            if (filter == null || filter(child))
                yield return child;
        }
    }

    public static Vector3 Multiply(this Vector3 v, float x, float y, float? z = null)
    {
        // A null z leaves v.z unscaled. For example, (1,2,3).Multiply(2,2) gives (2,4,3).
        return new Vector3(v.x * x, v.y * y, z.HasValue ? v.z * z.Value : v.z);
    }
}
