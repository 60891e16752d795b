/*
 * Party HUD panel: keeps the local player's group roster as two lists, every member and the
 * partners (every member except the local player), and shows up to three partner slots. A partner
 * slot shows HP/MP bars when that partner is on the same stage, or that partner's stage name when
 * they are elsewhere. The SetData overloads and ResetData fill the lists and raise a dirty flag;
 * LateUpdate checks that flag at most every 0.7 s of real time and redraws the slots through
 * UpdatePartner. Menu, organizer and leader actions post group packets to the server instead of
 * editing the lists themselves. Create stores the single panel in g_Instance, which the static
 * helpers read and treat as "no party UI" when it is null.
 */
using System;
using TELRELIN;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using Object = UnityEngine.Object;
using TELRELIN.Game.StageSyatem;
using TELRELIN.Data;

public class GroupInfo : MonoBehaviour
{
    /// <summary>
    /// Throttle interval for LateUpdate, in seconds of real time, so partner slots are redrawn at
    /// most about 1.4 times per second.
    /// </summary>
    const float CHECK_DURATION = 0.7f;
    float m_lastCheckTime;

    /// <summary>
    /// Write-only so other code can request a slot redraw; LateUpdate reads and clears the backing
    /// flag.
    /// </summary>
    public bool NeedUpdatePartner
    {
        set
        {
            m_NeedUpdatePartner = value;
        }
    }

    private bool m_NeedUpdatePartner;

    /// <summary>
    /// These arrays are parallel and indexed by partner slot: partner i in m_Partners is drawn into
    /// element i of each array, so only the first three partners get a slot.
    /// </summary>
    public GameObject[] m_PartnerObj = new GameObject[3];
    public UISprite[] m_HPBars = new UISprite[3];
    public UISprite[] m_MPBars = new UISprite[3];
    public UISprite[] m_PartnerBG = new UISprite[3];
    public UILabel[] m_PartnerNames = new UILabel[3];
    public GameObject[] m_StageInfo = new GameObject[3];
    public GameObject[] m_PartnerInfo = new GameObject[3];
    public UILabel[] m_StageName = new UILabel[3];
    /// <summary>
    /// Copied from the local player's own record in SetData; ResetData uses it to decide whether to
    /// leave the group when the stage group changes.
    /// </summary>
    protected bool bAutoGroup = false;

    public GameObject m_PartyContainer;
    public UIGrid m_SameAreaPartyGrid;
    public UIGrid m_DiffAreaPartyGrid;
    public GameObject m_PartyArrow;
    public GameObject m_ToLeaderButton;
    /// <summary>
    /// Set by UpdatePartner when the leader is on a different stage than the local player;
    /// CheckCanTransferToLeader returns it once the player-state checks pass.
    /// </summary>
    private bool CanShowToLeaderButton = false;

    public GameObject m_Menu;
    public BoxCollider m_MenuKick;
    public BoxCollider m_MenuLeaderChange;
    public BoxCollider m_MenuDisband;
    public GameObject m_PartyMemberObjProto;
    public GameObject m_PartyOrganizer;
    public UILabel m_PartyOrganizerInfo;
    public GameObject m_PartyMemberContainer;
    public GameObject m_ManagementButton;
    public GameObject m_SelectPriorityButton;
    public UILabel m_AssignDropTypeLabel;
    public GameObject m_DropPriorityController;
    public GameObject m_ManagementGroupController;

    public UISprite[] m_PriorityLevelButtonPic = new UISprite[3];
    public UISprite[] m_AssignDropTypeButtonPic = new UISprite[2];

    /// <summary>
    /// Assigned by Create; static helpers such as IsPartnersInRaid and LeaveParty use it and fall
    /// back when it is null.
    /// </summary>
    public static GroupInfo g_Instance;

    /// <summary>
    /// Set while UpdatePartyOrganizer builds rows; the priority buttons and ChangeGetDropPriority
    /// read its GroupDropPriority.
    /// </summary>
    private DB_CLIENT_DATA selfClient;
    public List<PartyMemberObj> m_PartyMemberObjs = new List<PartyMemberObj>();

