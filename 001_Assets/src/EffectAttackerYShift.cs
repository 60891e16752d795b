/*
 * Points the Y shift of EffectPositionYShift at the attacker model's local position, using the
 * character's presence as the availability check.
 */
using TELRELIN;
using TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// 공격자 Y축이동 처리.
/// </summary>
public class EffectAttackerYShift : EffectPositionYShift
{
	#region *** 여기서부터 프로퍼티 영역 ***

    protected override Vector3 Position
	{
		get
		{
			// The getter assumes both the character and its model exist. The setter ignores writes
			// when either is gone.
			return StageChar.m_Model.transform.localPosition;
		}
		
		set
		{
			if (StageChar && StageChar.m_Model)
			{
				StageChar.m_Model.transform.localPosition = value;
			}
		}
	}
	
	protected override bool TargetAvailable
	{
		get
		{
			return StageChar;
		}
	}	
	#endregion //*** 여기까지 프로퍼티 영역 ***

	#region *** 상수 & 변수 & 컨스트럭터 ***
	public EffectAttackerYShift() : base()
	{
	}
	#endregion //*** 상수 & 변수 & 컨스트럭터 ***
}
