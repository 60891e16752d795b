using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;

/// <summary>
/// The naming window: the player types the hero's name, it is sent with C2M_PlayerNaming
/// and the server's M2C_PlayerNaming closes the window (or leaves it open to try another name).
/// </summary>
public class NamingWnd : BaseWnd
{
    public static NamingWnd Instance;

    public UIInput m_Input;

    public static NamingWnd Create()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }
        Instance = DataLoadManager.Instance.LoadUI<NamingWnd>("CalraRio/MaidWnd/NamingWnd", true);
        Instance.transform.parent = MainPanel.Instance.Popup;
        Instance.transform.localPosition = Vector3.zero;
        return Instance;
    }

    public void OnBtnOK()
    {
        // An empty name is not sent; no other check is made here.
        if (string.IsNullOrEmpty(m_Input.text))
        {
            return;
        }
        NetworkTask.PostPacket(new C2M_PlayerNaming() { Name = m_Input.text });
    }

    public void Handle(M2C_PlayerNaming protocol)
    {
        // On failure the input is cleared and the window stays open for another try.
        if (protocol.result != M2C_PlayerNaming.Result.Succeed)
        {
            m_Input.text = string.Empty;
            return;
        }
        // The name is stored only for the player's own login, but the window closes on any
        // success.
        if (protocol.LoginID == PlayerParams.Instance.m_lLoginID)
        {
            PlayerParams.Instance.m_pName = protocol.Name;
            if (MainScreenControll.g_Instance != null)
            {
                MainScreenControll.g_Instance.LoadSelfData();
            }
        }
        Destroy(gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Create may already have replaced Instance before this deferred destroy runs, so only a
        // reference to this object is cleared.
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