    protected Vector3 m_HPScale;

    /// <summary>
    /// Partner whose slot opened the context menu; Kick and LeaderChange target it, and it is
    /// cleared whenever the menu closes.
    /// </summary>
    protected DB_CLIENT_DATA m_MenuPartner;

    /// <summary>
    /// m_PartyMember keeps every member in the order received, including the local player;
    /// m_Partners holds the same records minus the local player.
    /// </summary>
    protected List<DB_CLIENT_DATA> m_PartyMember = new List<DB_CLIENT_DATA>();
    protected List<DB_CLIENT_DATA> m_Partners = new List<DB_CLIENT_DATA>();


    public static GroupInfo Create()
    {
        // The loaded panel is parented under the stage menu so it lives in that UI hierarchy.
        g_Instance = DataLoadManager.Instance.LoadUI<GroupInfo>("CalraRio/MainScreen/GroupInfo", true);
        g_Instance.transform.parent = StageMenu.Instance.transform;
        return g_Instance;
    }

    /// <summary>
    /// Rebuilds both lists from a full roster and recognises the local player by login id. Example:
    /// four clients, one of them the player, gives three partners and fills slots 0 to 2; two
    /// partners leave slot 2 hidden.
    /// </summary>
    public void SetData(DB_CLIENT_DATA[] clients)
    {
        Logger.Instance.Notice("#DEBUG GrpInfo. SetData(DB_CLIENT_DATA[] clients) ");

        m_Partners.Clear();
        long id = PlayerParams.Instance.m_lLoginID;

        m_PartyMember.Clear();
        for (int i = 0; i < clients.Length; ++i)
        {
            if (clients[i].login_id != id)
            {
                Logger.Instance.Notice("m_Partners.Add(" + i + ") id=" + clients[i].login_id + " ,stg=" + clients[i].stage);
                m_Partners.Add(clients[i]);
            }
            else
            {
                bAutoGroup = clients[i].bAutoGroup;
            }
            m_PartyMember.Add(clients[i]);
        }

        for (int i = 0; i < m_Partners.Count && i < m_PartnerObj.Length; ++i)
        {
            m_PartnerObj[i].gameObject.SetActive(true);
            m_PartnerNames[i].text = m_Partners[i].name;
            m_NeedUpdatePartner = true;
        }
        // Unused slots are moved to the other-area grid because Transform.childCount also counts
        // inactive children, and UpdatePartner sizes the same-area block from that count.
        for (int i = m_Partners.Count; i < m_PartnerObj.Length; ++i)
        {
            m_PartnerObj[i].gameObject.SetActive(false);
            m_PartnerObj[i].gameObject.transform.parent = m_DiffAreaPartyGrid.transform;
            m_NeedUpdatePartner = true;
        }

    }

    /// <summary>
    /// Replaces the record with the matching login id in both lists; an unknown id changes nothing,
    /// and an update for the local player only reaches m_PartyMember.
    /// </summary>
    public void SetData(M2C_UpdateClientData data)
    {
        Logger.Instance.Notice("#DEBUG GrpInfo. SetData(M2C_UpdateClientData data) ");

        for (int i = 0; i < m_Partners.Count; ++i)
        {
            if (m_Partners[i].login_id == data.client.login_id)
            {
                Logger.Instance.Notice("m_Partners[" + i + "] := id=" + data.client.login_id + " ,stg=" + data.client.stage);
                m_Partners[i] = data.client;
                m_PartnerNames[i].text = m_Partners[i].name;
                m_NeedUpdatePartner = true;
            }
        }
        for (int i = 0; i < m_PartyMember.Count; ++i)
        {
            if (m_PartyMember[i].login_id == data.client.login_id)
            {
                m_PartyMember[i] = data.client;
            }
        }
    }

    /// <summary>
    /// Searches partners only, so the local player's id gives null.
    /// </summary>
    public DB_CLIENT_DATA FindUpdatePartyMember(long uid)
    {
        return m_Partners.Find(d => d.login_id == uid);
    }

