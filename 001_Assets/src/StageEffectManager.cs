/*
 * Builds and runs one combined stage effect per game object, from a server message or a local
 * request. A SetData overload looks up the magic, buff, job or raw effect group, records the
 * attacker, defender, cast position and target position, and then calls CreateEffects.
 * CreateEffects adds one EffectBase component for each accepted row of the group and hands every
 * component the same actors and positions. GetCoordTransform builds placement frames from the
 * characters' tag transforms and writes them into one shared child transform. Update destroys the
 * object when its effects are gone, when the attacker it started with disappears, or when only
 * condition-trigger effects are still enabled. It also re-mirrors created objects when a watched
 * model changes its x scale, and raises "chargeend" once the charge time has passed.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.Network.Protocols;

public class StageEffectManager : MonoBehaviour{
    /// <summary>
    /// Built on first access and never rebuilt while it exists. The template object is kept
    /// inactive, so its own Start and Update never run; it only serves as the source for Create.
    /// </summary>
    static private StageEffectManager _Template = null;
    static private StageEffectManager Template {
        get {
            if (null != _Template) return _Template;
            _Template = new GameObject("StageEffectManagerTemplate")
                                          .AddComponent<StageEffectManager>();
            _Template.gameObject.SetActive(false);
            return _Template;
        }
    }
    /// <summary>
    /// Returns whatever Duplicate(false) gives for the template. SetData has to follow before that
    /// instance's first Update, because Update destroys any instance whose m_Effects list is still
    /// empty.
    /// </summary>
    static public StageEffectManager Create()
    {
        return Template.Duplicate(false);
    }

    /// <summary>
    /// Filled only by CreateEffects. Once Unity destroys a component, its entry compares equal to
    /// null; Update, TriggerEvent and Interrupt all check for this instead of removing entries.
    /// </summary>
    public List<EffectBase> m_Effects = new List<EffectBase>();

    /// <summary>
    /// m_model and the two scale fields below are set together by SetModel. Update compares the
    /// model's current x scale with m_LastModelSacleX to detect a change, and passes both scales to
    /// each EffectCreateObject.
    /// </summary>
    [HideInInspector]
    public GameObject m_model;
    [HideInInspector]
    public float m_LastModelSacleX;
    [HideInInspector]
    public float m_OriginModelScaleX;
    /// <summary>
    /// Sets up a cast. The magic row gives the name and the effect group, the actors are looked up
    /// on the stage by id, and the attacker is pointed back at this manager.
    /// </summary>
    public void SetData(M2C_Cast protocol)
    {
        TELRELIN.GameData._MAGIC_ dbMagic = TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._MAGIC_>.GetData(protocol.magic);
        // An unknown magic id ends the instance. Destroy only takes effect at the end of the
        // frame, so the return is what stops the rest of the setup from running on an object that
        // is about to go.
        if (null == dbMagic)
        {
            Destroy(gameObject);
            return;
        }

        // Puts the object under the stage window and on the same layer as the stage camera's
        // object, so it is drawn together with the stage.
        transform.parent = StageWnd.Instance.transform;
        gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        name = dbMagic.pName +  "(Cast)";
        
        // Either character can be null if its id is not on the stage. The nulls are passed on to
        // the effects, and GetCoordTransform destroys the instance when a frame needs a character
        // that is missing.
        m_Attacker = StageWnd.Instance.GetChar(protocol.stop.id);
        m_Defender = StageWnd.Instance.GetChar(protocol.defender);
        // Only x and z are taken from the wire positions and y is pinned to 0. Because of this,
        // the Direction frame, built from m_Target - m_CastPos, lies in the ground plane: cast
        // (1,0,1) and target (4,0,5) give a rotation toward (3,0,4).
        m_Target = new Vector3(protocol.target.x, 0, protocol.target.z);
        m_CastPos = new Vector3(protocol.stop.pos.x, 0, protocol.stop.pos.z);

        // Must run after the actors and positions are set, because each effect receives them in
        // its own SetData call inside CreateEffects.
        CreateEffects(dbMagic.uEffect);

        if (null != m_Attacker)
        {
            m_Attacker.m_Effect = this;
        }
    }
    /// <summary>
    /// Sets up a buff effect shown after an HP jump. The object is parented to the target character
    /// so it follows that character, which means target must not be null.
    /// </summary>
    public void SetData(M2C_JumpHP protocol, StageChar target)
    {
        TELRELIN.GameData._BUFF_ dbMagic = TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._BUFF_>.GetData(protocol.buffEffect);
        if (null == dbMagic)
        {
            Destroy(gameObject);
            return;
        }

        m_Defender = target;
        transform.parent = m_Defender.gameObject.transform;
        gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        name = dbMagic.pName + "(JumpHP)";

        CreateEffects(dbMagic.uEffect);

        // Rules and Params are paired by index. The first rule that is STATUS, HOLDING, HURT or
        // DONTMOVE schedules a delayed destroy from its first parameter, read in milliseconds:
        // 2500 gives 2.5 s. Later matches are ignored because of the break. If no rule matches, no
        // timer is set and the instance lasts until Update ends it.
        for (int i = 0; i < dbMagic.RuleArgs.Rules.Length; i++)
        {
            TELRELIN.GameData.BuffRuleArguments.Rule rule = dbMagic.RuleArgs.Rules[i];
            if (rule != TELRELIN.GameData.BuffRuleArguments.Rule.STATUS
                && rule != TELRELIN.GameData.BuffRuleArguments.Rule.HOLDING
                && rule != TELRELIN.GameData.BuffRuleArguments.Rule.HURT
                && rule != TELRELIN.GameData.BuffRuleArguments.Rule.DONTMOVE)
            {
                continue;
            }

            Destroy(gameObject, dbMagic.RuleArgs.Params[i, 0] / 1000.0f);
            break;
        }
    }
    /// <summary>
    /// Same setup as the HP-jump overload. The only difference is that a HIT rule, not the status
    /// group, decides the delayed destroy.
    /// </summary>
    public void SetData(M2C_JumpOCP protocol, StageChar target)
    {
        TELRELIN.GameData._BUFF_ dbMagic = TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._BUFF_>.GetData(protocol.buffEffect);
        if (null == dbMagic)
        {
            Destroy(gameObject);
            return;
        }

        m_Defender = target;
        transform.parent = m_Defender.gameObject.transform;
        gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        name = dbMagic.pName + "(JumpOCP)";

        CreateEffects(dbMagic.uEffect);

        // The first HIT rule wins. Its Params[i, 0] in milliseconds becomes the lifetime: 800
        // gives 0.8 s.
        for (int i = 0; i < dbMagic.RuleArgs.Rules.Length; i++)
        {
            if (TELRELIN.GameData.BuffRuleArguments.Rule.HIT != dbMagic.RuleArgs.Rules[i])
            {
                continue;
            }

            Destroy(gameObject, dbMagic.RuleArgs.Params[i, 0] / 1000.0f);
            break;
        }
    }
    /// <summary>
    /// Same setup as the HP-jump overload. Here a NOCURE rule's first parameter decides the delayed
    /// destroy.
    /// </summary>
    public void SetData(M2C_JumpMulti protocol, StageChar target)
    {
        TELRELIN.GameData._BUFF_ dbMagic = TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._BUFF_>.GetData(protocol.buffEffect);
        if (null == dbMagic)
        {
            Destroy(gameObject);
            return;
        }

        m_Defender = target;
        transform.parent = m_Defender.gameObject.transform;
        gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        name = dbMagic.pName + "(JumpMulti)";

        CreateEffects(dbMagic.uEffect);

        for (int i = 0; i < dbMagic.RuleArgs.Rules.Length; i++)
        {
            if (TELRELIN.GameData.BuffRuleArguments.Rule.NOCURE != dbMagic.RuleArgs.Rules[i])
            {
                continue;
            }

            Destroy(gameObject, dbMagic.RuleArgs.Params[i, 0] / 1000.0f);
            break;
        }
    }
    /// <summary>
    /// Reuses the whole cast setup and then speeds up every effect it created. If the cast path
    /// found no magic, m_Effects is still empty and the loop does nothing.
    /// </summary>
    public void SetData(M2C_NormalAttack protocol)
    {
        SetData((M2C_Cast)protocol);

        // Time-scale factor for the attack: attack_speed 0 gives 300/300 = 1.0; 60 gives 300/240 =
        // 1.25; 150 gives 300/150 = 2.0. The factor grows as the speed nears 300.
        float set = 300.0f / (300 - protocol.attack_speed);
        for (int i = 0; i < m_Effects.Count; i++)
        {
            m_Effects[i].SetTimeScale(set);
        }
    }
    /// <summary>
    /// float.MaxValue means there is no charge deadline. Update's time comparison cannot reach this
    /// value, so instances set up by any overload except the charge one never send "chargeend".
    /// </summary>
    protected float m_PostChargeEnd = float.MaxValue;
    /// <summary>
    /// Like the cast setup, but it plays the charge effect group and arms the "chargeend" deadline
    /// that Update watches.
    /// </summary>
    public void SetData(M2C_Charge protocol)
    {
        TELRELIN.GameData._MAGIC_ dbMagic = TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._MAGIC_>.GetData(protocol.magic);
        if (null == dbMagic)
        {
            Destroy(gameObject);
            return;
        }

        transform.parent = StageWnd.Instance.transform;
        gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        name = dbMagic.pName + "(Charge)";

        m_Attacker = StageWnd.Instance.GetChar(protocol.stop.id);
        m_Defender = StageWnd.Instance.GetChar(protocol.defender);
        m_Target = new Vector3(protocol.target.x, 0, protocol.target.z);
        m_CastPos = new Vector3(protocol.stop.pos.x, 0, protocol.stop.pos.z);
        // The deadline uses unscaled real time, so Time.timeScale has no effect on it. nChargeTime
        // 1500 ms gives now + 1.5 s.
        m_PostChargeEnd = Time.realtimeSinceStartup + (dbMagic.nChargeTime / 1000.0f);
        CreateEffects(dbMagic.uChargeEffect);

        if (null != m_Attacker)
        {
            m_Attacker.m_Effect = this;
        }
    }

    /// <summary>
    /// Sets up a hit. The caller passes the actors in; they are not looked up by id. The effect
    /// group comes from the protocol itself, and the magic row is used only for the name and to
    /// check that the magic exists.
    /// </summary>
    public void SetData(M2C_StageCharEffect protocol, StageChar attacker, StageChar defender)
    {
        TELRELIN.GameData._MAGIC_ dbMagic = TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._MAGIC_>.GetData(protocol.magic);
        if (null == dbMagic)
        {
            Destroy(gameObject);
            return;
        }

        transform.parent = StageWnd.Instance.transform;
        gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        name = dbMagic.pName + "(Hit)";

        m_Attacker = attacker;
        m_Defender = defender;
        m_Target = new Vector3(protocol.target.x, 0, protocol.target.z);
        m_CastPos = new Vector3(protocol.cast_pos.x, 0, protocol.cast_pos.z);

        // Kept so that OnDestroy can take this hit back out of StageWnd when the effect ends.
        m_Hit = protocol;

        CreateEffects(protocol.effect);
    }

    /// <summary>
    /// Shows a job change. It needs no data lookup: the effect group comes from the new outlook's
    /// job data, and the cast and target positions are both the stop position.
    /// </summary>
    public void SetData(M2C_ChangeJob protocol)
    {
        transform.parent = StageWnd.Instance.transform;
        gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        name = "ChangeJob";

        m_Attacker = StageWnd.Instance.GetChar(protocol.stop.id);
        m_Defender = null;
        m_Target = new Vector3(protocol.stop.pos.x, 0, protocol.stop.pos.z);
        m_CastPos = new Vector3(protocol.stop.pos.x, 0, protocol.stop.pos.z);

        // The effects are created before the model is rebuilt below. Each effect therefore gets
        // the actor reference while the old model is still in place.
        CreateEffects(protocol.outlook.JobData.uEffect);

        // Plays "cp", hides both weapon objects, rebuilds the player model from the new outlook,
        // turns to face the sent direction and then crossfades to "fp". Only StagePlayer actors
        // get the weapon and model steps.
        m_Attacker.CrossFade("cp", 0.1f);
        StagePlayer sp = m_Attacker as StagePlayer;
        if (null != sp && null != sp.m_MainHand) sp.m_MainHand.SetActive(false);
        if (null != sp && null != sp.m_OffHand) sp.m_OffHand.SetActive(false);
        if (null != sp) sp.CreateModel(protocol.outlook);
        // The direction arrives divided by 3 and is scaled back here: dir_div_3 = 4 becomes 12.
        m_Attacker.SetDir(protocol.stop.dir_div_3 * 3);
        m_Attacker.CrossFade("fp", 0.1f);
    }

    /// <summary>
    /// Shows a lasting buff on a character. There is no attacker, so any frame that needs one
    /// destroys the instance.
    /// </summary>
    public void SetData(StageChar target, TELRELIN.Network.Protocols.Structure.DB_BUFF_DATA buff)
    {
        transform.parent = StageWnd.Instance.transform;
        gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        name = buff.BuffData.pName + "(Buff)";

        m_Attacker = null;
        m_Defender = target;
        // Vector3 is a value type, so both positions are a snapshot of where the target stands at
        // this call. They do not follow the target afterwards.
        m_Target = target.transform.position;
        m_CastPos = target.transform.position;

        CreateEffects(buff.BuffData.uEffect);
    }

    /// <summary>
    /// Plays any effect group directly. The cast position is set to the target, so a Direction
    /// frame built from this setup has a zero-length direction.
    /// </summary>
    public void SetData(StageChar attacker, StageChar defender, Vector3 target, uint effectId)
    {
        transform.parent = StageWnd.Instance.transform;
        gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        name = "effect" + effectId;

        m_Attacker = attacker;
        m_Defender = defender;
        m_Target = target;
        m_CastPos = target;

        CreateEffects(effectId);
    }

    /// <summary>
    /// The caster. Start reads it to decide whether Update must end the effect when the caster
    /// disappears.
    /// </summary>
    public StageChar m_Attacker { get; protected set; }
    public StageChar m_Defender;
    protected Vector3 m_Target;
    protected Vector3 m_CastPos;
    /// <summary>
    /// True when an attacker existed at Start. It is set only there.
    /// </summary>
    public bool StartOnAttacker { get; protected set; }
    /// <summary>
    /// A single child transform that is reused by every GetCoordTransform call. Each call
    /// overwrites it, so a caller that keeps the returned Transform sees the pose of the most
    /// recent call.
    /// </summary>
    protected Transform m_Coord;
    /// <summary>
    /// Working value for the x offset between a frame and the hurt tag. GetCoordTransform sets its
    /// final value, and Update passes it to EffectCreateObject when the mirroring changes.
    /// </summary>
    protected float m_PosXFixer = 0.0f;

    /// <summary>
    /// Counts of CameraLock and CameraUnlock components that were added, not counts of locks
    /// actually taken. OnDestroy compares the two.
    /// </summary>
    protected uint AddedCameraLocks;
    protected uint AddedCameraUnlocks;

    /// <summary>
    /// Turns every row of an effect group into a component on this object. The switch decides
    /// whether a row is built at all; each built component is then given the shared arguments and
    /// listed.
    /// </summary>
    protected void CreateEffects(uint group)
    {
        // Clearing the list only drops the references. Components added by an earlier call stay on
        // the object, and Update's enabled-component scan still finds them.
        m_Effects.Clear();
        // Holds the most recently added EffectCreateObject. Control-object rows that follow it
        // receive it as CreatedObject, so row order matters: rows before any CreateObject get
        // null, and when a CreateObject row is filtered out, the rows after it bind to the earlier
        // object.
        EffectCreateObject eco = null;
        foreach (var dbEffect in TELRELIN.GameData._EFFECT_.Range(group))
        {
            EffectBase effect = null;
            EffectControlObject eff = null;
            // Visual types are skipped when GamePrefs.ShowEffect is off, and slash and trail types
            // are also skipped when EnableSlash is off. Animation, movement, sound, camera, shake,
            // scale and hit types are always built, so gameplay-relevant steps survive low
            // settings.
            switch (dbEffect.cType)
            {
                case TELRELIN.Game.EffectSystem.EffectType.AttackerAnimation:
                    effect = gameObject.AddComponent<EffectAttackerAnimation>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.AttackerBlur:
                    if (!GamePrefs.ShowEffect) break;
                    effect = gameObject.AddComponent<EffectAttackerBlur>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.AttackerSlash:
                    if (!GamePrefs.ShowEffect) break;
                    if (!GameMainObject.Instance.EffectSystem.EnableSlash) break;
                    effect = gameObject.AddComponent<EffectAttackerSlash>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.AttackerRemoveSlash:
                    if (!GamePrefs.ShowEffect) break;
                    if (!GameMainObject.Instance.EffectSystem.EnableSlash) break;
                    effect = gameObject.AddComponent<EffectAttackerRemoveSlash>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.AttackerMove:
                    effect = gameObject.AddComponent<EffectAttackerMove>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.PlaySound:
                    effect = gameObject.AddComponent<EffectSound>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.AttackerFlash:
                    if (!GamePrefs.ShowEffect) break;
                    effect = gameObject.AddComponent<EffectAttackerFlash>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.DefenderFlash:
                    if (!GamePrefs.ShowEffect) break;
                    effect = gameObject.AddComponent<EffectDefenderFlash>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.CondTriggerEvent:
                    effect = gameObject.AddComponent<EffectCondTriggerEvent>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.DefenderAnimation:
                    effect = gameObject.AddComponent<EffectDefenderAnimation>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.DefenderShake:
                    effect = gameObject.AddComponent<EffectDefenderShake>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.AttackerYShift:
                    effect = gameObject.AddComponent<EffectAttackerYShift>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.DefenderYShift:
                    effect = gameObject.AddComponent<EffectDefenderYShift>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.AttackerScale:
                    effect = gameObject.AddComponent<EffectAttackerScale>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.DefenderScale:
                    effect = gameObject.AddComponent<EffectDefenderScale>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.CameraLock:
                    effect = gameObject.AddComponent<EffectCameraLock>();
                    // Counts how many lock components were added, for the balance check in
                    // OnDestroy.
                    AddedCameraLocks++;
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.CameraUnlock:
                    effect = gameObject.AddComponent<EffectCameraUnlock>();
                    AddedCameraUnlocks++;
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.CreateObject:
                    // CreateObject needs particle creation switched on and effects shown. Below
                    // FULL quality it also needs the row not to be marked as omittable by
                    // EffectSystemData.IsOmit.
                    if (GameMainObject.Instance.EffectSystem.ParticleCreate == ParticleCreate.NONE) break;
                    if (!GamePrefs.ShowEffect) break;
                    if (GameMainObject.Instance.EffectSystem.Quality != EffectQuality.FULL && EffectSystemData.IsOmit(dbEffect)) break;
                    // Assigns both variables, so this component is listed and later control rows
                    // can attach to it.
                    effect = eco = gameObject.AddComponent<EffectCreateObject>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.ObjectRemove:
                    if (!GamePrefs.ShowEffect) break;
                    // Control-object types set eff as well, which routes them to the richer
                    // argument block below.
                    effect = eff = gameObject.AddComponent<EffectObjectRemove>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.ObjectFade:
                    if (!GamePrefs.ShowEffect) break;
                    effect = eff = gameObject.AddComponent<EffectObjectFade>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.ObjectScale:
                    if (!GamePrefs.ShowEffect) break;
                    effect = eff = gameObject.AddComponent<EffectObjectScale>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.ObjectAttach:
                    if (!GamePrefs.ShowEffect) break;
                    effect = eff = gameObject.AddComponent<EffectObjectAttach>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.ObjectTrace:
                    if (!GamePrefs.ShowEffect) break;
                    effect = eff = gameObject.AddComponent<EffectObjectTrace>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.ObjectRotate:
                    if (!GamePrefs.ShowEffect) break;
                    effect = eff = gameObject.AddComponent<EffectObjectRotate>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.ObjectParticlePause:
                    if (!GamePrefs.ShowEffect) break;
                    effect = eff = gameObject.AddComponent<EffectParticlePause>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.ObjectMove:
                    if (!GamePrefs.ShowEffect) break;
                    effect = eff = gameObject.AddComponent<EffectObjectMove>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.ObjectTrail:
                    if (!GamePrefs.ShowEffect) break;
                    if (!GameMainObject.Instance.EffectSystem.EnableSlash) break;
                    effect = eff = gameObject.AddComponent<EffectObjectTrail>();
                    break;
                // HitSingle deliberately adds nothing. The row is then neither set up nor listed.
                case TELRELIN.Game.EffectSystem.EffectType.HitSingle:
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.HitSingleWave:
                    effect = gameObject.AddComponent<EffectHitSingleWave>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.HitCircle:
                    effect = gameObject.AddComponent<EffectHitCircle>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.HitCircleWave:
                    effect = gameObject.AddComponent<EffectHitCircleWave>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.HitTrap:
                    effect = gameObject.AddComponent<EffectHitTrap>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.HitTrapChain:
                    effect = gameObject.AddComponent<EffectHitTrapChain>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.HitTrapWave:
                    effect = gameObject.AddComponent<EffectHitTrapWave>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.HitCircleShoot:
                    effect = gameObject.AddComponent<EffectHitCircleShoot>();
                    break;
                case TELRELIN.Game.EffectSystem.EffectType.StageShock:
                    effect = gameObject.AddComponent<EffectStageShock>();
                    break;
                default:
                    // Unknown types skip the rest of the loop body, so they are never set up or
                    // listed.
                    continue;
            }

            // eff and effect are reset at the top of each iteration, so only the current row's
            // type chooses between the two argument shapes. Control objects get the same fields
            // plus CreatedObject.
            if (null != eff)
            {
                eff.SetData(new EffectControlObject.Arguments {
                    Setting = dbEffect,
                    Attacker = m_Attacker,
                    Defender = m_Defender,
                    CastPosition = m_CastPos,
                    TargetPosition = m_Target,
                    CreatedObject = eco,
                });
            }
            else if (null != effect)
            {
                effect.SetData(new EffectBase.Arguments {
                    Setting = dbEffect,
                    Attacker = m_Attacker,
                    Defender = m_Defender,
                    CastPosition= m_CastPos,
                    TargetPosition = m_Target,
                });
            }
            // Rows that were filtered out leave effect null and are not listed. If every row is
            // filtered, the list stays empty and the next Update destroys the instance.
            if (null != effect) m_Effects.Add(effect);
        }
    }

    /// <summary>
    /// Returns the world position of the character's "taghurt" tag, or its root position when that
    /// tag is missing. It is also used for attackers, through the AttackerTaghurt frame.
    /// </summary>
    public static Vector3 PositionDefenderTagHurt(StageChar defender)
    {
        Vector3 pos = Vector3.zero;
        if (null != defender.GetTagTransform("taghurt"))
        {
            pos = defender.GetTagTransform("taghurt").position;
        }
        else
        {
            pos = defender.transform.position;
        }
        return pos;
    }

    /// <summary>
    /// Builds a placement frame for one Coord kind in the shared m_Coord transform and returns that
    /// transform. Most character-based kinds use a tag position when the tag exists and the
    /// character's root otherwise. Their x scale comes from Vector.Unit of the character's Dir, so
    /// the frame's x axis follows the facing.
    /// </summary>
    public Transform GetCoordTransform(TELRELIN.GameData._EFFECT_.Coord coord)
    {
        // Created on first use as a child of this object, so it is destroyed together with the
        // effect.
        if (null == m_Coord)
        {
            m_Coord = new GameObject("Coord").transform;
            m_Coord.parent = transform;
        }
        Vector3 pos = Vector3.zero;
        Quaternion rot = Quaternion.identity;
        Vector3 scale = Vector3.one;
        switch (coord)
        {
            // Right to left, the product goes UI world to UI view to UI clip, then back through
            // the stage projection and the stage view to stage world. The frame therefore places
            // stage content at the same screen spot as the UI camera's origin.
            case TELRELIN.GameData._EFFECT_.Coord.UI:
                Matrix4x4 mat = Cameras.Instance.CameraStage.worldToCameraMatrix.inverse
                              * Cameras.Instance.CameraStage.projectionMatrix.inverse
                              * Cameras.Instance.CameraStageUI.projectionMatrix
                              * Cameras.Instance.CameraStageUI.worldToCameraMatrix;
                // Column 3 is the translation and columns 0 to 2 are the axes. Their lengths give
                // the scale: a pure uniform scale of 2 yields (2,2,2) and the identity rotation.
                pos = mat.GetColumn(3);
                rot = Quaternion.LookRotation(mat.GetColumn(2), mat.GetColumn(1));
                scale = new Vector3(mat.GetColumn(0).magnitude, mat.GetColumn(1).magnitude, mat.GetColumn(2).magnitude);
                break;
            case TELRELIN.GameData._EFFECT_.Coord.Attacker:
                // A missing character destroys the instance. Because the destroy is deferred, the
                // method still writes the default pose and returns m_Coord this frame.
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                pos = m_Attacker.transform.position;
                rot = Quaternion.identity;
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                break;
            case TELRELIN.GameData._EFFECT_.Coord.Defender:
                if (null == m_Defender)
                {
                    Destroy(gameObject);
                    break;
                }
                pos = m_Defender.transform.position;
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Defender.Dir).x,
                        1,
                        1);
                rot = Quaternion.identity;
                break;
            // Placed at the target position and mirrored toward it from the attacker. Example:
            // attacker x 2, target x 5 gives scale x +1; target x 1 gives -1; target x 2 falls
            // back to the attacker's facing.
            case TELRELIN.GameData._EFFECT_.Coord.Target:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                pos = m_Target;
                rot = Quaternion.identity;
                if (m_Target.x == m_Attacker.transform.position.x)
                {
                    scale = new Vector3(
                            TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x, 
                            1,
                            1);
                }
                else
                {
                    scale = new Vector3(
                            Mathf.Sign(m_Target.x - m_Attacker.transform.position.x), 
                            1, 
                            1);
                }
                break;
            // Placed on the attacker. Its forward axis is turned from +z onto the cast-to-target
            // vector.
            case TELRELIN.GameData._EFFECT_.Coord.Direction:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                pos = m_Attacker.transform.position;
                rot = Quaternion.FromToRotation(Vector3.forward, m_Target - m_CastPos);
                scale = Vector3.one;
                break;
            // Same placement helper as for defenders, applied to the attacker's hurt tag.
            case TELRELIN.GameData._EFFECT_.Coord.AttackerTaghurt:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                pos = PositionDefenderTagHurt(m_Attacker);
                rot = Quaternion.identity;
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x, 
                        1, 
                        1);
                break;
            case TELRELIN.GameData._EFFECT_.Coord.DefenderTaghurt:
                if (null == m_Defender)
                {
                    Destroy(gameObject);
                    break;
                }
                pos = PositionDefenderTagHurt(m_Defender);
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Defender.Dir).x, 
                        1, 
                        1);
                rot = Quaternion.identity;
                break;
            // Placed at weapon tag tagwp01 and oriented by the axes of the first Renderer under
            // the right-hand tag. The "tagrhand" rig is checked before the "Bip01 R Hand" rig, and
            // the root is used when neither pair exists.
            case TELRELIN.GameData._EFFECT_.Coord.AttackerTagwp01:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                else if ((null != m_Attacker.GetTagTransform("tagwp01"))
                      && (null != m_Attacker.GetTagTransform("tagrhand")))
                {
                    // Compares the Renderer through Unity's bool conversion: it is true when no
                    // Renderer exists under tagrhand, and then the root pose is used.
                    if (false == m_Attacker.GetTagTransform("tagrhand").GetComponentInChildren<Renderer>())
                    {
                        pos = m_Attacker.transform.position;
                        rot = Quaternion.identity;
                    }
                    else
                    {
                        pos = m_Attacker.GetTagTransform("tagwp01").position;
                        Matrix4x4 m = m_Attacker.GetTagTransform("tagrhand").GetComponentInChildren<Renderer>().localToWorldMatrix;
                        rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                    }
                }
                else if ((null != m_Attacker.GetTagTransform("tagwp01"))
                      && (null != m_Attacker.GetTagTransform("Bip01 R Hand")))
                {
                    pos = m_Attacker.GetTagTransform("tagwp01").position;
                    Matrix4x4 m = m_Attacker.GetTagTransform("Bip01 R Hand").GetComponentInChildren<Renderer>().localToWorldMatrix;
                    rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                }
                else
                {
                    pos = m_Attacker.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                // Stores the weapon's x offset from the hurt tag. Example: pos.x 3.0 and taghurt
                // 2.5 give 0.5, and the final step at the end becomes 3.0 - 0.5 = 2.5, the hurt
                // tag's x.
                if (null != m_Attacker.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = pos.x - m_Attacker.GetTagTransform("taghurt").position.x;
                }
                break;
            // Same as tagwp01, but it reads only the "Bip01 R Hand" rig and flips the orientation
            // afterwards.
            case TELRELIN.GameData._EFFECT_.Coord.AttackerTagwp01Reverse:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                else if ((null != m_Attacker.GetTagTransform("tagwp01"))
                      && (null != m_Attacker.GetTagTransform("Bip01 R Hand")))
                {
                    if (false == m_Attacker.GetTagTransform("Bip01 R Hand").GetComponentInChildren<Renderer>())
                    {
                        pos = m_Attacker.transform.position;
                        rot = Quaternion.identity;
                    }
                    else
                    {
                        pos = m_Attacker.GetTagTransform("tagwp01").position;
                        Matrix4x4 m = m_Attacker.GetTagTransform("Bip01 R Hand").GetComponentInChildren<Renderer>().localToWorldMatrix;
                        rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                        // Post-multiplies the weapon orientation by the fixed quaternion
                        // (-1,-1,1,1). The CustomTagReverse frames do the same.
                        rot *= new Quaternion(-1.0f, -1.0f, 1.0f, 1.0f);
                    }
                }
                else
                {
                    pos = m_Attacker.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                if (null != m_Attacker.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = pos.x - m_Attacker.GetTagTransform("taghurt").position.x;
                }
                break;
            case TELRELIN.GameData._EFFECT_.Coord.AttackerTagwp02:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                else if ((null != m_Attacker.GetTagTransform("tagwp02"))
                      && (null != m_Attacker.GetTagTransform("taglhand")))
                {
                    // Any exception while reading the left-hand renderer, such as a null Renderer,
                    // drops the frame back to the attacker's root pose with no rotation.
                    try
                    {
                    pos = m_Attacker.GetTagTransform("tagwp02").position;
                    Matrix4x4 m = m_Attacker.GetTagTransform("taglhand").GetComponentInChildren<Renderer>().localToWorldMatrix;
                    rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                    }
                    catch
                    {
                        pos = m_Attacker.transform.position;
                        rot = Quaternion.identity;
                    }
                }
                else if ((null != m_Attacker.GetTagTransform("tagwp02"))
                      && (null != m_Attacker.GetTagTransform("Bip01 L Hand")))
                {
                    pos = m_Attacker.GetTagTransform("tagwp02").position;
                    Matrix4x4 m = m_Attacker.GetTagTransform("Bip01 L Hand").GetComponentInChildren<Renderer>().localToWorldMatrix;
                    rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                }
                else 
                {
                    pos = m_Attacker.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                if (null != m_Attacker.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = pos.x - m_Attacker.GetTagTransform("taghurt").position.x;
                }
                break;
            // Left-hand version of the reversed weapon frame. It uses the "Bip01 L Hand" rig only.
            case TELRELIN.GameData._EFFECT_.Coord.AttackerTagwp02Reverse:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                else if ((null != m_Attacker.GetTagTransform("tagwp02"))
                      && (null != m_Attacker.GetTagTransform("Bip01 L Hand")))
                {
                    if (false == m_Attacker.GetTagTransform("Bip01 L Hand").GetComponentInChildren<Renderer>())
                    {
                        pos = m_Attacker.transform.position;
                        rot = Quaternion.identity;
                    }
                    else
                    {
                        pos = m_Attacker.GetTagTransform("tagwp02").position;
                        Matrix4x4 m = m_Attacker.GetTagTransform("Bip01 L Hand").GetComponentInChildren<Renderer>().localToWorldMatrix;
                        rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                        rot *= new Quaternion(-1.0f, -1.0f, 1.0f, 1.0f);
                    }
                }
                else 
                {
                    pos = m_Attacker.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                if (null != m_Attacker.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = pos.x - m_Attacker.GetTagTransform("taghurt").position.x;
                }
                break;
            // Position only: the right-hand tag or the root, with no rotation taken from the rig.
            case TELRELIN.GameData._EFFECT_.Coord.AttackerTagrhand:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                else if (null != m_Attacker.GetTagTransform("tagrhand"))
                {
                    pos = m_Attacker.GetTagTransform("tagrhand").position;
                }
                else
                {
                    pos = m_Attacker.transform.position;
                }
                rot = Quaternion.identity;
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                if (null != m_Attacker.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = pos.x - m_Attacker.GetTagTransform("taghurt").position.x;
                }
                break;
            case TELRELIN.GameData._EFFECT_.Coord.AttackerTaglhand:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                else if (null != m_Attacker.GetTagTransform("taglhand"))
                {
                    pos = m_Attacker.GetTagTransform("taglhand").position;
                }
                else
                {
                    pos = m_Attacker.transform.position;
                }
                rot = Quaternion.identity;
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                if (null != m_Attacker.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = pos.x - m_Attacker.GetTagTransform("taghurt").position.x;
                }
                break;
            // Placed at the calf bone. Its local up axis points from the foot to the calf, so the
            // frame follows the lower leg's angle.
            case TELRELIN.GameData._EFFECT_.Coord.AttackerRCalf:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                else if ((null != m_Attacker.GetTagTransform("Bip01 R Calf"))
                    && (null != m_Attacker.GetTagTransform("Bip01 R Foot")))
                {
                    pos = m_Attacker.GetTagTransform("Bip01 R Calf").position;
                    rot = Quaternion.FromToRotation(
                        Vector3.up,
                        pos - m_Attacker.GetTagTransform("Bip01 R Foot").position);
                }
                else
                {
                    pos = m_Attacker.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                if (null != m_Attacker.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = pos.x - m_Attacker.GetTagTransform("taghurt").position.x;
                }
                break;
                case TELRELIN.GameData._EFFECT_.Coord.AttackerLCalf:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                else if ((null != m_Attacker.GetTagTransform("Bip01 L Calf"))
                && (null != m_Attacker.GetTagTransform("Bip01 L Foot")))
                {
                    pos = m_Attacker.GetTagTransform("Bip01 L Calf").position;
                    rot = Quaternion.FromToRotation(
                        Vector3.up,
                        pos - m_Attacker.GetTagTransform("Bip01 L Foot").position);
                }
                else
                {
                    pos = m_Attacker.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                if (null != m_Attacker.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = pos.x - m_Attacker.GetTagTransform("taghurt").position.x;
                }
                break;
            // Defender weapon frame. Unlike the attacker cases, the fixer stores the hurt tag's x
            // itself. Example: pos.x 3.0 and taghurt 2.5 give a final m_PosXFixer of 3.0 - 2.5 =
            // 0.5, the offset rather than the tag position.
            case TELRELIN.GameData._EFFECT_.Coord.DefenderTagwp01:
                if (null == m_Defender)
                {
                    Destroy(gameObject);
                    break;
                }
                else if ((null != m_Defender.GetTagTransform("tagwp01"))
                      && (null != m_Defender.GetTagTransform("tagrhand")))
                {
                    pos = m_Defender.GetTagTransform("tagwp01").position;
                    Matrix4x4 m = m_Defender.GetTagTransform("tagrhand").GetComponentInChildren<Renderer>().localToWorldMatrix;
                    rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                }
                else if ((null != m_Defender.GetTagTransform("tagwp01"))
                      && (null != m_Defender.GetTagTransform("Bip01 R Hand")))
                {
                    pos = m_Defender.GetTagTransform("tagwp01").position;
                    Matrix4x4 m = m_Defender.GetTagTransform("Bip01 R Hand").GetComponentInChildren<Renderer>().localToWorldMatrix;
                    rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                }
                else 
                {
                    pos = m_Defender.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Defender.Dir).x,
                        1,
                        1);
                // When the defender has no hurt tag, m_PosXFixer keeps the value left by the
                // previous call. The final result then depends on that earlier value.
                if (null != m_Defender.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = m_Defender.GetTagTransform("taghurt").position.x;
                }
                break;
            case TELRELIN.GameData._EFFECT_.Coord.DefenderTagwp02:
                if (null == m_Defender)
                {
                    Destroy(gameObject);
                    break;
                }
                else if ((null != m_Defender.GetTagTransform("tagwp02"))
                      && (null != m_Defender.GetTagTransform("taglhand")))
                {
                    pos = m_Defender.GetTagTransform("tagwp02").position;
                    Matrix4x4 m = m_Defender.GetTagTransform("taglhand").GetComponentInChildren<Renderer>().localToWorldMatrix;
                    rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                }
                else if ((null != m_Defender.GetTagTransform("tagwp02"))
                      && (null != m_Defender.GetTagTransform("Bip01 L Hand")))
                {
                    pos = m_Defender.GetTagTransform("tagwp02").position;
                    Matrix4x4 m = m_Defender.GetTagTransform("Bip01 L Hand").GetComponentInChildren<Renderer>().localToWorldMatrix;
                    rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                }
                else 
                {
                    pos = m_Defender.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Defender.Dir).x,
                        1,
                        1);
                if (null != m_Defender.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = m_Defender.GetTagTransform("taghurt").position.x;
                }
                break;
            case TELRELIN.GameData._EFFECT_.Coord.DefenderTagrhand:
                if (null == m_Defender)
                {
                    Destroy(gameObject);
                    break;
                }
                else if (null != m_Defender.GetTagTransform("tagrhand"))
                {
                    pos = m_Defender.GetTagTransform("tagrhand").position;
                }
                else
                {
                    pos = m_Defender.transform.position;
                }
                rot = Quaternion.identity;
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Defender.Dir).x,
                        1,
                        1);
                if (null != m_Defender.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = m_Defender.GetTagTransform("taghurt").position.x;
                }
                break;
            case TELRELIN.GameData._EFFECT_.Coord.DefenderTaglhand:
                if (null == m_Defender)
                {
                    Destroy(gameObject);
                    break;
                }
                else if (null != m_Defender.GetTagTransform("taglhand"))
                {
                    pos = m_Defender.GetTagTransform("taglhand").position;
                }
                else
                {
                    pos = m_Defender.transform.position;
                }
                rot = Quaternion.identity;
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Defender.Dir).x,
                        1,
                        1);
                if (null != m_Defender.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = m_Defender.GetTagTransform("taghurt").position.x;
                }
                break;
            case TELRELIN.GameData._EFFECT_.Coord.DefenderRCalf:
                if (null == m_Defender)
                {
                    Destroy(gameObject);
                    break;
                }
                else if ((null != m_Defender.GetTagTransform("Bip01 R Calf"))
                      && (null != m_Defender.GetTagTransform("Bip01 R Foot")))
                {
                    pos = m_Defender.GetTagTransform("Bip01 R Calf").position;
                    rot = Quaternion.FromToRotation(
                            Vector3.up,
                            pos - m_Defender.GetTagTransform("Bip01 R Foot").position);
                }
                else
                {
                    pos = m_Defender.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Defender.Dir).x,
                        1,
                        1);
                if (null != m_Defender.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = m_Defender.GetTagTransform("taghurt").position.x;
                }
                break;
            case TELRELIN.GameData._EFFECT_.Coord.DefenderLCalf:
                if (null == m_Defender)
                {
                    Destroy(gameObject);
                    break;
                }
                else if ((null != m_Defender.GetTagTransform("Bip01 L Calf"))
                      && (null != m_Defender.GetTagTransform("Bip01 L Foot")))
                {
                    pos = m_Defender.GetTagTransform("Bip01 L Calf").position;
                    rot = Quaternion.FromToRotation(
                            Vector3.up,
                            pos - m_Defender.GetTagTransform("Bip01 L Foot").position);
                }
                else
                {
                    pos = m_Defender.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Defender.Dir).x,
                        1,
                        1);
                if (null != m_Defender.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = m_Defender.GetTagTransform("taghurt").position.x;
                }
                break;
            // Any other Coord kind gives the world origin, no rotation and unit scale.
            default:
                pos = Vector3.zero;
                rot = Quaternion.identity;
                scale = Vector3.one;
                break;
        }
        // The pose is written into the shared transform. Every earlier caller holding m_Coord sees
        // this new pose from now on.
        m_Coord.position = pos;
        m_Coord.rotation = rot;
        m_Coord.localScale = scale;
        // Turns the stored value into the final one: world x minus the stored value. Kinds that
        // set nothing above reuse the previous value; with the initial 0, the result is just
        // pos.x.
        m_PosXFixer = m_Coord.transform.position.x - m_PosXFixer;
        return m_Coord;
    }

    /// <summary>
    /// Handles the four custom-tag kinds and delegates every other kind to the single-argument
    /// overload. The tag names are read from the effect row's pWaitEvent field as
    /// "positionTag;orientationTag".
    /// </summary>
    public Transform GetCoordTransform(TELRELIN.GameData._EFFECT_.Coord coord, TELRELIN.GameData._EFFECT_ effect)
    {
        if ((TELRELIN.GameData._EFFECT_.Coord.AttackerCustomTag != coord)
         && (TELRELIN.GameData._EFFECT_.Coord.AttackerCustomTagReverse != coord)
         && (TELRELIN.GameData._EFFECT_.Coord.DefenderCustomTag != coord)
         && (TELRELIN.GameData._EFFECT_.Coord.DefenderCustomTagReverse != coord))
        {
            return GetCoordTransform(coord);
        }

        if (null == m_Coord)
        {
            m_Coord = new GameObject("Coord").transform;
            m_Coord.parent = transform;
        }

        Vector3 pos = Vector3.zero;
        Quaternion rot = Quaternion.identity;
        Vector3 scale = Vector3.one;

        // Example: "tagA;tagB" gives a position tag "tagA" and an orientation tag "tagB". Entries
        // after the second are ignored.
        string[] from_to = effect.pWaitEvent.Split(';');
        if (from_to.Length < 0)
        {
            coord = TELRELIN.GameData._EFFECT_.Coord.Attacker;
        }
        else if (from_to.Length < 2)
        {
            // A single name serves as both the position tag and the orientation tag: "tagA"
            // becomes ["tagA", "tagA"].
            from_to = new string[2] { from_to[0], from_to[0] };
        }
        Renderer r = null;
        switch (coord)
        {
            // Needs only the position tag. The orientation comes from a Renderer under the second
            // tag, otherwise from the direction between the two tags; with no second tag, no
            // rotation is applied.
            case TELRELIN.GameData._EFFECT_.Coord.AttackerCustomTag:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                else if (null != m_Attacker.GetTagTransform(from_to[0]))
                {
                    pos = m_Attacker.GetTagTransform(from_to[0]).position;
                    Transform to = m_Attacker.GetTagTransform(from_to[1]);
                    if (null != to)
                    {
                        r = to.GetComponentInChildren<Renderer>();
                        if (null != r)
                        {
                            Matrix4x4 m = r.localToWorldMatrix;
                            rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                        }
                        else
                        {
                            // Turns local up onto the vector from the second tag toward the first
                            // tag. When both names are the same the vector is zero.
                            rot = Quaternion.FromToRotation(Vector3.up, pos - to.position);
                        }
                    }
                    else
                    {
                        rot = Quaternion.identity;
                    }
                }
                else 
                {
                    pos = m_Attacker.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                // Custom-tag kinds store the hurt tag's x for both attacker and defender, so the
                // final value is the offset of the frame from the hurt tag.
                if (null != m_Attacker.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = m_Attacker.GetTagTransform("taghurt").position.x;
                }
                break;
            // Needs both named tags on the defender; otherwise it uses the defender's root pose.
            case TELRELIN.GameData._EFFECT_.Coord.DefenderCustomTag:
                if (null == m_Defender)
                {
                    Destroy(gameObject);
                    break;
                }
                else if (null != m_Defender.GetTagTransform(from_to[0]) && null != m_Defender.GetTagTransform(from_to[1]))
                {
                    pos = m_Defender.GetTagTransform(from_to[0]).position;
                    r = m_Defender.GetTagTransform(from_to[1]).GetComponentInChildren<Renderer>();
                    if (null != r)
                    {
                        Matrix4x4 m = r.localToWorldMatrix;
                        rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                    }
                    else
                    {
                        rot = Quaternion.FromToRotation(
                                Vector3.up, 
                                pos - m_Defender.GetTagTransform(from_to[1]).position);
                    }
                }
                else 
                {
                    pos = m_Defender.transform.position;
                    rot = Quaternion.identity;
                }
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Defender.Dir).x,
                        1,
                        1);
                if (null != m_Defender.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = m_Defender.GetTagTransform("taghurt").position.x;
                }
                break;
            // Same lookup as AttackerCustomTag, with the fixed flip applied after the orientation
            // is chosen.
            case TELRELIN.GameData._EFFECT_.Coord.AttackerCustomTagReverse:
                if (null == m_Attacker)
                {
                    Destroy(gameObject);
                    break;
                }
                else if (null != m_Attacker.GetTagTransform(from_to[0]))
                {
                    pos = m_Attacker.GetTagTransform(from_to[0]).position;
                    r = m_Attacker.GetTagTransform(from_to[1]).GetComponentInChildren<Renderer>();
                    if (null != r)
                    {
                        Matrix4x4 m = r.localToWorldMatrix;
                        rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                    }
                    else
                    {
                        rot = Quaternion.FromToRotation(
                                Vector3.up, 
                                pos - m_Attacker.GetTagTransform(from_to[1]).position);
                    }
                }
                else 
                {
                    pos = m_Attacker.transform.position;
                    rot = Quaternion.identity;
                }
                // The flip is also applied to the root fallback, so even the no-tag case is not
                // the identity rotation.
                rot *= new Quaternion(-1, -1, 1, 1);
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Attacker.Dir).x,
                        1,
                        1);
                if (null != m_Attacker.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = m_Attacker.GetTagTransform("taghurt").position.x;
                }
                break;
            case TELRELIN.GameData._EFFECT_.Coord.DefenderCustomTagReverse:
                if (null == m_Defender)
                {
                    Destroy(gameObject);
                    break;
                }
                else if (null != m_Defender.GetTagTransform(from_to[0]) && null != m_Defender.GetTagTransform(from_to[1]))
                {
                    pos = m_Defender.GetTagTransform(from_to[0]).position;
                    r = m_Defender.GetTagTransform(from_to[1]).GetComponentInChildren<Renderer>();
                    if (null != r)
                    {
                        Matrix4x4 m = r.localToWorldMatrix;
                        rot = Quaternion.LookRotation(m.GetColumn(2), m.GetColumn(1));
                    }
                    else
                    {
                        rot = Quaternion.FromToRotation(
                                Vector3.up, 
                                pos - m_Defender.GetTagTransform(from_to[1]).position);
                    }
                }
                else 
                {
                    pos = m_Defender.transform.position;
                    rot = Quaternion.identity;
                }
                rot *= new Quaternion(-1, -1, 1, 1);
                scale = new Vector3(
                        TELRELIN.Network.Protocols.Structure.Vector.Unit(m_Defender.Dir).x,
                        1,
                        1);
                if (null != m_Defender.GetTagTransform("taghurt"))
                {
                    m_PosXFixer = m_Defender.GetTagTransform("taghurt").position.x;
                }
                break;
            // Listed explicitly, but Attacker and every kind not handled here give the world
            // origin.
            case TELRELIN.GameData._EFFECT_.Coord.Attacker:
            default:
                pos = Vector3.zero;
                rot = Quaternion.identity;
                scale = Vector3.one;
                break;
        }

        m_Coord.position = pos;
        m_Coord.rotation = rot;
        m_Coord.localScale = scale;
        m_PosXFixer = m_Coord.transform.position.x - m_PosXFixer;
        return m_Coord;
    }

    /// <summary>
    /// Passes an event name to every listed effect that still exists. FindAll relies on Unity's
    /// bool conversion to drop destroyed components, and ForEach then works on that filtered copy.
    /// </summary>
    public void TriggerEvent(string e)
    {
        m_Effects.FindAll((EffectBase ef) => { return ef; }).ForEach((EffectBase ef) => { ef.TriggerEvent(e); });
    }

    /// <summary>
    /// The hit message behind this instance, if any. Only the hit overload sets it.
    /// </summary>
    private M2C_StageCharEffect m_Hit;

    /// <summary>
    /// Start runs once, before the first Update. It records whether an attacker was present, so
    /// losing that attacker later ends the effect. An effect that began without an attacker is not
    /// ended this way.
    /// </summary>
    private void Start()
    {
        StartOnAttacker = m_Attacker;
    }
    /// <summary>
    /// Removes the owning hit from the stage window when there is one and the window still exists.
    /// </summary>
    private void OnDestroy()
    {
        StageWnd wnd = StageWnd.Instance;
        if (null != m_Hit && wnd) wnd.RemoveHit(m_Hit);

        // Runs only when at least one lock component was added and the number of unlock components
        // matches. If the stage camera's self-trace is still paused, it is released and a warning
        // is logged.
        if (AddedCameraLocks > 0 && AddedCameraLocks == AddedCameraUnlocks)
        {
            Cameras cams = Cameras.Instance;
            if (cams.PauseTraceStageSelf)
            {
                cams.PauseTraceStageSelf = false;
                Debug.LogWarning("Action camera lock function but not release.");
            }
        }
    }
    /// <summary>
    /// Each frame it checks, in order, whether to end the effect, then updates mirroring, then
    /// checks the charge deadline. The three end checks return at once, so later steps do not run
    /// on a dying instance.
    /// </summary>
    protected void Update()
    {
        // Searches for any listed effect that still exists. An empty list or a list of destroyed
        // entries ends the instance.
        int i = 0;
        for (; i < m_Effects.Count; i++)
        {
            if (null != m_Effects[i]) break;
        }
        if (i >= m_Effects.Count)
        {
            Destroy(gameObject);
            return;
        }

        // Ends the effect when the caster it started with has been destroyed.
        if (StartOnAttacker && !m_Attacker)
        {
            Destroy(gameObject);
            return;
        }

        // Looks only at active children and this object. Once the only enabled EffectBase
        // components left are EffectCondTriggerEvent ones, or none are left, the instance ends.
        if (false == System.Array.Exists(
                    GetComponentsInChildren<EffectBase>(false),
                    (EffectBase e) => { return !(e is EffectCondTriggerEvent) && e.enabled; }))
        {
            Destroy(gameObject);
            return;
        }

        // Any change at all in the model's x scale, even a tiny one, counts. Each
        // EffectCreateObject then gets the original scale, the new scale and the x fixer so it can
        // update its mirroring.
        if (m_model)
        {
            if (Mathf.Abs(m_model.transform.localScale.x - m_LastModelSacleX) > 0f)
            {
                m_LastModelSacleX = m_model.transform.localScale.x;
                foreach (var eco in gameObject.GetComponents<EffectCreateObject>())
                {
                    eco.UpdateEffectObjectMirror(m_OriginModelScaleX, m_LastModelSacleX, m_PosXFixer);
                }
            }
        }
        // The deadline is not cleared after it fires, so "chargeend" is sent again on every later
        // frame until the instance ends.
        if (Time.realtimeSinceStartup >= m_PostChargeEnd)
        {
            TriggerEvent("chargeend");
        }
    }
    /// <summary>
    /// Starts each live effect's Interrupt coroutine on this object. The activeInHierarchy check
    /// matters because Unity cannot start coroutines on an inactive object.
    /// </summary>
    public void Interrupt()
    {
        for (int i = 0; i < m_Effects.Count; i++)
        {
            if (null == m_Effects[i] || !gameObject.activeInHierarchy) continue;
            StartCoroutine(m_Effects[i].Interrupt());
        }
    }
    /// <summary>
    /// Starts watching a model for x-scale changes. Both scales begin at the model's current value,
    /// so Update sees no change until the model is actually rescaled; model must not be null.
    /// </summary>
    public void SetModel(GameObject model)
    {
        m_model = model;
        m_LastModelSacleX = model.transform.localScale.x;
        m_OriginModelScaleX = model.transform.localScale.x;
    }
}
