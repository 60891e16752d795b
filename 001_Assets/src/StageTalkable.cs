/*
 * Builds and runs a talkable stage object from an M2C_Talkable message. Create checks the object
 * type and places it under StageWnd. SetData then loads the model, shadow, name label and optional
 * quest-board dialog, sizes a box collider from renderer bounds and adds outline shaders. A click
 * posts a talk request. Fadeout swaps materials for transparent copies, fades them over one second
 * and destroys the object, and OnDestroy destroys those copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Network.Protocols;
using UnityEngine;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;

public class StageTalkable : StageObj
{
    public GameObject m_GO;
    public MeshRenderer m_Shadow;
    protected PlayerInfo m_Info;
    protected _OBJECT_ Setting = null;
    protected float m_Height;
    /// <summary>
    /// Top y of the tallest renderer bound measured in SetData, or 0 when there are no renderers.
    /// </summary>
    public override float Height { get { return m_Height; } }
    public byte Tag { get; protected set; }

    /// <summary>
    /// Transparent material copies keyed by source material name, so a material shared by several
    /// renderers is cloned only once.
    /// </summary>
    protected SortedList<string, Material> m_TransparencyMats = new SortedList<string, Material>();

    public static StageTalkable Create(M2C_Talkable data)
    {
        // Returns null when ObjectData is missing or is not TALKABLE, so callers must handle null.
        if (data.ObjectData == null || data.ObjectData.cType != TELRELIN.Game.StageSyatem.ObjectType.TALKABLE)
        {
            Logger.Instance.Warning("Create stage talkable#{0} but setting empty.", data.id);
            return null;
        }

        StageTalkable talkable = new GameObject().AddComponent<StageTalkable>();
        // Name reads "pName #stage-tag".
        talkable.name = string.Format("{2} #{0}-{1}", data.ObjectData.uStage, data.ObjectData.tag, data.ObjectData.pName);
        talkable.gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        talkable.transform.parent = StageWnd.Instance.transform;

        // Only x and z come from the data; y is fixed at 0.
        talkable.transform.position = new Vector3(data.ObjectData.pos.x, 0, data.ObjectData.pos.z);
        talkable.SetData(data);

        return talkable;
    }

    private static bool IsQuestBoard(_OBJECT_ setting)
    {
        // Exactly two stage/tag pairs count as a quest board: stage 10 or 120, each with tag 110.
        if (setting.uStage == 10 && setting.tag == 110)
            return true;
        if (setting.uStage == 120 && setting.tag == 110)
            return true;
        return false;
    }

    public void SetData(M2C_Talkable data)
    {
        base.SetData();
        _OBJECT_ setting = Setting = data.ObjectData;
        id = data.id;
        m_GO = DataLoadManager.Instance.LoadModel(setting.pPrefab);
        if (m_GO != null)
        {
            NGUITools.SetLayer(m_GO.gameObject, base.gameObject.layer);
            m_GO.transform.parent = base.transform;
            m_GO.transform.localPosition = Vector3.zero;
            m_GO.transform.rotation = Quaternion.Euler(0, setting.nDirection, 0);
            m_GO.SetActive(true);
        }
        else
        {
            // On load failure an empty object named after the prefab stands in, so later code
            // still has an m_GO. It has no renderers, so the height falls back to 0.
            Logger.Instance.Error("Load talkable(stage{0}tag{1}) model fail: {2}", setting.uStage, setting.tag, setting.pPrefab);
            m_GO = new GameObject(setting.pPrefab);
            m_GO.layer = base.gameObject.layer;
            m_GO.transform.parent = base.transform;
            m_GO.transform.localPosition = Vector3.zero;
            m_GO.transform.rotation = Quaternion.Euler(0, setting.nDirection, 0);
        }

        m_Shadow = DataLoadManager.Instance.LoadComponent<MeshRenderer>("Others/shadow/shadow");
        m_Shadow.gameObject.layer = base.gameObject.layer;
        m_Shadow.transform.parent = base.transform;
        // The shadow sits 100 units along the stage camera's forward axis. A y scale of 0 flattens
        // it, and queue 2001 on the shared material draws it just after ordinary geometry for
        // every user of that material.
        m_Shadow.transform.localPosition = Cameras.Instance.CameraStage.transform.rotation * (Vector3.forward * 100);
        m_Shadow.transform.localScale = new Vector3(20, 0, 20);
        m_Shadow.GetComponent<MeshRenderer>().sharedMaterial.renderQueue = 2001;

        // The label is created only once, so a repeated SetData keeps the first name; its
        // visibility is set at end of frame through SetName.
        if (m_Info == null)
        {
            m_Info = DataLoadManager.Instance.LoadComponent<PlayerInfo>("Stage/PlayerInfo");
            m_Info.transform.parent = base.transform;
            NGUITools.SetLayer(m_Info.gameObject, Cameras.Instance.CameraStageUI.gameObject.layer);
            m_Info.m_NameText.text = setting.pName;
            m_Info.m_NameText.color = Color.green;
        }
        StartCoroutine(WaitFrameToSetName());

        // 任务面板为特殊
        if (IsQuestBoard(setting))
        {
            // The quest-board shadow follows the model's rotation, is stretched to 48 on z, and
            // gets a Dialog child.
            m_Shadow.transform.localRotation = m_GO.transform.localRotation;
            m_Shadow.transform.localScale = new Vector3(20f, 0f, 48f);
            
            var quest = DataLoadManager.Instance.LoadComponent<Dialog>("Others/Dialog");
            NGUITools.SetLayer(quest.gameObject, Cameras.Instance.CameraStageUI.gameObject.layer);
            quest.transform.parent = base.transform;
        }

        // Starting from the extremes, the loops take the highest bound top and lowest bound bottom
        // over skinned and plain mesh renderers.
        m_Height = Single.MinValue;
        float minY = Single.MaxValue;
        Tag = setting.tag;
        foreach (SkinnedMeshRenderer smr in m_GO.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            if (m_Height < smr.bounds.max.y)
            {
                m_Height = smr.bounds.max.y;
            }

            if (minY > smr.bounds.min.y)
                minY = smr.bounds.min.y;
        }

        foreach (MeshRenderer smr in m_GO.GetComponentsInChildren<MeshRenderer>())
        {
            if (m_Height < smr.bounds.max.y)
            {
                m_Height = smr.bounds.max.y;
            }

            if (minY > smr.bounds.min.y)
                minY = smr.bounds.min.y;
        }

        // With no renderers minY stays above m_Height, so both reset to 0 and the collider has
        // zero height.
        if (minY > m_Height)
            m_Height = minY = 0f;

        var col = gameObject.AddComponent<BoxCollider>();
        if (setting.ColliderModify)
        {
            // The two-argument Vector3 leaves z at 0 in both branches.
            col.size = new Vector3(setting.Width, setting.Height);
            col.center = new Vector3(setting.X, setting.Y);
        }
        else
        {
            // Example: bounds from y 0 to 2.5 give size (fRange, 2.5) and center (0, 1.25).
            col.size = new Vector3(setting.fRange, m_Height - minY);
            col.center = new Vector3(0, (m_Height + minY) / 2);
        }

        Animation anim = m_GO.GetComponent<Animation>();
        // The idle "fp" clip loops only if the model has it.
        if (anim != null && anim["fp"] != null)
        {
            anim["fp"].wrapMode = WrapMode.Loop;
            anim.Play("fp");
        }

        foreach (SkinnedMeshRenderer smr in m_GO.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            AppendOutlineShader(smr);
        }

        foreach (MeshRenderer mr in m_GO.GetComponentsInChildren<MeshRenderer>())
        {
            AppendOutlineShader(mr);
        }
    }

    public override void SetName()
    {
        if (m_Info != null)
            m_Info.m_NameText.gameObject.SetActive(GamePrefs.ShowPlayerName);
    }

    IEnumerator WaitFrameToSetName()
    {
        yield return new WaitForEndOfFrame();
        SetName();
    }

    public void OnClick()
    {
        // Requests talk only while enabled and with a positive id.
        if (this.enabled && id > 0)
        {
            NetworkTask.PostPacket(new C2M_RequestTalk()
            {
                id = this.id
            });
        }
    }

    public void ForeachRenderer(Action<Renderer> func)
    {
        foreach (SkinnedMeshRenderer renderer in m_GO.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            func(renderer);
        }

        foreach (MeshRenderer renderer in m_GO.GetComponentsInChildren<MeshRenderer>())
        {
            func(renderer);
        }
    }

    /// <summary>
    /// Returns the cached copy for this name; otherwise clones the material, keeps its name,
    /// switches to the alpha-blend shader and caches it.
    /// </summary>
    public Material CreateTransparencyMaterial(Material mat)
    {
        Material result;
        if (m_TransparencyMats.TryGetValue(mat.name, out result))
        {
            return result;
        }

        result = new Material(mat);
        result.name = mat.name;
        result.shader = Shader.Find("FY/NpcAlphaBlend");
        m_TransparencyMats.Add(mat.name, result);

        return result;
    }

    public override IEnumerator Fadeout()
    {
        // Only materials using "FY/NpcGeometry" are replaced; the rest stay as they are.
        ForeachRenderer(r =>
        {
            var mats = new List<Material>(r.sharedMaterials);
            for (int matIdx = 0; matIdx < mats.Count; matIdx++)
            {
                if (mats[matIdx].shader.name == "FY/NpcGeometry")
                {
                    mats[matIdx] = CreateTransparencyMaterial(mats[matIdx]);
                }
            }

            r.sharedMaterials = mats.ToArray();
        });

        // The shadow gets its own material copy so the shared shadow material is not faded. It is
        // added to the cache so ClearTransparencyMaterial destroys it.
        m_Shadow.sharedMaterial = new Material(m_Shadow.sharedMaterial);
        m_TransparencyMats.Add(m_Shadow.sharedMaterial.name, m_Shadow.sharedMaterial);

        float startTime = Time.time;
        while (Time.time - startTime < 1f)
        {
            // Alpha falls linearly from 1: at 0.25s it is 0.75. _Color stays white, while the
            // shadow's _TintColor is black.
            Color col = new Color(1f, 1f, 1f, 1f - (Time.time - startTime) / 1f);
            foreach (Material mat in m_TransparencyMats.Values)
            {
                mat.SetColor("_Color", col);
            }

            col = new Color(0f, 0f, 0f, 1f - (Time.time - startTime) / 1f);
            m_Shadow.sharedMaterial.SetColor("_TintColor", col);

            yield return null;
        }

        // Destroying the object triggers OnDestroy, which frees the cached materials.
        Destroy(gameObject);
    }

    public void ClearTransparencyMaterial()
    {
        foreach (Material mat in m_TransparencyMats.Values)
        {
            // The Unity null check skips materials already destroyed before Clear empties the
            // cache.
            if (mat != null)
                Destroy(mat);
        }

        m_TransparencyMats.Clear();
    }

    private void OnDestroy()
    {
        ClearTransparencyMaterial();
    }
}