    /// <summary>
    /// For auto groups, moving to a stage whose uGroup differs from the previous stage leaves the
    /// group unless either stage is a raid; the slots are marked for redraw in every case.
    /// </summary>
    public void ResetData()
    {
       
        Logger.Instance.Notice("#DEBUG GrpInfo.ResetData()");
        if (bAutoGroup)
        {
            if ((StageWnd.Instance != null) && (StageWnd.Instance.m_StageData != null) && (StageWnd.Instance.m_StageDataPre != null) && (StageWnd.Instance.m_StageData.uGroup != StageWnd.Instance.m_StageDataPre.uGroup))
            {
                if (StageWnd.Instance.m_StageData.IsRaid || (StageWnd.Instance.m_StageDataPre != null && StageWnd.Instance.m_StageDataPre.IsRaid))
                {
                    Logger.Instance.Notice(" Raid should not as Auto Group! stage.id=" + StageWnd.Instance.m_StageData.id);
                }
                else
                {
                    Logger.Instance.Notice(" Do Stage Auto Group OnLeave ");
                    OnLeave();
                }
            }
        }
        m_NeedUpdatePartner = true;
    }

    /// <summary>
    /// Teleporting to the leader is refused while the player is dead, has no stage character, or
    /// carries a stun or mobility component.
    /// </summary>
    public bool CheckCanTransferToLeader()
    {
        if (PlayerParams.Instance.m_HP <= 0) return false;
        if (StageSelf.g_Instance == null) return false;
        if (StageSelf.g_Instance.gameObject.GetComponent<StageStun>() != null) return false;
        if (StageSelf.g_Instance.gameObject.GetComponent<StageMobility>() != null) return false;
        if (StageSelf.g_Instance.gameObject.GetComponent<StageMobilityAcc>() != null) return false;

        return CanShowToLeaderButton;
    }

