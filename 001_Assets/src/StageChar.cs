/*
 * Represents a character on the stage. SetData(M2C_Char) places it from a server message, applies
 * its facing and buffs, sizes its shadow and click collider from the model's renderer bounds, and
 * then picks death, idle or a movement component. It also plays and cross-fades model animations,
 * and runs one visual component per buff rule plus one effect manager per distinct buff. Fadeout
 * replaces opaque materials with cached alpha-blend copies, fades them over one second and
 * destroys the object. OnDestroy frees those copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using System.Linq;

public class StageChar : StageObj
{
    public enum ModelType : byte { Female, Male }
    public enum DIRECTION : byte
    {
        UNKNOWN = 0, RIGHT, LEFT, UP, DOWN
    }

    [NonSerialized]
    public ModelType m_ModelType = ModelType.Male;

    private Collider cachedCollider;
    private Animation _Model;
    public MeshRenderer m_Shadow;
    public StageEffectManager m_Effect;
    /// <summary>
    /// Captured in Start, after m_Model has been assigned.
    /// </summary>
    public Vector3 m_InitModelScale;                //initial scale of _Model
    protected float m_Height;
    protected float ModelScaleRate = 1.0F;

    public float m_Range = 10F;

    public Collider CachedCollider { get { return cachedCollider ?? (cachedCollider = GetComponent<Collider>()); } }
    public Animation m_Model
    {
        get { return _Model; }
        set
        {
            _Model = value;
            // Assigning the model also refreshes FaceControl, so it always matches the current
            // model or is null.
            FaceControl = value == null ? null : value.GetComponent<AnimationFaceControl>();
        }
    }
    public AnimationFaceControl FaceControl { get; private set; }
    public readonly EffectAttackerBlurCache CacheEAB = new EffectAttackerBlurCache();
    /// <summary>
    /// Keys are compared with _BUFF_.GroupComparer, so two buffs the comparer treats as equal share
    /// one effect manager entry.
    /// </summary>
    public SortedList<_BUFF_, StageEffectManager> m_BuffEffects = new SortedList<_BUFF_, StageEffectManager>(new _BUFF_.GroupComparer());
    protected SortedList<String, Transform> m_TagTransforms = new SortedList<String, Transform>();
    protected SortedList<string, Material> m_TransparencyMats = new SortedList<string, Material>();
    public string AnimationName;
    public override float Height { get { return m_Height; } }
    public bool m_bEnemy { get; protected set; }
    public int Dir { get; protected set; }
    public StageChar.DIRECTION Direction
    {
        get 
        {
            // Only exact multiples of 90 map to a direction; 45 gives UNKNOWN.
            if (Dir == 90) return StageChar.DIRECTION.RIGHT;
            else if (Dir == 270) return StageChar.DIRECTION.LEFT;
            else if (Dir == 0) return StageChar.DIRECTION.UP;
            else if (Dir == 180) return StageChar.DIRECTION.DOWN;
            else return StageChar.DIRECTION.UNKNOWN;
        }
    }

    public virtual void SetDir(int dir)
    {
        Dir = dir;
        if (Direction == DIRECTION.RIGHT)
        {
            // Facing right mirrors the model on X with a different rotation. Every other
            // direction, UNKNOWN included, uses the unmirrored pose. Both are multiplied by
            // ModelScaleRate, and m_Model must be set before this is called.
            m_Model.transform.localScale = new Vector3(-1, 1, 1) * ModelScaleRate;
            m_Model.transform.rotation = Quaternion.Euler(349, 117, 19); 
        }
        else
        {
            m_Model.transform.localScale = new Vector3(1, 1, 1) * ModelScaleRate;
            m_Model.transform.rotation = Quaternion.Euler(349, 243, 341); 
        }
    }
    public void SetData(M2C_Char data)
    {
        transform.position = new Vector3(data.mobility.from.x, 0, data.mobility.from.z);
        id = data.mobility.id;
        // Flag bit 0 marks an enemy and bit 1 a dead character, so flag 3 is a dead enemy. The
        // facing arrives divided by 3, so 30 becomes 90, RIGHT.
        m_bEnemy = (data.flag & 1) != 0 ? true : false;
        SetDir(data.mobility.dir_div_3 * 3);
        // Buffs are attached before SetData() builds the shadow, collider and layers. AddBuff
        // needs only m_Model.
        for (var idx = 0; idx < data.buffs.Length; idx++)
        {
            AddBuff(data.buffs[idx]);
        }
        SetData();
        // Death wins over movement; a message with no remaining move time plays the idle "fp"
        // clip.
        if ((data.flag & 2) != 0)
            Die();
        else if (data.mobility.msec <= 0)
            Play("fp");
        else
        {
            var smf = gameObject.AddComponent<StageMobility>();
            smf.SetData(data.mobility);
        }
    }
    public override void SetData()
    {
        base.SetData();
        if (m_Shadow == null)
        {
            m_Shadow = DataLoadManager.Instance.LoadComponent<MeshRenderer>("Others/shadow/shadow");
        }
        m_Shadow.gameObject.layer = gameObject.layer;
        m_Shadow.transform.parent = transform;
        m_Shadow.transform.localPosition = new Vector3(0,4,-6);
        // The shadow spans 2*m_Range on X and Z, which is 20x20 with the default range of 10.
        m_Shadow.transform.localScale = new Vector3(m_Range * 2, 0, m_Range * 2);
        // Render queue 2001 puts the shadow just after the default geometry queue.
        m_Shadow.sharedMaterial.renderQueue = 2001;
        // The world-space bounds of every skinned and plain mesh renderer under the model set the
        // top (m_Height) and bottom (min). With no renderers the top stays float.MinValue and the
        // bottom float.MaxValue. Their difference overflows to negative infinity, so the height is
        // forced to 0 and the centre works out to 0.
        m_Height = float.MinValue;
        float min = float.MaxValue;
        foreach (var bd in m_Model.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.bounds))
        {
            if (m_Height < bd.max.y)
                m_Height = bd.max.y;
            if (min > bd.min.y)
                min = bd.min.y;
        }
        foreach (var bd in m_Model.GetComponentsInChildren<MeshRenderer>().Select(r => r.bounds))
        {
            if (m_Height < bd.max.y)
                m_Height = bd.max.y;
            if (min > bd.min.y)
                min = bd.min.y;
        }
        float height = m_Height - min;
        if (float.IsInfinity(height)) height = 0;
        BoxCollider collider = gameObject.GetOrAddComponent<BoxCollider>();
        // The click collider is 2*m_Range wide, spans the measured height and has zero depth.
        collider.size = new Vector3(2 * m_Range, height, 0);
        collider.center = new Vector3(0, (m_Height + min) / 2, 0);
        LoadAnim("fp");
        // Model and root both go to the Enemy or Friend layer, so collider hits and rendering
        // follow the side.
        NGUITools.SetLayer(m_Model.gameObject, LayerMask.NameToLayer(m_bEnemy ? "Enemy" : "Friend"));
        gameObject.layer = LayerMask.NameToLayer(m_bEnemy ? "Enemy" : "Friend");
    }

    protected virtual void OnClick()
    {
        TELRELIN.Logger.Instance.Debug("OnClick {0}", name);
        // Clicks are forwarded only for an enabled component with a positive id.
        if (enabled && id > 0)
        {
            StageWnd.Instance.ClickStageChar(this);
        }
    }
    public virtual void CreateInfo()
    {

    }
    public virtual void SetHP(int hp, int max_hp)
    {

    }
    public virtual void SetMP(int mp)
    {

    }
    public virtual void SetOCP(int ocp)
    {

    }
    public virtual AnimationState GetAnimation(String anim)
    {
        return m_Model[anim];
    }
    /// <summary>
    /// 加载动作
    /// </summary>
    protected virtual void LoadAnim(string anim)
    {
    }
    public virtual void Play(string anim)
    {
        // A missing clip logs a warning and leaves AnimationName and the current animation
        // unchanged.
        if (m_Model.GetClip(anim) == null)
        {
            TELRELIN.Logger.Instance.Warning("Model '{0}' animation '{1}' not found", m_Model.name, anim);
            return;
        }
        AnimationName = anim;
        m_Model.Play(anim);

        var ctrl = FaceControl;
        // Each successful play or cross-fade resets the face to SetFace1 when the model has a face
        // controller with a skinned renderer.
        if (ctrl != null && ctrl.skinRenderer != null)
        {
            ctrl.SetFace1();
        }
    }
    public virtual void CrossFade(string anim, float fadeLength)
    {
        if (m_Model[anim] == null)
        {
            TELRELIN.Logger.Instance.Warning("CrossFade to '" + anim + "' not found in Model.");
            return;
        }
        AnimationName = anim;
        m_Model.CrossFade(anim, fadeLength);

        var ctrl = FaceControl;
        if (ctrl != null && ctrl.skinRenderer != null)
        {
            ctrl.SetFace1();
        }
    }
    public void Hurt()
    {                                               // 施放替代受伤
        // The hurt clip "dg" is skipped while any active effect manager under the stage window has
        // this character as attacker and a name ending in "(Cast)", compared ordinally.
        bool castInEffectMgrList = StageWnd.Instance.GetComponentsInChildren<StageEffectManager>(false).Any(
            manager => manager.m_Attacker == this && manager.name.EndsWith("(Cast)", StringComparison.Ordinal)
        );
        if (!castInEffectMgrList) Play("dg");
    }
    public virtual void Die()
    {
        CrossFade("ds", 0.1f); 
        // Any running main effect is interrupted and a stun component is removed, so the death
        // cross-fade is not overridden.
        if (m_Effect != null)
            m_Effect.Interrupt();
        this.DestroyComponentIfGot<StageStun>();
    }
    /// <summary>
	/// 添加Buff 
	/// </summary>
	public virtual void AddBuff(DB_BUFF_DATA data)
    {
        _BUFF_ buffdata = data.BuffData;
        // A buff with no resolved data is ignored entirely.
        if (buffdata == null)
            return;
        for (int i = 0; i < buffdata.RuleArgs.Rules.Length; i++)
        {
            // One visible component is created per rule, and each is told its rule index; a rule
            // that yields no component is skipped.
            BuffBase bComp = BuffBase.CreateVisibleBuffComponent(this, buffdata.RuleArgs.Rules[i]);
            if (bComp) bComp.SetData(buffdata, i);
        }
        if (GamePrefs.ShowJump)
        {
            foreach (String text in buffdata.JumpTexts)
                gameObject.AddComponent<StageJump>().SetBufferText(text);
        }
        // An effect manager is created only for a buff with a non-zero effect, and only if no
        // equal key is already present.
        if (!m_BuffEffects.ContainsKey(buffdata) && buffdata.uEffect != 0)
        {
            var manager = new GameObject().AddComponent<StageEffectManager>();
            manager.SetData(this, data);
            manager.SetModel(m_Model.gameObject);
            manager.transform.parent = transform;
            m_BuffEffects.Add(buffdata, manager);
        }
    }
    public void InterruptBuffInHave<T>() where T : BuffBase
    {
        var comp = GetComponent<T>();
        if (comp != null)
            StartCoroutine(comp.Interrupt());
    }
    /// <summary>
    /// 移除Buff
    /// </summary>
    public virtual void RemoveBuff(_BUFF_ buffdata)
    {
        foreach (var rule in buffdata.RuleArgs.Rules)
        {
            // Each rule interrupts the matching running buff component, if the character has one;
            // other rules need no interrupt.
            if (rule == BuffRuleArguments.Rule.TRANSFORM)          // 变身
                InterruptBuffInHave<BuffTransform>();
            else if (rule == BuffRuleArguments.Rule.FREEZE)          // 冰结
                InterruptBuffInHave<BuffFreeze>();
            else if (rule == BuffRuleArguments.Rule.STONE)          // 石化
                InterruptBuffInHave<BuffStone>();
            else if (rule == BuffRuleArguments.Rule.AMBUSH)             // 隐身
                InterruptBuffInHave<BuffAmbush>();
            else if (rule == BuffRuleArguments.Rule.ANIMATION_CHANGE)
                InterruptBuffInHave<BuffAnimationChange>();
        }
        StageEffectManager m;
        // The effect entry is removed even when no interrupt runs.
        if (m_BuffEffects.TryGetValue(buffdata, out m))
        {
            if (buffdata.uEffect > 0)
                m.Interrupt();
            m_BuffEffects.Remove(buffdata);
        }
    }
    public void ClearTagTransform()
    {
        m_TagTransforms.Clear();
    }

    public Transform GetTagTransform(String p)
    {
        Transform result;
        // Misses are cached as null too. A child added or renamed later is not found until
        // ClearTagTransform empties the cache. The search skips inactive children and returns the
        // first exact name match.
        if (m_TagTransforms.TryGetValue(p, out result))
            return result;
        foreach (Transform t in m_Model.GetComponentsInChildren<Transform>())
        {
            if (t.name == p)
            {
                m_TagTransforms.Add(p, t);
                return t;
            }
        }
        m_TagTransforms.Add(p, null);
        return null;
    }
    public void ForeachRenderer(Action<Renderer> func)
    {
        if (m_Model == null) return;
        // Inactive renderers are included, skinned meshes first, then plain meshes.
        foreach (SkinnedMeshRenderer r in m_Model.GetComponentsInChildren<SkinnedMeshRenderer>(true))
        {
            func(r);
        }
        foreach (MeshRenderer r in m_Model.GetComponentsInChildren<MeshRenderer>(true))
        {
            func(r);
        }
    }
    public Material CreateTransparencyMaterial(Material mat)
    {
        Material m;
        // Copies are cached by source material name, so different materials with the same name
        // share one alpha-blend copy. The copy keeps that name, which keeps the cache key stable.
        if (m_TransparencyMats.TryGetValue(mat.name, out m))
            return m;
        m = new Material(mat); m.name = mat.name;
        m.shader = Shader.Find("FY/NpcAlphaBlend");
        m_TransparencyMats.Add(mat.name, m);
        return m;
    }
    public override IEnumerator Fadeout()
    {
        ForeachRenderer(r =>
            {
                var mats = new List<Material>(r.sharedMaterials);
                for (int i = 0; i < mats.Count; ++i)
                {
                    // Only FY/NpcGeometry slots are swapped; other materials keep their shader and
                    // do not fade.
                    if (mats[i] != null && mats[i].shader != null && mats[i].shader.name == "FY/NpcGeometry")
                        mats[i] = CreateTransparencyMaterial(mats[i]);
                }
                r.sharedMaterials = mats.ToArray();
            }
        );
        // Particle emission is switched off so no new particles appear during the fade.
        foreach (ParticleSystem par in m_Model.GetComponentsInChildren<ParticleSystem>())
        {
            var model = par.emission;
            model.enabled = false;
        }
        // The shadow material is cloned before fading, so the shared shadow asset is not faded.
        // Adding the clone to the cache also lets OnDestroy free it.
        m_Shadow.sharedMaterial = new Material(m_Shadow.sharedMaterial);
        m_TransparencyMats.Add(m_Shadow.sharedMaterial.name, m_Shadow.sharedMaterial);
        float begin = Time.time;
        const float duration = 1f;
        while (Time.time - begin < duration)
        {
            // Alpha falls linearly over one second: 0.25 s in it is 0.75. The shadow fades its
            // black _TintColor in step.
            Color c = new Color(1, 1, 1, 1 - (Time.time - begin) / duration);
            foreach (var changeColor in m_TransparencyMats.Values)
            {
                changeColor.SetColor("_Color", c);
            }
            c = new Color(0, 0, 0, 1 - (Time.time - begin) / duration);
            m_Shadow.sharedMaterial.SetColor("_TintColor", c);
            yield return null;
        }
        // Destroying the object runs OnDestroy, which frees every cached material copy.
        Destroy(gameObject);
    }
    public void ClearTransparencyMaterial()
    {
        foreach (var mat in m_TransparencyMats.Values)
        {
            // Only materials created by this character sit in the cache, so destroying them leaves
            // shared assets untouched.
            if (mat != null)
                Destroy(mat);
        }
        m_TransparencyMats.Clear();
    }
    void Start()
    {
        m_InitModelScale = m_Model.transform.localScale;
    }

    void OnDestroy()
    {
        ClearTransparencyMaterial();
        CacheEAB.Clear();
    }
}
