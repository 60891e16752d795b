using UnityEngine;

using TELRELIN.Game.Client;

/// <summary> T 로 넣어야 하는 값은 각 Panel 의 이름이다.
/// </summary>
public abstract class AttribBottomPanel<T>
    : MonoBehaviour
    , IAttribBottom<T> where T : Component
{
    public BoxCollider m_BoxCollr;
    /// <summary>
    /// Each subclass returns the tab it belongs to; this panel reports BottomPanelType.Visual.
    /// </summary>
    public abstract AttribWnd.BottomPanelType MyType();

    /// <summary>패널의 하단을 잡고 드래그할 때 처리하는 함수
    /// </summary>
    /// <param name="go">AttribWnd.g_Instance.m_DLGAcceptor, Panel, Title 의 게임오브젝트</param>
    /// <param name="delta"></param>
    public abstract void PanelDrag(GameObject go, Vector2 delta);

    /// <summary>AttribWnd.g_Instance.m_DLGAcceptor 을 해제할 때 각각 처리해 줘야 할 것을 처리하는 함수
    /// </summary>
    /// <param name="go">AttribWnd.g_Instance.m_DLGAcceptor, Panel, Title 의 게임오브젝트</param>
    public abstract void PanelRelease(GameObject go);

    private void Start()
    {
        // SubWnd.Create 를 하지 않고 개별적으로 프리팹을 인스턴스할 때, MonoBehaviour 가 Awake 되면서 Null 참조 에러가 발생한다.
        // AewardWndBase 를 바라보는 AttribWnd.g_Instance 가 static GameObject m_Instance; 형태이기 때문이다.
        if (AttribWnd.g_Instance == null)
        {
            // Destroy takes effect at the end of the frame, so the object still exists for the
            // rest of this frame.
            GameObject.Destroy(this.gameObject);
        }
    }
}
