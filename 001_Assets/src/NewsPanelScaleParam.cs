/*
 * Holds a news card's background size, always 588 wide with a height set by the caller.
 */
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using UnityEngine;
using TELRELIN;


public class NewsPanelScaleParam
{
    public Vector2 BackgroundSize;

    public NewsPanelScaleParam(int bgH)
    {
        BackgroundSize = new Vector2(588, bgH);
    }
}
