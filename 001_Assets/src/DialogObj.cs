/*
 * Fills one dialog bubble from a DialogObjParam, puts the player's name in place of the %pn token,
 * and can dim a bubble with SetGray.
 */
using TELRELIN;
using TELRELIN.Data;
using System;
using UnityEngine;

/// <summary>
/// 对话框Model的讲话框
/// </summary>
public class DialogObjParam
{
    public string Name;
    public string Content;
    public bool IsLeft;
    public bool IsClicker;

    public DialogObjParam() { IsLeft = true; IsClicker = false; }
}

public class DialogObj : MonoBehaviour
{
    public UILabel m_TalkerNameL;
    public UILabel m_TalkerNameR;
    public UILabel m_TalkerContent;
    public UISprite m_BG;
    public UISprite m_Line;

    public GameObject m_Clicker;

    public void SetData(DialogObjParam p)
    {
        string pName = PlayerParams.Instance.m_pName;
        // Only the label on the chosen side is written, and the other side keeps whatever text it
        // already had.
        UILabel dtn = p.IsLeft ? m_TalkerNameL : m_TalkerNameR;
        dtn.text = p.Name == "%pn" ? pName : p.Name;

        m_TalkerContent.text = p.Content.Replace("%pn", pName);
        m_Clicker.SetActive(p.IsClicker);
    }

    public void SetGray()
    {
        // Color.gray is half intensity, so each call halves the RGB channels again and leaves
        // alpha unchanged.
        m_BG.color *= Color.gray;
        m_Line.color *= Color.gray;
        m_Clicker.SetActive(false);
    }
}
