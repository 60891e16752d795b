/*
 * Moves a camera focus point along a list of ground-plane nodes. The nodes come from a flat int
 * array in x, z, msec triples. SetData stores the data and registers the instance, and SetMoving
 * starts the move. A fixed 1/60 s timer callback then advances the Lerp fraction that Position
 * reports, node by node. After the last node the component and its full-screen collider mask are
 * destroyed.
 */
using TELRELIN.Game.Client;
using UnityEngine;

//镜头服务Path
public class StageCameraMovingPath
{
    public StageCameraMovingNode start = null;
    public StageCameraMovingNode end = null;
    public int msec = 0;
}
//镜头服务Node
public class StageCameraMovingNode
{
    public int x = 0;
    public int z = 0;
    public int msec = 0;
}
public class StageCameraMovingNodes
{
    private int[] PosData = new int[0];

    public StageCameraMovingNodes(int[] posData)
    {
        PosData = posData;
    }
    private int CameraPosLength
    {
        // Trailing values that do not fill a whole triple are ignored; 7 ints give 2 nodes.
        get { return PosData.Length / 3; }
    }
    public StageCameraMovingNode[] CameraPositions()
    {
        var nodes = new StageCameraMovingNode[CameraPosLength];
        for (var idx = 0; idx < CameraPosLength; idx++)
        {
            var node = new StageCameraMovingNode();
            node.x = PosData[idx * 3 + 0];
            node.z = PosData[idx * 3 + 1];
            node.msec = PosData[idx * 3 + 2];
            nodes[idx] = node;
        }
        return nodes;
    }
}

/// <summary>
/// 摄像机的运镜管理类
/// </summary>
public class StageCameraMoving : MonoBehaviour, ICameraAdjustTarget
{
    public static StageCameraMoving g_Instance = null;

    /// <summary>
    /// One timer tick is 1/60 s, so a lerp step is a fraction of a segment per tick.
    /// </summary>
    private const float CAMERA_POS_DURATION = 0.016666F;          //固定写死为60帧
    private const float CAMERA_POS_FPS = 60.0024F;
    private const float HR_SEC = 3600;

    private GameObject m_Mask;
    private StageCameraMovingNodes m_Nodes;

    public static GameObject Mask{get{if(g_Instance != null)return g_Instance.m_Mask; return null;}}

    #region 释放镜头服务资源

    /// <summary>
    /// 释放镜头服务静态资源
    /// </summary>
    public static void FreeCamera()
    {
        if (g_Instance != null)
        {
            if (g_Instance.m_Mask != null)
                Destroy(g_Instance.m_Mask);

            Destroy(g_Instance);
            g_Instance = null;
        }
    }
    #endregion
    
    #region 指向镜头位置
    private UIEventTimer m_TimerCameraPosition = null;
    private Vector3 m_CameraPosStart = Vector3.zero;
    private Vector3 m_CameraPosEnd = Vector3.zero;
    private float m_CameraPosMoved = 0.0f;
    private float m_Delta = 0.0f;
    private int m_CameraPosNow = 0;
    private StageCameraMovingNode[] m_CameraPositions = null;

    public Vector3 Position { get { return Vector3.Lerp(m_CameraPosStart, m_CameraPosEnd, m_CameraPosMoved); } }

