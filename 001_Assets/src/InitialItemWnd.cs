/*
 * Holds two small settings objects for a filter window. One holds the window's position and size,
 * built from three integers. The other holds a flag and an optional callback for a filter button.
 */
using System;
using TELRELIN;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Game.Client;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class FilterWndScaleParam
{
    public Vector3 WindowPosition = Vector3.zero;
    public Vector2 WindowSize = Vector2.zero;
    public Vector2 BackgroundSize = Vector2.zero;
    /// <summary>
    /// Only the vertical values vary: the window is always 644 wide and the background 598 wide.
    /// For example, (-40, 300, 350) places the window at y -40 with a 644x350 window and a 598x300
    /// background.
    /// </summary>
    public FilterWndScaleParam(int posY, int bgH, int wndH)
    {
        WindowPosition = new Vector3(0, posY, 0);
        WindowSize = new Vector2(644, wndH);
        BackgroundSize = new Vector2(598, bgH);
    }
}

public class FilterBtnSet
{    
    public bool SmallFlag;
    public Action<ItemWndFilterBtn> FilterAction;
    /// <summary>
    /// The callback defaults to null, so callers may pass only the flag.
    /// </summary>
    public FilterBtnSet(bool smallFlag, Action<ItemWndFilterBtn> filterAction = null)
    {
        SmallFlag = smallFlag;
        FilterAction = filterAction;
    }
}
