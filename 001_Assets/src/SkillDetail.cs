/*
 * Fills one skill row with its level, target, short comment and full comment. The background
 * sprite depends on whether the target equals string 4325, the same text PresentSkill uses for
 * shared buffs. The comment block and divider line are then moved below the text, and the row is
 * greyed out when the player's current job level is below the skill level.
 */
using TELRELIN.Data;
using TELRELIN.GameData;
using UnityEngine;

public class SkillDetail : MonoBehaviour
{
    public const string ResourcePath = "CalraRio/AttribWnd/SkillDetail";

    public UILabel m_LabelLevel;
    public UILabel m_LabelJob;
    public UILabel m_LabelComment;
    public UILabel m_FullComment;
    public UILabel m_Label;
    public UISprite m_SpriteBG;
    public UISprite m_SpriteLine;
    public GameObject m_CommentObj;

    public static SkillDetail Create(GameObject parent)
    {
        var wnd = DataLoadManager.Instance.LoadUI<SkillDetail>(ResourcePath, true);
        NGUITools.SetLayer(wnd.gameObject, parent.layer);
        wnd.transform.parent = parent.transform;
        wnd.transform.localPosition = Vector3.zero;
        return wnd;
    }

    public void SetSkillDetail(byte level, string target, string comment, string fullComment)
    {
        m_LabelLevel.text = "LV." + level;
        m_LabelJob.text = target;
        m_LabelComment.text = comment;
        m_FullComment.text = fullComment;
        m_SpriteBG.spriteName = _STRING_.GetString(4325u) == m_LabelJob.text ? "role01" : "Job01";
        m_SpriteBG.transform.localScale = new Vector3(126f, 38f, 1f);

        SetCommentObjPos();
        SetSpriteLinePos();

        if (PlayerParams.Instance.Jobs.CurrentJobLevel < level)
        {
            m_LabelLevel.color = Color.gray;
            m_LabelJob.color = Color.gray;
            m_LabelComment.color = Color.gray;
            m_FullComment.color = Color.gray;
            m_Label.color = Color.gray;
        }
    }

    private void SetCommentObjPos()
    {
        // The label's bottom is its local y minus its rendered height. When that bottom is at or
        // below the comment object, the object's y becomes the bottom plus 10. For example label y
        // 0, height 40 and object y -20 give an adjustment of -10 and a new y of -30.
        var labelLocalHeight = m_LabelComment.relativeSize.y * m_LabelComment.transform.localScale.y;
        var localBottom = m_LabelComment.transform.localPosition.y - labelLocalHeight;
        var commentObjPos = m_CommentObj.transform.localPosition;

        if (localBottom <= commentObjPos.y)
        {
            float adjustY = localBottom - commentObjPos.y + 10f;
            m_CommentObj.transform.localPosition = new Vector3(commentObjPos.x, commentObjPos.y + adjustY, commentObjPos.z);
        }
    }

    private void SetSpriteLinePos()
    {
        var labelLocalHeight = m_FullComment.relativeSize.y * m_FullComment.transform.localScale.y;
        var localBottom = m_FullComment.transform.localPosition.y - labelLocalHeight;
        var spriteLinePos = m_SpriteLine.transform.localPosition;

        // Same rule as SetCommentObjPos, but the line ends 5 units below the full comment's
        // bottom.
        if (localBottom <= spriteLinePos.y)
        {
            float adjustY = localBottom - spriteLinePos.y - 5f;
            m_SpriteLine.transform.localPosition = new Vector3(spriteLinePos.x, spriteLinePos.y + adjustY, spriteLinePos.z);
        }
    }
}
