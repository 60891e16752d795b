/*
 * Base for effects that act on an object made by an EffectCreateObject effect, which it receives
 * through an extended Arguments type.
 */
using UnityEngine;

public abstract class EffectControlObject : EffectBase
{
    protected EffectCreateObject CreatedObject;

    public virtual void SetData(Arguments args)
    {
        CreatedObject = args.CreatedObject;
        base.SetData(args);
    }
    public new class Arguments : EffectBase.Arguments
    {
        public EffectCreateObject CreatedObject;
    }
}
