/*
 * Small popup that asks whether to save the working equip set into a chosen slot or to load the
 * set already there. SetData lays out one button for an empty slot or two for a filled one. Saving
 * posts the working set under the chosen id, and loading opens EqpsetSaveLoad. Both then close the
 * popup and the set list.
 */
using UnityEngine;

using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;


public class EqpsetSaveLoadPop : MonoBehaviour
{
    #region Object from inspector
    public GameObject m_PanelSaveLoad;
    public GameObject SaveBtn;
    public GameObject LoadBtn;
    public UILabel m_TextSaveLoad;
    #endregion

    public static EqpsetSaveLoadPop g_Instance;

    private byte SelectedEquipSetId;


    public static EqpsetSaveLoadPop Create(byte EqpsetSelectedId)
    {
        if (g_Instance != null)
            Destroy(g_Instance.gameObject);

        g_Instance = DataLoadManager.Instance.LoadUI<EqpsetSaveLoadPop>("CalraRio/AttribWnd/EqpsetSaveLoadPop");
        g_Instance.transform.parent = MainPanel.Instance.Popup;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.SelectedEquipSetId = EqpsetSelectedId;

        g_Instance.SetData();
        return g_Instance;
    }

    public void SetData()
    {
        if (PlayerParams.Instance.EquipManager.GetEqpset(SelectedEquipSetId) == null)
        {
            // For an empty slot the save button moves to x 0 and load is hidden; a filled slot
            // puts save at x -150 beside load.
            var position = SaveBtn.transform.localPosition;
            position.x = 0;
            SaveBtn.transform.localPosition = position;
            LoadBtn.SetActive(false);
            // Slot numbers in the messages are one-based.
            m_TextSaveLoad.text = _STRING_.Format(0x0DF8, SelectedEquipSetId + 1);
        }
        else
        {
            var position = SaveBtn.transform.localPosition;
            position.x = -150;
            SaveBtn.transform.localPosition = position;
            LoadBtn.SetActive(true);
            m_TextSaveLoad.text = _STRING_.Format(0x0DF7, SelectedEquipSetId + 1) + "\n" + _STRING_.Format(0x0DF8, SelectedEquipSetId + 1);
        }
    }

    private void OnClose()
    {
        Destroy(gameObject);
    }


    void OnBtnBack()
    {
        OnClose();
    }


    void OnBtnExit()
    {
        if (AttribWndEqpset.g_Instance != null)
            Destroy(AttribWndEqpset.g_Instance.gameObject);

        OnClose();
    }


    public void OnBtnGoSave()
    {
        var packSave = new C2M_EqpsetSave();
        packSave.eqpset = PlayerParams.Instance.EquipManager.GetEqpset(192); // Origin eqpset
        // The set fetched as id 192 is sent under the chosen slot id and the current job.
        packSave.eqpset.cId = SelectedEquipSetId;
        packSave.eqpset.uJob = PlayerParams.Instance.Jobs.CurrentType;
        NetworkTask.PostPacket(packSave);
        // cId is set back to 192 after posting, so the object GetEqpset(192) returned does not
        // keep the chosen id.
        packSave.eqpset.cId = 192;// Backup

        OnBtnExit();
    }


    public void OnBtnGoLoad()
    {
        // An empty slot cannot be loaded, so the tap is ignored.
        if (PlayerParams.Instance.EquipManager.GetEqpset(SelectedEquipSetId) == null)
            return;
        EqpsetSaveLoad.Create(EqpsetSaveLoad.WndMode.Load, SelectedEquipSetId);
        OnBtnExit();
    }
}
