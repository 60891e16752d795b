/*
 * Runs a singleton UI window that animates the reveal of a list of drawn items and their ranks.
 * Create makes or reuses the instance. SetData loads the idle magic circle and turns item ids,
 * counts and ranks into m_DrawInfoList. Each tap goes through ClickAction, which first stops all
 * running coroutines and then advances or skips the m_NowScene state machine. PlayAni runs the
 * particle intro and starts PlayResultWnd, which lays out the first ten results in up to two rows
 * of five, plays rank-specific crystal effects, flashes each icon and ends in WAIT_TO_CLOSE;
 * ExtraDraw then either reveals an eleventh result from a treasure box or closes the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;


public class DrawAnimeControl : BaseWnd
{
    /// <summary>
    /// Steps of the tap-driven flow. ClickAction sets PLAY_ANIMATE and switches on the current
    /// value, PlayResultWnd sets DISPLAY_ANIMATE after its layout frame, and WAIT_TO_CLOSE is set
    /// at its end or by a skip.
    /// </summary>
    public enum Scene
    {
        WAIT_TOUCH,
        PLAY_ANIMATE,
        DISPLAY_ANIMATE,
        WAIT_TO_CLOSE,
    };

    /// <summary>
    /// Set by Awake and Create. A destroyed window compares as false in Create's check, so a closed
    /// window is replaced by a new one.
    /// </summary>
    public static DrawAnimeControl g_Instance;
    /// <summary>
    /// When on, an empty result list is filled with generated entries instead of closing the
    /// window, and a tap in WAIT_TO_CLOSE resets to WAIT_TOUCH for another run.
    /// </summary>
    public bool m_TestMode = false;
    /// <summary>
    /// Number of generated test entries. The ten-crystal test effect in PlayResultWnd only plays
    /// when this equals 10.
    /// </summary>
    public int tempControlNum = 10;

    // Tab
    public GameObject m_TabArrow;
    public GameObject m_DisplayWnd;

    /// <summary>
    /// Seconds for the PlayAni timeline. m_MoveToBottomTime is also subtracted from a fixed 0.6 s
    /// pause, so values above 0.6 leave no pause there.
    /// </summary>
    public float m_MoveToBottomTime = 0.4f;
    public float m_CrystalMoveTime = 0.6f;
    public float m_CrystalRecoilTime = 0.25f;
    public float m_WaitExplodeTime = 0.1f;
    /// <summary>
    /// Delay after the intro explosion before PlayResultWnd starts; PlayAni then waits 1.8 minus
    /// this value before removing its effects.
    /// </summary>
    public float m_StartPlayResult = 1.7f;
    /// <summary>
    /// Seconds per step of item flight time: with 0.2, a flight of (6 - i) steps for i = 0 lasts
    /// 1.2 s, and PlayResultWnd waits 6 steps for all flights.
    /// </summary>
    public float m_DrawItemMoveScale = 0.2f;

    /// <summary>
    /// Holds whichever top or moving effect is current. Each new load replaces the reference, so
    /// the old object has to be destroyed first or it stays in the scene.
    /// </summary>
    private GameObject m_MagicCircle;
    private GameObject m_BottomMagicCircle;
    private GameObject m_Explode;
    public GameObject m_NodeItemProto;
    public GameObject m_TeasureBox;
    public GameObject m_BoxTop;
    public GameObject m_BoxBottom;
    public NodeItem m_ExtraItem;

    /// <summary>
    /// Local positions for the idle circle and the bottom circle. PlayAni drops the falling circle
    /// 100 units below BottomPositon, at (0, -350, 0).
    /// </summary>
    public Vector3 TopPositon = new Vector3(0, 140, 0);
    public Vector3 BottomPositon = new Vector3(0, -250, 0);

    /// <summary>
    /// Result slots filled by PlayResultWnd. The upper row takes results 0–4, or all results when
    /// there are five or fewer; the lower row takes results 5–9. A null slot ends the icon-flash
    /// loops.
    /// </summary>
    public GameObject[] m_UpperDrawDisplay = new GameObject[5];
    public GameObject[] m_LowerDrawDisplay = new GameObject[5];
    /// <summary>
    /// Off-screen starting points: upper items fly in from the left at x = -480, lower items from
    /// the right at x = 480.
    /// </summary>
    private Vector3 m_UpperDrawDisplayStartPoint = new Vector3(-480, 60, 0);
    private Vector3 m_LowerDrawDisplayStartPoint = new Vector3(480, -60, 0);
    /// <summary>
    /// Ten anchors for per-result crystal effects. The effects are parented under them so
    /// DestroyChildrenObjects clears them, and every slot has to be assigned because each cleanup
    /// loop walks all of them.
    /// </summary>
    public GameObject[] m_TinyCrystal = new GameObject[10];

    /// <summary>
    /// Results in display order. Only the first ten are laid out in rows, and index 10 feeds the
    /// extra item.
    /// </summary>
    private List<DrawResultData> m_DrawInfoList = new List<DrawResultData>();

    //! 当前场景
    public Scene m_NowScene = Scene.WAIT_TOUCH;

    // 粒子
    protected List<Material> m_Mats;

    /// <summary>
    /// Registers the instance so Create returns this window while it exists.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        g_Instance = this;
    }

    /// <summary>
    /// Builds m_DrawInfoList from parallel arrays, stopping at the shorter of XIDs and Counts. Ids
    /// with no item data are skipped, so later entries move up and list positions can differ from
    /// array positions. The list is not cleared, so a second call appends.
    /// </summary>
    public void SetData(uint [] XIDs, int[] Counts, byte[] Ranks)
    {
        m_MagicCircle = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0002a", true);
        AddParticle(m_MagicCircle, TopPositon);
        m_TabArrow.SetActive(true);
        m_DisplayWnd.SetActive(false);

        for (int i = 0; i < XIDs.Length && i < Counts.Length; ++i )
        {
            _ITEM_ item = _ITEM_.GetData(XIDs[i]);
            if (item != null)
            {
                DrawResultData tempDraw = new DrawResultData();
                tempDraw.itemData = item;
                tempDraw.count = Counts[i];
                tempDraw.rank = Ranks[i];
                m_DrawInfoList.Add(tempDraw);
            }
        }
    }


    /// <summary>
    /// Parents obj under this window, puts it on the window's layer so it renders with the window,
    /// and sets its local position. Any parent assigned beforehand is replaced.
    /// </summary>
    void AddParticle(GameObject obj, Vector3 Pos)
    {
        obj.transform.parent = this.transform;

        NGUITools.SetLayer(obj, this.gameObject.layer);

        obj.transform.localPosition = Pos;
    }

    /// <summary>
    /// Fades the alpha of every particle material under obj from start_a to end_a over timer
    /// seconds, keeping each material's RGB. A timer of zero skips the loop and leaves alpha at
    /// start_a.
    /// </summary>
    IEnumerator FadeParticle(GameObject obj, float timer, float start_a, float end_a)
    {
        m_Mats = new List<Material>();

        // インスタンスのマテリアル
        foreach (ParticleSystem p in obj.GetComponentsInChildren<ParticleSystem>())
        {
            m_Mats.AddRange((p.GetComponent<Renderer>() as ParticleSystemRenderer).materials);
        }

        foreach (Material m in m_Mats)
        {
            m.SetColor("_Color", new Color(m.color.r, m.color.g, m.color.b, start_a));
        }

        // Time.time is scaled game time, so the fade stretches or pauses with Time.timeScale.
        float now = Time.time;

        while (Time.time < now + timer)
        {
            foreach (Material m in m_Mats)
            {
                // Alpha follows the elapsed fraction: 0.3 s into a 0.6 s fade from 0 to 1 gives
                // 0.5.
                m.SetColor("_Color", new Color(
                    m.color.r,
                    m.color.g,
                    m.color.b,
                    Mathf.Lerp(start_a, end_a, (Time.time - now) / timer)));
            }
            yield return null;
        }
    }

    /// <summary>
    /// Handles a tap by advancing or skipping the current scene. StopAllCoroutines runs first so
    /// that no timeline from the previous scene, nor child coroutines such as SpinObject, keeps
    /// creating or moving objects after the jump.
    /// </summary>
    public void ClickAction()
    {
        StopAllCoroutines();

        switch (m_NowScene)
        {
            case Scene.WAIT_TOUCH:  // 待機中
                
                Destroy(m_MagicCircle);
                // PlayAni does not change the scene, so the next tap lands in the PLAY_ANIMATE
                // skip branch until PlayResultWnd sets DISPLAY_ANIMATE.
                m_NowScene = Scene.PLAY_ANIMATE;
                m_TabArrow.SetActive(false);
                StartCoroutine(PlayAni());
                break;
            
            case Scene.PLAY_ANIMATE: //Animation playing

                // Skipping the intro removes all PlayAni effects and crystals and starts the
                // result layout at once.
                Destroy(m_MagicCircle);
                Destroy(m_BottomMagicCircle);
                Destroy(m_Explode);
                for (int i = 0; i < m_TinyCrystal.Length; i++)
                {
                    m_TinyCrystal[i].DestroyChildrenObjects();
                }

                StartCoroutine(PlayResultWnd());
                break;

            // Skipping the reveal jumps straight to the final layout and WAIT_TO_CLOSE, doing
            // directly what PlayResultWnd and IconShift would have done.
            case Scene.DISPLAY_ANIMATE:
                m_NowScene = Scene.WAIT_TO_CLOSE;
                for (int i = 0; i < m_TinyCrystal.Length; i++)
                {
                    m_TinyCrystal[i].DestroyChildrenObjects();
                }
                // Same empty-list handling as at the end of PlayResultWnd, since StopAllCoroutines
                // cut that coroutine off.
                if (m_DrawInfoList.Count <= 0)
                {
                    if (m_TestMode)
                    {
                        for (int i = 0; i < tempControlNum; ++i)
                        {
                            _ITEM_ item = _ITEM_.GetData((uint)(4531 + i));
                            DrawResultData tempPair = new DrawResultData();
                            tempPair.itemData = item;
                            tempPair.count = i;
                            tempPair.rank = (byte)i;
                            m_DrawInfoList.Add(tempPair);
                        }
                    }
                    else
                    {
                        // Destroy only takes effect at the end of the frame, so the rest of this
                        // case still runs.
                        CloseWnd();
                    }
                }
                m_DisplayWnd.SetActive(true);
                for (int i = 0; i < 5; ++i)
                {
                    if (i < m_UpperDrawDisplay.Length && m_UpperDrawDisplay[i] != null)
                    {
                        // Removing the tween stops a flight still in progress, so the direct
                        // position set below is not overwritten.
                        TweenPosition temp = m_UpperDrawDisplay[i].GetComponent<TweenPosition>();
                        if (temp != null)
                        {
                            Destroy(temp);
                        }
                        // A single result keeps its centred spot from PlayResultWnd. Otherwise
                        // slot i goes to x = 240 - 120 × (4 - i): i = 0 gives -240 and i = 4 gives
                        // 240, the same targets the flights aim for.
                        if (m_DrawInfoList.Count > 1)
                        {
                            m_UpperDrawDisplay[i].transform.localPosition = new Vector3(240 - 120 * (4 - i), 60, 0);
                        }
                        // Hides the rank icon's parent, which IconShift would otherwise hide after
                        // its flash.
                        m_UpperDrawDisplay[i].GetComponent<NodeItem>().m_ItemEquip.transform.parent.gameObject.SetActive(false);
                    }
                    if (i < m_LowerDrawDisplay.Length && m_LowerDrawDisplay[i] != null)
                    {
                        TweenPosition temp = m_LowerDrawDisplay[i].GetComponent<TweenPosition>();
                        if (temp != null)
                        {
                            Destroy(temp);
                        }
                    
                            // Lower slot j sits at the same x as upper slot j, at y = -60.
                            m_LowerDrawDisplay[i].transform.localPosition = new Vector3(240 - 120 * (4 - i), -60, 0);
                        m_LowerDrawDisplay[i].GetComponent<NodeItem>().m_ItemEquip.transform.parent.gameObject.SetActive(false);
                    }
                }
                break;

            // Outside test mode a tap here only stops coroutines. In test mode everything is torn
            // down and the idle circle is reloaded for another run.
            case Scene.WAIT_TO_CLOSE:
                if (m_TestMode)
                {

                    Destroy(m_MagicCircle);
                    Destroy(m_BottomMagicCircle);
                    Destroy(m_Explode);
                    for (int i = 0; i < m_TinyCrystal.Length; i++)
                    {
                        m_TinyCrystal[i].DestroyChildrenObjects();
                    }
                    // Clearing the list lets the next skip or reveal fill it again with test
                    // entries.
                    m_DrawInfoList.Clear();
                    for (int i = 0; i < 5; ++i)
                    {
                        if (i < m_UpperDrawDisplay.Length && m_UpperDrawDisplay[i] != null)
                        {
                            // Slots are set to null as well as destroyed, so the next layout and
                            // the null checks treat them as empty.
                            Destroy(m_UpperDrawDisplay[i]);
                            m_UpperDrawDisplay[i] = null;
                        }
                        if (i < m_LowerDrawDisplay.Length && m_LowerDrawDisplay[i] != null)
                        {
                            Destroy(m_LowerDrawDisplay[i]);
                            m_LowerDrawDisplay[i] = null;
                        }
                    }
                    m_MagicCircle = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0002a", true);
                    AddParticle(m_MagicCircle, TopPositon);
                    m_NowScene = Scene.WAIT_TOUCH;
                    m_TabArrow.SetActive(true);
                    m_DisplayWnd.SetActive(false);
                }
                    
                break;
        }
    }

    /// <summary>
    /// Intro timeline with default values: 0.7 s of a charge effect, a swap to a second effect, a
    /// fall to (0, -350, 0), and 2 s with the bottom circle. Then a crystal rises from (0, -250, 0)
    /// to (0, 63, 0) while fading in, recoils to the centre, and explodes; after m_StartPlayResult
    /// the result layout starts.
    /// </summary>
    IEnumerator PlayAni()
    {
        yield return new WaitForEndOfFrame();

        m_MagicCircle = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0002b", true);
        AddParticle(m_MagicCircle, TopPositon);

        yield return new WaitForSeconds(0.7f);

        Destroy(m_MagicCircle);
        m_MagicCircle = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0002c", true);
        AddParticle(m_MagicCircle, TopPositon);

        // With the default 0.4 s fall this waits 0.2 s, so the second effect and the fall take 0.6
        // s together.
        yield return new WaitForSeconds(0.6f - m_MoveToBottomTime);

        TweenPosition.Begin(m_MagicCircle, m_MoveToBottomTime, BottomPositon - new Vector3(0, 100, 0));

        yield return new WaitForSeconds(m_MoveToBottomTime);

        m_BottomMagicCircle = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0002d", true);
        AddParticle(m_BottomMagicCircle, BottomPositon - new Vector3(0, 100, 0));

        yield return new WaitForSeconds(2.0f);

        // The falling circle is replaced by the crystal. The bottom circle stays until the end of
        // this coroutine.
        Destroy(m_MagicCircle);

        m_MagicCircle = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0002e", true);
        AddParticle(m_MagicCircle, BottomPositon);

        TweenPosition.Begin(m_MagicCircle, m_CrystalMoveTime, new Vector3(0, 63, 0));
        // Ease-out so the crystal slows as it nears (0, 63, 0), while FadeParticle raises its
        // alpha from 0 to 1 over the same time.
        m_MagicCircle.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;
        StartCoroutine(FadeParticle(m_MagicCircle, m_CrystalMoveTime, 0.0f, 1.0f));
		
		yield return new WaitForSeconds(m_CrystalMoveTime);

        TweenPosition.Begin(m_MagicCircle, m_CrystalRecoilTime, Vector3.zero);
        m_MagicCircle.GetComponent<TweenPosition>().method = UITweener.Method.Linear;

        // Recoil plus the pause before the explosion: 0.25 + 0.1 = 0.35 s with the default values.
        yield return new WaitForSeconds(m_WaitExplodeTime + m_CrystalRecoilTime);

        m_Explode = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0002f", true);
        AddParticle(m_Explode, new Vector3(0, 0, -100));

        yield return new WaitForSeconds(m_StartPlayResult);

        // Started as a separate coroutine so this one can still clean up. m_NowScene stays
        // PLAY_ANIMATE until PlayResultWnd has laid out the items.
        StartCoroutine(PlayResultWnd());

        // With the default 1.7 s this waits 0.1 s. PlayResultWnd only loads its own explosion into
        // m_Explode at least a second later, so the Destroy here hits the intro explosion.
        yield return new WaitForSeconds((1.8f - m_StartPlayResult));
        Destroy(m_MagicCircle);
        Destroy(m_BottomMagicCircle);
        Destroy(m_Explode);
    }

    /// <summary>
    /// Builds one item per result, flies the items into rows, plays the crystal convergence and
    /// explosion, then reveals the rows and flashes each icon before setting WAIT_TO_CLOSE. One
    /// result sits centred; two to five fly from x = 480 into a single row at y = 0; six to ten
    /// fill an upper row from the left and a lower row from the right.
    /// </summary>
    IEnumerator PlayResultWnd()
    {        
        for (int i = 0; i < m_DrawInfoList.Count && i < 10; ++i)
        {
            // Copies the prototype under its own parent. Results past the tenth get no row item.
            GameObject obj = m_NodeItemProto.Duplicate(false);
            NodeItem tempItem = obj.GetComponent<NodeItem>();
            obj.name = i.ToString();
            obj.transform.parent = m_NodeItemProto.transform.parent;
            tempItem.m_ItemIcon.atlas = DataLoadManager.Instance.LoadObject(m_DrawInfoList[i].itemData.pAtlas).GetComponent<UIAtlas>();
            tempItem.m_ItemIcon.spriteName = m_DrawInfoList[i].itemData.pSprite;
            tempItem.m_ItemLV.text = m_DrawInfoList[i].count.ToString();
            // The background sprite is numbered from the item's main element: cMainElement 2 gives
            // BGFrame0025.
            tempItem.m_ItemBackground.spriteName = "BGFrame" + (23 + m_DrawInfoList[i].itemData.cMainElement).ToString("0000");
            tempItem.m_RankBorder.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame(m_DrawInfoList[i].rank, 0);

            // This rank icon stays visible until IconShift or a skip hides its parent.
            tempItem.m_ItemEquip.spriteName = RankToSprite(m_DrawInfoList[i].Rank);
            obj.SetActive(true);
            if (m_DrawInfoList.Count == 1)
            {
                obj.gameObject.transform.localPosition = new Vector3(0, 0, m_UpperDrawDisplayStartPoint.z);
                
                if (i == 4 || i == (m_DrawInfoList.Count - 1))
                {
                    // Offsets the item by -10 in z. The tween target reads z after this offset, so
                    // it lasts through the flight until the later z reset.
                    tempItem.transform.localPosition -= new Vector3(0, 0, 10);
                } 
                m_UpperDrawDisplay[i] = obj;
            }
            else if (m_DrawInfoList.Count <= 5)
            {
                obj.gameObject.transform.localPosition = m_LowerDrawDisplayStartPoint + new Vector3(0,60,0);
                if (i == 0)
                {
                    tempItem.transform.localPosition -= new Vector3(0, 0, 10);
                }
                // Flight time is (6 - i) steps. With 0.2 s steps, i = 0 travels 720 units to x =
                // -240 in 1.2 s and i = 4 travels 240 units to x = 240 in 0.4 s, so every item
                // moves at 600 units per second.
                TweenPosition.Begin(obj, m_DrawItemMoveScale * (6 - i), new Vector3(-240 + i * 120, 0, obj.gameObject.transform.localPosition.z));
                m_UpperDrawDisplay[i] = obj;
            }
            else if(i < 5)
            {
                obj.gameObject.transform.localPosition = m_UpperDrawDisplayStartPoint;
                if (i == 4 || i == (m_DrawInfoList.Count - 1))
                {
                    tempItem.transform.localPosition -= new Vector3(0, 0, 10);
                }
                // The upper row flies from x = -480. With the default 0.2 s step, i = 0 lands at
                // -240 after 2 steps and i = 4 lands at 240 after 6, again 600 units per second.
                TweenPosition.Begin(obj, m_DrawItemMoveScale * (2 + i), new Vector3(-240 + i * 120, 60, obj.gameObject.transform.localPosition.z));
                m_UpperDrawDisplay[i] = obj;
            }
            else
            {
                obj.gameObject.transform.localPosition = m_LowerDrawDisplayStartPoint;
                if (i == 5)
                {
                    tempItem.transform.localPosition -= new Vector3(0, 0, 10);
                }
                // Result i maps to lower slot i - 5 and x = 240 - (9 - i) × 120, so i = 5 lands at
                // -240 after 6 steps and i = 9 lands at 240 after 2.
                TweenPosition.Begin(obj, m_DrawItemMoveScale * (6 - (i - 5)), new Vector3(240 - (9 - i) * 120, -60, obj.gameObject.transform.localPosition.z));
                m_LowerDrawDisplay[i-5] = obj;
            }
        }

        // The eleventh result goes into the separate extra item that ExtraDrawAni reveals. The z
        // offsets of -16, -14 and -10 give border, icon and background distinct depths; they are
        // added to current positions, so they accumulate if this coroutine runs again.
        if (m_DrawInfoList.Count >= 11)
        {
            m_ExtraItem.m_ItemIcon.atlas = DataLoadManager.Instance.LoadObject(m_DrawInfoList[10].itemData.pAtlas).GetComponent<UIAtlas>();
            m_ExtraItem.m_ItemIcon.spriteName = m_DrawInfoList[10].itemData.pSprite;
            m_ExtraItem.m_ItemLV.text = m_DrawInfoList[10].count.ToString();
            m_ExtraItem.m_ItemBackground.spriteName = "BGFrame" + (23 + m_DrawInfoList[10].itemData.cMainElement).ToString("0000");
            m_ExtraItem.m_RankBorder.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame(m_DrawInfoList[10].rank, 0);

            m_ExtraItem.m_ItemIcon.transform.localPosition += new Vector3(0, 0, -14);
            m_ExtraItem.m_ItemBackground.transform.localPosition += new Vector3(0, 0, -10);
            m_ExtraItem.m_RankBorder.transform.localPosition += new Vector3(0, 0, -16);
        }

        yield return new WaitForEndOfFrame();
        // From here a tap jumps to the final layout through the DISPLAY_ANIMATE branch.
        m_NowScene = Scene.DISPLAY_ANIMATE;
        bool bCrystalCircle = false;
        // Ten or more results get one rank-specific crystal per slot, 0.1 s apart, and these
        // converge later. A single result gets one crystal that does not converge. Two to nine
        // results get none outside test mode.
        if (m_DrawInfoList.Count >= 10)
        {
            for (int i = 0; i < 10; ++i)
            {
                yield return new WaitForSeconds(0.1f);
                string path = RankToEffectResourcePath(m_DrawInfoList[i].Rank);
                GameObject tempCrystal = DataLoadManager.Instance.LoadGameObject(path, true);
                AddParticle(tempCrystal, m_TinyCrystal[i].transform.position);
                // Parenting under the slot lets DestroyChildrenObjects and the convergence loop
                // find the crystal; the parent setter keeps its world position.
                tempCrystal.transform.parent = m_TinyCrystal[i].transform;
                tempCrystal.SetActive(true);
            }
            bCrystalCircle = true;
        }
        else if (m_DrawInfoList.Count == 1)
        {
            yield return new WaitForSeconds(0.1f);
            string path = RankToEffectResourcePath(m_DrawInfoList[0].Rank);
            GameObject tempCrystal = DataLoadManager.Instance.LoadGameObject(path, true);
            AddParticle(tempCrystal, new Vector3(0, 0, m_TinyCrystal[0].transform.position.z));
            tempCrystal.transform.parent = m_TinyCrystal[0].transform;
        }
        else if (m_TestMode && tempControlNum == 10)
        {
            for (int i = 0; i < 10; ++i)
            {
                yield return new WaitForSeconds(0.1f);
                TELRELIN.Logger.Instance.Debug("DISPLAY_ANIMATE 03");
                GameObject tempCrystal = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0002e_b", true);
                AddParticle(tempCrystal, m_TinyCrystal[i].transform.position);
                tempCrystal.transform.parent = m_TinyCrystal[i].transform;
                tempCrystal.SetActive(true);
            }
            bCrystalCircle = true;
        }
        yield return new WaitForSeconds(1);
        // Converging crystals take 0.25 s in MoveToCenter, matched by the wait after the loop.
        if (bCrystalCircle)
        {
            for (int i = 0; i < m_TinyCrystal.Length; i++)
            {
                for (int j = 0; j < m_TinyCrystal[i].transform.childCount; ++j)
                {
                    StartCoroutine(MoveToCenter(m_TinyCrystal[i].transform.GetChild(j).gameObject));
                }
            }
            yield return new WaitForSeconds(0.25f);
        }
        m_Explode = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0002f", true);
        AddParticle(m_Explode, new Vector3(-17, -65, -100));
        // The explosion plays for 1.8 s before the explosion and the crystals are removed and the
        // rows are shown.
        yield return new WaitForSeconds(1.8f);
        for (int i = 0; i < m_TinyCrystal.Length; i++)
        {
            m_TinyCrystal[i].DestroyChildrenObjects();
        }
        Destroy(m_Explode);

        yield return new WaitForEndOfFrame();
        m_DisplayWnd.SetActive(true);
        
        if (m_DrawInfoList.Count <= 0)
        {
            if (m_TestMode)
            {
                for (int i = 0; i < tempControlNum; ++i)
                {
                    _ITEM_ item = _ITEM_.GetData((uint)(4531 + i));
                    DrawResultData tempPair = new DrawResultData();
                    tempPair.itemData = item;
                    tempPair.count = i;
                    tempPair.rank = (byte)i;
                    m_DrawInfoList.Add(tempPair);
                }
            }
            else
            {
                CloseWnd();
            }
        }
        // Waits out the item flights: half a step for a single centred item, otherwise 6 steps,
        // the longest flight above.
        if (m_DrawInfoList.Count == 1)
        {
            yield return new WaitForSeconds(m_DrawItemMoveScale * 0.5f);
        }
        else
        {
            yield return new WaitForSeconds(m_DrawItemMoveScale * 6);
        }
        
        // Zeroes z on the last upper item when there are at most five results, or on upper slot 4
        // and lower slot 0 otherwise. The layout loop pulls these items forward by 10 in the
        // single-result and more-than-five layouts.
        if (m_DrawInfoList.Count <= 5)
        {
            if(m_UpperDrawDisplay[(m_DrawInfoList.Count - 1)] != null)
            {
                m_UpperDrawDisplay[(m_DrawInfoList.Count - 1)].transform.localPosition = new Vector3(m_UpperDrawDisplay[(m_DrawInfoList.Count - 1)].transform.localPosition.x, 
                m_UpperDrawDisplay[(m_DrawInfoList.Count - 1)].transform.localPosition.y, 0);
            }
           
        }
        else
        {
            if (m_UpperDrawDisplay[4] != null)
            {
                m_UpperDrawDisplay[4].transform.localPosition = new Vector3(m_UpperDrawDisplay[4].transform.localPosition.x, m_UpperDrawDisplay[4].transform.localPosition.y, 0);
            }
            if (m_LowerDrawDisplay[0] != null)
            {
                m_LowerDrawDisplay[0].transform.localPosition = new Vector3(m_LowerDrawDisplay[0].transform.localPosition.x, m_LowerDrawDisplay[0].transform.localPosition.y, 0);  
            }
        }
        // Flashes upper items left to right, then lower ones, 0.1 s apart. Each loop stops at its
        // first empty slot.
        for (int i = 0; i < m_UpperDrawDisplay.Length; i++)
        {
            if (m_UpperDrawDisplay[i] == null)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
            NodeItem Obj = m_UpperDrawDisplay[i].GetComponent<NodeItem>();
            if (Obj != null)
            {
                StartCoroutine(IconShift(Obj));
            }
        }
        for (int i = 0; i < m_LowerDrawDisplay.Length; i++)
        {
            if (m_LowerDrawDisplay[i] == null)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
            NodeItem Obj = m_LowerDrawDisplay[i].GetComponent<NodeItem>();
            if (Obj != null)
            {
                StartCoroutine(IconShift(Obj));
            }
        }

        // Leaves time for the last flash's 0.2 s icon hide and 0.3 s light before the scene
        // becomes WAIT_TO_CLOSE.
        yield return new WaitForSeconds(0.3f);
        m_NowScene = Scene.WAIT_TO_CLOSE;
        yield break;
    }

    /// <summary>
    /// Plays a short light over an item and hides its rank icon's parent 0.2 s in, while the light
    /// is destroyed at 0.3 s. The Destroy is scheduled on the object, so the light still goes away
    /// if StopAllCoroutines ends this coroutine early; the hide is then left to ClickAction's snap.
    /// </summary>
    IEnumerator IconShift(NodeItem aItem)
    {
        GameObject tempLight = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0002g", true);
        tempLight.transform.parent = aItem.gameObject.transform;
            // AddParticle reparents the light under the window and uses the item's world position
            // plus -13 in z as its local position.
            AddParticle(tempLight, aItem.transform.position + new Vector3(0,0,-13));
        tempLight.SetActive(true);
        Destroy(tempLight, 0.3f);
        yield return new WaitForSeconds(0.2f);
        aItem.m_ItemEquip.transform.parent.gameObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Pulls obj to the world x, y origin over 0.25 s of real time, ignoring Time.timeScale. Each
    /// frame lerps from the current position by the elapsed fraction, so the motion speeds up
    /// towards the end. The first frame uses step 0 and does not move, and the last line snaps
    /// exactly to the target.
    /// </summary>
    IEnumerator MoveToCenter(GameObject obj)
    {
        float durationP = 0.25f;
        float timeStart = Time.realtimeSinceStartup;
        float step = 0f;
        while (Time.realtimeSinceStartup - timeStart < durationP)
        {
            obj.transform.position = Vector3.Lerp(obj.transform.position, new Vector3(0, 0, obj.transform.position.z), step);
            step = (Time.realtimeSinceStartup - timeStart) / durationP;
            yield return null;
        }
        obj.transform.position = new Vector3(0, 0, obj.transform.position.z);
    }

    /// <summary>
    /// Snaps every row item to its final slot like the DISPLAY_ANIMATE skip, but always moves the
    /// upper row. Exactly eleven results start the extra-item reveal; any other count, including
    /// more than eleven, closes the window.
    /// </summary>
    public void ExtraDraw()
    {
        for (int i = 0; i < 5; ++i)
        {
            if (i < m_UpperDrawDisplay.Length && m_UpperDrawDisplay[i] != null)
            {
                TweenPosition temp = m_UpperDrawDisplay[i].GetComponent<TweenPosition>();
                if (temp != null)
                {
                    Destroy(temp);
                }

                m_UpperDrawDisplay[i].transform.localPosition = new Vector3(240 - 120 * (4 - i), 60, 0);
                m_UpperDrawDisplay[i].GetComponent<NodeItem>().m_ItemEquip.transform.parent.gameObject.SetActive(false);
            }
            if (i < m_LowerDrawDisplay.Length && m_LowerDrawDisplay[i] != null)
            {
                TweenPosition temp = m_LowerDrawDisplay[i].GetComponent<TweenPosition>();
                if (temp != null)
                {
                    Destroy(temp);
                }

                m_LowerDrawDisplay[i].transform.localPosition = new Vector3(240 - 120 * (4 - i), -60, 0);
                m_LowerDrawDisplay[i].GetComponent<NodeItem>().m_ItemEquip.transform.parent.gameObject.SetActive(false);
            }
        }
        if( m_DrawInfoList.Count == 11)
        {
            StartCoroutine(ExtraDrawAni());
        }
        else
        {
            CloseWnd();
        }
    }

    /// <summary>
    /// Treasure box sequence: the box drops to (0, -250, -16) in 0.3 s, squashes to half height and
    /// back, and after 0.5 s the lid flies off spinning while a light plays. 0.1 s later the extra
    /// item scales to full size and rises to (1, 350, -220), and 0.55 s after that a shine effect
    /// appears.
    /// </summary>
    IEnumerator ExtraDrawAni()
    {
        m_TeasureBox.transform.parent.gameObject.SetActive(true);
        TweenPosition.Begin(m_TeasureBox, 0.3f, new Vector3(0, -250, -16));
        yield return new WaitForSeconds(0.3f);
        TweenScale.Begin(m_TeasureBox, 0.15f, new Vector3(1, 0.5f, 1));
        yield return new WaitForSeconds(0.2f);
        TweenScale.Begin(m_TeasureBox, 0.1f, new Vector3(1, 1, 1));
        yield return new WaitForSeconds(0.5f);
        TweenPosition.Begin(m_BoxTop, 0.5f, new Vector3(1100, 1000, -1));
        StartCoroutine(SpinObject(m_BoxTop));
        
        GameObject tempTeasureLight = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys1006", true);
        // AddParticle on the next line moves the light under this window again, so its final
        // parent is the window and not the box.
        tempTeasureLight.transform.parent = m_TeasureBox.transform;
        AddParticle(tempTeasureLight, m_TeasureBox.transform.position + new Vector3(0, 200, -200));
        tempTeasureLight.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        m_ExtraItem.gameObject.SetActive(true);
        TweenScale.Begin(m_ExtraItem.gameObject, 0.1f, new Vector3(1, 1, 1));
        TweenPosition.Begin(m_ExtraItem.gameObject, 0.5f, new Vector3(1, 350, -220));
        yield return new WaitForSeconds(0.55f);

        GameObject tempShine = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys1007", true);
        tempShine.transform.parent = m_TeasureBox.transform;
        AddParticle(tempShine, m_ExtraItem.transform.position + new Vector3(0, 0, 90));
        tempShine.SetActive(true);
    }


    /// <summary>
    /// Turns obj by -30 degrees about z every 0.025 s, up to 1200 degrees per second when frames
    /// allow, by starting a fresh copy of itself each step. The chain only ends through
    /// StopAllCoroutines or destruction of this window.
    /// </summary>
    IEnumerator SpinObject(GameObject obj)
    {
        obj.transform.eulerAngles += new Vector3(0, 0, -30);
        yield return new WaitForSeconds(0.025f);
        StartCoroutine(SpinObject(obj));
    }

    /// <summary>
    /// Maps a rank to its crystal effect. UR and GR share one effect, and any rank outside the
    /// listed values falls back to the N effect.
    /// </summary>
    static string RankToEffectResourcePath(TELRELIN.Game.ItemSystem.ItemRank rank)
    { 
        switch (rank)
        { 
            case TELRELIN.Game.ItemSystem.ItemRank.N:
                return "Data/par0002/sys0002e_w";
            case TELRELIN.Game.ItemSystem.ItemRank.R:
                return "Data/par0002/sys0002e_b";
            case TELRELIN.Game.ItemSystem.ItemRank.SR:
                return "Data/par0002/sys0002e_y";
            case TELRELIN.Game.ItemSystem.ItemRank.UR:
            case TELRELIN.Game.ItemSystem.ItemRank.GR:
                return "Data/par0002/sys0002e_p";
            default:
                return "Data/par0002/sys0002e_w";
        }
    }

    /// <summary>
    /// Maps a rank to the rank icon sprite, with the same grouping and N fallback as the effect
    /// lookup.
    /// </summary>
    static string RankToSprite(TELRELIN.Game.ItemSystem.ItemRank rank)
    {
        switch (rank)
        {
            case TELRELIN.Game.ItemSystem.ItemRank.N:
                return "Icon0066";
            case TELRELIN.Game.ItemSystem.ItemRank.R:
                return "Icon0069";
            case TELRELIN.Game.ItemSystem.ItemRank.SR:
                return "Icon0065";
            case TELRELIN.Game.ItemSystem.ItemRank.UR:
            case TELRELIN.Game.ItemSystem.ItemRank.GR:
                return "Icon0064";
            default:
                return "Icon0066";
        }
    }

    /// <summary>
    /// Destroys the whole window at the end of the frame; g_Instance then compares as false, so
    /// Create builds a new one.
    /// </summary>
    public void CloseWnd()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the live window if there is one. Otherwise it loads the UI prefab, parents it under
    /// the main panel's foreground and centres it; SetData has to follow before the first tap.
    /// </summary>
    public static DrawAnimeControl Create()
    {
        if (g_Instance)
        {
            return g_Instance;
        }

        g_Instance = DataLoadManager.Instance.LoadUI<DrawAnimeControl>("CalraRio/DrawWnd/DrawAnime", true);

        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;

        return g_Instance;
    }

    /// <summary>
    /// One drawn result: the item data, the amount shown as the level text, and the rank as a raw
    /// byte.
    /// </summary>
    public class DrawResultData
    {
        public _ITEM_ itemData;
        public int count;
        public byte rank;

        /// <summary>
        /// Casts between the stored byte and ItemRank. Bytes with no matching enum member pass
        /// through unchanged and reach the default cases of the rank lookups.
        /// </summary>
        public TELRELIN.Game.ItemSystem.ItemRank Rank
        {
            get
            {
                return (TELRELIN.Game.ItemSystem.ItemRank)rank;
            }
            set
            {
                rank = (byte)value;
            }
        }
    }

}