    /// <summary>
    /// ElementAtOrDefault turns an out-of-range index into null, which skips the slot setup but
    /// still re-lays out the grids. If the player no longer has a group, the whole panel is
    /// destroyed instead.
    /// </summary>
    private void UpdatePartner(int i)
    {
        DB_CLIENT_DATA client = m_Partners.ElementAtOrDefault(i);

        if (client != null)
        {
            m_PartnerNames[i].text = client.name;

            PlayerParams p = PlayerParams.Instance;
            if (p.m_Group == null)
            {
                if (g_Instance != null)
                {
                    Destroy(g_Instance.gameObject);
                }
                Logger.Instance.Debug("  GroupInfo.UpdatePartner  null==PlayerParams.Instance.m_Group  end ");
                return;
            }

            // The leader button is only refreshed from the leader's slot, and only when the local
            // player is not the leader.
            if (client.login_id == p.m_Group.leader && p.m_lLoginID != p.m_Group.leader)//this client is the leader
            {
                CanShowToLeaderButton = (StageWnd.Instance.m_StageData.id != client.stage);
                m_ToLeaderButton.SetActive(CheckCanTransferToLeader());
            }

            Logger.Instance.Notice("#DEBUG Bf set m_StageName .. ");
            // Same stage: compact 50-unit row with bars. The collider centre is half its size
            // (130, -25), so the box spans the row down and right from its top-left origin. Rates
            // are per mille, so hp_rate 750 fills 0.75.
            if (client.stage == StageWnd.Instance.m_StageData.id)
            {
                m_PartnerObj[i].transform.parent = m_SameAreaPartyGrid.transform;
                m_StageInfo[i].SetActive(false);
                m_PartnerInfo[i].SetActive(true);

                m_PartnerBG[i].transform.localScale = new Vector3(260, 50, 1);
                BoxCollider collider = m_PartnerObj[i].GetComponent<BoxCollider>();
                if (collider != null)
                {
                    collider.size = new Vector3(260, 50, 1);
                    collider.center = new Vector3(130, -25, 0);
                }

                m_HPBars[i].fillAmount = client.hp_rate / 1000.0f;
                m_MPBars[i].fillAmount = client.mp_rate / 1000.0f;
            }
            else
            {
                // Other stage: taller 73-unit row that shows the stage name, with string 1068 as
                // the text when the stage id is not found.
                m_PartnerObj[i].transform.parent = m_DiffAreaPartyGrid.transform;
                m_StageInfo[i].SetActive(true);
                m_PartnerInfo[i].SetActive(false);

                m_PartnerBG[i].transform.localScale = new Vector3(260, 73, 1);
                BoxCollider collider = m_PartnerObj[i].GetComponent<BoxCollider>();
                if (collider != null)
                {
                    collider.size = new Vector3(260, 73, 1);
                    collider.center = new Vector3(130, -37, 0);
                }

                _STAGE_ stage = _GAME_SETTING_<uint, _STAGE_>.GetData(client.stage);
                m_StageName[i].text = (stage == null) ? _STRING_.GetString(1068) : stage.pName;

            }
        }

        // The other-area grid is placed directly under the same-area grid. Example: two same-area
        // children with cellHeight 50 put it 100 units below the same-area grid's Y.
        int sameAreaCount = m_SameAreaPartyGrid.transform.childCount;
        float sameAreaHeight = sameAreaCount * m_SameAreaPartyGrid.cellHeight;

        float posX = m_DiffAreaPartyGrid.transform.localPosition.x;
        float posY = m_SameAreaPartyGrid.transform.localPosition.y - sameAreaHeight;
        float posZ = m_DiffAreaPartyGrid.transform.localPosition.z;
        m_DiffAreaPartyGrid.transform.localPosition = new Vector3(posX, posY, posZ);

        // Both grids re-layout their children on their next update.
        m_SameAreaPartyGrid.repositionNow = true;
        m_DiffAreaPartyGrid.repositionNow = true;

        if (MainChat.g_Instance != null)
        {
            MainChat.g_Instance.m_ChatDisplayArea.Refresh();
        }

    }

    protected void Awake()
    {
        m_HPScale = m_HPBars[0].transform.localScale;
        m_Menu.SetActive(false);
    }

    /// <summary>
    /// Opens the menu 80 units right of the clicked slot. Kick, leader change and disband stay
    /// clickable only for the group leader, and are greyed out otherwise.
    /// </summary>
    protected void OpenMenu(GameObject go)
    {
        m_Menu.SetActive(true);
        m_Menu.transform.position = go.transform.position + Vector3.right * 80;

        PlayerParams player = PlayerParams.Instance;
        if (player.m_Group != null && player.m_Group.leader == player.m_lLoginID)
        {
            m_MenuKick.enabled = true;
            m_MenuLeaderChange.enabled = true;
            m_MenuDisband.enabled = true;
            m_MenuKick.GetComponentInChildren<UILabel>().color = Color.white;
            m_MenuLeaderChange.GetComponentInChildren<UILabel>().color = Color.white;
            m_MenuDisband.GetComponentInChildren<UILabel>().color = Color.white;
        }
        else
        {
            m_MenuKick.enabled = false;
            m_MenuLeaderChange.enabled = false;
            m_MenuDisband.enabled = false;
            m_MenuKick.GetComponentInChildren<UILabel>().color = Color.gray;
            m_MenuLeaderChange.GetComponentInChildren<UILabel>().color = Color.gray;
            m_MenuDisband.GetComponentInChildren<UILabel>().color = Color.gray;
        }

        // The clicked slot's index picks the partner at that same index; a slot with no partner
        // leaves m_MenuPartner null, so Kick and LeaderChange send nothing.
        int i = 0;
        for (; i < m_PartnerObj.Length; ++i)
        {
            if (m_PartnerObj[i] == go) break;
        }

        m_MenuPartner = ((i < m_Partners.Count) ? m_Partners[i] : null);
    }

    protected void CloseMenu()
    {
        m_Menu.SetActive(false);
        m_MenuPartner = null;
    }

