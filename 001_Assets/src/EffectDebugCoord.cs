/*
 * Gets the transform for a coordinate kind from the stage effect manager at start and fetches it
 * again on every update. It removes itself once the stored transform is null.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectDebugCoord : EffectBase
{
    public _EFFECT_.Coord m_Coord;

    protected Transform m_Tran;

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        // nParam[0] is cast directly to the _EFFECT_.Coord value.
        m_Coord = (_EFFECT_.Coord)args.Setting.nParam[0];
    }

    protected override bool OnStart()
    {
        m_Tran = Manager.GetCoordTransform(m_Coord);
        return true;
    }

    protected override void OnUpdate(float time)
    {
        if (m_Tran == null)
        {
            Destroy(this);
            return;
        }
        m_Tran = Manager.GetCoordTransform(m_Coord);
    }
}