    private float CameraLerpDelta(StageCameraMovingNode cp)
    {
        // Positive msec becomes the number of ticks the segment lasts: 500 ms gives
        // 1/(60.0024*0.5) ≈ 0.0333, about 30 ticks. Zero returns a step above 1, so the segment
        // finishes on its first tick. A negative value is scaled by HR_SEC instead of divided by
        // 1000, so -1 spreads over about 216009 ticks.
        if (cp.msec > 0)
            return 1.0F / (CAMERA_POS_FPS * cp.msec / 1000);
        if (cp.msec == 0)
            return 16.666F;
        else
            return 1.0F / (CAMERA_POS_FPS * HR_SEC * -cp.msec);
    }
    private Vector3 CameraPositionGet(StageCameraMovingNode cp)
    {
        // A node at (0, 0) stands for the player's own position at the moment the segment is set
        // up, or the origin when there is no StageSelf.
        if (cp.x == 0 && cp.z == 0)
            return StageSelf.g_Instance == null ? Vector3.zero : StageSelf.g_Instance.transform.position;
        else
            return new Vector3(cp.x, 0, cp.z);
    }
    private void CameraPositionInit()
    {
        m_CameraPosNow = 0;
        m_CameraPositions = m_Nodes.CameraPositions();

        // Needs at least two nodes (six ints), because nodes 0 and 1 are read directly.
        var s = m_CameraPositions[0];
        var e = m_CameraPositions[1];
        m_CameraPosStart = CameraPositionGet(s);
        m_CameraPosEnd = CameraPositionGet(e);
        m_CameraPosMoved = 0.0f;
        m_Delta = CameraLerpDelta(s);
        m_TimerCameraPosition.NeedUpdate = true;
    }
    private void CameraPositionSelf()
    {
        m_CameraPosStart = StageSelf.g_Instance != null ? StageSelf.g_Instance.transform.position : Vector3.zero;
        m_CameraPosEnd = m_CameraPosStart;
        m_CameraPosMoved = 0.0f;
    }
    private void CameraPositionSetup(StageCameraMovingNode cp)
    {
        m_CameraPosStart = m_CameraPosEnd;
        m_CameraPosEnd = CameraPositionGet(cp);
        m_CameraPosMoved = 0.0f;
        m_Delta = CameraLerpDelta(cp);
    }
    private void CallBackCameraPosition(GameObject go)
    {
        if (m_CameraPosNow < m_CameraPositions.Length - 1)
        {
            // On arrival, any overshoot past 1 is dropped when CameraPositionSetup resets the
            // fraction. The target becomes node Now+1, but the step is then overwritten with node
            // Now's delta, so a node's msec times the leg that leaves it. With 3 nodes: leg 0→1,
            // leg 1→2, then Now=2 stops setup, Position stays at node 2 and the next tick frees
            // the camera.
            m_CameraPosMoved += m_Delta;
            if (m_CameraPosMoved >= 1.0f)
            {
                m_CameraPosNow++;
                if (m_CameraPosNow < m_CameraPositions.Length - 1)
                {
                    CameraPositionSetup(m_CameraPositions[m_CameraPosNow + 1]);
                    m_Delta = CameraLerpDelta(m_CameraPositions[m_CameraPosNow]);
                }
            }
            m_TimerCameraPosition.NeedUpdate = true;
        }
        else
        {
            // The timer is not re-armed on this path, so the move ends here.
            TELRELIN.Logger.Instance.Warning("StageCameraMoving FreeCamera by Life");
            FreeCamera();
        }
    }
    #endregion
    #region ICameraAdjustTarget
    public void SetData(int[] posData)
    {
        // SetData must come before SetMoving, because CameraPositionInit reads m_Nodes.
        g_Instance = this;
        m_Nodes = new StageCameraMovingNodes(posData);
    }
    public void SetMoving()
    {   
        CameraPositionInit();
    }
    #endregion

    private void Awake()
    {
        // Created in Awake, so the timer exists before SetMoving sets NeedUpdate.
        m_TimerCameraPosition = UIEventTimer.Create(gameObject, CallBackCameraPosition, CAMERA_POS_DURATION);
        
        m_Mask = new GameObject();
        m_Mask.name = "StageCameraMoving_Mask";
        m_Mask.transform.parent = MainPanel.Instance.Foreground;
        m_Mask.transform.localPosition = Vector3.zero;
        m_Mask.layer = MainPanel.Instance.Foreground.gameObject.layer;
        // A 2048x2048 collider on the foreground's layer spans the UI for as long as the move
        // lasts; FreeCamera destroys it.
        BoxCollider m_MaskCollider = m_Mask.GetOrAddComponent<BoxCollider>();
        m_MaskCollider.center = Vector3.zero;
        m_MaskCollider.size = new Vector3(2048,2048,1);
    }
}
