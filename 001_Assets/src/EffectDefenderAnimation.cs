/*
 * Plays a named clip on the defender between two frame numbers, with a speed and cross-fade time
 * from the setting, and repeats that range a set number of times. Frames are converted to
 * normalized time at 30 frames per second. Starting an instance destroys the other started
 * instances on the same object. When the loops are done, the clip is stopped and the effect is
 * removed.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectDefenderAnimation : EffectBase
{
    protected StageChar m_Defender;
    protected string m_AnimName;
    /// <summary>
    /// Frame数
    /// </summary>
    protected int m_FrameBegin;
    /// <summary>
    /// Frame数
    /// </summary>
    protected int m_FrameEnd;
    protected float m_Speed;
    protected float m_Blend;
    protected int m_Loop;


    public EffectDefenderAnimation()
    {
    }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_Defender = args.Defender;
        m_AnimName = args.Setting.pParam;
        m_FrameBegin = args.Setting.nParam[0];
        m_FrameEnd = args.Setting.nParam[1];
        // Speed is given in hundredths (100 means 1.0), and the blend time in milliseconds.
        m_Speed = args.Setting.nParam[2] / 100f;
        m_Blend = args.Setting.nParam[3] / 1000f;
        m_Loop = args.Setting.nParam[4];
    }

    protected override bool OnStart()
    {
        AnimationState state;
        if (m_Defender == null || ((state = m_Defender.GetAnimation(m_AnimName)) == null))
        {
            Destroy(this);
            return true;
        }

        // Destroys only instances that have already started; ones still waiting for their start
        // time are left alone.
        EffectDefenderAnimation[] EDAs = GetComponents<EffectDefenderAnimation>();
        for (int i = 0; i < EDAs.Length; i++)
        {
            if (EDAs[i].m_bStarted &&
                (EDAs[i] != this))
                Destroy(EDAs[i]);
        }
        if (m_Defender.m_Model.IsPlaying(m_AnimName))
            m_Defender.m_Model.Stop(m_AnimName);
        m_Defender.CrossFade(m_AnimName, m_Blend);
        state.speed = m_Speed * TimeScale;
        // Converts a frame to normalized time: frame 15 in a 2 s clip gives 15 / 30 / 2 = 0.25.
        state.normalizedTime = m_FrameBegin / 30f / state.length;
        // An end frame of 0 means the whole clip; a 2 s clip gives 60.
        if (m_FrameEnd == 0)
            m_FrameEnd = (int)(30f * state.length);
        if (m_FrameEnd <= m_FrameBegin)
        {
            Destroy(this);
            return true;
        }
        return true;
    }


    protected override void OnUpdate(float time)
    {
        AnimationState state;
        if (m_Defender == null || ((state = m_Defender.GetAnimation(m_AnimName)) == null))
        {
            Destroy(this);
            return;
        }
        if (state.normalizedTime < (m_FrameEnd / 30f / state.length))
            return;

        // m_Loop counts total plays. With 2, the first time the end frame is reached playback
        // jumps back to the begin frame, and the second time it stops. With 0 or 1, the range
        // plays once.
        if ((--m_Loop) > 0)
            state.normalizedTime = m_FrameBegin / 30f / state.length;
        else
        {
            state.normalizedTime = m_FrameEnd / 30f / state.length;
            m_Defender.m_Model.Stop(m_AnimName);
            Destroy(this);
        }
	}
}
