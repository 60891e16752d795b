/*
 * Shows a monster or an NPC model inside a UI panel. The two factories load different prefab
 * widths, attach the panel to an anchor and clear it. UpdateModel builds a StageMonster from a
 * message it makes itself and puts it on the panel's layer at a fixed depth. It gives its
 * renderers no-shadow copies of their materials and sizes it from the mesh depth and the monster's
 * own scale data. UpdateModelAsNPC loads a prefab instead. Both clear the previous model first and
 * face the shared m_ModelAngle, which drags rotate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

using TELRELIN.Utilities;

public class PanelMob3D : MonoBehaviour {
    /// <summary>
    /// This local z depth is used for both monster and NPC models.
    /// </summary>
    public const float MOB_3D_POS_Z = -50;

    // 模型
    public GameObject m_ModelArea = null;
    public StageMonster m_Model = null;

    public GameObject m_DragArea = null;
    /// <summary>
    /// The yaw starts at 210 degrees. Drags change it and later models reuse it, so a new model
    /// faces the way the last one was turned.
    /// </summary>
    private Vector3 m_ModelAngle = new Vector3(0f, 210f, 0f);

    // NPC
    private GameObject m_NPC = null;
    private GameObject m_GO = null;

    // 建構 Function

    public static PanelMob3D CreateQuestTarget(GameObject anchor)
    {
        var me = DataLoadManager.Instance.LoadUI<PanelMob3D>("CalraRio/MobAlbumWnd/PanelMob3D_width310");
        me.transform.parent = anchor.transform;
        me.transform.position = anchor.transform.position;
        me.ClearModel();
        return me;
    }

    public static PanelMob3D CreateAlbum(GameObject anchor)
    {
        var me = DataLoadManager.Instance.LoadUI<PanelMob3D>("CalraRio/MobAlbumWnd/PanelMob3D_width300");
        me.transform.parent = anchor.transform;
        me.transform.position = anchor.transform.position;
        me.ClearModel();
        return me;
    }

    public static void SetNpcGeometryShaderShadowOff(Renderer r)
    {
        // Each usable material is replaced by a new copy, so the shader swap leaves the shared
        // material assets unchanged. Null slots and materials for which IsOutline returns true
        // keep their original.
        List<Material> materials = new List<Material>(r.sharedMaterials);

        for (int i = 0; i < materials.Count; i++)
        {
            if (materials[i] == null || materials[i].IsOutline())
            {
                continue;
            }

            materials[i] = new Material(materials[i]);
            materials[i].shader = Shader.Find("FY/NpcGeometryNoShadow");
        }

        // The edited list has to be assigned back, because sharedMaterials hands out an array
        // rather than the renderer's own slots.
        r.sharedMaterials = materials.ToArray();
    }

    public void UpdateModel(_MONSTER_ md)
    {
        ClearModel();

        if (md == null)
            return;

        m_Model = new GameObject().AddComponent<StageMonster>();
        m_Model.name = (md.pName + "-Model PanelMob3D");
        // Setting from and to both to zero places the model at its own origin before it is moved
        // into the panel.
        M2C_Monster msg = new M2C_Monster();
        msg.monster = md.id;
        msg.mobility.to = msg.mobility.from = Vector.zero;
        m_Model.SetData(msg);
        m_Model.transform.parent = m_ModelArea.transform;
        // The whole model, children included, is moved to the panel's layer so it is drawn with
        // the UI.
        NGUITools.SetLayer(m_Model.gameObject, gameObject.layer);
        m_Model.transform.localPosition = new Vector3(0, 0, MOB_3D_POS_Z);            // z = 遠近, 與攝影機的距離

        // 此模型原始大小得高度 = 29
        // 計算出最大點跟最小點來取得模型單位長度 * 額外縮放參數得到要縮放得大小
        float defaultSize = 29f;
        float scale = 1;
        // The bounds start at opposite extremes, so the first skinned renderer sets both of them.
        float Z_MAX = float.MinValue;
        float Z_MIN = float.MaxValue;
        foreach (var r in m_Model.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            SetNpcGeometryShaderShadowOff(r);

            if (Z_MAX < r.bounds.max.z)
                Z_MAX = r.bounds.max.z;
            if (Z_MIN > r.bounds.min.z)
                Z_MIN = r.bounds.min.z;
        }
        foreach (var r in m_Model.GetComponentsInChildren<MeshRenderer>())
        {
            SetNpcGeometryShaderShadowOff(r);
        }

        // This scales the model's depth extent to the reference height of 29. An extent of 58
        // gives a factor of 0.5.
        scale = defaultSize / (Z_MAX - Z_MIN);
        // 參考值
        float minMod = 7.5f;    // 最小怪  上層的放大模數
        float maxMod = 14.5f;   // 最大王  上層的放大模數
        // ModelScaleRate is mapped linearly from the range ModelScaleRateMin to ModelScaleRateMax
        // onto 7.5 to 14.5. A rate halfway along the range gives 11.0.
        float modelScale = (minMod + (maxMod - minMod) * ((md.ModelScaleRate - _MONSTER_.ModelScaleRateMin) / (float)(_MONSTER_.ModelScaleRateMax - _MONSTER_.ModelScaleRateMin)));
        scale = scale * modelScale;
        // The cap in ScaleModelExtra comes before fAlbumScale, so the per-monster album factor can
        // still make the model larger or smaller.
        scale = ScaleModelExtra(scale);
        scale *= md.fAlbumScale;
        // The z scale is fixed at 0.1, which flattens the model's depth in the panel.
        m_Model.transform.localScale = new Vector3(scale, scale, 0.1f);
        m_Model.id = 0;

        // The first child is rotated, not the root, and DragFunction turns the same child.
        m_Model.transform.GetChild(0).eulerAngles = m_ModelAngle;  //調整怪物初始角度
        m_Model.Play("fp");
    }

    public void ClearModel()
    {
        if (m_NPC != null)
            GameObject.Destroy(m_NPC.gameObject);
        
        if (m_Model != null)
            GameObject.Destroy(m_Model.gameObject);
    }

    public void UpdateModelAsNPC(string prefabPath)
    {
        ClearModel();

        m_NPC = new GameObject("NPC");
        m_NPC.layer = m_ModelArea.gameObject.layer;
        m_NPC.transform.parent = m_ModelArea.transform;
        m_NPC.transform.localPosition = new Vector3(0, 0, MOB_3D_POS_Z);            // z = 遠近, 與攝影機的距離
        // NPCs get a fixed uniform scale of 7, with the same 0.1 depth as monsters.
        m_NPC.gameObject.transform.localScale = new Vector3(7, 7, 0.1f);

        m_GO = DataLoadManager.Instance.LoadGameObject(prefabPath);
        m_GO.layer = m_ModelArea.gameObject.layer;
        // Only the prefab root and its direct children are moved to the panel layer.
        for (int i = 0; i < m_GO.transform.childCount; i++)
            m_GO.transform.GetChild(i).gameObject.layer = m_ModelArea.gameObject.layer;

        m_GO.transform.parent = m_NPC.transform;
        m_GO.transform.localPosition = Vector3.zero;
        m_GO.transform.localScale = Vector3.one;
        m_GO.transform.eulerAngles = m_ModelAngle;              //調整 NPC 初始面朝角度

        var anim = m_GO.GetComponent<Animation>();
        // The loop only plays when the prefab has an Animation with an "fp" clip.
        if (anim != null && anim["fp"] != null)
        {
            anim["fp"].wrapMode = WrapMode.Loop;
            anim.Play("fp");
        }
    }

    private float ScaleModelExtra(float oldSize)
    {
        if (m_Model != null)
        {
            // The size used here is the proposed scale times the inner model's x scale, capped at
            // 8.5. With a proposal of 20 and an inner scale of 0.5, the size is 10, so the method
            // returns 8.5 / 0.5 = 17.
            float mobsize = oldSize * m_Model.m_Model.transform.localScale.x;
            float basesize = 8.5f;

            if (mobsize > basesize)
            {
                mobsize = basesize / m_Model.m_Model.transform.localScale.x;
                return mobsize;
            }
        }
        return oldSize;
    }

    public void ScaleModelForQuest()
    {
        Logger.Instance.Warning(" -- ScaleModelForQuest");
        if (m_Model != null)
        {
            // Applies the same 8.5 cap to a model that has already been scaled, and writes the
            // result to all three axes.
            float mobsize = m_Model.transform.localScale.x * m_Model.m_Model.transform.localScale.x;
            float basesize = 8.5f;

            Logger.Instance.Warning(" -- if( m_Model != null ) .. (mobsize > basesize) ? (" + mobsize + " > " + basesize + ") ");
            if (mobsize > basesize)
            {
                mobsize = basesize / m_Model.m_Model.transform.localScale.x;

                Logger.Instance.Warning("  ScaleModelForQuest"
                    + "  Revise size " + mobsize
                    + " Mob Name: " + m_Model.name
                    );

                m_Model.transform.localScale = new Vector3(mobsize, mobsize, mobsize);
            }
        }
    }


    // ===== 事件 Function

    void DragFunction(GameObject obj, Vector2 Delta)
    {
        // Dragging 10 units to the right lowers the yaw by 20 degrees. The value is stored so
        // later models keep the angle.
        m_ModelAngle -= new Vector3(0f, Delta.x * 2f, 0f);

        if (m_Model != null)
        {
            m_Model.transform.GetChild(0).gameObject.transform.eulerAngles = m_ModelAngle;
        }

        if (m_GO != null)
        {
            m_GO.transform.eulerAngles = m_ModelAngle;
        }
    }

    /// <summary>
    /// When the panel is shown again, the idle "fp" clip is restarted.
    /// </summary>
    void OnEnable()
    {
        if (m_Model != null)
        {
            m_Model.Play("fp");
        }
    }

    // ===== 起始 Function

    void Start()
    {
        UIEventListener.Get(m_DragArea.gameObject).onDrag += DragFunction;
    }
}
