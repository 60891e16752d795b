/*
 * Scale effect whose target character is the defender from the arguments; the base class reads the
 * scale parameters first.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public class EffectDefenderScale : EffectCharacterScale
{
    protected StageChar m_Defender;

    public EffectDefenderScale() { }
    protected override StageChar Character { get { return m_Defender; } }

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_Defender = args.Defender;
    }
}
