/*
 * Builds a scene occluder from a collider message. Create checks that the object data is present
 * and of collider type, then places a new GameObject under the stage window at the given x/z
 * position and yaw. SetData then loads the prefab as a child and records the highest renderer top
 * as Height.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using UnityEngine;

/// <summary>
/// 场景遮挡物
/// </summary>
public class StageCollider : StageObj
{
    public GameObject m_GO;
    protected float m_Height = 0;

    public StageCollider()
    {
    }

    public override float Height { get { return m_Height; } }

    public static StageCollider Create(M2C_Collider data)
    {
        var objData = data.ObjectData;
        // Logs a warning and returns null for missing or non-collider data, so callers must handle
        // null.
        if (objData == null || objData.cType != TELRELIN.Game.StageSyatem.ObjectType.COLLIDER) {
            TELRELIN.Logger.Instance.Warning("Create stage collider#{0} but setting empty.", data.id);
            return null;
        }
        var obj = new GameObject { }.AddComponent<StageCollider>();
        obj.name = string.Format("Collider #{0}-{1}", objData.uStage, objData.tag);
        obj.transform.parent = StageWnd.Instance.transform;
        // Y is forced to 0, so only the x and z values from the data are used.
        obj.transform.position = new Vector3(objData.pos.x, 0, objData.pos.z);
        obj.transform.rotation = Quaternion.Euler(0, objData.nDirection, 0);
        obj.gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        obj.SetData(data);
        return obj;
    }

    public void SetData(M2C_Collider data)
    {
        SetData();
        id = data.id; // 设置在这里
        m_GO = DataLoadManager.Instance.LoadGameObject(data.ObjectData.pPrefab, true);
        // Copies the stage camera's layer set in Create, so that camera renders the prefab too.
        m_GO.layer = gameObject.layer;
        m_GO.transform.parent = this.transform;
        m_GO.transform.localPosition = Vector3.zero;

        // Bounds are in world space, so a child whose top is at y=3.2 gives a Height of 3.2.
        // m_Height starts at 0 and only rises, so a prefab with no renderers leaves it at 0, and a
        // repeated SetData never lowers it.
        foreach (var meshRender in m_GO.GetComponentsInChildren<MeshRenderer>()) {
            if (m_Height < meshRender.bounds.max.y)
                m_Height = meshRender.bounds.max.y;
        }
        foreach (var meshRender in m_GO.GetComponentsInChildren<SkinnedMeshRenderer>()) {
            if (m_Height < meshRender.bounds.max.y)
                m_Height = meshRender.bounds.max.y;
        }
    }
}
