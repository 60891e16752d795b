/*
 * Holds a stun end time; once game time passes it, Update returns the character to "fp" unless
 * "wk" is playing, then removes itself.
 */
using UnityEngine;

public class StageStun : MonoBehaviour
{
    protected float m_StunTo = float.MinValue;
    public void SetData(float stun_to)
    {
        // Keeps only the latest end plus 0.1s: at 5.1, SetData(3) keeps 5.1 and SetData(6) gives
        // 6.1.
        if (m_StunTo < stun_to + 0.1f)
            m_StunTo = stun_to + 0.1f;
    }

    protected void Update()
    {
        if (m_StunTo > Time.time)
            return;

        StageChar target = GetComponent<StageChar>();
        if (!target.m_Model.IsPlaying("wk"))
            target.CrossFade("fp", 0.1f);
        Destroy(this);
    }
}
