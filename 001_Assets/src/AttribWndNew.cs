/*
 * Drives the attribute window, which shows the player's element damage and resistance and slides a
 * root panel between an attribute view and an element view. Create keeps one live instance in
 * g_Instance, loading the prefab and then running SetInitial, SetData and ChangeNowWnd, so the
 * slide targets are recorded before any button or drag can use them. Sliding is a small state
 * machine on m_PanelNow and m_PanelIsRunning, shared by the slide buttons, the drag handlers and
 * three coroutines. Helpers build NGUI colour-tagged strings for changed values.
 */
using TELRELIN;
using System.Collections;
using UnityEngine;

public class AttribWndNew : BaseWnd
{
    /// <summary>
    /// Byte-sized identifiers for the six base attributes, numbered from 1 (STR) to 6 (AGI).
    /// </summary>
    public enum PtsType : byte
    {
        STR = 1,
        VIT,
        INT,
        FAI,
        DEX,
        AGI
    }

    #region Constant
    private const float CHECK_DURATION = 1.2f;          // 检查间隔时间
    private const int MAX_WANT = 99;                    // 最大Want量
    private const int MAX_WIDTH_GAME_FIELD = 720;       // 左右视角间的间距
    #endregion

    public Material mat2D;
    public NodeHexTri m_hexDiagram;

    public UILabel m_BattlePower;
    public UILabel m_BattlePowerPlus;
    public UILabel m_BattlePower2;
    public UILabel m_BattlePowerPlus2;
    public UILabel m_HP;
    public UILabel m_SP;
    public UILabel m_Attack;
    public UILabel m_Defend;
    public UILabel m_MagicAttack;
    public UILabel m_MagicDefend;
    public UILabel m_Dodge;
    public UILabel m_Hit;
    public UILabel m_Critical;
    public UILabel m_STR;
    public UILabel m_VIT;
    public UILabel m_INT;
    public UILabel m_FAI;
    public UILabel m_DEX;
    public UILabel m_AGI;
    public UILabel m_STR_want;
    public UILabel m_VIT_want;
    public UILabel m_INT_want;
    public UILabel m_FAI_want;
    public UILabel m_DEX_want;
    public UILabel m_AGI_want;
    public UILabel m_RemainPts;
    public UILabel m_ATK_light;
    public UILabel m_DEF_light;
    public UILabel m_ATK_dark;
    public UILabel m_DEF_dark;
    public UILabel m_ATK_fire;
    public UILabel m_DEF_fire;
    public UILabel m_ATK_aqua;
    public UILabel m_DEF_aqua;
    public UILabel m_ATK_wind;
    public UILabel m_DEF_wind;
    public UILabel m_ATK_land;
    public UILabel m_DEF_land;

    public GameObject m_PanelRoot;
    public GameObject m_PanelAttrib;
    public GameObject m_PanelElement;
    public BoxCollider m_PanelAttribBox;
    public BoxCollider m_PanelElementBox;

    private int m_PanelNow;                 // -2表示停止移动，-1表示开始移动，0表示左视角，1表示右视角
    private int m_PanelIsRunning;           // IEnumerator是否在运行的标志，0表示停止，1表示在运行
    private Vector3 m_posRoot;              // New_AttribPanel的pos
    private Vector3 m_posAttrib;            // 左视角的pos
    private Vector3 m_posElement;           // 右视角的pos

    public static AttribWndNew g_Instance = null;

