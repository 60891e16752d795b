/*
 * Runs the local player's character on the stage. Create builds it and stores it as the singleton
 * g_Instance. Clicks on the character either cast the selected magic or pass through to a monster
 * or talkable object behind it. HP, MP and OCP go into PlayerParams and the main screen. Each
 * LateUpdate moves a target marker and may fire auto-battle. Every animation change schedules a
 * group-leader button check at end of frame, and death turns auto-battle off and asks the server
 * for revival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Game.Client;
using TELRELIN.Game.MagicSystem;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using UnityEngine;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.Structure;
///<summary>角色</summary>
public class StageSelf : StagePlayer, ICameraAdjustTarget
{
    /// <summary>
    /// Set by Create; Position and other code read the character through this rather than through
    /// an instance reference.
    /// </summary>
    public static StageSelf g_Instance;
    /// <summary>
    /// Seconds between auto-battle checks once every gate in CalcAutoBattle has passed.
    /// </summary>
    public const float NormalSearchDelay = 0.2f;
    /// <summary>
    /// Pause applied by ExtendAutoBattleCheckTime, and also the time after the last cast during
    /// which auto-battle will not re-click a target outside the "fp" animation.
    /// </summary>
    public const float ControlSearchDelay = 1f;
    public GameObject m_TargetAim;
    public StageChar LastCastTarget { get; set; }
    public float LastCastTargetTime { get; set; }

    public Vector3 Position
    {
        // Reads the singleton, so it returns zero when none exists, even if called on another
        // instance.
        get { return g_Instance == null ? Vector3.zero : g_Instance.transform.position; }
    }

    /// <summary>
    /// A later Create replaces g_Instance. The layer is copied from the stage camera so that camera
    /// renders the character.
    /// </summary>
    public static StageSelf Create(GameObject parent, M2C_Player data)
    {
        StageSelf self = new GameObject(data.name).AddComponent<StageSelf>();
        self.transform.parent = parent.transform;
        self.gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
        self.SetDisplay(data);
       return g_Instance = self;
    }

    protected override void OnClick()
    {
        // A disabled character falls back to the base click handling.
        if (!this.enabled)
        {
            base.OnClick();
            return;
        }
        
        //对自己施法
        MagicInfo currentMagic = MagicInfo.g_Instance;
        if (currentMagic != null)
        {
            _MAGIC_ mgData = currentMagic.m_MagicData;
            // With magic selected but no magic data, the click is ignored.
            if (mgData == null)
                return;

            //优先判定FirstBack的怪物
            if (mgData.bAttack)
            {
                // Attack spells try the monster found behind the character first, then an enemy
                // player; each returns only if ClickStageChar accepts it. If both are refused, the
                // click does nothing more.
                StageMonster stageMonster = this.FirstBackObjOrNull<StageMonster>();
                if (stageMonster && currentMagic.ClickStageChar(stageMonster))
                    return;

                StagePlayer enemy = this.FirstBackObjOrNull<StagePlayer>();
                if (enemy && enemy.m_bEnemy)
                {
                    if (currentMagic.ClickStageChar(enemy))
                        return;
                }
            }
            else
            {
                //对自己施法
                if (currentMagic.ClickStageChar(this))
                    return;
            }
        }
        else
        {
            // With no magic selected, a monster goes to StageWnd. Otherwise a talkable gets
            // OnClick through UICamera.Notify, which posts its talk request.
            StageMonster monster = this.FirstBackObjOrNull<StageMonster>();
            if (monster)
            {
                // 玩家点到怪物
                StageWnd.Instance.ClickStageChar(monster);
                return;
            }

            StageTalkable talkable = this.FirstBackObjOrNull<StageTalkable>();
            if (talkable)
            {
                UICamera.Notify(talkable.gameObject, "OnClick", null);
                return;
            }
        }
    }

    public override void SetHP(int hp, int max_hp)
    {
        // Values live in PlayerParams, not on this object; max HP is written into the attribute
        // table before the UI refresh reads it.
        PlayerParams.Instance.m_HP = hp;
        PlayerParams.Instance.Attribute[_ATTRIB_.Index.MAX_HP] = max_hp;
        MainScreenControll.g_Instance.UpdateHP();
    }

    public override void SetMP(int mp)
    {
        PlayerParams.Instance.m_MP = mp;
        MainScreenControll.g_Instance.UpdateMP();
    }

    public override void SetOCP(int ocp)
    {
        PlayerParams.Instance.m_OCP = ocp;
        MainScreenControll.g_Instance.UpdateOCP();
    }

    protected void LateUpdate()
    {
        // The marker prefab is loaded once, parented to the character and put on its layer. It is
        // moved onto the target every frame while that target is an enemy, and hidden otherwise.
        if (this.LastCastTarget != null && this.LastCastTarget.m_bEnemy)
        {
            if (m_TargetAim == null)
            {
                m_TargetAim = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys1000a");
                m_TargetAim.transform.parent = base.transform;
                NGUITools.SetLayer(m_TargetAim, base.gameObject.layer);
            }
            m_TargetAim.SetActive(true);
            m_TargetAim.transform.position = LastCastTarget.transform.position;
        }
        else
        {
            if (m_TargetAim != null)
                m_TargetAim.SetActive(false);
        }

        StageWnd stageWnd = StageWnd.Instance;
        // Display control and auto-battle run only once StageWnd reports Ready.
        if (stageWnd && stageWnd.Ready)
        {
            stageWnd.PlayerDisplayControl();
            CalcAutoBattle();
        }
    }
    #region test
    public bool CanCast(StageChar c)
    {
        // The Unity null check makes a null or destroyed target return false. A valid target also
        // needs the component enabled and a collider that exists and is enabled.
        return c && c.enabled && c.CachedCollider && c.CachedCollider.enabled;
    }
    #endregion

    /// <summary>从场景中找到客户端已知同性质玩家</summary>
    public StageChar FindClosingChar(bool enemy)
    {
        return StageWnd.Instance.FindClosingChar(this, enemy);
    }

    public void ExtendAutoBattleCheckTime()
    {
        // Pushes the next auto-battle check one second past now.
        this.AutoBattleCheckTime = Time.time + ControlSearchDelay;
    }

    /// <summary>
    /// Starting at 0.2 means no check happens before 0.2 seconds of game time.
    /// </summary>
    float AutoBattleCheckTime = NormalSearchDelay;

    /// <summary>
    /// Leaves early on each gate: the check time, auto-battle off, no weapon, loading or dialog
    /// open. A failed gate does not reschedule, so it is retried next frame. It keeps the last
    /// target while it is still a castable enemy, otherwise it finds the nearest enemy. An
    /// enemy-target spell clicks the target's position, and a self-target spell clicks the target
    /// itself.
    /// </summary>
    private void CalcAutoBattle()
    {
        if (Time.time < this.AutoBattleCheckTime)
            return;

        if (!StageMenu.Instance || StageMenu.Instance.AutoBattle == false)
            return;

        if (PlayerParams.Instance.EquipManager.GetActual(EquipSlot.WEAPON) == null)
            return;

        if (NowLoading.g_Instance || DialogWnd.g_Instance)
            return;

        this.AutoBattleCheckTime = Time.time + NormalSearchDelay;
        var target = this.LastCastTarget;
        if (!this.CanCast(target) || !target.m_bEnemy)
            // Find a new target:
            target = this.FindClosingChar(true/*enemy*/);
        if(target)
        {
            var mgInf = MagicInfo.g_Instance;
            if (mgInf != null)
            {
                if (mgInf.m_MagicData.target == MagicTarget.ENEMY)
                    mgInf.StageClick(target.transform.position);
                else if (mgInf.m_MagicData.target == MagicTarget.SELF)
                    mgInf.ClickStageChar(target);
            }
            else if (this.AnimationName == "fp" || Time.time > this.LastCastTargetTime + ControlSearchDelay) // 在攻击动作播放时不断刷新攻击目标
                if (StageWnd.Instance)
                    StageWnd.Instance.ClickStageChar(target);
        }

        // After six seconds without a cast the target is dropped, so the next check searches
        // again.
        if (Time.time > this.LastCastTargetTime + 6f)
            // x秒内没有施法则重置攻击目标
            this.LastCastTarget = null;
    }

    protected override void LoadAnim(string anim)
    {
        base.LoadAnim(anim);
        // Every animation change starts a new check.
        base.StartCoroutine(DelayGroupInfoCheck());
    }

    public override void Play(string anim)
    {
        base.Play(anim);
        base.StartCoroutine(DelayGroupInfoCheck());
    }

    public override void CrossFade(string anim, float fadeLength)
    {
        base.CrossFade(anim, fadeLength);
        base.StartCoroutine(DelayGroupInfoCheck());
    }

    /// <summary>
    /// Waiting for end of frame lets the animation change settle before CheckCanTransferToLeader
    /// decides whether the leader button is shown.
    /// </summary>
    static IEnumerator DelayGroupInfoCheck()
    {
        yield return new WaitForEndOfFrame();
        GroupInfo info = GroupInfo.g_Instance;
        if (info != null)
        {
            info.m_ToLeaderButton.SetActive(info.CheckCanTransferToLeader());
        }
    }

    public override void Die()
    {
        Logger.Instance.Debug(" StageSelf.Die, try C2M_AskRevive ");
        base.Die();
        
        StageMenu ms = StageMenu.Instance;
        // Auto-battle is switched off so it does not keep acting while dead.
        if (ms && ms.AutoBattle)
            ms.AutoBattle = false;

        {
            DB_QUEST_DATA data = PlayerParams.Instance.QuestManager.CurrentMainQuest;
            
            C2M_AskRevive ask = new C2M_AskRevive();
            if (data != null)
            {
                // The current main quest state goes into the revive request as a byte; with no
                // main quest the field is left unset.
                ask.ClientQstState = (byte)data.state;
            }
            NetworkTask.PostPacket(ask);
        }
    }
}
