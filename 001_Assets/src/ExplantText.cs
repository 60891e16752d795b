/*
 * Shows one level/target/comment row from a prefab, shown grey when the current job level is below
 * the row's level. It also picks one of two background sprites depending on whether the target
 * text equals a fixed table string.
 */
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class ExplanText : MonoBehaviour
{
    public const string ResourcePath = "CalraRio/AttribWnd/ExplanText";
    public UILabel m_Level;
    public UILabel m_Target;
    public UILabel m_Comment;
    public UISprite m_SpriteBG;

    // 构造方法
    public static ExplanText Create(GameObject parent)
    {
        ExplanText com = DataLoadManager.Instance.LoadUI<ExplanText>(ResourcePath);

        com.transform.parent = parent.transform;
        com.transform.localPosition = Vector3.zero;
        return com;
    }

    public void OpenExplanText(byte level, string target, string comment)
    {
        // 判断角色等级是否小于达到解锁职业条件需要的等级
        if (PlayerParams.Instance.Jobs.CurrentJobLevel >= level)
        {
            m_Level.text = level.ToString();
            m_Target.text = target;
            m_Comment.text = comment;
        }
        else
        {
            m_Level.text = level.ToString();
            m_Target.text = target;
            m_Comment.text = comment;
            m_Level.color = Color.gray;
            m_Target.color = Color.gray;
            m_Comment.color = Color.gray;
        }

        // Matching against the table string picks "role02", and any other target picks "Job02".
        m_SpriteBG.spriteName = _STRING_.GetString(4325) == m_Target.text ? "role02" : "Job02";

        // The scale is fixed here and does not depend on the text length.
        m_SpriteBG.gameObject.transform.localScale = new Vector3(130, 40, 1);
    }
}
