/*
 * Wraps PlayerPrefs keys as typed static properties. Booleans are stored as 1 or 0, unsigned ids
 * are cast through int, and every setter saves right away so the value is written out at once. The
 * displayed-player limit is stored as an index into a fixed option table.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's own settings, kept in PlayerPrefs.
/// </summary>
public static class GamePrefs
{
    /// <summary>
    /// The choices of how many other players the stage shows.
    /// </summary>
    public static readonly int[] PLAYER_LIMIT_DISPLAY_OPTION = new int[] { 5, 10, 20, 50 };

    private static bool GetBool(string key, bool defaultValue)
    {
        // Any nonzero stored int reads as true; a missing key falls back to the default.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    private static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool BugReport
    {
        get { return GetBool("BugReport", true); }
        set { SetBool("BugReport", value); }
    }

    public static uint LastLoginConnectionId
    {
        // Both casts keep the bits in C#'s default unchecked context, so ids above int.MaxValue
        // round-trip unchanged.
        get { return (uint)PlayerPrefs.GetInt("LastLoginConnectionId", 0); }
        set { PlayerPrefs.SetInt("LastLoginConnectionId", (int)value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// A purchase was started and its end has not come back yet.
    /// </summary>
    public static bool LinkBuyWaiting
    {
        get { return GetBool("LinkBuyWaiting", false); }
        set { SetBool("LinkBuyWaiting", value); }
    }

    public static bool SystemMusic
    {
        get { return GetBool("SystemMusic", true); }
        set { SetBool("SystemMusic", value); }
    }

    public static bool ScreenSleep
    {
        get { return GetBool("ScreenSleep", true); }
        set { SetBool("ScreenSleep", value); }
    }

    public static bool ShowPlayerName
    {
        get { return GetBool("ShowPlayerName", true); }
        set { SetBool("ShowPlayerName", value); }
    }

    public static bool ShowMobName
    {
        get { return GetBool("ShowMobName", true); }
        set { SetBool("ShowMobName", value); }
    }

    public static bool ShowEffect
    {
        get { return GetBool("ShowEffect", true); }
        set { SetBool("ShowEffect", value); }
    }

    public static bool ShowJump
    {
        get { return GetBool("ShowJump", true); }
        set { SetBool("ShowJump", value); }
    }

    public static bool ShowItemInfo
    {
        get { return GetBool("ShowItemInfo", true); }
        set { SetBool("ShowItemInfo", value); }
    }

    public static int PlayerDisplayLimitIndex
    {
        // The default index 1 picks 10 players. A stored value outside 0 to 3 is clamped, so 7
        // reads as 3 (50 players); the setter stores any value unclamped.
        get { return Mathf.Clamp(PlayerPrefs.GetInt("PlayerDisplayLimitIndex", 1), 0, PLAYER_LIMIT_DISPLAY_OPTION.Length - 1); }
        set { PlayerPrefs.SetInt("PlayerDisplayLimitIndex", value); PlayerPrefs.Save(); }
    }

    public static int PlayerDisplayLimit
    {
        get { return PLAYER_LIMIT_DISPLAY_OPTION[PlayerDisplayLimitIndex]; }
    }

    /// <summary>
    /// The item id of the potion the player chose for the heal hotkey (0: none).
    /// </summary>
    public static uint SetHotPotionItemID
    {
        get { return (uint)PlayerPrefs.GetInt("HotPotionItemID", 0); }
        set { PlayerPrefs.SetInt("HotPotionItemID", (int)value); PlayerPrefs.Save(); }
    }

    public static string GetQuickChat(int index, string defaultText)
    {
        // Each slot has its own key, so index 2 uses QuickChat2; the default is returned until a
        // text is set.
        return PlayerPrefs.GetString("QuickChat" + index, defaultText);
    }

    public static void SetQuickChat(int index, string text)
    {
        PlayerPrefs.SetString("QuickChat" + index, text);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// When the player last chose to hide the news pop-up, or null.
    /// </summary>
    public static DateTime? GetPopHideEndTime(long loginId)
    {
        // The time is stored as a tick string per login id; a missing key or unparsable text gives
        // null.
        string ticks = PlayerPrefs.GetString("PopHideEndTime" + loginId, string.Empty);
        long value;
        return long.TryParse(ticks, out value) ? new DateTime(value) : null;
    }

    public static void SetPopHideEndTime(long loginId, DateTime time)
    {
        PlayerPrefs.SetString("PopHideEndTime" + loginId, time.Ticks.ToString());
        PlayerPrefs.Save();
    }
}
