/*
 * Flash effect whose target character is the defender from the arguments; the base class reads the
 * flash parameters first.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectDefenderFlash : EffectCharacterFlash
{
    protected StageChar m_Defender;

    public EffectDefenderFlash() { }
    protected override StageChar Character { get { return m_Defender; } }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_Defender = args.Defender;
    }
}
