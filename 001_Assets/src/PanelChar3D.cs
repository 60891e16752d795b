/*
 * Shows the player's 3D character in a UI frame. SetData attaches the panel under an anchor and
 * builds the model from the stage's outlook, or from the player's last outlook when no stage
 * exists. UpdateModel replaces any earlier model with a new StagePlayer fed a packet built
 * locally, then lays it out, turns off shadows, and hooks dragging to rotation. m_ModelAngle is
 * shared by UpdateModel and DragFunction, so the turned angle is kept when the model is rebuilt.
 */
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Utilities;

public class PanelChar3D : MonoBehaviour
{
    public GameObject m_ModelArea;
    public StagePlayer m_Model;
    /// <summary>
    /// Y rotation applied to the model's first child; dragging updates it.
    /// </summary>
    private Vector3 m_ModelAngle = new Vector3(0, 210, 0);

    // 构造方法
    public void SetData(GameObject anchor)
    {
        NGUITools.SetLayer(gameObject, anchor.layer);

        transform.parent = anchor.transform;
        transform.position = anchor.transform.position;

        // 对应ui动态创建3D场景模型
        StageSelf stage = StageSelf.g_Instance;
        // Unity's object-to-bool check treats a destroyed StageSelf as absent too.
        UpdateModel(stage ? stage.m_Outlook : PlayerParams.Instance.LastOutlook);
    }

    public void UpdateModel(M2C_Outlook outlook)
    {
        if (m_Model != null)
        {
            // The old model is destroyed before a new one is made, so only one model stays under
            // the area.
            Destroy(m_Model.gameObject);
        }
        m_Model = new GameObject(PlayerParams.Instance.m_pName + "-Model PanelChar3D").AddComponent<StagePlayer>();

        // The packet is built locally with only name, outlook and a zero movement so that
        // StagePlayer.SetData can set up the model.
        M2C_Player packet = new M2C_Player();
        packet.name = PlayerParams.Instance.m_pName;
        packet.outlook = outlook;
        packet.mobility.from = Vector.zero;
        packet.mobility.to = Vector.zero;

        m_Model.SetData(packet);

        // 调整层次
        m_Model.transform.parent = m_ModelArea.transform;
        NGUITools.SetLayer(m_Model.gameObject, gameObject.layer);

        // 缩放比例应该在框子中能看全模型为宜
        m_Model.transform.localPosition = new Vector3(0, 0, -50);

        // Large x/y scale to fit the frame, with z flattened to 0.1.
        m_Model.gameObject.transform.localScale = new Vector3(8, 8, .1f);

        m_Model.GetComponentsInChildren<SkinnedMeshRenderer>().ForEach(
            PanelMob3D.SetNpcGeometryShaderShadowOff
        );
        m_Model.GetComponentsInChildren<MeshRenderer>().ForEach(
            PanelMob3D.SetNpcGeometryShaderShadowOff
        );
        UIEventListener.Get(m_Model.gameObject).onDrag += DragFunction;
        m_Model.id = 0;

        // Rotation goes on child 0 rather than the root, so the root keeps its position and scale.
        m_Model.transform.GetChild(0).gameObject.transform.eulerAngles = m_ModelAngle;
        m_Model.Play("fp");
    }

    private void DragFunction(GameObject obj, Vector2 Delta)
    {
        // 2 degrees per unit of horizontal drag: dragging 10 to the right turns y by −20.
        m_ModelAngle -= new Vector3(0, Delta.x * 2, 0);
        m_Model.transform.GetChild(0).gameObject.transform.eulerAngles = m_ModelAngle;
    }

    // 要在打开此UI包中的某个UI后点击其他UI埠口得以每次从加载的3D场景模型中取得数据
    public void OnEnable()
    {
        // Replays the idle clip when the panel is shown again, once a model exists.
        if (m_Model != null && m_ModelArea != null)
        {
            m_ModelArea.gameObject.SetActive(true);
            m_Model.Play("fp");
        }
    }

}
