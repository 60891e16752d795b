/*
 * Bottom panels report their AttribWnd.BottomPanelType and react to drag deltas and release.
 */
using UnityEngine;
using static AttribWnd;

namespace TELRELIN.Game.Client
{
    public interface IAttribBottom<T> where T : UnityEngine.Component
    {
        BottomPanelType MyType();
        void PanelDrag(UnityEngine.GameObject go, Vector2 delta);
        void PanelRelease(UnityEngine.GameObject go);
    }
}
