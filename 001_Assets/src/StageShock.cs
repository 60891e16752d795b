/*
 * Shakes the stage window by tweening its local position around its starting point in four 0.01 s
 * steps (up, left, down, right) until the shock time ends. It then sets the local position to zero
 * and removes itself. The duration is counted from the moment OnStart runs.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectStageShock : EffectBase
{
    protected float m_ShockTime;
    protected float m_ShockX;
    protected float m_ShockY;

    public EffectStageShock() { }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        int[] tmp = args.Setting.nParam;

        // Converts milliseconds to seconds. The offsets are half the configured values, so 20
        // gives ±10.
        m_ShockTime = tmp[0]/1000f;
        m_ShockX = tmp[1] / 2f;
        m_ShockY = tmp[2] / 2f;
    }

    protected override bool OnStart()
    {
        // Turns the duration into an absolute end time, so the coroutine can compare it directly
        // against Time.time.
        m_ShockTime += Time.time;
        StartCoroutine(ShockArbitrary());

        return true;
    }


    public IEnumerator ShockArbitrary()
    {
        Transform trans = StageWnd.Instance.transform;

        // The original x and y are captured once, so every tween is offset from the same point.
        float transX = trans.localPosition.x;
        float transY = trans.localPosition.y;

        // Each round waits 0.01 s four times, and each wait lasts at least one frame, so a round
        // never takes fewer than four frames.
        while (m_ShockTime - Time.time > 0)
        {
            TweenPosition.Begin(trans.gameObject, 0.01f, new Vector3(transX, transY + m_ShockY));
            yield return new WaitForSeconds(0.01f);
            TweenPosition.Begin(trans.gameObject, 0.01f, new Vector3(transX - m_ShockX, transY));
            yield return new WaitForSeconds(0.01f);
            TweenPosition.Begin(trans.gameObject, 0.01f, new Vector3(transX, transY - m_ShockY));
            yield return new WaitForSeconds(0.01f);
            TweenPosition.Begin(trans.gameObject, 0.01f, new Vector3(transX + m_ShockX, transY));
            yield return new WaitForSeconds(0.01f);
        }
        trans.localPosition = Vector3.zero;
        Destroy(this);
        yield return null;
    }
}
