/*
 * One entry of the server selection list: SetData fills the name and state labels and keeps the
 * connection, and ServerSelect raises OnSelected with it unless the server is under maintenance,
 * which shows alert 252 instead.
 */
using System;
using UnityEngine;

/// <summary>
/// 服务器选择菜单的单项按钮。
/// </summary>
public class ServerSet : MonoBehaviour {
    public UILabel m_ServerName;
    public UILabel m_ServerState;

    public event Action<TELRELIN.GameData._CONNECTION_> OnSelected;

    public TELRELIN.GameData._CONNECTION_ ConnectionSetting { get; private set; }

    void ServerSelect() {
        if (this.ConnectionSetting.state == TELRELIN.GameData._CONNECTION_.State.Maintain) {
            CommonAskWnd.Alert(252);
            return;
        }
        if (this.OnSelected != null) {
            this.OnSelected(this.ConnectionSetting);
        }
    }

    public void SetData(TELRELIN.GameData._CONNECTION_ connectionSetting) {
        m_ServerName.text = connectionSetting.pName;
        var state = connectionSetting.GetStateName();
        // An empty state name leaves the label blank instead of showing a bare prefix.
        m_ServerState.text = string.IsNullOrEmpty(state)
                           ? string.Empty
                           : TELRELIN.GameData._STRING_.GetString(3243) + ": " + state;
        this.ConnectionSetting = connectionSetting;
    }
}
