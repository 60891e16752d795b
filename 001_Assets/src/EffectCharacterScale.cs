/*
 * Animates the local scale of a character model from a begin value to an end value over a set
 * time. Both values are given as percentages of the model's initial scale. The subclass chooses
 * the character through Character. The effect removes itself if the character or model is gone,
 * and it sets the end scale exactly when time runs out.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public abstract class EffectCharacterScale : EffectBase
{
    protected abstract StageChar Character { get; }

    protected float m_Time = 0f;
    protected Vector3 m_Begin = Vector3.zero;
    protected Vector3 m_End = Vector3.zero;

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        // nParam[0] is in milliseconds. nParam[1] to nParam[6] are percentages, so 150 means 1.5
        // times the initial scale on that axis.
        m_Time = args.Setting.nParam[0] / 1000f;
        m_Begin = new Vector3(args.Setting.nParam[1] / 100f,
                                 args.Setting.nParam[2] / 100f,
                                 args.Setting.nParam[3] / 100f);
        m_End = new Vector3(args.Setting.nParam[4] / 100f,
                               args.Setting.nParam[5] / 100f,
                               args.Setting.nParam[6] / 100f);
    }

    protected override bool OnStart()
    {
        if (!Character || !Character.m_Model)
        {
            Destroy(this);
            return true;
        }
        // The percentages are applied to the model's initial scale at start, because SetData does
        // not touch the character.
        m_Begin = Vector3.Scale(m_Begin, Character.m_InitModelScale);
        m_End = Vector3.Scale(m_End, Character.m_InitModelScale);
        Character.m_Model.transform.localScale = m_Begin;
        return true;
    }

    protected override void OnUpdate(float time)
    {
        if (!Character || !Character.m_Model)
        {
            Destroy(this);
            return;
        }
        // Past the duration the end scale is set exactly, because the last interpolated step can
        // stop short of it.
        if (time > m_Time)
        {
            Character.m_Model.transform.localScale = m_End;
            Destroy(this);
            return;
        }
        Character.m_Model.transform.localScale = Vector3.Lerp(m_Begin, m_End, time / m_Time);
    }
}
