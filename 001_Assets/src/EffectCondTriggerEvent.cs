/*
 * When it starts, raises the event named by pParam on the stage effect manager, but only if the
 * character matches an enabled condition. The conditions are being a StageSelf, or being a
 * StagePlayer whose m_Outlook.sex is 0 or 1 as selected by nParam[0..2].
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectCondTriggerEvent : EffectBase
{
    /// <summary> 触发的事件名称 </summary>
    protected string m_TriggerEvent = string.Empty;
    /// <summary> 本人 </summary>
    protected bool m_TriggerSelf = false;
    /// <summary> 魔女 </summary>
    protected bool m_TriggerGirl = false;
    /// <summary> 驱魔师 </summary>
    protected bool m_TriggerBoy = false;

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_TriggerEvent = args.Setting.pParam;
        m_TriggerSelf = args.Setting.nParam[0] != 0;
        m_TriggerGirl = args.Setting.nParam[1] != 0;
        m_TriggerBoy = args.Setting.nParam[2] != 0;
    }

    protected override bool OnStart()
    {
        // An empty event name means there is nothing to raise.
        if (m_TriggerEvent == string.Empty)
            return true;
        // The conditions are combined with OR, so any single matching flag raises the event once.
        bool trigger = false;
        if (m_TriggerSelf && StageChar is StageSelf)
            trigger = true;
        StagePlayer player = StageChar as StagePlayer;
        if (m_TriggerGirl && player != null && player.m_Outlook.sex == 0)
            trigger = true;
        if (m_TriggerBoy && player != null && player.m_Outlook.sex == 1)
            trigger = true;
        if (trigger)
        {
            Manager.TriggerEvent(m_TriggerEvent);
        }

        return true;
    }
}
