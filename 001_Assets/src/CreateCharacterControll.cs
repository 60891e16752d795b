/*
 * Creates the character-creation window as a single live instance under the main panel. On confirm
 * it sends one packet to the account server with the typed name, the account, a default hair id, a
 * fixed version number and the client info. Back hands control to the title task by message.
 */
using System.Linq;
using TELRELIN.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;
using UnityEngine;

/// <summary>
/// 創角畫面：沒有帳號時由 TitleTask 開啟，玩家輸入角色名稱後送出 C2A_CreateCharacter，
/// 帳號伺服器回 A2C_CreateCharacter (TitleTask 接著登入)。返回則回到標題畫面。
/// </summary>
public class CreateCharacterControll : MonoBehaviour {

    public static CreateCharacterControll Instance;

    public UIInput m_NameInput;

    public static CreateCharacterControll Create() {
        if (Instance != null) {
            Destroy(Instance.gameObject);
        }
        Instance = DataLoadManager.Instance.LoadUI<CreateCharacterControll>("CalraRio/TitleWnd/CreateCharacter");
        Instance.transform.parent = MainPanel.Instance.Main;
        Instance.transform.localPosition = Vector3.zero;
        return Instance;
    }

    public void OnBtnOK() {
        // An empty name sends nothing and leaves the window open.
        if (string.IsNullOrEmpty(m_NameInput.text)) {
            return;
        }
        C2A_CreateCharacter send = new C2A_CreateCharacter();
        send.pName = m_NameInput.text;
        send.pAccount = GameMainObject.g_pAccount;
        // 預設女性 (isFemale)：取設定裡第一個有女性外觀 (outlook_0) 的髮型
        send.uHair = _GAME_SETTING_<uint, _ITEM_>.RangeData(2001, 2100).First(hair => !string.IsNullOrEmpty(hair.pOutlook0)).id;
        send.uVersion = 497452007u;
        send.ClientInfo = Native.Instance.ClientInfo;
        GameMainObject.Instance.StartCoroutine(NetworkTask.Instance.SendPacketC2A(send));
    }

    public void OnBtnBack() {
        TaskScheduler.Instance.SendMessage(TaskType.TITLE, new Message(TitleTask.Message_ExitCreateCharacter));
    }

    private void OnDestroy() {
        // Destroy is deferred, so a window that Create replaced runs this after Instance already
        // names the new one; this check keeps that new reference from being cleared.
        if (Instance == this) {
            Instance = null;
        }
    }
}
