/*
 * Treats every child of three layer transforms, Main, Foreground and Popup, as an open UI window,
 * on a panel whose static Instance is set in Awake. The static helpers list those children, wait
 * for a quiet spell, or close all of them except the objects given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// System panel.
/// </summary>
public class MainPanel : MonoBehaviour
{
    public Transform Main;
    public Transform Foreground;
    public Transform Popup;

    /// <summary>
    /// the instance.
    /// </summary>
    public static MainPanel Instance { get; private set; }

    public int SubTransChildCount
    {
        get
        {
            return Main.childCount + Foreground.childCount + Popup.childCount;
        }
    }


    public static List<GameObject> GetAllOpenUI()
    {
        var result = new List<GameObject>();

        // Returns an empty list before any panel has woken. Otherwise it returns the children of
        // Main, Foreground and Popup in that order.
        if (Instance == null)
            return result;

        System.Action<Transform> fillList = delegate(Transform ts)
        {
            for (int i = 0; i < ts.childCount; ++i)
            {
                result.Add(ts.GetChild(i).gameObject);
            } 
        };

        fillList(Instance.Main);
        fillList(Instance.Foreground);
        fillList(Instance.Popup);

        return result;
    }
    /// <summary>
    /// 是否有任何UI打開
    /// </summary>
    public bool HaveAnyOpenUI()
    {
        return Main.childCount > 0
            || Foreground.childCount > 0
            || Popup.childCount > 0;
    }

    /// <summary>
    /// 等待所有UI都被關閉了一段時間。
    /// </summary>
    public static IEnumerator WaitForAnyUI(float sec=3.0f)
    {
        float startTime = Time.realtimeSinceStartup;

        // The timer restarts whenever any UI is open, so this ends only after sec seconds of real
        // time with nothing open. For example, with sec 3 and the last window closing at 5 s, it
        // ends near 8 s.
        while (Time.realtimeSinceStartup - startTime < sec)
        {
            if (Instance.HaveAnyOpenUI())
            {
                startTime = Time.realtimeSinceStartup;
            }
            yield return null;
        }
    }

    /// <summary>
    /// 關閉所有UI
    /// </summary>
    /// <param name="excludeUI">The exclude UI.</param>
    public static void CloseAllUI(params GameObject[] excludeUI)
    {
        if (excludeUI == null)
            excludeUI = new GameObject[0];

        // Works on a snapshot, so windows removing themselves don't shift indices, and
        // already-destroyed entries compare equal to null.
        var openWnds = GetAllOpenUI();
        for (int i = 0; i < openWnds.Count; ++i)
        {
            var go = openWnds[i];

            if( go == null )
                continue;

            // exclude list
            bool isExclude = System.Array.Exists(excludeUI, (o) =>
            {
                return o == go;
            });
            if (isExclude)
                continue;

            // close it
            var bw = go.GetComponent<BaseWnd>();
            // A window with a BaseWnd closes through its own exit handler, and anything else is
            // destroyed outright.
            if (bw != null)
            {
                bw.OnClickExit();
            }
            else
            {
                Object.Destroy(go);
            }
        }

        BaseWnd.ExitReset();

        if (MainScreenControll.g_Instance != null)
            MainScreenControll.g_Instance.CloseMainFunctionButtons();

        if (GroupInfo.g_Instance != null)
            GroupInfo.g_Instance.PartyOrganizerHide();
    }

    private void Awake()
    {
        Instance = this;
    }
}
