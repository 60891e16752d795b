/*
 * Single-instance window showing the player's paid and free point totals; Create destroys any
 * previous window, loads a new one into the foreground, fills both labels and moves it to the main
 * camera's layer.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;

public class PointInfoWnd : BaseWnd
{
    public static PointInfoWnd g_Instance;

    public UILabel m_BuyLabel;
    public UILabel m_FreeLabel;

    public static PointInfoWnd Create()
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<PointInfoWnd>("CalraRio/MainScreen/PointInfoWnd");


        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.transform.localPosition = new Vector3(0, 0, -100);

        g_Instance.SetData();

        NGUITools.SetLayer(g_Instance.gameObject, Cameras.Instance.CameraMain.gameObject.layer);

        return g_Instance;
    }

    void SetData()
    {
        PointManager pointManager = PlayerParams.Instance.m_PointManager;
        // Each total is wrapped in NGUI colour markup so it shows red inside the formatted string.
        m_BuyLabel.text = string.Format(_STRING_.GetString(3258u), "[FF0000]"+pointManager.GetNotFreePoint()+"[-]");
        m_FreeLabel.text = string.Format(_STRING_.GetString(3259u), "[FF0000]" + pointManager.GetFreePoint() + "[-]");
    }

    public void ClickExit()
    {
        // Destroys the window held in the static instance field.
        Destroy(g_Instance.gameObject);
    }
}
