/*
 * Tracks one current UI window in static state, plus a stack of earlier windows for back
 * navigation. ChangeNowWnd makes a window current and destroys the previous one, pushing it first
 * unless told to ignore it. PopPreWnd pops the stack and calls Resume, or closes the main function
 * buttons when the stack is empty. Static getters expose whichever item-break window, item-merge
 * window or main-screen pool is live, and return null when its owner is absent. The exit and reset
 * paths clear the stack, unload unused assets and force a garbage collection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Game.Client;

public class BaseWnd : MonoBehaviour
{
    private static Stack<BaseWnd> g_WndStack = new Stack<BaseWnd>();

    public static BaseWnd NowWnd { get; private set; }
    public static IItemBreakUI NowWndItemBreak
    {
        get
        {
            IItemBreakUI nowWnd = null;

            if (ItemWndBreakThru.g_Instance != null)
            {
                nowWnd = ItemWndBreakThru.g_Instance;
            }

            return nowWnd;
        }
    }
    /// <summary>
    /// When both merge windows exist, ItemWndMerge wins over ItemWndMergeMat.
    /// </summary>
    public static IItemMergeUI NowWndItemMerge
    {
        get
        {
            IItemMergeUI nowWnd = null;

            if (ItemWndMerge.g_Instance != null)
            {
                nowWnd = ItemWndMerge.g_Instance;
            }
            else if (ItemWndMergeMat.g_Instance != null)
            {
                nowWnd = ItemWndMergeMat.g_Instance;
            }

            return nowWnd;
        }
    }
    /// <summary>
    /// The three pool getters return null whenever MainScreenControll has no instance, so callers
    /// must check the result.
    /// </summary>
    public static IUnitPool<RewardSlot> NowPoolRewardSlot
    {
        get
        {
            IUnitPool<RewardSlot> poolRewardSlot = null;

            if (MainScreenControll.g_Instance != null)
            {
                poolRewardSlot = MainScreenControll.g_Instance.m_PoolRewardSlot;
            }

            return poolRewardSlot;
        }
    }
    public static IUnitPool<NodeItemPanel> NowPoolItemPanel
    {
        get
        {
            IUnitPool<NodeItemPanel> poolItemPanel = null;

            if (MainScreenControll.g_Instance != null)
            {
                poolItemPanel = MainScreenControll.g_Instance.m_PoolItemPanel;
            }

            return poolItemPanel;
        }
    }
    public static IUnitPool<NodeItem> NowPoolNodeItem
    {
        get
        {
            IUnitPool<NodeItem> poolNodeItem = null;

            if (MainScreenControll.g_Instance != null)
            {
                poolNodeItem = MainScreenControll.g_Instance.m_PoolNodeItem;
            }

            return poolNodeItem;
        }
    }

    virtual protected void Awake()
    {
    }

    virtual protected void Start()
    {
    }

    virtual public void Resume()
    {
    }

    virtual public void OnMusic()
    {

    }

    virtual protected void OnDestroy()
    {
        this.StopAllCoroutines();
    }

    /// <summary>
    /// Clears the shared MainScreenControll lock flag when a timeout fires.
    /// </summary>
    virtual protected void OnTimeout()
    {
        MainScreenControll.g_Lock = false;
    }

    /// <summary>
    /// The previous window is pushed before its GameObject is destroyed; passing true leaves it out
    /// of back navigation entirely.
    /// </summary>
    public void ChangeNowWnd(bool isIgnorePreviousWnd)
    {
        if (NowWnd != null)
        {
            if (!isIgnorePreviousWnd)
            {
                g_WndStack.Push(NowWnd);
            }
            GameObject.Destroy(NowWnd.gameObject);
        }

        NowWnd = this;
    }

    /// <summary>
    /// The asset unloading and the forced collection run even when no window is current.
    /// </summary>
    public static void DestroyNowWnd()
    {
        if (NowWnd != null)
        {
            GameObject.Destroy(NowWnd.gameObject);
            NowWnd = null;
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
	}

    public static void ExitReset()
    {
        g_WndStack.Clear();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Besides closing itself, this flags the pool recycle timer for an update and wipes the back
    /// stack, so a later PopPreWnd finds nothing to resume.
    /// </summary>
    public virtual void OnClickExit()
    {
        Destroy(gameObject);

        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.CloseMainFunctionButtons();
            MainScreenControll.g_Instance.m_TimerPoolRecycle.NeedUpdate = true;
        }

        ExitReset();
    }

    public void BackToHomeUI()
    {
        if (AttribWnd.g_Instance == null)
        {
            AttribWnd.Create(false);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// With an empty stack this reaches MainScreenControll.g_Instance without a null check, so the
    /// main screen must exist.
    /// </summary>
    public static void PopPreWnd()
    {
        if (g_WndStack.Count > 0)
        {
            g_WndStack.Pop().Resume();
        }
        else
        {
            MainScreenControll.g_Instance.CloseMainFunctionButtons();
        }
    }

    /// <summary>
    /// Pops before destroying itself; Unity defers Destroy to the end of the frame, so this window
    /// still exists while the previous one resumes.
    /// </summary>
    public void BackToPreWnd()
    {
        PopPreWnd();

        Destroy(gameObject);
    }
}