    /// <summary>
    /// Rebuilds rather than reuses: Create destroys the current g_Instance, which is this object
    /// when it is the live one, and loads a fresh window with isIgnorePreviousWnd set to true.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        Create(true);
    }

    public static AttribWndNew Create(bool isIgnorePreviousWnd = false)
    {
        if (g_Instance != null)
            Destroy(g_Instance.gameObject);

        g_Instance = DataLoadManager.Instance.LoadUI<AttribWndNew>("CalraRio/AttribWndNew/AttribWndNew", true);
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.SetInitial();
        g_Instance.SetData();
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);

        return g_Instance;
    }

    public void SetInitial()
    {
        if (m_PanelAttribBox != null)
        {
            UIEventListener.Get(m_PanelAttribBox.gameObject).onDrag += DragPanelAttrib;
            UIEventListener.Get(m_PanelElementBox.gameObject).onDrag += DragPanelElement;
        }

        // Targets are world positions taken from the root at setup: the attribute view is the
        // starting position, and the element view is MAX_WIDTH_GAME_FIELD (720) units to its left.
        m_posRoot = m_PanelRoot.transform.position;
        m_posAttrib = m_posRoot;
        m_posElement = m_posRoot + new Vector3(-MAX_WIDTH_GAME_FIELD, 0f, 0f);
        m_PanelNow = 0;
        ResetWantValue();
    }

    public void SetData()
    {
        SetDisplay();
    }

    public void SetDisplayAttrib()
    {
    }

    public void SetDisplay()
    {
        // The aqua, wind and land labels show the Water, Air and Earth elements.
        TELRELIN.GameData._ATTRIB_ attrib = TELRELIN.Data.PlayerParams.Instance.Attribute;
        m_ATK_light.text = attrib.GetElementDamage(TELRELIN.Game.AttribSystem.Element.Light).ToString();
        m_DEF_light.text = attrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Light).ToString();
        m_ATK_dark.text = attrib.GetElementDamage(TELRELIN.Game.AttribSystem.Element.Dark).ToString();
        m_DEF_dark.text = attrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Dark).ToString();
        m_ATK_fire.text = attrib.GetElementDamage(TELRELIN.Game.AttribSystem.Element.Fire).ToString();
        m_DEF_fire.text = attrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Fire).ToString();
        m_ATK_aqua.text = attrib.GetElementDamage(TELRELIN.Game.AttribSystem.Element.Water).ToString();
        m_DEF_aqua.text = attrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Water).ToString();
        m_ATK_wind.text = attrib.GetElementDamage(TELRELIN.Game.AttribSystem.Element.Air).ToString();
        m_DEF_wind.text = attrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Air).ToString();
        m_ATK_land.text = attrib.GetElementDamage(TELRELIN.Game.AttribSystem.Element.Earth).ToString();
        m_DEF_land.text = attrib.GetElementResist(TELRELIN.Game.AttribSystem.Element.Earth).ToString();
    }

    private void ResetWantValue()
    {
    }

    /// <summary>
    /// Returns b unchanged when a is 0. Otherwise it appends a in green with a plus sign, or in red
    /// with its own minus sign; for example b "10" and a 3 give "10[00BB00]+3[-]".
    /// </summary>
    private string GetPtsStrChange(string b, int a)
    {
        string aa = a > 0 ? "[00BB00]+" + a + "[-]" : "[FF0000]" + a + "[-]";
        if (0 == a)
            return b;

        return b + string.Empty + aa;
    }

    /// <summary>
    /// A nonzero change shows the sum in green, so b 100 and a -5 give "[00BB00]95[-]".
    /// </summary>
    private string GetValueStringChange(int b, int a)
    {
        if (0 == a)
            return string.Empty + b;

        return "[00BB00]" + (b + a) + "[-]";
    }

    /// <summary>
    /// Both battle-power labels get the same text, and both plus labels are cleared.
    /// </summary>
    private void SetBattlePower(int b, int a)
    {
        m_BattlePower.text = GetValueStringChange(b, a);
        m_BattlePower2.text = GetValueStringChange(b, a);

        m_BattlePowerPlus.text = string.Empty;
        m_BattlePowerPlus2.text = string.Empty;
    }

    private void OnClose()
    {
        Destroy(gameObject);
    }

    private void OnBtnBack()
    {
        BackToPreWnd();
    }

    public void OnBtnExit()
    {
        OnClickExit();
    }

    private void OnBtnConfirm()
    {
    }

    private void OnBtnPointReset()
    {
    }

    /// <summary>
    /// Returns temp + amount when it lies from 0 to MAX_WANT, otherwise -1; for example temp 98 and
    /// amount 2 give 100, which exceeds 99, so the result is -1.
    /// </summary>
    private int OnBtnValueUpdateCheck(short oldVal, int temp, int amount)
    {
        if (MAX_WANT < (temp + amount))
            return -1;

        if (0 > (temp + amount))
            return -1;

        return (temp + amount);
    }

    /// <summary>
    /// A slide starts only from a resting view (0 or 1). Presses and drags are ignored until the
    /// running slide ends.
    /// </summary>
    public void OnBtnSlideToAttrib()
    {
        if (0 <= m_PanelNow)
        {
            m_PanelNow = -1;
            StartCoroutine(SlideToAttrib());
        }
    }

    public void OnBtnSlideToElement()
    {
        if (0 <= m_PanelNow)
        {
            m_PanelNow = -1;
            StartCoroutine(SlideToElement());
        }
    }

    /// <summary>
    /// While the state is -1, it starts one SlideTo if none is running. After SlideTo sets -2, it
    /// snaps the root exactly onto the target, records view 0 and clears the running flag so a new
    /// slide can start.
    /// </summary>
    private IEnumerator SlideToAttrib()
    {
        while (m_PanelNow == -1)
        {
            if (m_PanelIsRunning == 0)
            {
                m_PanelIsRunning = 1;
                StartCoroutine(SlideTo(m_posAttrib, m_PanelRoot));
            }

            yield return 0;
        }

        m_PanelRoot.transform.position = m_posAttrib;
        m_PanelNow = 0;
        m_PanelIsRunning = 0;
        yield return 0;
    }

    /// <summary>
    /// Same sequence as SlideToAttrib, ending on the element view with state 1.
    /// </summary>
    private IEnumerator SlideToElement()
    {
        while (m_PanelNow == -1)
        {
            if (m_PanelIsRunning == 0)
            {
                m_PanelIsRunning = 1;
                StartCoroutine(SlideTo(m_posElement, m_PanelRoot));
            }

            yield return 0;
        }

        m_PanelRoot.transform.position = m_posElement;
        m_PanelNow = 1;
        m_PanelIsRunning = 0;
        yield return 0;
    }

    /// <summary>
    /// Runs for 0.4 seconds of real time, so Time.timeScale does not slow it. Each frame lerps from
    /// the current position by a growing fraction, which gives a fast start that eases off, and the
    /// object may stop short of posT. Setting -2 is the signal the caller's loop waits for.
    /// </summary>
    private IEnumerator SlideTo(Vector3 posT, GameObject a)
    {
        float step = 0f;
        float timeStart = Time.realtimeSinceStartup;

        while((Time.realtimeSinceStartup - timeStart) < 0.4f)
        {
            step = (Time.realtimeSinceStartup - timeStart) / 0.4f;
            a.transform.position = Vector3.Lerp(a.transform.position, posT, step);
            yield return 0;
        }
        m_PanelNow = -2;
        yield return 0;
    }

    /// <summary>
    /// Only nearly horizontal drags count, with a vertical delta within 2 either way. A leftward
    /// move of more than 6 units in one event slides to the element view.
    /// </summary>
    private void DragPanelAttrib(GameObject go, Vector2 delta)
    {
        if (2f < delta.y) return;
        if (-2f > delta.y) return;

        if (2f < delta.x) return;
        if (-6f > delta.x)
        {
            OnBtnSlideToElement();
        }
    }

    /// <summary>
    /// Mirror of DragPanelAttrib: a rightward move over 6 units slides back to the attribute view.
    /// </summary>
    private void DragPanelElement(GameObject go, Vector2 delta)
    {
        if (2f < delta.y) return;
        if (-2f > delta.y) return;

        if (-2f > delta.x) return;
        if (6f < delta.x)
        {
            OnBtnSlideToAttrib();
        }
    }

    protected override void Start()
    {
        base.Start();

        UIEventListener.Get(m_PanelAttribBox.gameObject).onDrag += DragPanelAttrib;
        UIEventListener.Get(m_PanelElementBox.gameObject).onDrag += DragPanelElement;
    }

}
