/*
 * Vertical shift whose moved position is the defender model's local position. The setter ignores
 * writes once the defender or model is missing, and TargetAvailable stays true while the defender
 * exists.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectDefenderYShift : EffectPositionYShift
{
    protected StageChar m_Defender;

    public EffectDefenderYShift() { }

    protected override Vector3 Position
    {
        get { return m_Defender.m_Model.transform.localPosition; }
        set
        {
            if (m_Defender && m_Defender.m_Model)
                m_Defender.m_Model.transform.localPosition = value;
        }
    }

    protected override bool TargetAvailable { get { return m_Defender; } }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_Defender = args.Defender;
    }
}
