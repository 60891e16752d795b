/*
 * Applies the EffectCharacterScale sizing to the attacker by returning StageChar as its target
 * character.
 */
using TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// 공격자 스케일(크기) 처리.
/// </summary>
public class EffectAttackerScale : EffectCharacterScale
{
	#region *** 여기서부터 프로퍼티 영역 ***

    protected override StageChar Character
	{
		get { return StageChar; }
	}
	#endregion //*** 여기까지 프로퍼티 영역 ***

	#region *** 변수 & 컨스트럭터 ***
	public EffectAttackerScale() : base()
	{
	}
	#endregion //*** 변수 & 컨스트럭터 ***
}
