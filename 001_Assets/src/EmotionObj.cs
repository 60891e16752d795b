/*
 * Emotion icon button. The animation names in _Emotions are indexed by a 1-based type byte.
 * InitData finds the type for a name, sets the icon sprite and hooks a click handler. That handler
 * previews the animation on the attribute window's 3D model when that window exists, and otherwise
 * sends the type to the server and closes the emotion window.
 */
using System;
using System.Collections.Generic;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using UnityEngine;

public class EmotionObj : MonoBehaviour
{
    private static readonly string[] _Emotions = new[]
    {
        "w14at00001",
        "w16at00009",
        "dg",
        "w02at00009",
        "w19at00004",
        "w02at00008",
        "w02at00005",
        "w05at00005",
        "w16at00003",
        "w14at00006",
        "w17at00005",
        "w17at00006",
        "w02at00006",
        "w17at00003",
        "w07at00005",
        "w06at00004",
        "w06at00005",
        "w06at00003",
        "w03at00006",
        "ds",
        "st"
    };
    public static IEnumerable<string> Emotions { get { return _Emotions; } }
    /// <summary>
    /// The list has 21 entries, which fits in a byte.
    /// </summary>
    public static byte EmotionCount { get { return (byte)_Emotions.Length; } }
    
    public UISprite m_Icon;

    public byte m_EmotionType;


    /// <summary>
    /// Types are 1-based, so type 1 returns the first entry.
    /// </summary>
    public static string GetEmotion(byte type)
    {
        return _Emotions[type - 1];
    }

    public void SendAniRequest()
    {
        NetworkTask.PostPacket(new C2M_Emotion { emotion = m_EmotionType });
        StageMenu.Instance.m_EmotionWnd.SetActive(false);
    }

    public void Play3DAnimation()
    {
        AttribWnd.g_Instance.m_PanelChar3D.m_Model.Play(GetEmotion(m_EmotionType));
    }
    
    public void InitData(string anim)
    {
        // Names not in the list log a warning and leave the icon, type and click handler unset.
        var index = Array.IndexOf(_Emotions, anim);
        if (index < 0)
        {
            TELRELIN.Logger.Instance.Warning("anim '{0}' not emotion icon.", anim);
            return;
        }

        // The array index is shifted to the 1-based type. For example, "dg" at index 2 gives type
        // 3 and sprite "emotion03".
        var type = (byte)(index + 1);

        m_EmotionType = type;
        m_Icon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon_emotion/icon_emotion");
        m_Icon.spriteName = "emotion" + type.ToString("00");
        gameObject.transform.localPosition = Vector3.zero;
        UIEventListener.Get(gameObject).onClick += (x) =>
        {
            if (AttribWnd.g_Instance == null)
            {
                SendAniRequest();
            }
            else
            {
                Play3DAnimation();
            }
        };
    }
}
