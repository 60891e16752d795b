/*
 * Plays a named clip on the attacking character between a begin and an end frame, at a scaled
 * speed, for a set number of passes, then stops the clip and removes itself. SetData unpacks the
 * integer settings. OnStart checks that the clip exists, destroys other already-started instances
 * of this component on the same object, crossfades to the clip and seeks it to the begin frame.
 * OnUpdate compares the clip's normalized time with the end frame and either rewinds or stops.
 * Frames are converted to seconds at 30 per second throughout.
 */
using TELRELIN;
using UnityEngine;

/// <summary>
/// 공격자 애니메이션 처리.
/// </summary>
public class EffectAttackerAnimation : EffectBase
{
	#region *** 변수 & 컨스트럭터 ***
	protected string					m_AnimName;
	protected int						m_FrameBegin;
	protected int						m_FrameEnd;
	protected float						m_Speed;
	protected float						m_Blend;
	protected int						m_Loop;
	protected TELRELIN.GameData._EFFECT_.HideWeapon	m_HideWeapon;

	public EffectAttackerAnimation() : base()
	{
	}
	#endregion //*** 변수 & 컨스트럭터 ***

	#region *** 전처리 & 후처리 ***
	/// <summary>
	/// 데이터를 설정한다.
	/// </summary>
	public override void SetData(EffectBase.Arguments args)
	{
		base.SetData(args);
		m_AnimName = args.Setting.pParam;
		m_FrameBegin = args.Setting.nParam[0];
		m_FrameEnd = args.Setting.nParam[1];
		// Speed is a percentage: 100 gives 1.0 and 50 gives half speed.
		m_Speed = args.Setting.nParam[2] / 100f;
		// Blend is in milliseconds: 250 gives a 0.25 s crossfade.
		m_Blend = args.Setting.nParam[3] / 1000f;
		m_Loop = args.Setting.nParam[4];
		m_HideWeapon = (TELRELIN.GameData._EFFECT_.HideWeapon) args.Setting.nParam[5];
	}
	#endregion //*** 전처리 & 후처리 ***

	#region *** 루틴 영역 ***
	/// <summary>
	/// 시작이벤트 루틴.
	/// </summary>
	protected override bool OnStart()
	{
		if (StageChar == null) {
			TELRELIN.Logger.Instance.Warning("EffectAttackerAnimation to m_Char is null");
			return true;
		}
		if (StageChar.GetAnimation(m_AnimName) == null) {
			Destroy(this);
			return true;
		}
		// Every other instance that has already started is destroyed, so only this one drives the
		// clip from now on.
		EffectAttackerAnimation[] components = GetComponents<EffectAttackerAnimation>();
		for (int i = 0; i < components.Length; i++) {
			if (!components[i].m_bStarted || components[i] == this)
				continue;

			Destroy(components[i]);
		}
		if (StageChar.m_Model.IsPlaying(m_AnimName))
			StageChar.m_Model.Stop(m_AnimName);
		StageChar.CrossFade(m_AnimName, m_Blend);
		StageChar.m_Model[m_AnimName].speed = m_Speed * TimeScale;
		// Begin frame 15 on a 2-second clip gives 15 / 30 / 2 = 0.25.
		StageChar.m_Model[m_AnimName].normalizedTime = m_FrameBegin / 30f / StageChar.m_Model[m_AnimName].length;
		StagePlayer pl = StageChar as StagePlayer;
		if (pl != null) {
			pl.SetHideWeapon(m_HideWeapon);
		}

		// An end frame of 0 means the end of the clip: a 2-second clip gives frame 60.
		if (m_FrameEnd == 0)
			m_FrameEnd = (int)(30.0f * StageChar.m_Model[m_AnimName].length);
		// An empty or inverted range removes the effect, but the crossfade already started keeps
		// playing.
		if (m_FrameEnd <= m_FrameBegin) {
			Destroy(this);
			return true;
		}
		return true;
	}
	
	/// <summary>
	/// 갱신이벤트 루틴.
	/// </summary>
	protected override void OnUpdate(float time)
	{
		// If the clip is gone or no longer playing, there is nothing left to drive.
		if (StageChar == null || StageChar.m_Model == null || StageChar.m_Model[m_AnimName] == null || !StageChar.m_Model.IsPlaying(m_AnimName)) {
			Destroy(this);
			return;
		}

		if (StageChar.m_Model[m_AnimName].normalizedTime < m_FrameEnd / 30f / StageChar.m_Model[m_AnimName].length)
			return;

		// m_Loop counts total passes: with 3, the first two reaches of the end frame rewind and
		// the third stops. A value of 0 or 1 stops at the first reach.
		if ((m_Loop -= 1) > 0) {
			StageChar.m_Model[m_AnimName].normalizedTime = m_FrameBegin / 30f / StageChar.m_Model[m_AnimName].length;
		}
		else {
			StageChar.m_Model[m_AnimName].normalizedTime = m_FrameEnd / 30f / StageChar.m_Model[m_AnimName].length;
			StageChar.m_Model.Stop(m_AnimName);
			Destroy(this);
		}
	}
	#endregion
}
