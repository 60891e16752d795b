/*
 * Only while a stage window exists, starts loading and playing the audio at the configured path.
 * It also plays a player voice when a voice code is set and the effect's character is a
 * StagePlayer. In every case it removes itself in the same start call.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectSound : EffectBase
{
    protected string Path;
    protected byte VoiceCode;

    public EffectSound() { }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        Path = args.Setting.pParam;
        // Only the low byte of nParam[0] is kept, and 0 plays no voice.
        VoiceCode = (byte)args.Setting.nParam[0];
    }

    protected override bool OnStart()
    {
        if (StageWnd.Instance)
        {
            if (!string.IsNullOrEmpty(Path))
            {
                StageChar character = StageChar;
                if (character == null)
                {
                    StageEffectManager efm = GetComponent<StageEffectManager>();
                    if (efm != null)
                        character = efm.m_Defender ?? efm.m_Attacker;
                }

                // The coroutine runs on StageWnd, so it keeps going after this component is
                // destroyed.
                StageWnd.Instance.StartCoroutine(DataLoadManager.Instance.LoadAsAudioClipToPlay(Path, 1f, 0f));
            }

            StagePlayer player = StageChar as StagePlayer;
            if (player != null && VoiceCode > 0)
                VoiceManager.Stage.PlayStagePlayerVoice(player, VoiceCode);
        }
        Destroy(this);
        return true;
    }

    protected override void OnUpdate(float time)
    {
    }
}