    /// <summary>
    /// A loginID of 0 means any partner; otherwise only that partner is checked. Guild rooms never
    /// count as raids, and unknown stage ids count as not in a raid.
    /// </summary>
    public static bool IsPartnersInRaid(long loginID = 0)
    {
        if (g_Instance == null)
        {
            return false;
        }

        long self_loginID = PlayerParams.Instance.LoginID;

        foreach (DB_CLIENT_DATA data in g_Instance.m_Partners)
        {
            if (data == null || data.login_id == self_loginID)
            {
                continue;
            }

            if (loginID == 0 || data.login_id == loginID)
            {
                _STAGE_ stage = _GAME_SETTING_<uint, _STAGE_>.GetData(data.stage);
                if (stage != null && !stage.IsGuildRoom && stage.IsRaid)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Leaving still works without the panel by posting the packet directly.
    /// </summary>
    public static void LeaveParty()
    {
        if (g_Instance != null)
        {
            g_Instance.OnLeave();
        }
        else
        {
            C2M_GroupLeave request = new C2M_GroupLeave();
            NetworkTask.PostPacket(request);
        }
    }

    /// <summary>
    /// The group change itself waits for the server's reply; here the menu only closes and the
    /// request is sent.
    /// </summary>
    protected void OnLeave()
    {
        m_Menu.SetActive(false);
        m_MenuPartner = null;
        C2M_GroupLeave request = new C2M_GroupLeave();
        NetworkTask.PostPacket(request);
    }

    protected void OnKick()
    {
        m_Menu.SetActive(false);
        if (m_MenuPartner != null)
        {
            C2M_GroupKick request = new C2M_GroupKick() { login_id = m_MenuPartner.login_id };
            NetworkTask.PostPacket(request);
        }
        m_MenuPartner = null;
    }

    protected void OnLeaderChange()
    {
        m_Menu.SetActive(false);
        if (m_MenuPartner != null)
        {
            C2M_LeaderChange request = new C2M_LeaderChange() { login_id = m_MenuPartner.login_id };
            NetworkTask.PostPacket(request);
        }
        m_MenuPartner = null;
    }

    protected void OnDisband()
    {
        m_Menu.SetActive(false);
        m_MenuPartner = null;
        C2M_GroupDisband request = new C2M_GroupDisband();
        NetworkTask.PostPacket(request);
    }

    /// <summary>
    /// Toggles the partner list; the arrow sits at 0 degrees while the list is shown and at 90
    /// while it is collapsed.
    /// </summary>
    public void PartyContainerControl()
    {
        m_PartyContainer.SetActive(!m_PartyContainer.activeInHierarchy);
        float rotateDegree = m_PartyContainer.activeInHierarchy ? 0 : 90;
        m_PartyArrow.transform.eulerAngles = new Vector3(0, 0, rotateDegree);
    }

    public void OpenPartyOrganizer()
    {
        if (m_PartyOrganizer.activeInHierarchy == false)
        {
            PartyOrganizerShow();
        }
        else
        {
            PartyOrganizerHide();
        }
    }

    public void PartyOrganizerShow()
    {
        m_PartyOrganizer.SetActive(true);
        UpdatePartyOrganizer();
    }

    public void PartyOrganizerHide()
    {
        m_PartyOrganizer.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the organizer rows from m_PartyMember, so the local player must be among them for
    /// selfClient to be set before the priority buttons read it. Nothing happens without a group.
    /// </summary>
    public void UpdatePartyOrganizer()
    {
        PlayerParams p = PlayerParams.Instance;
        if (p.m_Group == null)
        {
            return;
        }

        m_PartyMemberContainer.DestroyChildrenObjects();
        m_PartyMemberObjs.Clear();
        m_PartyOrganizerInfo.text = p.m_Group.pInfo;
        for (int i = 0; i < m_PartyMember.Count; i++)
        {
            PartyMemberObj memberObj = m_PartyMemberObjProto.Duplicate().GetComponent<PartyMemberObj>();
            memberObj.transform.parent = m_PartyMemberContainer.transform;
            memberObj.m_GroupInfo = this;
            memberObj.SetData(m_PartyMember[i]);
            // The row's position in the list is kept as a byte so the sort below can keep that
            // order among rows of the same member type.
            memberObj.m_Order = (byte)i;
            memberObj.gameObject.SetActive(true);
            m_PartyMemberObjs.Add(memberObj);
            if (m_PartyMember[i].login_id == p.m_lLoginID)
            {
                selfClient = m_PartyMember[i]; 
            }
        }

        // Rows are ordered by member type, then by their original position. List.Sort is not
        // stable, so the m_Order tiebreak is what keeps the list order.
        m_PartyMemberObjs.Sort(delegate (PartyMemberObj x, PartyMemberObj y) 
        {
            if (x.m_MemberType != y.m_MemberType)
            {
                return x.m_MemberType.CompareTo(y.m_MemberType);
            }
            return x.m_Order.CompareTo(y.m_Order);
        });
        
        RepositionMemberContainer();
        m_ManagementButton.SetActive(p.m_Group.leader == p.m_lLoginID);
        m_AssignDropTypeLabel.text = _STRING_.GetString(3147);
        m_SelectPriorityButton.SetActive(false);
        // The button matching the player's current drop priority gets the highlighted sprite. The
        // drop-type buttons always show the first one as selected.
        for (int i = 0; i < m_PriorityLevelButtonPic.Length; i++)
        {
            m_PriorityLevelButtonPic[i].spriteName = (i == selfClient.GroupDropPriority) ? "Button0011" : "Button0010";
        }
        for (int i = 0; i < m_AssignDropTypeButtonPic.Length; i++)
        {
            m_AssignDropTypeButtonPic[i].spriteName = (i == 0) ? "Button0011" : "Button0010";
        }
    }

    /// <summary>
    /// Copies each other member's group id onto their character on the current stage; members not
    /// loaded on this stage are skipped.
    /// </summary>
    public void UpdateMemberID()
    {
        long self_loginID = PlayerParams.Instance.m_lLoginID;
        for (int i = 0; i < m_PartyMember.Count; i++)
        {
            if (m_PartyMember[i].login_id == self_loginID)
            {
                continue;
            }
            StagePlayer player = StageWnd.Instance.GetChar(m_PartyMember[i].login_id) as StagePlayer;
            if (player != null)
            {
                player.m_ExtraInfo.m_GroupID = m_PartyMember[i].group_id;
            }
        }
    }

    public void DropPriorityControllerSwitch()
    {
        m_DropPriorityController.SetActive(!m_DropPriorityController.activeInHierarchy);
    }

    /// <summary>
    /// The clicked button is found by matching its world position with the parent of each priority
    /// sprite, and the button index is the priority level. A packet is sent only when that level
    /// differs from the current one, and the picker closes either way.
    /// </summary>
    public void ChangeGetDropPriority(GameObject obj)
    {
        for (byte i = 0; i < m_PriorityLevelButtonPic.Length; i++)
        {
            if (m_PriorityLevelButtonPic[i].transform.parent.transform.position == obj.transform.position)
            {
                if (i != selfClient.GroupDropPriority)
                {
                    C2M_GroupAssignDropPriorityChange serverPacket = new C2M_GroupAssignDropPriorityChange()
                    {
                        bPriorityLevel = i
                    };
                    NetworkTask.PostPacket(serverPacket);
                }
                break;
            }
        }
        m_DropPriorityController.SetActive(false);
    }

    public void ManagementGroupControllerSwitch()
    {
        m_ManagementGroupController.SetActive(!m_ManagementGroupController.activeInHierarchy);
    }

    public void ChangeAssignDropType(GameObject obj)
    {
        Debug.LogWarning("Not any function.");
    }

    /// <summary>
    /// Stacks rows downward from (0, 0, -3): 236 units when a row's function area is open, 165
    /// otherwise. Example: an expanded first row followed by two closed rows puts them at y 0, -236
    /// and -401.
    /// </summary>
    public void RepositionMemberContainer()
    {
        Vector3 originPos = new Vector3(0, 0, -3);
        foreach (PartyMemberObj member in m_PartyMemberObjs)
        {
            member.gameObject.transform.localPosition = originPos;
            float offset = member.m_FunctionArea.activeInHierarchy ? 236 : 165;
            originPos -= new Vector3(0, offset, 0);
        }
    }

    /// <summary>
    /// Warps to the leader's stage unless a rule blocks it. Those blocks are a personal raid stage
    /// or a raid in a different stage group, a leader in a personal stage, or a guild stage of
    /// another guild. When the leader's stage id is unknown, message 264 is shown and execution
    /// still continues to the warp.
    /// </summary>
    public void TransferToLeader()
    {
        PlayerParams p = PlayerParams.Instance;
        long leaderId = p.m_Group.leader;
        DB_CLIENT_DATA leaderClient = m_Partners.Find(d => d.login_id == leaderId);
        if (leaderClient == null)
        {
            m_ToLeaderButton.SetActive(false);
            return;
        }
        _STAGE_ nextStage = _GAME_SETTING_<uint, _STAGE_>.GetData(leaderClient.stage);
        if (nextStage != null)
        {
            if (StageWnd.Instance.m_StageData.IsRaid)
            {
                if (StageWnd.Instance.m_StageData.Type == TELRELIN.Game.StageSyatem.StageType.PERSONAL_STAGE)
                {
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(3167), null, null);
                    return;
                }
                else if (StageWnd.Instance.m_StageData.uGroup != nextStage.uGroup)
                {
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(3167), null, null);
                    return;
                }
            }
            else if (nextStage.Type == TELRELIN.Game.StageSyatem.StageType.PERSONAL_STAGE)
            {
                CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(3168), null, null);
                return;
            }
            else if (nextStage.Type == TELRELIN.Game.StageSyatem.StageType.GUILD_STAGE)
            {
                if (p.Guilds.m_Guild.lUniqueID != leaderClient.guildId)
                {
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(3168), null, null);
                    return;
                }
            }
        }
        else
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(264), null, null);
        }
        if (leaderClient != null)
        {
            ChatGuyDetail.WarpTo(p, leaderClient);
        }
    }

    /// <summary>
    /// Asks the server to invite all auto-group members and closes the management controller.
    /// </summary>
    public void InviteAllAutoMember()
    {
        C2M_InviteAllAutoGroupMember request = new C2M_InviteAllAutoGroupMember();
        NetworkTask.PostPacket(request);
        m_ManagementGroupController.SetActive(false);
    }

    public int GetPartnerCount()
    {
        return m_Partners.Count;
    }

    /// <summary>
    /// Retrieve the data of a client by finding his loginID in m_PartyMember
    /// </summary>
    /// <returns> clientData if successly find. Null if not find out suitable data.</returns>
    public DB_CLIENT_DATA FindClientData(long loginID)
    {
        return m_PartyMember.Find(d => d.login_id == loginID);
    }

    /// <summary>
    /// Uses real time, so the throttle keeps running when Time.timeScale is 0. The flag is cleared
    /// before redrawing, so a request raised during the redraw is handled on a later check.
    /// </summary>
    void LateUpdate()
    {
        if (Time.realtimeSinceStartup-m_lastCheckTime > CHECK_DURATION)
        {
            m_lastCheckTime = Time.realtimeSinceStartup;
            if (m_NeedUpdatePartner)
            {
                m_NeedUpdatePartner = false;
                for (int i = 0; i < m_Partners.Count && i < m_PartnerObj.Length; ++i)
                    UpdatePartner(i);
            }
        }
    }

    /// <summary>
    /// Seeding the timer makes the first slot redraw wait at least CHECK_DURATION after start.
    /// </summary>
    void Start()
    {
        m_lastCheckTime = Time.realtimeSinceStartup;
    }
}
