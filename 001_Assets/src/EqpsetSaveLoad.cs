/*
 * Full-screen window that previews one equip set, either to confirm loading a saved set or to save
 * the working set. Create replaces any open instance and picks the data: the stored set in Load
 * mode, or set 192 stamped with the current job in Save mode. SetData then fills titles, buttons,
 * job and power for the set's active sub-set. The sub-set toggle flips CurrentSwitchSet on that
 * data and refreshes the slots and the power. The 3D character is hidden one frame after Start and
 * shown again when the window is destroyed.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.Structure;


public class EqpsetSaveLoad : BaseWnd
{
    public enum WndMode : byte
    {
        Save,
        Load
    }


    /// <summary>
    /// Chosen in Create before SetData runs, since SetData branches on it.
    /// </summary>
    public WndMode Mode { get; private set; }

    private byte EquipSetId;

    /// <summary>
    /// Edited in place by the sub-set toggle and, in Save mode, by the job stamp in Create.
    /// </summary>
    private DB_EQPSET_DATA EquipSetData;

    /// <summary>
    /// Only one window is kept; Create destroys the previous one.
    /// </summary>
    public static EqpsetSaveLoad g_Instance;


    #region Object from inspector
    public UILabel m_TextTitle;
    public UILabel m_TextSubtitle;
    public UILabel m_TextTip;
    public GameObject m_BtnSave;
    public GameObject m_BtnLoad;

    public UIGrid m_HotKeyGrid;

    public UILabel m_PowerValue;
    public UILabel m_JobName;

    public GameObject m_Swap;

    public UIGrid m_EquipmentGrid;
    public UIGrid m_EtcEquipmentGrid;

    public NodeEqpSlot WeaponSlot;
    public NodeEqpSlot HeadSlot;
    public NodeEqpSlot ShieldSlot;

    public NodeEqpSlot RingSlot;
    public NodeEqpSlot ArmorSlot;
    public NodeEqpSlot SuitSlot;
    public NodeEqpSlot BackSlot;
    public NodeEqpSlot BootsSlot;
    public NodeEqpSlot DecorationSlot;

    public NodeEqpSlot[] SuppSlot;

    public GameObject m_AnchorPanelElement;
    #endregion


    public static EqpsetSaveLoad Create(WndMode mode, byte equipSetId)
    {
        if (g_Instance != null)
            Destroy(g_Instance.gameObject);

        g_Instance = DataLoadManager.Instance.LoadUI<EqpsetSaveLoad>("CalraRio/AttribWnd/EqpsetSaveLoad");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.Mode = mode;
        g_Instance.EquipSetId = equipSetId;

        if (mode == WndMode.Load)
        {
            g_Instance.EquipSetData = PlayerParams.Instance.EquipManager.GetEqpset(equipSetId);
            // Load mode needs a stored set; an empty slot throws here instead of showing a blank
            // window.
            if (g_Instance.EquipSetData == null)
                throw new System.NullReferenceException("On load mode equip set data null: #" + equipSetId);
        }
        else if (mode == WndMode.Save)
        {
            g_Instance.EquipSetData = PlayerParams.Instance.EquipManager.GetEqpset(192);
            // The set is labelled with the job the player currently has.
            g_Instance.EquipSetData.uJob = PlayerParams.Instance.Jobs.CurrentType;
        }
        else
            throw new System.NotSupportedException("Unknow mode: " + mode);

        g_Instance.SetData();
        return g_Instance;
    }


    protected override void Awake()
    {
        base.Awake();

        UIEventListener.Get(m_Swap).onClick += x => OnTapStyleSetSwitchBtn();
    }


    protected override void Start()
    {
        // Colliders on the active hotkey slots are switched off, so those slots are display only
        // here.
        foreach (var col in m_HotKeyGrid.GetComponentsInChildren<NodeEqpSlot>(false).SelectMany(nes => nes.GetComponentsInChildren<BoxCollider>(true)))
            col.enabled = false;

        // The model is hidden at end of frame rather than directly in Start.
        StartCoroutine(DelayToHideModel());
    }


    protected override void OnDestroy()
    {
        // Undoes the hide from DelayToHideModel whenever the window goes away.
        AttribWnd.ShowChar3D();
    }


    private IEnumerator DelayToHideModel()
    {
        yield return new WaitForEndOfFrame();
        AttribWnd.HideChar3D();
    }



    public void SetData()
    {
        if (Mode == WndMode.Save)
        {
            m_TextTitle.text = _STRING_.GetString(0x0DF4);
            m_TextSubtitle.text = _STRING_.Format(0x0DFA, EquipSetId);
            m_TextTip.text = _STRING_.GetString(0x0DFB);

            m_BtnSave.SetActive(true);
            m_BtnLoad.SetActive(false);

            m_JobName.text = PlayerParams.Instance.Jobs.CurrentJobSetting.pName;
        }
        else if (Mode == WndMode.Load)
        {
            // Load titles are one-based: set 0 is shown as 1.
            m_TextTitle.text = _STRING_.Format(0x0DF3, EquipSetId + 1);
            m_TextSubtitle.text = _STRING_.GetString(0x0DF9);
            m_TextTip.text = string.Empty;

            m_BtnSave.SetActive(false);
            m_BtnLoad.SetActive(true);

            var job = _GAME_SETTING_<uint, _JOB_>.GetData(EquipSetData.uJob);
            // A job missing from the settings shows its raw id instead of failing.
            m_JobName.text = job == null ? "(JobDataFail#" + EquipSetData.uJob + ")" : job.pName;
        }

        // Power is simulated for whichever sub-set is active on the data.
        m_PowerValue.text = PlayerParams.Instance.SimulationEquipSetBattlePower(EquipSetData, EquipSetData.CurrentSwitchSet).ToString();

        SetEquipSetSwitch();
    }


    private void OnClose()
    {
        Destroy(gameObject);
    }


    public void OnBtnExit()
    {
        MainPanel.CloseAllUI();
    }


    public void OnBtnBack()
    {
        // Reopens the set list before closing this window.
        AttribWndEqpset.Create();
        OnClose();
    }


    public void OnBtnEqpsetLoad()
    {
        // Checks the slot again, since it may have emptied after the window opened.
        if (PlayerParams.Instance.EquipManager.GetEqpset(EquipSetId) == null)
        {
            Logger.Instance.Debug("Eqpset Load empty Slot -X ");
            return;
        }

        NetworkTask.PostPacket(new C2M_EqpsetLoad { cId = EquipSetId });
        // Both callbacks passed to the ask window close this one.
        EqpsetLoadMessage();
    }


    public void EqpsetLoadMessage()
    {
        CommonAskWnd.CreateCommonAskWnd(
            _STRING_.GetString(0x0DF2),
            _STRING_.GetString(0x0E05),
            () => IsOK(),
            () => IsOK());
    }


    bool IsOK()
    {
        OnClose();
        return true;
    }


    private void SetEquipSetSwitch()
    {
        var sp = m_Swap.GetComponentInChildren<UISprite>();
        if (EquipSetData != null)
            sp.spriteName = string.Format("k0065_{0}", EquipSetData.CurrentSwitchSet + 1);
    }


    public void OnTapStyleSetSwitchBtn()
    {
        if (EquipSetData == null)
            return;
        // 0 becomes 1, and any other value becomes 0.
        EquipSetData.CurrentSwitchSet = (byte)(EquipSetData.CurrentSwitchSet == 0 ? 1 : 0);

        // Update set switch button
        SetEquipSetSwitch();

        // Update slot sprite
        foreach (var node in m_HotKeyGrid.GetComponentsInChildren<NodeEqpSlot>(false))
            node.UpdateItemBasedOnSelfId();
        foreach (var node in m_EquipmentGrid.GetComponentsInChildren<NodeEqpSlot>(false))
            node.UpdateItemBasedOnSelfId();
        foreach (var node in m_EtcEquipmentGrid.GetComponentsInChildren<NodeEqpSlot>(false))
            node.UpdateItemBasedOnSelfId();

        // Update power information
        var p = PlayerParams.Instance.SimulationEquipSetBattlePower(EquipSetData, EquipSetData.CurrentSwitchSet).ToString();
        m_PowerValue.text = p;
    }
}
