/*
 * Copies an M2C_Dialog message into a dialog window model: it keeps the events returned by
 * DialogWnd.FilterDialogs, plus the start group and the rating-prompt and completion flags.
 */
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using UnityEngine;

/// <summary>
/// 对话框Model
/// </summary>
public class DialogWndParam
{
    public _EVENT_[] events;
    public uint start_group;
    public bool rate_game;
    public bool is_complete;

    public DialogWndParam(M2C_Dialog protocol)
    {
        events = DialogWnd.FilterDialogs(protocol);
        start_group = protocol.start_group;
        rate_game = protocol.bAskToScoringPage;
        is_complete = protocol.IsComplete;
    }
}
