/*
 * Waits for the attacker to carry a StageMobilityAcc component, fires the configured event once
 * that component is gone, and removes itself. An empty event name removes the effect during setup.
 */
using TELRELIN;
using UnityEngine;

/// <summary>
/// 공격자가 이동을 하는 등의 행위를 처리하는 클래스.
/// </summary>
public class EffectAttackerMove : EffectBase
{
    #region *** 상수 & 변수 & 컨스트럭터 ***

    private const int START_RETRY = 10;

    private int m_StartRetry;
	protected string		m_TriggerEvent = string.Empty;

	public EffectAttackerMove() : base()
	{
	}
	#endregion //*** 상수 & 변수 & 컨스트럭터 ***

	#region *** 전처리 & 후처리 ***
	/// <summary>
	/// 데이터를 설정한다.
	/// </summary>
	public override void SetData(EffectBase.Arguments args)
	{
		base.SetData(args);
		m_TriggerEvent = args.Setting.pParam;

        if( m_TriggerEvent == string.Empty )
        {
            Destroy(this);
            return;
        }
	}
	#endregion //*** 전처리 & 후처리 ***
	
	#region *** 루틴 영역 ***
	/// <summary>
	/// 시작이벤트 루틴.
	/// </summary>
	protected override bool OnStart()
	{
	    // Start reports whether the component is present. The first ten calls without it return
	    // false. After that it returns true so the effect proceeds anyway.
	    var ret = StageChar.GetComponent<StageMobilityAcc>() != null;
	    
		if (ret == false)
		{
			if (m_StartRetry < START_RETRY)
			{
				m_StartRetry++;
			}
			else
			{
				return true;
			}
		}

		return ret;
	}
	
	/// <summary>
	/// 갱신이벤트 루틴.
	/// </summary>
	protected override void OnUpdate(float time)
	{
        // If the component never appeared, the event fires on the first update.
        if( StageChar.GetComponent<StageMobilityAcc>() == null && m_TriggerEvent != string.Empty )
        {
            Manager.TriggerEvent(m_TriggerEvent);
            Destroy(this);
            return;
        }
	}
	#endregion
}
