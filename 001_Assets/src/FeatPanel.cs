/*
 * Shows one feat step as a list row: its name, a progress count and bar, the remaining time, done
 * or in-progress visuals, and a reward icon. Its claim button posts a claim for that step. SetData
 * can run before Start, in which case only the texts are filled because the reward node does not
 * exist yet. Start wires the button, adds drag support, refreshes the texts and builds the icon.
 * Later SetData calls update that reward node in place.
 */
using System.Linq;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using UnityEngine;

public class FeatPanel : MonoBehaviour
{

    public GameObject m_BtnClaim;
    public UILabel m_FeatName;
    public UILabel m_FeatCount;
    public UILabel m_RemainTime;
    public UISprite m_ProcessBar;
    public UISprite m_ProcessBG;
    public UISprite m_IconNew;
    public UISprite m_IconClear;
    public UISprite m_TrophyBG;
    public UISprite m_MainBG;
    public UISprite m_DoneBG;
    public GameObject m_AnchorRewardIcon;

    NodeItem m_NodeItem;

    TELRELIN.Game.FeatUnit m_FeatUnit;
    public TELRELIN.Game.FeatUnit FeatUnit { get { return m_FeatUnit; } }
    /// <summary>
    /// Returns false for a null unit, Feat or Step, and DataFeatList uses that to discard a freshly
    /// duplicated row. A passed EndTime only logs a warning and still returns true.
    /// </summary>
    public bool SetData(FeatUnit featAlive)
    {
        if (featAlive == null)
        {
            Logger.Instance.Warning("FeatPanel.SetData FeatUnit is NULL");
            return false;
        }
        m_FeatUnit = featAlive;
        UpFeatData();
        // This stays null until Start has built the reward icon through SetRewardIcon.
        if(m_NodeItem != null)
        {
            m_NodeItem.m_ItemDataDB = GetRewardItemDB();
            m_NodeItem.UpdateDisplay();
        }

        if (m_FeatUnit.Feat == null)
        {
            Logger.Instance.Warning("FeatPanel.SetData featID FeatUnit.Feat is NULL");
            return false;
        }
        if (m_FeatUnit.Step == null)
        {
            Logger.Instance.Warning("FeatPanel.SetData featID{0} FeatUnit.Step is NULL", m_FeatUnit.Feat.id);
            return false;
        }
        if (m_FeatUnit.EndTime < PlayerParams.ServerTime)
        {
            Logger.Instance.Warning("FeatPanel.SetData featID{0} FeatUnit.Step is Over Time", m_FeatUnit.Feat.id);
        }

        return true;
    }

    /// <summary>
    /// Takes the first key of the step's reward items as the item and the first value as its count,
    /// and writes that count into the created item data.
    /// </summary>
    private DB_ITEM_DATA GetRewardItemDB()
    {
        System.Collections.Generic.IDictionary<TELRELIN.Game.ItemRankData, int> item = m_FeatUnit.Step.GetItems();
        ItemRankData rawItemObj = item.Keys.FirstOrDefault();
        var count = item.Values.FirstOrDefault();
        DB_ITEM_DATA itemDB = DB_ITEM_DATA.CreateItem(rawItemObj.ItemID, 0, rawItemObj.Rank);
        if (itemDB == null)
        {
            Logger.Instance.Error("FY.Tips Feat Panel SetRewardIcon get null item for {0}", rawItemObj.ItemID);
            return null;
        }

        itemDB.nCount = count;
        return itemDB;
    }

    void SetRewardIcon()
    {
        DB_ITEM_DATA itemDB = GetRewardItemDB();

        var iip = new NodeItemInitParams
        {
            m_Anchor = m_AnchorRewardIcon,
            m_NodeItem = m_NodeItem,
            m_eqpItem = itemDB,
            DisParam = { m_size = 110 }
        };
        m_NodeItem = NodeItem.Refresh(iip);
    }

