/*
 * Flashes the character chosen by the subclass's Character property. It appends an additive flash
 * material, a multiply flash material, or both to each of that character's renderers. OnStart
 * attaches the materials and sets their first colour. OnUpdate pulses their alpha with |sin|
 * raised to a power until cycle × count seconds have passed. OnDestroy takes the materials off the
 * renderers and destroys them.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Game.EffectSystem;

public abstract class EffectCharacterFlash : EffectBase
{
    protected abstract StageChar Character { get; }

    protected uint m_AddColor = 0;
    protected float m_Cycle = 0f;
    protected int m_Count = 0;
    protected float m_Power = 0f;
    protected uint m_MulColor = 0;
    protected Material m_Material = null;
    protected Material m_MaterialMul = null;

    public override void SetData(Arguments args)
    {
        base.SetData(args);
        m_AddColor = (uint)args.Setting.nParam[0];
        // The cycle is in milliseconds, and nParam[3] is passed through _EFFECT_.GetPower to get
        // the exponent.
        m_Cycle = args.Setting.nParam[1] / 1000f;
        m_Count = args.Setting.nParam[2];
        m_Power = _EFFECT_.GetPower(args.Setting.nParam[3]);
        m_MulColor = (uint)args.Setting.nParam[4];
    }

    protected override bool OnStart()
    {
        // A multiply colour of 0 or uint.MaxValue creates no multiply material.
        if ((m_MulColor != 0) && (m_MulColor != uint.MaxValue))
            m_MaterialMul = MaterialExtension.NewFlash();

		if (m_AddColor != 0) {
			m_Material = MaterialExtension.NewFlash ();
			m_Material.SetTexture ("_ToonShade", Resources.Load ("Others/ToonLR_3", typeof(Texture)) as Texture);
		}

        // The materials are appended to each renderer's sharedMaterials, so the flash is drawn as
        // extra material passes over the existing ones.
        if (Character != null) {
            Character.ForeachRenderer(
            r =>
            {
                List<Material> matList = new List<Material>(r.sharedMaterials);
                if (m_MaterialMul != null)
                    matList.Add(m_MaterialMul);
                if (m_Material != null)
                    matList.Add(m_Material);
                r.sharedMaterials = matList.ToArray();
            });
        }

        // Sets the colours for time zero right away; at time zero sin is 0, so alpha starts at
        // zero.
        OnUpdate(0f);
        return true;
    }

    protected override void OnUpdate(float time)
    {
        // The total length is cycle × count; for example, a 200 ms cycle with a count of 3 ends
        // after 0.6 s.
        if (time > (m_Cycle * m_Count))
        {
            Destroy(this);
            return;
        }

        // One cycle spans π, so |sin| goes 0, 1, 0 within each cycle. With a 0.2 s cycle, alpha is
        // full at 0.1 s. The exponent narrows or widens that peak.
        float radius = time / m_Cycle * Mathf.PI;
        float power = Mathf.Pow(Mathf.Abs(Mathf.Sin(radius)), m_Power);
        if (m_Material != null)
        {
            Color color = Colors.FromUInt32(m_AddColor);
            color.a *= power;
            m_Material.SetColor("_Color", color);
        }
        if (m_MaterialMul != null)
        {
            Color color = Colors.FromUInt32(m_MulColor);
            color.a *= power;
            m_MaterialMul.SetColor("_Color", color);
        }
    }

    protected void OnDestroy()
    {
        if (Character != null)
        {
            Character.ForeachRenderer(
            r =>
            {
                // Removes only the flash materials and leaves the renderer's own materials in
                // place.
                List<Material> matList = new List<Material>(r.sharedMaterials);
                if (m_Material != null)
                    matList.Remove(m_Material);
                if (m_MaterialMul != null)
                    matList.Remove(m_MaterialMul);
                r.sharedMaterials = matList.ToArray();
            });
        }
        if (m_Material != null)
            Destroy(m_Material);
        if (m_MaterialMul != null)
            Destroy(m_MaterialMul);
    }
}
