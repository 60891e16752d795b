/*
 * Cuts short the last EffectAttackerSlash listed before this effect in the manager. It takes over
 * that slash's trail so the trail can fade on its own, and lives until the trail object is gone.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 공격자 잔상 강제 삭제 처리.
/// </summary>
public class EffectAttackerRemoveSlash : EffectBase
{
	#region *** 변수 & 컨스트럭터 ***

	protected LocusTrail	m_Trail;

	public EffectAttackerRemoveSlash() : base()
	{
	}
	#endregion //*** 변수 & 컨스트럭터 ***
	
	#region *** 루틴 영역 ***
	/// <summary>
	/// 시작이벤트 루틴.
	/// </summary>
	protected override bool OnStart()
	{
        EffectAttackerSlash slash = null;
		// The scan stops at this effect, keeping the last slash found before it.
		for(int i_Effect = 0; i_Effect < Manager.m_Effects.Count; i_Effect++)
		{
		    if (Manager.m_Effects[i_Effect] is EffectAttackerSlash)
		    {
		        slash = Manager.m_Effects[i_Effect] as EffectAttackerSlash;
		    }

		    if (Manager.m_Effects[i_Effect] == this)
			{
				break;
			}
		}
		if (slash != null)
		{
			// A final Sample carries the trail to the current position before the slash component
			// is destroyed. The trail object itself stays.
			slash.Sample();
            m_Trail = slash.m_Trail;
			Destroy(slash);
		}

		return true;
	}
	
	/// <summary>
	/// 갱신이벤트 루틴.
	/// </summary>
	protected override void OnUpdate(float time)
	{
		// Unity reports the trail as null once its object has been destroyed.
		if (m_Trail == null)
		{
			Destroy(this);
		}
	}

    /// <summary>
    /// If the effect has not started or is already disabled, it ends at once. Otherwise it is
    /// disabled and waits for the trail to disappear.
    /// </summary>
    public override IEnumerator Interrupt()
    {
        if (!m_bStarted || !enabled)
        {
            Destroy(this);
            yield break;
        }

        enabled = false;
        yield return new WaitWhile(() => m_Trail != null);
        Destroy(this);
    }
	#endregion
}
