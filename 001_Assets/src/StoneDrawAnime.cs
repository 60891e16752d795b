/*
 * Plays the animated reveal of a draw result. Create loads a single window, and SetData takes the
 * drawn item IDs and ranks, builds hidden rank stones and hooks up the taps. After that, taps on
 * the whole screen drive a stage machine kept in m_AnimType. The stages run in order: lightning,
 * the stone rising, the stone bursting into rank stones, items shown one by one, and a final
 * arranged grid. Each stage is a coroutine that sets m_AnimType when it starts and starts the next
 * stage, so OnClickEvent can start, cut short or speed up whichever stage is running. Looping
 * effects and every tween are recorded in lists so that ArrangeNodeItem and ClickSkipBtn can tear
 * them down. The skip button jumps straight to the arranged grid.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;
using TELRELIN.Data;
using FY.UI;
using TELRELIN.Game.ItemSystem;
using GameData = TELRELIN.GameData;

public class StoneDrawAnime : BaseWnd
{
    /// <summary>
    /// Create destroys any earlier window before loading a new one, so at most one window is
    /// tracked here.
    /// </summary>
    public static StoneDrawAnime g_Instance;
    /// <summary>
    /// Stored by SetData. Every later stage reads item IDs, ranks, price and flags from it.
    /// </summary>
    public Arguments m_Arguments;

    
    public GameObject m_MainBG;
    public GameObject m_MagicBG;
    public Transform m_Magic;
    public Transform m_Lightning;
    public GameObject m_Stone;
    public UISprite m_Original;
    public Transform m_ItemTran;
    public UISprite m_RankSprite;
    public GameObject m_SkipBtn;
    public GameObject m_BlackSprite;
    public GameObject m_Mask;
    public GameObject m_AgainBtn;
    public UILabel m_AgainLabel;
    public GameObject m_TapBtn;
    public UISprite m_TapSprite;
    public GameObject m_ButtonBack;
    public UISprite m_Bouns;

    /// <summary>
    /// Stays true while items are shown one at a time. ShowItemAnime and ClickSkipBtn set it to
    /// false; after that PlayItem exits at once and taps no longer shrink the previous item.
    /// </summary>
    bool m_ItemAnimeFlag = true;    //Item動畫開關
    /// <summary>
    /// Set only at the end of ShowBlow. ShowItemAnime does nothing until it is true.
    /// </summary>
    bool m_ShowItemFlag;
    /// <summary>
    /// Holds the stage the animation is in. OnClickEvent switches on it to decide what a tap does.
    /// </summary>
    AnimType m_AnimType;
    /// <summary>
    /// Toggled once a second by SwapTapSprite to alternate the tap-hint image.
    /// </summary>
    bool m_TapFlag;

    GameObject m_EffectMagic;
    GameObject m_EffectRankStar;
    GameObject m_MagicLight;
    GameObject m_RemnantLight;
    GameObject m_MagicBoxLeft;
    GameObject m_MagicBoxRight;
    GameObject m_BlowLight;
    GameObject m_BlowEffect;
    /// <summary>
    /// Position of the item PlayItem is showing. Only taps in OnClickEvent increase it, and
    /// ShowItemAnime waits until it reaches m_NodeItem.Count.
    /// </summary>
    int m_PlayItemIndex;

    /// <summary>
    /// One hidden sprite per entry of Ranks, in the same order, built by MakeRankStone.
    /// </summary>
    List<GameObject> m_RankStone = new List<GameObject>();
    /// <summary>
    /// Item nodes in ItemIds order. MakeNodeItem skips IDs that have no item data, so this list can
    /// be shorter than ItemIds.
    /// </summary>
    List<NodeItem> m_NodeItem = new List<NodeItem>();
    /// <summary>
    /// Effects that SpecialEffect creates with stopTime 0, and so do not destroy themselves.
    /// ClickSkipBtn destroys every one still alive.
    /// </summary>
    List<GameObject> m_EffectObjList = new List<GameObject>();
    /// <summary>
    /// Clone names of the rank-stone effects. ShowBlow matches them against m_EffectObjList to find
    /// the effect of a single stone.
    /// </summary>
    List<string> m_EffectNameList = new List<string>();
    /// <summary>
    /// Background stars added by MakeStar. They are hidden when the stone bursts and again when the
    /// items are arranged.
    /// </summary>
    List<GameObject> m_EffectStarList = new List<GameObject>();
    /// <summary>
    /// Every position tween started in this class is added here so ArrangeNodeItem can remove them.
    /// Entries whose component was already destroyed stay in the list, which is why the cleanup
    /// checks each one for null.
    /// </summary>
    List<TweenPosition> m_TweenPositionList = new List<TweenPosition>();
    List<TweenScale> m_TweenScaleList = new List<TweenScale>();
    /// <summary>
    /// Resting scale of the rank sprite, captured in SetData before any tween touches it. Each
    /// pop-up tween returns the sprite to this size.
    /// </summary>
    Vector3 m_RankSpriteSize;

    /// <summary>
    /// Multiplier on most wait times. Awake fixes it at 1.
    /// </summary>
    float m_Speed;              //演出播放速度倍率
    float m_OriginalSpeed;      //原石落下播放速度
    float m_OriginalAnimTime;   //原石震動時間
    float m_BlowSpeed;          //星星炸開移動播放速度
    float m_BlowStoneTime;      //放射圈產生後，播放的秒數                                
    float m_NextStepSpeed;      //全部星星都打出來後等待的時間
    float m_MoblloSpeed;        //物品晃動速度

    /// <summary>
    /// Latch so that Update greys out the skip button only once after a tutorial is detected.
    /// </summary>
    bool CheckTutorial = false;
    /// <summary>
    /// Timing defaults, in seconds. A tap during ShowBlow lowers m_OriginalSpeed, m_BlowSpeed and
    /// m_NextStepSpeed, and nothing raises them again for this window.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_Speed = 1f;
        m_OriginalSpeed = .5f;
        m_OriginalAnimTime = 1;
        m_BlowSpeed = .3f;
        m_BlowStoneTime = 1f;
        m_NextStepSpeed = 2f;
        m_MoblloSpeed = 1f;


    }

    /// <summary>
    /// Polls every frame until a tutorial is found. It then greys out the skip button and disables
    /// its collider so the button cannot be clicked.
    /// </summary>
    void Update()
    {
        if (CheckTutorial == false)
        {
            if (TutorialWnd.InTutorial()) //這個動畫中要關掉略過按鈕
            {
                m_SkipBtn.SetGray(true);
                m_SkipBtn.GetComponentInChildren<BoxCollider>().enabled = false;
                CheckTutorial = true;
            }
        }
    }

    /// <summary>
    /// Loads the window prefab, parents it at the origin of the main panel's foreground, and adds a
    /// TutorialTarget tag. The caller must then call SetData to start anything.
    /// </summary>
    public static StoneDrawAnime Create()
    {
        if (g_Instance)
            GameObject.Destroy(g_Instance.gameObject);

        g_Instance = DataLoadManager.Instance.LoadUI<StoneDrawAnime>("CalraRio/DrawWnd/StoneDrawAnime", true);
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.gameObject.AddComponent<TutorialTarget>().Tag = "StoneDrawAnime";
        return g_Instance;
    }

    /// <summary>
    /// Called by InvokeRepeating from SetData, so the tap hint flips between two images every
    /// second until CancelInvoke runs.
    /// </summary>
    void SwapTapSprite()
    {
        if (m_TapFlag)
        {
            m_TapSprite.spriteName = "mouse01";
            m_TapFlag = false;
        }
        else
        {
            m_TapSprite.spriteName = "mouse02";
            m_TapFlag = true;
        }
    }

    //設定資料(入口)
    public void SetData(Arguments arguments)
    {
        // On null or empty input it returns before any click handler is registered, so the window
        // stays inert.
        if (arguments == null || arguments.ItemIds.Length == 0 || arguments.Ranks.Length == 0)
        {
            return;
        }

        m_Arguments = arguments;
        m_AnimType = AnimType.SetData;
        m_RankStone.Clear();

        // Captured before any tween runs, so it is the sprite's true resting scale.
        m_RankSpriteSize = m_RankSprite.transform.localScale;

        // Each rank gets its own hidden stone, created now so that ShowBlow can reveal all of them
        // at once.
        foreach (var rank in arguments.Ranks)
        {
            MakeRankStone(rank);
        }
        

        // 原石大小調整
        if (arguments.ItemIds.Length > 1)
        {
            // A multi-item draw uses the larger stone image, scaled up 1.8 times after
            // MakePixelPerfect. A single draw uses a fixed scale of 230. Both start below the
            // screen, at y -425 or y -500, and OriginalAnim tweens the stone up to y 10.
            m_Original.spriteName = "original02";
            m_Original.MakePixelPerfect();
            m_Original.transform.localPosition = new Vector3(0, -425, -20);
            m_Original.transform.localScale *= 1.8f;
        }
        else
        {
            m_Original.spriteName = "original01";
            m_Original.MakePixelPerfect();
            m_Original.transform.localPosition = new Vector3(0, -500, -20);
            m_Original.transform.localScale = new Vector3(230, 230, 1);
        }

        UIScreen background;
        // The UIScreen on the main background holds the texture that is swapped per draw type.
        background = m_MainBG.GetComponent<UIScreen>();

        //背景圖切換
        if (m_Arguments.PointDraw)
        {
            // A point draw adds 30 drifting stars. The other draw type keeps one light effect in
            // m_MagicLight, which ArrangeNodeItem destroys.
            background.mainTexture = Resources.Load("Data/bg/bg05/bg05h") as Texture2D;
            m_MagicBG.SetActive(true);
            StartCoroutine(MakeStar(30));
        }
        else
        {
            background.mainTexture = Resources.Load("Data/bg/bg05/bg05p") as Texture2D;
            m_MagicBG.SetActive(true);
            m_MagicLight = SpecialEffect("sys_egg_03", this.gameObject.transform, new Vector3(0, 0, -110), 0);
        }

        //抽卡條開放
        m_TapBtn.SetActive(true);
        // Starts the tap hint: first flip after 1 second, then one flip every second.
        InvokeRepeating("SwapTapSprite", 1f, 1f);
        //放射線閉合
        m_MagicBoxLeft = SpecialEffect("sys_egg_0b", this.gameObject.transform, new Vector3(-290, 135, -110), 0);
        // Both side effects are kept in fields so LightningAnim can destroy them on the first tap.
        m_MagicBoxRight = SpecialEffect("sys_egg_0b", this.gameObject.transform, new Vector3(290, 135, -110), 0);

        // Handlers are registered last, so a tap cannot reach OnClickEvent before the stage state
        // and effects above exist.
        UIEventListener.Get(m_SkipBtn).onClick = ClickSkipBtn;
        //全螢幕點擊事件
        UIEventListener.Get(this.gameObject).onClick = OnClickEvent;
        UIEventListener.Get(m_AgainBtn).onClick = ClickDraw;
    }

    //按下畫面事件
    void OnClickEvent(GameObject obj)
    {
        // A tap during LightningAnim or ArrangeNodeItem matches no case and does nothing.
        switch (m_AnimType)
        {
            case AnimType.SetData:
                // The first tap starts the sequence. CancelInvoke stops every Invoke on this
                // component, which here is only the tap-hint flip.
                StartCoroutine("LightningAnim");
                m_TapBtn.SetActive(false);
                CancelInvoke();
                break;
            case AnimType.OriginalAnim:
                // Cuts the stone's wobble wait short. OriginalAnim was started by name, so it can
                // be stopped by name. The StoneMobllo coroutine it started keeps running, and
                // ShowBlow pulls the stone back to y 10.
                StopCoroutine("OriginalAnim");
                StartCoroutine("ShowBlow");
                break;
            case AnimType.ShowBlow:
                // During the burst a tap only shortens timings. The fly-out of the rank stones and
                // the polling interval of ShowItemAnime use the shorter values if they have not
                // read them yet.
                m_OriginalSpeed = .33333333f;
                m_BlowSpeed = .275f;
                m_NextStepSpeed = .2f;
                break;
            case AnimType.ShowItemAnime:
                // Moves to the next item. The tap clears the highlight, returns the current item
                // to scale 1 and hides it, settles the rank sprite, then restarts PlayItem at the
                // next index.
                if (m_EffectRankStar != null) 
                {
                    Destroy(m_EffectRankStar);
                }
                // The condition is false for the last item, so that item stays visible for
                // ShowItemAnime to arrange.
                if (m_PlayItemIndex < m_NodeItem.Count - 1 && m_ItemAnimeFlag) 
                {
                    NodeItem nodeItem1 = m_NodeItem[m_PlayItemIndex];
                    //解決解除時亮片大小未恢復問題
                    UnityEngine.ParticleSystem backeffect = nodeItem1.GetComponentsInChildren<UnityEngine.ParticleSystem>().FirstOrDefault(x => x.name == "light9056");//亮片
                    if (backeffect != null)
                    {
                        // The sparkle particle's start size is divided by 1.5 as the item goes
                        // back to scale 1.
                        backeffect.startSize = backeffect.startSize / 1.5f;
                    }
                    nodeItem1.transform.localScale = new Vector3(1, 1, 1);
                    nodeItem1.SetActive(false);

                    if (nodeItem1 != null)
                    {
                        TweenScale itemcheek1 = TweenScale.Begin(nodeItem1.gameObject, 0.01f, new Vector3(1, 1, 1));
                        m_TweenScaleList.Add(itemcheek1);
                    }
                    
                }
                TweenScale iconcheek = TweenScale.Begin(m_RankSprite.gameObject, 0.2f, new Vector3(m_RankSpriteSize.x, m_RankSpriteSize.y, 1));
                m_TweenScaleList.Add(iconcheek);
                // Stopping by name cancels any pop-up steps still pending for the current item
                // before the index moves on.
                StopCoroutine("PlayItem");
                // When the index reaches m_NodeItem.Count, the waiting loop in ShowItemAnime ends
                // and the grid is arranged.
                m_PlayItemIndex++;
                StartCoroutine("PlayItem");
                break;
            case AnimType.End:
                //處理新的抽獎面板按下再抽一次時 不要回上一層
                Destroy(this.gameObject);
                if (m_Arguments.SpecialFirstDraw)
                {
                    BackToPreWnd();
                }
                break;
            default:
                break;
        }
    }

    IEnumerator LightningAnim()
    {
        // Taps do nothing in this stage until OriginalAnim sets the next one.
        m_AnimType = AnimType.LightningAnim;
        //放射線閉合戰停止
        if (m_MagicBoxLeft != null) 
        {
            Destroy(m_MagicBoxLeft);
        }
        if (m_MagicBoxRight != null)
        {
            Destroy(m_MagicBoxRight);
        }
        

        // m_Speed scales only this first wait. The later fixed waits in this coroutine ignore it.
        yield return new WaitForSeconds(0.1f * m_Speed);              //閃電前置特效0.1秒
        // The skip button only appears once the lightning has started.
        m_SkipBtn.SetActive(true);
        var effect05 = SpecialEffect("sys_egg_05", this.gameObject.transform, new Vector3(0, 0, -110), 0);//開啟sys_egg_05
        //取得特效
        UnityEngine.ParticleSystem[] effect05List = effect05.GetComponentsInChildren<UnityEngine.ParticleSystem>();
        yield return new WaitForSeconds(0.4f);              //等待0.4秒後生成sys_egg_05a
        var effect05a = SpecialEffect("sys_egg_05a", m_Magic, new Vector3(0, 0, -200), 0);
        foreach (var tar in effect05List)
        {
            // Turning off looping lets the particles already emitted play out instead of being cut
            // off.
            tar.loop = false;      //關閉閃電sys_egg_05的循環
        }
        
        yield return new WaitForSeconds(1.5f);              //等待1.5秒後生成閃光特效
        var effectmagic = SpecialEffect("sys_egg_magic", m_Magic, new Vector3(0, 0, -120), 0);//開閃光
        foreach (var tar in effect05a.GetComponentsInChildren<UnityEngine.ParticleSystem>())
        {
            tar.loop = false;      //關閉閃電sys_egg_05a的循環
        }
        // The first lightning effect is destroyed 1.5 seconds after its loop was turned off.
        Destroy(effect05);      //刪除閃電sys_egg_05

        yield return new WaitForSeconds(1.5f);              //原石出現在閃光兩秒後
        foreach (var tar in effectmagic.GetComponentsInChildren<UnityEngine.ParticleSystem>())
        {
            tar.loop = false;      //關閉閃光的循環
        }

        Destroy(effect05a);//刪除閃電sys_egg_05a
        yield return new WaitForSeconds(0.3f);
        // The flash gets 0.3 seconds after its loop is turned off before it is destroyed.
        Destroy(effectmagic);     //關掉閃光後刪除

        //判斷紅石類型 生成特效(sys_egg_magic2)
        if (m_Arguments.Ranks.Any(x => x == 3))
        {
            // The glow colour follows the highest rank present. Any rank 3 makes
            // Utility.Prob100(50) choose between the ur and sr variants, any rank 2 gives sr, and
            // anything else gives r. A draw whose only high rank is 4 therefore gets the r glow.
            if (Utility.Prob100(50))
            {
                m_EffectMagic = SpecialEffect("sys_egg_magic2ur", this.gameObject.transform, new Vector3(0, 0, -200), 0);//開啟閃光2橙
            }
            else
            {
                m_EffectMagic = SpecialEffect("sys_egg_magic2sr", this.gameObject.transform, new Vector3(0, 0, -200), 0);//開啟閃光2紅橙
            }
        }
        else if (m_Arguments.Ranks.Any(x => x == 2))
        {
            m_EffectMagic = SpecialEffect("sys_egg_magic2sr", this.gameObject.transform, new Vector3(0, 0, -200), 0);
        }
        else
        {
            m_EffectMagic = SpecialEffect("sys_egg_magic2r", this.gameObject.transform, new Vector3(0, 0, -200), 0);
        }
        // Started by name so that OnClickEvent can stop it with StopCoroutine("OriginalAnim").
        StartCoroutine("OriginalAnim");
    }

    IEnumerator OriginalAnim()
    {
        m_AnimType = AnimType.OriginalAnim;
        m_Original.SetActive(true);
        // Moves the stone from its start position below the screen up to y 10 over m_OriginalSpeed
        // seconds.
        var tween = TweenPosition.Begin(m_Original.gameObject, m_OriginalSpeed * m_Speed, new Vector3(0f, 10f, -20f));//閃光至原石結束時間不固定 必須讓他彈回原位置
        m_TweenPositionList.Add(tween);
        yield return new WaitForSeconds(m_OriginalSpeed * m_Speed);
        
        // StoneMobllo loops until coroutines are stopped, bobbing the stone 20 units above and
        // below y 10.
        StartCoroutine(StoneMobllo(m_Original.gameObject));
        yield return new WaitForSeconds(m_OriginalAnimTime);
        // After a 1 second wobble, the burst starts on its own; an earlier tap starts it sooner.
        StartCoroutine("ShowBlow");             //原石震動結束後 播放放射線特效及分星、原石晃動
    }

    IEnumerator ShowBlow()
    {
        m_AnimType = AnimType.ShowBlow;
        // Eleven target positions, one per rank stone by index, which is enough for an eleven-item
        // draw.
        float[] posX = new float[] { -214, -128, 31, 174, 225, 59, -75, -211, 63, 127, -105 };      //10顆珠子位置
        float[] posY = new float[] { 131, 236, 210, 231, 88, -79, -27, -15, 115, 27, 85 };
      
        // The check is simply y != 10. If a tap cut the rise or wobble short, the stone is snapped
        // back to y 10 over 0.1 seconds before the burst.
        float y = m_Original.transform.localPosition.y;
        if (y < 10 || y > 10)
        {
            var tween = TweenPosition.Begin(m_Original.gameObject, 0.1f, new Vector3(0f, 10f, -20f));
            m_TweenPositionList.Add(tween);
            yield return new WaitForSeconds(0.1f);
        }

        //結束閃光的loop
        if (m_EffectMagic != null)
        {
            foreach (var tar in m_EffectMagic.GetComponentsInChildren<UnityEngine.ParticleSystem>())
            {
                tar.loop = false;
            }
            // Looping is off, so the glow gets 3 seconds to fade before it is destroyed.
            Destroy(m_EffectMagic, 3f);
        }
        // Kept in m_RemnantLight so ShowItemAnime, PlayItem and ArrangeNodeItem can hide it.
        m_RemnantLight = SpecialEffect("sys_egg_04a", this.gameObject.transform, new Vector3(0, 0, -200), 0);//開啟原石殘影

        // Started by name because each branch below stops it by name.
        StartCoroutine("OriginalBlowMobllo");//原石閃光出現後，原石開始小震動

        if (m_Arguments.Ranks.Any(x => x == 3))
        {
            // All three branches follow the same timeline: a glow that destroys itself after 1.2
            // seconds, the stone hidden at 0.5 seconds, and at 1.2 seconds the shake stopped and
            // the glow replaced by a burst effect. The colour is chosen by rank the same way as
            // m_EffectMagic.
            m_BlowLight = SpecialEffect("sys_egg_02c_ex", m_Stone.transform, new Vector3(0, 10, -150), 1.2f);//閃光生成
            yield return new WaitForSeconds(0.5f);//等0.5秒後開啟爆炸特效並關閉原石
            m_Original.SetActive(false);

            yield return new WaitForSeconds(0.7f);// 等待爆炸特效播放結束然後刪除原石閃光殘影與原石震動
            StopCoroutine("OriginalBlowMobllo");
            Destroy(m_BlowLight);                               //刪除閃光
            m_BlowEffect = SpecialEffect("sys_egg_01c", m_Stone.transform, new Vector3(0, 10, -150), 1f);//開啟爆炸
        }
        else if (m_Arguments.Ranks.Any(x => x == 2))
        {
            m_BlowLight = SpecialEffect("sys_egg_02y_ex", m_Stone.transform, new Vector3(0, 10, -150), 1.2f);//閃光生成
            yield return new WaitForSeconds(0.5f);
            m_Original.SetActive(false);

            yield return new WaitForSeconds(0.7f);
            StopCoroutine("OriginalBlowMobllo");
            Destroy(m_BlowLight);                               //刪除閃光
            m_BlowEffect = SpecialEffect("sys_egg_01y", m_Stone.transform, new Vector3(0, 10, -150), 1f);//開啟爆炸
        }
        else
        {
            m_BlowLight = SpecialEffect("sys_egg_02_ex", m_Stone.transform, new Vector3(0, 10, -150), 1.2f);//閃光生成
            yield return new WaitForSeconds(0.5f);
            m_Original.SetActive(false);

            yield return new WaitForSeconds(0.7f);
            StopCoroutine("OriginalBlowMobllo");
            Destroy(m_BlowLight);                               //刪除閃光
            m_BlowEffect = SpecialEffect("sys_egg_01", m_Stone.transform, new Vector3(0, 10, -150), 1f);//開啟爆炸
        }

        //刪除背景星星
        if (m_EffectStarList.Count > 0)
        {
            foreach (var tar in m_EffectStarList)
                tar.SetActive(false);
        }

        // The rank stones appear 0.1 seconds after the burst.
        yield return new WaitForSeconds(0.1f);//爆炸過0.1秒後出現稀有度

        // With several stones, each one is shown at scale 68 and flies from the burst centre to
        // posX[i], posY[i] over m_BlowSpeed * m_Speed seconds.
        if (m_RankStone.Count > 1)
        {
            for (int i = 0; i < m_RankStone.Count; i++)
            {
                m_RankStone.ElementAtOrDefault(i).SetActive(true);
                m_RankStone.ElementAtOrDefault(i).transform.localScale = new Vector3(68, 68, 1); //珠子要放大
                var tween = TweenPosition.Begin(m_RankStone.ElementAtOrDefault(i), m_BlowSpeed * m_Speed, new Vector3(posX[i], posY[i], -10f));
                m_TweenPositionList.Add(tween);
            }
        }
        else     //sr ur特效
        {
            // With a single stone, its effect is found by clone name in m_EffectObjList. Its
            // second and third particle systems get start sizes of 210 and 240, and the stone is
            // shown at scale 90 without moving.
            if (m_EffectNameList.Count == 1)
            {               
                ParticleSystem[] effectRank = m_EffectObjList.FirstOrDefault(x => x.name == m_EffectNameList[0]).GetComponentsInChildren<ParticleSystem>(true);
                effectRank.ElementAtOrDefault(1).startSize = 210;                       //第二個閃光
                effectRank.ElementAtOrDefault(2).startSize = 240;
            }

            m_RankStone.ElementAtOrDefault(0).SetActive(true);
            m_RankStone.ElementAtOrDefault(0).transform.localScale = new Vector3(90, 90, 1);
        }        

        yield return new WaitForSeconds(0.6f); //顯示rank後等一下
        foreach (var tar in m_RankStone)
        {
            // Each stone bobs 20 units around wherever it is when its StoneMobllo starts.
            StartCoroutine(StoneMobllo(tar));
        }
        yield return new WaitForSeconds(m_BlowStoneTime * m_Speed);
        // The flag lets ShowItemAnime run. It is set only after the rank stones have been on
        // screen for 0.6 + m_BlowStoneTime seconds.
        m_ShowItemFlag = true;
        
        StartCoroutine(ShowItemAnime());        //顯示rank後，播放分星特效等待結束，再顯示Item圖示
    }

    IEnumerator ShowItemAnime()
    {
        // The guard makes this run only once, after ShowBlow. It does not run if nodes were
        // already built.
        if (m_ShowItemFlag && m_NodeItem.Count == 0)
        {
            m_AnimType = AnimType.ShowItemAnime;
            if (m_RemnantLight != null)
                m_RemnantLight.SetActive(false);
            foreach (var tar in m_RankStone)
            {
                tar.SetActive(false);
            }

            // Nodes are built only now and start hidden. Ranks.ElementAtOrDefault gives rank 0
            // when Ranks is shorter than ItemIds.
            for (int i = 0; i < m_Arguments.ItemIds.Length; i++)
            {
                MakeNodeItem(m_Arguments.ItemIds[i], m_Arguments.Ranks.ElementAtOrDefault(i));
            }
            // Shows the item at m_PlayItemIndex, which is 0 the first time. Later items appear
            // only when taps advance the index.
            StartCoroutine("PlayItem");

            // Nothing in this loop advances the index. The player must tap once per item; for
            // example, 11 items need 11 taps before the index reaches 11 and the loop ends.
            while (m_PlayItemIndex < m_NodeItem.Count)      //等全部物品圖示出現後，至下個動作
            {
                yield return new WaitForSeconds(m_NextStepSpeed * m_Speed);
            }
            if (m_EffectRankStar != null)      //等待rank特效關閉
            { 
                Destroy(m_EffectRankStar); 
            }

            if (m_PlayItemIndex >= m_NodeItem.Count)
            {
                m_RankSprite.SetActive(false);

                if (m_NodeItem.ElementAtOrDefault(m_NodeItem.Count - 1) != null)
                {
                    // The last item is left enlarged by PlayItem, so a near-instant tween brings
                    // it back to scale 1 before the layout.
                    TweenScale backeffect = TweenScale.Begin(m_NodeItem.ElementAtOrDefault(m_NodeItem.Count - 1).gameObject, 0.01f, Vector3.one);
                    m_TweenScaleList.Add(backeffect);
                }
                ArrangeNodeItem();
                // From here on PlayItem exits at once and OnClickEvent no longer hides items.
                m_ItemAnimeFlag = false;
            }
        }
    }
    //排列獎品
    void ArrangeNodeItem()
    {
        // Taps do nothing in this state. ArrangeNodeItem sets End at the end to re-enable them.
        m_AnimType = AnimType.ArrangeNodeItem;

        // Every recorded tween component is removed so no wobble or pop-up keeps moving objects
        // while they are laid out.
        foreach (var tweenPosition in m_TweenPositionList)      //石頭晃動停止
        {
            if (tweenPosition != null)
            {
                tweenPosition.Play(false);
                Destroy(tweenPosition);
            }
        }

        foreach (var tweenScale in m_TweenScaleList)
        {
            if (tweenScale != null)
            {
                tweenScale.Play(false);
                Destroy(tweenScale);
            }
        }

        //獎品排序
        List<int> rankOrder = new List<int>();
        // Builds the display order: item indices grouped from rank 4 down to 0, keeping the draw
        // order within a rank. Example: Ranks {0,2,1,2} gives {1,3,2,0}. Ranks above 4 are left
        // out.
        for (int i = 4; i >= 0; i--)                                // Rank優先排序
        {
            for (int j = 0; j < m_Arguments.Ranks.Length; j++)
            {
                if (m_Arguments.Ranks[j] == i)
                {
                    rankOrder.Add(j);
                }
            }
        }
        
        // Moves the first n entries, the best-ranked ones, to the end, where the featured slots
        // are. Example: {1,3,2,0} with n = 1 becomes {3,2,0,1}. With more than 10 items, n is 2.
        var n = rankOrder.Count > 10 ? 2 : 1;
        for (int i = 0; i < n; i++)    //幾顆原石改成放入第n個位置
        {
            var first = rankOrder[0];
            rankOrder.RemoveAt(0);
            rankOrder.Add(first);
        }

        if (rankOrder.Count > 10)    //十一抽資料修整
        {
            // Remove(10) takes out the value 10, the index of the eleventh item, wherever it sits,
            // and Insert puts it back at position 9.
            rankOrder.Remove(10);          //把第10筆資料放到第9的位置    
            rankOrder.Insert(9, 10);
        }

        // The mask is shown and the skip button hidden once the result is laid out.
        m_Mask.SetActive(true);
        m_SkipBtn.SetActive(false);
        // Grid layout. Display slot i takes the item, rank and node at rankOrder[i].
        if (m_NodeItem.Count > 1)      //10抽
        {
            for (int i = 0; i < m_NodeItem.Count; i++)
            {
                var itemId = m_Arguments.ItemIds.ElementAtOrDefault(rankOrder[i]);
                var rank = m_Arguments.Ranks.ElementAtOrDefault(rankOrder[i]);
                var node = m_NodeItem.ElementAtOrDefault(rankOrder[i]);
                GameObject effectBack = new GameObject(); //背景寵物物件
                effectBack.transform.parent = node.transform;  

                   

                // Three columns from i % 3 at x -225, 0 and 225, and rows from y = 128 - 200 * (i
                // / 3). Example: i = 4 gives (0, -72).
                float mobileX = 0;
                if (i % 3 == 0) mobileX = -225;
                if (i % 3 == 2) mobileX = 225;

                // Exactly one copy of this item in the bag shows the ItemEquip marker as Icon0008.
                // This replaces the sprite that CheckNewItem set.
                int itemLock = PlayerParams.Instance.Items.CountBagItemsBySettingID(itemId);
   
                if (itemLock == 1)
                {
                    node.m_ItemEquip.SetActive(true);

                    //設置 New物位置
                    node.m_ItemEquip.spriteName = "Icon0008";
                    node.m_ItemEquip.transform.localPosition = new Vector3(-85f,68f,-15f);
                    node.m_ItemEquip.MakePixelPerfect();
                }
                else
                    node.m_ItemEquip.SetActive(false);

                // A node whose scale is not 1 gets its icon, frame and background set to 75. Its
                // lock and marker sprites are divided by the node's scale, so they draw at the
                // same size as on the other nodes.
                Vector3 nodeItemScale = node.transform.localScale;
                if (nodeItemScale.x != 1)       //11連抽Item
                {
                    node.m_ItemIcon.transform.localScale = new Vector3(75, 75, 1);              //資料大小 + 背景
                    node.m_RankBorder.transform.localScale = new Vector3(75, 75, 1);
                    node.m_ItemBackground.transform.localScale = new Vector3(75, 75, 1);
                    node.m_SpriteLock.transform.localScale /= node.transform.localScale.x;     //洗掉，圖太大
                    
                    node.m_ItemEquip.transform.localPosition = new Vector3(-60f, 46f, -15f);
                    node.m_ItemEquip.MakePixelPerfect();
                    node.m_ItemEquip.transform.localScale /= node.transform.localScale.x;
                    
                    if (rank > 1)
                    {
                        node.m_SpriteLock.transform.localPosition = new Vector3(-35, -35, -12);   //鎖解解除顯示位置
                    }
                    else
                    {
                        node.m_SpriteLock.transform.localPosition = new Vector3(-43, -27, -12);   //鎖解解除顯示位置
                    }

                }

                // Sets the grid slot. The featured nodes below are moved again.
                node.transform.localPosition = new Vector3(mobileX, 128 - 200 * (i / 3), -10);
                node.GetComponent<NodeItem>().m_SpriteLock.SetActive(true);

                //生成背景特效
                if (rank == 3)
                {
                    effectBack = SpecialEffect("sys_light3c", node.transform, new Vector3(0, 0, -13), 0);
                    effectBack.transform.localPosition =new Vector3(0, 0, -13);
                }
                else if (rank == 2)
                {
                    effectBack = SpecialEffect("sys_light3y", node.transform, new Vector3(0, 0, -13), 0);
                    effectBack.transform.localPosition = new Vector3(0, 0, -13);
                }
                
                // The last n display slots hold the items rotated to the end. Their parts are
                // scaled by 1.5 when there are more than 10 items, otherwise by 1.25, and they are
                // placed above the grid at y 367.
                if (i >= m_NodeItem.Count - n)
                {
                    UISprite itemEquipSp = node.m_SpriteLock;
                    node.m_ItemIcon.transform.localScale *= rankOrder.Count > 10 ? 1.5f : 1.25f;      //標準
                    node.m_RankBorder.transform.localScale *= rankOrder.Count > 10 ? 1.5f : 1.25f;
                    node.m_ItemBackground.transform.localScale *= rankOrder.Count > 10 ? 1.5f : 1.25f;
                    itemEquipSp.transform.localScale *= rankOrder.Count > 10 ? 1.5f : 1.25f;
                    node.m_ItemEquip.MakePixelPerfect();
                    node.m_ItemEquip.transform.localScale *= rankOrder.Count > 10 ? 1.5f : 1.25f;

                    //設置 New物位置
                    node.m_ItemEquip.transform.localPosition = rankOrder.Count > 10 ? new Vector3(-126, 105, -15) : new Vector3(-105, 94, -15);
           
                    if (rankOrder.Count > 10)                       //11連抽位置
                    {
                        // With more than 10 items, the two featured items sit side by side: the
                        // last one at x 114 and the one before it at x -114.
                        node.gameObject.transform.localPosition = (i == m_NodeItem.Count - 1) ? new Vector3(114, 367, -10) : new Vector3(-114, 367, -10);
                    }
                    else   //10連位置
                    {
                        node.gameObject.transform.localPosition = new Vector3(0, 367, -10);
                    }

                    //調整稀有度字樣(橙色要再往左移一些／紅橙要再往左移一些)
                    if (rank >= 2)
                    {
                        itemEquipSp.transform.localPosition = rankOrder.Count > 10 ? new Vector3(-96, -80, -12) : new Vector3(-74, -80, -12);
                    }
                    else
                    {
                        var	itemEquipSpY = node.m_ItemEquip.transform.localScale;
                        var itemEquipSpX = itemEquipSp.transform.localScale;
                        // Whether the lock sprite's x scale is exactly 208.5 decides which
                        // position and scale are used for the marker.
                        Vector3 posScaleX = itemEquipSpX.x == 208.5f ? new Vector3(-135, -57, -12) : new Vector3(-89, -38, -12);  //若圖的大小變了位置也變
                        Vector3 scalePosX = itemEquipSp.transform.localScale.x == 208.5f ? new Vector3(-126, 105, -15) : new Vector3(-89, 74, -12);
                        Vector3 scalePosY = itemEquipSp.transform.localScale.x == 208.5f ? itemEquipSpY : itemEquipSpY /1.5f;

                        itemEquipSp.transform.localPosition = rankOrder.Count > 10 ? posScaleX: new Vector3(-113, -57, -12);   //fix橙色與十一連抽
                        node.m_ItemEquip.transform.localPosition = rankOrder.Count > 10 ? scalePosX : new Vector3(-109, 93, -12);
                        node.m_ItemEquip.transform.localScale = rankOrder.Count > 10 ? scalePosY : new Vector3(123, 73.5f, 1);
                    }

                    UnityEngine.ParticleSystem markAnime = node.gameObject.GetComponentsInChildren<UnityEngine.ParticleSystem>().FirstOrDefault(x => x.name == "light9056");//亮片
                    if (markAnime != null)
                    {
                        markAnime.startSize = 450;
                    }

                    if (effectBack != null)
                    {
                        // Every particle system under the glow except the glow root gets a new
                        // start size. Only sys_card0 stays active.
                        var effectback = effectBack.GetComponentsInChildren<UnityEngine.ParticleSystem>().Where(x => x.name != "sys_light3y(Clone)" && x.name != "sys_light3c(Clone)");//星星特效
                        foreach (var tar in effectback)
                        {
                            tar.startSize = rankOrder.Count > 10 ? 252 : 210;
                            if (tar.name != "sys_card0")
                            {
                                tar.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    // Non-featured nodes get a start size of 180, with the same rule that only
                    // sys_card0 stays active.
                    var effectback = effectBack.GetComponentsInChildren<UnityEngine.ParticleSystem>().Where(x => x.name != "sys_light3y(Clone)" && x.name != "sys_light3c(Clone)");//星星特效
                    foreach (var tar in effectback)
                    {
                        tar.startSize = 180;
                        if (tar.name != "sys_card0")
                        {
                            tar.SetActive(false);
                        }
                    }
                }

                DB_ITEM_DATA dbitem = DB_ITEM_DATA.CreateItem(itemId, 0, rank);
                // Each lambda captures its own dbitem, so a click opens the details of that node's
                // item.
                UIEventListener.Get(node.gameObject).onClick = (x)=> ItemWndDetail.Create(dbitem);

                node.SetActive(true);
            }
        }
        else if (m_NodeItem.Count == 1)//1抽
        {
            // Single draw. The rank label is shown above the item unless the rank is N.
            NodeItem nodeItem = m_NodeItem.First();
            byte rank = m_Arguments.Ranks.First();
            if (rank != (int)ItemRank.N)
            {
                m_RankSprite.SetActive(true);
                m_RankSprite.transform.localPosition = new Vector3(0f, 380f, -58f);//比較大 一格10
                m_RankSprite.spriteName = RankSpriteLable(rank);
                m_RankSprite.MakePixelPerfect();
            }

            GameObject effectBack = new GameObject(); //背景寵物物件
            effectBack.transform.parent = nodeItem.transform;
            //特效大小
            if (rank == 3)
            {
                effectBack = SpecialEffect("sys_light3c", nodeItem.transform, new Vector3(0, 0, -13), 0);
                effectBack.transform.localPosition = new Vector3(0, 0, -13);
            }
            else if (rank == 2)
            {
                effectBack = SpecialEffect("sys_light3y", nodeItem.transform, new Vector3(0, 0, -13), 0);
                effectBack.transform.localPosition = new Vector3(0, 0, -13);
            }
            //物件大小
            TweenScale itemcheek = TweenScale.Begin(nodeItem.gameObject, 0.01f, new Vector3(1.5f, 1.5f, 1f));

            UnityEngine.ParticleSystem markAnime = nodeItem.GetComponentsInChildren<UnityEngine.ParticleSystem>().FirstOrDefault(x => x.name == "light9056");//亮片
            if (markAnime != null)
            {
                markAnime.startSize = 450;
            }

            if (effectBack != null) 
            {
                var effectback = effectBack.GetComponentsInChildren<UnityEngine.ParticleSystem>().Where(x => x.name != "sys_light3y(Clone)" && x.name != "sys_light3c(Clone)");//星星特效
                foreach (var tar in effectback)
                {
                    tar.startSize = 252;
                    if (tar.name != "sys_card0")
                    {
                        tar.SetActive(false);
                    }
                }
            }

            nodeItem.SetActive(true);
            nodeItem.m_ItemEquip.SetActive(true);


            DB_ITEM_DATA dbitem = DB_ITEM_DATA.CreateItem(m_Arguments.ItemIds.ElementAtOrDefault(0), 0, rank);
            UIEventListener.Get(nodeItem.gameObject).onClick = (x) => ItemWndDetail.Create(dbitem);
            

        }

        if (m_MagicLight != null)
        {
            Destroy(m_MagicLight);
        }

        if (m_RemnantLight != null)
            m_RemnantLight.SetActive(false);

        foreach (var tar in m_EffectStarList)
        {
            tar.SetActive(false);
        }

        // The count in the label is capped at 10. An 11-item draw still shows 10 and shows the
        // bonus sprite instead.
        var totalnum = m_Arguments.ItemIds.Length >= 10 ? 10 : m_Arguments.ItemIds.Length;
        var itemName = m_Arguments.PointDraw ? GameData._STRING_.GetString(4810) : GameData._STRING_.GetString(5517); //展奇妙幣&金幣
        m_AgainLabel.text = m_Arguments.Price + itemName + "\n" + GameData._STRING_.Format(4839, totalnum);
        // A special first draw offers no draw-again button.
        m_AgainBtn.SetActive(!m_Arguments.SpecialFirstDraw);
        m_ButtonBack.SetActive(true);
        m_Bouns.SetActive(m_Arguments.ItemIds.Length > 10);
        // End: the next tap destroys the window.
        m_AnimType = AnimType.End;
    }

    //產生星球
    void MakeRankStone(byte rank)
    {
        // Creates one hidden stone sprite with its rank effect as a child. The effect's clone name
        // goes into m_EffectNameList. Any rank outside the listed values falls through to N.
        GameObject gb = new GameObject();
        gb.transform.localPosition = new Vector3(0, 10, -100);
        gb.transform.parent = m_Stone.transform;
        gb.name = "Stone" + rank;
        NGUITools.SetLayer(gb, this.gameObject.layer);
        UISprite spRank = gb.AddComponent<UISprite>();
        // Atlas for the rank stone images.
        spRank.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/DrawAnime", false);
        switch ((TELRELIN.Game.ItemSystem.ItemRank)rank)
        {
            case TELRELIN.Game.ItemSystem.ItemRank.GR:
                spRank.spriteName = "GR";
                m_EffectNameList.Add("sys_egg_gr(Clone)");
                SpecialEffect("sys_egg_gr", gb.transform, new Vector3(0, 10, -120), 0);
                break;
            case TELRELIN.Game.ItemSystem.ItemRank.UR:
                spRank.spriteName = "UR";
                m_EffectNameList.Add("sys_egg_ur(Clone)");
                SpecialEffect("sys_egg_ur", gb.transform, new Vector3(0, 10, -120), 0);
                break;
            case TELRELIN.Game.ItemSystem.ItemRank.SR:
                spRank.spriteName = "SR";
                m_EffectNameList.Add("sys_egg_sr(Clone)");
                SpecialEffect("sys_egg_sr", gb.transform, new Vector3(0, 10, -120), 0);
                break;
            case TELRELIN.Game.ItemSystem.ItemRank.R:
                spRank.spriteName = "R";
                m_EffectNameList.Add("sys_egg_r(Clone)");
                SpecialEffect("sys_egg_r", gb.transform, new Vector3(0, 10, -120), 0);
                break;
            case TELRELIN.Game.ItemSystem.ItemRank.N:
            default:
                spRank.spriteName = "N";
                m_EffectNameList.Add("sys_egg_n(Clone)");
                SpecialEffect("sys_egg_n", gb.transform, new Vector3(0, 10, -120), 0);
                break;
        }
        m_RankStone.Add(gb);
        gb.SetActive(false);
    }

    //星星特效
    IEnumerator MakeStar(int num)
    {
        // Sizes cycle 100, 60, 20 by i % 3 for stars at random positions. One star is added every
        // 0.1 seconds, so 30 stars take about 3 seconds.
        float[] sizeList = new float[] { 100, 60, 20 };
        for (var i = 0; i < num; i++)
        {
            var randY = UnityEngine.Random.Range(-360f, 690f);
            var randX = UnityEngine.Random.Range(-320f, 320f);
            var index = i % 3;
            var effect = SpecialEffect("sys_egg_06a", this.gameObject.transform, new Vector3(randX, randY, -110), 0);
            var particle = effect.GetComponentsInChildren<UnityEngine.ParticleSystem>();
            particle[1].startSize = sizeList[index];
            // Each star drifts on its own with StarMobllo, which runs until coroutines are
            // stopped.
            StartCoroutine(StarMobllo(effect));
            yield return new WaitForSeconds(0.1f);
            m_EffectStarList.Add(effect);
        }
    }

    //產生物品圖示
    void MakeNodeItem(uint itemid, byte rank)
    {
        // An ID with no item data produces no node and no entry in m_NodeItem.
        _ITEM_ itemData = _ITEM_.GetData(itemid);
        if (itemData == null)
            return;

        NodeItem itemPrefab = DataLoadManager.Instance.LoadUI<NodeItem>("CalraRio/ItemWnd/Components/NodeItem", true);
        itemPrefab.transform.parent = m_ItemTran.transform;
        itemPrefab.transform.localPosition = new Vector3(0, 104f, -10f);
        NGUITools.SetLayer(itemPrefab.gameObject, this.gameObject.layer);
        itemPrefab.name = itemid + "_" + itemData.pName;
        itemPrefab.m_ItemIcon.atlas = DataLoadManager.Instance.LoadAtlas(itemData.pAtlas, false);
        itemPrefab.m_ItemIcon.spriteName = itemData.pSprite;

        itemPrefab.m_ItemIcon.transform.localScale *= 1.1f;
        // The background frame name comes from the element. Example: cMainElement 2 gives 23 + 2 =
        // 25, so "BGFrame0025".
        itemPrefab.m_ItemBackground.spriteName = "BGFrame" + (23 + itemData.cMainElement).ToString("0000");
        itemPrefab.m_RankBorder.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame(rank, 0);
        itemPrefab.m_SpriteLock.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/DrawAnime", false);

        // Ranks above 1 get a shorter rank label and an item effect for rank 3 or 2. Every node
        // gets a 110 by 110 collider so it can be clicked in the final grid.
        if (rank > 1)
        {
            itemPrefab.m_SpriteLock.transform.localScale = new Vector3(117, 45, 1);
            itemPrefab.m_SpriteLock.transform.localPosition = new Vector3(-65, -62, -12);

            //生成特效
            if (rank == 3)
            {
                SpecialEffect("sys_egg_item_c", itemPrefab.transform, new Vector3(0, 104, -110), 0);
            }
            else if (rank == 2)
            {
                SpecialEffect("sys_egg_item", itemPrefab.transform, new Vector3(0, 104, -110), 0);
            }

            itemPrefab.gameObject.AddComponent<BoxCollider>();
            itemPrefab.gameObject.GetComponent<BoxCollider>().size = new Vector3(110, 110, 1);
        }
        else
        {
			itemPrefab.gameObject.AddComponent<BoxCollider>();
			itemPrefab.gameObject.GetComponent<BoxCollider>().size = new Vector3(110, 110, 1);

			itemPrefab.m_SpriteLock.transform.localScale = new Vector3(139, 45, 1);
            itemPrefab.m_SpriteLock.transform.localPosition = new Vector3(-91, -36, -12);
        }

        // The label uses the same rank-to-sprite mapping as the large rank sprite.
        itemPrefab.m_SpriteLock.spriteName = RankSpriteLable(rank);
        itemPrefab.m_ItemLV.SetActive(false);

        CheckNewItem(itemPrefab, itemid);

        itemPrefab.gameObject.SetActive(true);
        // The node is added hidden. PlayItem or ArrangeNodeItem shows it.
        m_NodeItem.Add(itemPrefab);
        itemPrefab.SetActive(false);
    }

    //粒子物件小幅度波動
    IEnumerator StarMobllo(GameObject obj, bool flag = true)
    {
        // Keeps the start point and alternates a random rise of 5 to 20 and a random drop of 5 to
        // 20 around it, each with an x jitter of up to 20, once every m_MoblloSpeed seconds. The
        // flag is never changed, so the loop runs until coroutines are stopped.
        float x = obj.transform.localPosition.x;
        float y = obj.transform.localPosition.y;

        while (flag)
        {
            float randY1 = UnityEngine.Random.Range(5f, 20f);
            float randY2 = UnityEngine.Random.Range(5f, 20f);
            float randX1 = UnityEngine.Random.Range(-20f, 20f);
            float randX2 = UnityEngine.Random.Range(-20f, 20f);
            var tween1 = TweenPosition.Begin(obj, m_MoblloSpeed * m_Speed, new Vector3(x + randX1, y + randY1, -20f));
            m_TweenPositionList.Add(tween1);
            yield return new WaitForSeconds(m_MoblloSpeed * m_Speed);
            var tween2 = TweenPosition.Begin(obj, m_MoblloSpeed * m_Speed, new Vector3(x + randX2, y - randY2, -20f));
            m_TweenPositionList.Add(tween2);
            yield return new WaitForSeconds(m_MoblloSpeed * m_Speed);
        }
    }

    //石頭波動
    IEnumerator StoneMobllo(GameObject obj, bool flag = true)
    {
        // Bobs between 20 above and 20 below the start position, one move every m_MoblloSpeed *
        // m_Speed seconds, until coroutines are stopped.
        float x = obj.transform.localPosition.x;
        float y = obj.transform.localPosition.y;

        while (flag)
        {            
            var tween1 = TweenPosition.Begin(obj, m_MoblloSpeed * m_Speed, new Vector3(x, y + 20, -20));
            m_TweenPositionList.Add(tween1);
            yield return new WaitForSeconds(m_MoblloSpeed * m_Speed);
            var tween2 = TweenPosition.Begin(obj, m_MoblloSpeed * m_Speed, new Vector3(x, y - 20, -20));
            m_TweenPositionList.Add(tween2);
            yield return new WaitForSeconds(m_MoblloSpeed * m_Speed);
        }
    }

    //原石震動
    IEnumerator OriginalBlowMobllo()
    {
        // Shakes the stone up, left, down and right by 10 units, 0.01 seconds per step, so one
        // cycle takes 0.04 seconds. ShowBlow stops it by name.
        float x = m_Original.transform.localPosition.x;
        float y = m_Original.transform.localPosition.y;
        bool flag = true;
        while (flag)
        {
            var tween1 = TweenPosition.Begin(m_Original.gameObject, 0.01f * m_Speed, new Vector3(x, y + 10, -20));
            m_TweenPositionList.Add(tween1);
            yield return new WaitForSeconds(0.01f * m_Speed);
            var tween2 = TweenPosition.Begin(m_Original.gameObject, 0.01f * m_Speed, new Vector3(x - 10, y, -20));
            m_TweenPositionList.Add(tween2);
            yield return new WaitForSeconds(0.01f * m_Speed);
            var tween3 = TweenPosition.Begin(m_Original.gameObject, 0.01f * m_Speed, new Vector3(x, y - 10, -20));
            m_TweenPositionList.Add(tween3);
            yield return new WaitForSeconds(0.01f * m_Speed);
            var tween4 = TweenPosition.Begin(m_Original.gameObject, 0.01f * m_Speed, new Vector3(x + 10, y, -20));
            m_TweenPositionList.Add(tween4);
            yield return new WaitForSeconds(0.01f * m_Speed);
        }
    }

    //同時顯示物品與rank並把上個rank消除
    IEnumerator PlayItem()
    {
        // Hides the afterimage, which ShowBlow created before this can first run.
        m_RemnantLight.SetActive(false);
        if (m_PlayItemIndex != 0)
        {
            // Shrinks and hides the previous item, unless it is the last item or the animation has
            // ended.
            if (m_PlayItemIndex - 1 < m_NodeItem.Count - 1 && m_ItemAnimeFlag)//判斷原本有播完
            {
                if (m_EffectRankStar != null)      //等待rank特效關閉
                {
                    Destroy(m_EffectRankStar);
                }

                NodeItem nodeItem1 = m_NodeItem.ElementAtOrDefault(m_PlayItemIndex - 1);
                //解決解除時亮片大小未恢復問題
                UnityEngine.ParticleSystem backeffect = nodeItem1.GetComponentsInChildren<UnityEngine.ParticleSystem>().FirstOrDefault(x => x.name == "light9056");//亮片
                if (backeffect != null)
                {
                    backeffect.startSize = backeffect.startSize / 1.5f;
                }
                nodeItem1.transform.localScale = new Vector3(1, 1, 1);
                nodeItem1.SetActive(false);
            }
            // Resets the rank sprite to its resting scale on every call after the first, even when
            // an earlier pop-up was cut short.
            m_RankSprite.transform.localScale = new Vector3(m_RankSpriteSize.x, m_RankSpriteSize.y, 1);
        }

        // After a skip, or once every item has been shown, nothing more is displayed.
        if (!m_ItemAnimeFlag || m_PlayItemIndex >= m_NodeItem.Count)
        {
            yield break;
        }

        m_RankSprite.SetActive(false);

        NodeItem nodeItemnew = m_NodeItem.ElementAtOrDefault(m_PlayItemIndex);
        byte rank = m_Arguments.Ranks.ElementAtOrDefault(m_PlayItemIndex);
        m_RankSprite.spriteName = RankSpriteLable(rank);
        m_RankSprite.MakePixelPerfect();
        nodeItemnew.SetActive(true);

        // Ranks 3 and 2 get a pop-up. The item grows from 0.1 to 2.5 and settles at 1.5, then the
        // rank label grows to 2.5 times its size and settles. This takes about 1.2 seconds, and a
        // tap cuts it short. Rank 4 matches no branch, so its label stays hidden.
        bool rankUr = rank == 3;
        if (rankUr || rank == 2)
        {
            if (rankUr)
            {
                m_EffectRankStar = SpecialEffect("sys_egg_07p", this.gameObject.transform, new Vector3(0, 100, -108), 0); //紅橙 閃光
            }
            else
            {
                m_EffectRankStar = SpecialEffect("sys_egg_07y", this.gameObject.transform, new Vector3(0, 100, -108), 0); //橙 閃光
            }

            nodeItemnew.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            var tween1 = TweenScale.Begin(nodeItemnew.gameObject, 0.3f, new Vector3(2.5f, 2.5f, 2.5f));
            m_TweenScaleList.Add(tween1);
            yield return new WaitForSeconds(0.4f);
            var tween2 = TweenScale.Begin(nodeItemnew.gameObject, 0.2f, new Vector3(1.5f, 1.5f, 1.5f));
            m_TweenScaleList.Add(tween2);            
            yield return new WaitForSeconds(0.3f);
            m_RankSprite.SetActive(true);
            var tween3 = TweenScale.Begin(m_RankSprite.gameObject, 0.3f, new Vector3(m_RankSpriteSize.x * 2.5f, m_RankSpriteSize.y * 2.5f, 1));
            m_TweenScaleList.Add(tween3);
            yield return new WaitForSeconds(0.3f);
            var tween4 = TweenScale.Begin(m_RankSprite.gameObject, 0.2f, new Vector3(m_RankSpriteSize.x, m_RankSpriteSize.y, 1));
            m_TweenScaleList.Add(tween4);
            yield return new WaitForSeconds(0.2f);
        }
        else if (rank == 1)//稀有
        {
            m_EffectRankStar = SpecialEffect("sys_egg_07", this.gameObject.transform, new Vector3(0, 104, -108), 0); //閃光
            m_RankSprite.SetActive(true);
            nodeItemnew.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        }
        else if (rank == 0) //一般
        {
            m_RankSprite.SetActive(true);
            nodeItemnew.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        }
    }

    /// <summary>
    /// 特效產生器(for 粒子特效包) //特效，父物件，座標，特效關閉時間
    /// </summary>
    public GameObject SpecialEffect(string effectName, Transform trans, Vector3 mobile, float stopTime = 0)
    {
        // Loads the effect from a fixed folder and parents it. The offset is added to the prefab's
        // own local position.
        string path = "Data/par0002/";
        var effect_Eff = DataLoadManager.Instance.LoadGameObject(path + effectName, true);
        effect_Eff.transform.parent = trans;
        NGUITools.SetLayer(effect_Eff, this.gameObject.layer);
        effect_Eff.transform.localPosition += mobile;
        // A nonzero stopTime destroys the effect after that many seconds and leaves it out of
        // m_EffectObjList.
        if (stopTime != 0)
        {
            Destroy(effect_Eff, stopTime);
            return effect_Eff;
        }
        else
        {
            m_EffectObjList.Add(effect_Eff);
            return effect_Eff;
        }
    }

    #region 動畫結束後狀態

    /// <summary>
    /// 設置獎品獲得過的圖片
    /// </summary>
    static void CheckNewItem(NodeItem obj,uint itemID)
    {
        // Exactly one copy in the bag shows the marker as Quest0001. Any other count hides the
        // marker.
        var itemEquip = TELRELIN.Data.PlayerParams.Instance.Items.GetBagItemsBySettingID(itemID).Count();
        if (itemEquip == 1)
        {
            obj.m_ItemEquip.spriteName = "Quest0001";
        }
        else
        {
            obj.m_ItemEquip.gameObject.SetActive(false);
        }
        obj.m_ItemEquip.MakePixelPerfect();
    }

    /// <summary>
    /// Maps ranks 0 to 4 to their label sprite names. Any other value gives an empty name.
    /// </summary>
    static string RankSpriteLable(byte rank)
    {
        switch (rank)
        {
            case 4:
                return "GRFont";
            case 3:
                return "URFont";
            case 2:
                return "SRFont";
            case 1:
                return "RFont";
            case 0:
                return "NFont";
            default:
                return string.Empty;
        }
    }

    #endregion

    //按路過按鈕時，設定成十一連抽(十連)畫面
    void ClickSkipBtn(GameObject obj)
    {
        // Stops the tap hint and every coroutine, including the endless wobbles, then clears the
        // partial state and rebuilds the nodes from scratch.
        CancelInvoke();
        StopAllCoroutines();
        foreach (var gb in m_RankStone)
        {
            gb.SetActive(false);
        }

        foreach (var node in m_NodeItem)
        {
            Destroy(node.gameObject);
        }

        m_NodeItem.Clear();

        m_Original.SetActive(false);

        if (m_BlowEffect != null)
        {
            Destroy(m_BlowEffect);
        }

        if (m_BlowLight != null)
        {
            Destroy(m_BlowLight);
        }

        m_TapBtn.SetActive(false);

        // Destroys every effect that would not expire on its own, including rank-stone effects and
        // m_MagicLight.
        foreach (var tar in m_EffectObjList)
        {
            if (tar != null)
            {
                Destroy(tar);
            }
        }

        m_EffectObjList.Clear();

        // Nodes are always rebuilt, so one is built for each item ID that has item data, whatever
        // stage the skip came from.
        for (int i = 0; i < m_Arguments.ItemIds.Length; i++)
        {
            MakeNodeItem(m_Arguments.ItemIds[i], m_Arguments.Ranks.ElementAtOrDefault(i));
        }

        // Must be false before ArrangeNodeItem, so no reveal logic touches the nodes again.
        m_ItemAnimeFlag = false;
        if (m_EffectRankStar != null)
        {
            Destroy(m_EffectRankStar);
        }

        if (m_RemnantLight != null)
            m_RemnantLight.SetActive(false);

        m_RankSprite.SetActive(false);

        ArrangeNodeItem();
    }

    //按確認後轉畫面-再抽一次
    public void ClickDraw(GameObject obj)
    {
        // If the player confirms, the caller's OnClickAgain runs and the dialog gets true back. No
        // handler is given for declining.
        Func<bool> yes = () =>
        {
            if (m_Arguments.OnClickAgain != null) //入口時給的委派
            {
                m_Arguments.OnClickAgain();
            }
            return true;
        };

        var player = PlayerParams.Instance;
        var pointM = player.m_PointManager;

        string itemName;
        string totalPoint;
        // The dialog shows the price, the currency name and the player's current balance, in
        // points or in money depending on the draw type.
        if (m_Arguments.PointDraw)
        {
            itemName = GameData._STRING_.GetString(4810);
            totalPoint = pointM.GetTotalPoint().ToString();  //展奇妙點數
        }
        else
        {
            itemName = GameData._STRING_.GetString(5517);
            totalPoint = (player.m_lMoney).ToString(); //金幣
        }

        var price = m_Arguments.Price;

        CommonAskWnd.CreateCommonYesNoWnd(GameData._STRING_.GetString(1017),
                       GameData._STRING_.Format(4834, price, itemName, totalPoint),
                        yes,
                        null);
    }



    //入口參數
    public class Arguments
    {
        //抽獎結果
        public uint[] ItemIds;                          //獎品ID
        /// <summary>
        /// Must match ItemIds by index. SetData rejects empty arrays.
        /// </summary>
        public byte[] Ranks;                            //獎品RANK
        //下層介面
        public bool PointDraw;                          //是否為點數 
        /// <summary>
        /// When true, the draw-again button is hidden and the final tap also returns to the
        /// previous window.
        /// </summary>
        public bool SpecialFirstDraw;                   //是否為特殊新手第一次抽卡
        public long Price;                              //抽獎花費
        /// <summary>
        /// Runs only after the player confirms in the dialog opened by ClickDraw.
        /// </summary>
        public Action OnClickAgain;                     //再抽一次進入口類別
    }

    /// <summary>
    /// The stages in the order the coroutines set them.
    /// </summary>
    internal enum AnimType : byte
    {
        SetData,                        //入口
        LightningAnim,                  //閃電
        OriginalAnim,                   //原石落下


        ShowBlow,                       //閃光生出
        ShowItemAnime,                  //開始播放獎品圖示出現
        ArrangeNodeItem,                //回歸原物件隊列位置
        End,                            //結束
    }
}