    /// <summary>
    /// AsDone and AsOnGoing switch the same widgets between the claim-ready and in-progress
    /// layouts. The "new" icon is hidden in both.
    /// </summary>
    void AsDone()
    {
        m_BtnClaim.SetActive(true);
        m_RemainTime.SetActive(false);
        m_FeatCount.SetActive(false);
        m_ProcessBar.SetActive(false);
        m_IconNew.SetActive(false);
        m_IconClear.SetActive(true);
        m_TrophyBG.SetActive(true);
        m_MainBG.SetActive(false);
        m_DoneBG.SetActive(true);
        m_ProcessBG.SetActive(false);
    }

    void AsOnGoing()
    {
        m_BtnClaim.SetActive(false);
        m_RemainTime.SetActive(true);
        m_FeatCount.SetActive(true);
        m_ProcessBar.SetActive(true);
        m_IconNew.SetActive(false);
        m_IconClear.SetActive(false);
        m_TrophyBG.SetActive(false);
        m_MainBG.SetActive(true);
        m_DoneBG.SetActive(false);
        m_ProcessBG.SetActive(true);
    }

    public void OnBtnClaim(GameObject go)
    {
        // Posts a batch packet containing only this step, identified by step id and the record's
        // end time. The reward popup opens at once, without waiting for a reply.
        C2M_FeatClaim feat = new C2M_FeatClaim();
        feat.featstep_id = m_FeatUnit.Step.id;
        feat.lEndTime = m_FeatUnit.Record.lEndTime;
        NetworkTask.PostPacket(new C2M_FeatsClaim() { feats = new C2M_FeatClaim[] { feat }});
        ShowGetClaimInfo(feat);
    }

    /// <summary>
    /// Builds the popup from static step data, treating ItemsId[0] as the item id and ItemsId[1] as
    /// the count shown. String 7100 formats the step name with the reward, and string 7101 is the
    /// title.
    /// </summary>
    private void ShowGetClaimInfo(C2M_FeatClaim feat)
    {
        if (feat ==  null) return;
        _FEAT_STEP_ dataStep = _GAME_SETTING_<ulong, _FEAT_STEP_>.GetData(feat.featstep_id);
        if (dataStep == null) return;
        _ITEM_ dataItem = _ITEM_.GetData(dataStep.ItemsId.ElementAtOrDefault(0));
        if (dataItem == null) return;
        string strReward = dataItem.pName + " X " + dataStep.ItemsId.ElementAtOrDefault(1);
        string strShow = string.Format(_STRING_.GetString(7100), dataStep.pName, strReward);

        CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(7101), strShow, null, null);
    }

    private void UpFeatData()
    {
        m_FeatName.text = m_FeatUnit.Step.pName;
        if (PlayerParams.Instance.FeatManager.IsFinished(m_FeatUnit))
        {
            AsDone();
        }
        else
        {
            AsOnGoing();
        }
        long needAmount = m_FeatUnit.Step.needAmount;
        long intValue = PlayerParams.Instance.FeatManager.GetValue(m_FeatUnit);
        m_FeatCount.text = intValue + "/" + needAmount;
        if (SingletonMonoBehaviour<TestOption>.Instance.m_bDebugFeat)
        {
            m_FeatCount.text += ";" + m_FeatUnit.StartTime + "~" + m_FeatUnit.EndTime;
        }
        // Progress is the value divided by the target, so 3 of 10 fills the bar to 0.3.
        m_ProcessBar.fillAmount = intValue / (float)needAmount;
        // Remaining time is EndTime minus the server time, formatted for display by UtilityUI.
        var lt = m_FeatUnit.EndTime - PlayerParams.ServerTime;
        m_RemainTime.text = UtilityUI.TimeSpanToMessage(lt);
    }

    void Start()
    {
        // Subscribing here means the button works only after Start has run.
        UIEventDispatcher.Get(m_BtnClaim.gameObject).onTap += OnBtnClaim;
        gameObject.AddComponent<UIDragPanelContents>();

        UpFeatData();
        SetRewardIcon();
    }
}
