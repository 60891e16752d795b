/*
 * Builds a tooltip block that lists every buff an equipment item (or an inlaid stone) grants, then
 * sizes a background to fit the list. SetData clones the skill-info template once per buff, fills
 * in its name and comment labels, and stacks each block under the previous block's comment label.
 * It then attaches an item icon node and grows the background to the last comment. The helper
 * methods all share m_CommentList, whose last entry is always the lowest label drawn so far.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class EquipSkillComment : MonoBehaviour
{
    /// <summary>
    /// Vertical gap, in local units, left between a label's bottom edge and the element placed
    /// under it.
    /// </summary>
    private const float DISTANCE = 13f;
    public GameObject m_ItemTrans;
    public UISprite m_BGSprite;
    public UISprite m_PatternR;
    public GameObject m_SkillInfoObj;
    /// <summary>
    /// One entry per shown buff; the first is m_SkillInfoObj itself, the rest are clones of it.
    /// </summary>
    private readonly List<GameObject> m_SkillInfoObjList = new List<GameObject>();
    private readonly List<UILabel> m_CommentList = new List<UILabel>();

    /// <param name="table">父级对象</param>
    public static EquipSkillComment Create(UITable table)
    {
        // The prefab is loaded fresh on each call and only re-parented here; the caller still has
        // to call SetData to fill it.
        EquipSkillComment com = DataLoadManager.Instance.LoadUI<EquipSkillComment>("CalraRio/AttribWnd/EquipSkillComment");
        //设置父级
        com.transform.parent = table.transform;
        com.transform.localPosition = Vector3.zero;
        return com;
    }

    /// <summary>
    /// 语法上面只是一个装备，但是业务逻辑上有可能是一个魔晶石(或者魔晶石镶嵌的装备)，
    /// 因为装备也可以镶嵌魔晶石，计算的时候装备和魔晶石buff都起效，故传入魔晶石(或者魔晶石镶嵌的装备)一样有效
    /// </summary>
    /// <param name="equipData"></param>
    /// <param name="itemData"></param>
    public void SetData(DB_EQUIP_ITEM_DATA equipData, DB_ITEM_DATA itemData)
    {
        uint[] buffsId = equipData.GetAllBuffs(itemData).ToArray();
        int buffcount = buffsId.Length;

        // Destroy is deferred by Unity to the end of the frame, so the caller still gets a live
        // reference back before the object goes away.
        if (buffcount == 0)
        {
            //此装备没有对应的Buff信息
            Destroy(gameObject);
            return;
        }

        for (int j = 0; j < buffcount; j++)
        {
            // Buff ids with no table entry are skipped, but numbering still uses j and buffcount:
            // with three ids where the second is missing, the labels read "1. " and "3. ".
            _BUFF_ b = _BUFF_.GetData(buffsId.ElementAtOrDefault(j));
            if (b == null)
            {
                continue;
            }

            //加上el对应的buff
            GameObject nGObj = null;
            // The first valid buff fills the template in place, and each later one gets a clone
            // placed below the previous comment.
            if (m_CommentList.Count > 0)
            {
                nGObj = m_SkillInfoObj.Duplicate();
                nGObj.transform.parent = this.gameObject.transform;
                nGObj.transform.localPosition = Vector3.zero;

                SetNextInfoObjPos(m_CommentList[m_CommentList.Count - 1], nGObj);
            }
            else
            {
                nGObj = m_SkillInfoObj;
            }

            UILabel[] labels = nGObj.GetComponentsInChildren<UILabel>();
            UISprite Sprite = nGObj.GetComponentInChildren<UISprite>();
            UILabel skillLabel = labels.First(l => l.name == "SkillName");
            UILabel commentLabel = labels.First(l => l.name == "SkilComment");
            // 当有多个buff时需要前面添加序号
            skillLabel.text = buffcount > 1 ? (j + 1).ToString() + ". " : string.Empty;
            skillLabel.text += b.pName;
            // An empty buff comment leaves the comment label blank, so it takes no text height.
            commentLabel.text = string.IsNullOrEmpty(b.pComment) ? string.Empty : _STRING_.GetString(3587) + ": \n" + b.pComment;

            // The order matters: the sprite line is placed under the name label first, and then
            // the comment is placed under that sprite.
            SetSpriteLinePos(skillLabel, Sprite);
            SetCommentObjPos(Sprite, commentLabel);

            m_SkillInfoObjList.Add(nGObj);
            m_CommentList.Add(commentLabel);
        }
		
		if (string.IsNullOrEmpty(gameObject.name)) 
		{
			Destroy(gameObject);
			return;
		}
		
		//添加物品
		NodeItemInitParams par = new NodeItemInitParams();
		NodeItem item = new NodeItem();
		par.m_NodeItem = item;
		par.m_Anchor = m_ItemTrans;
		par.m_eqpItem = itemData;
		item = NodeItem.Refresh(par);

        // Relies on at least one entry in m_CommentList, because SetSpriteBGPos calls Last().
        SetSpriteBGPos();
    }

    private void SetSpriteLinePos(UILabel lable, UISprite sprite)
    {
        // Bottom edge = local y − height. Example: a label at y −10 with height 20 has its bottom
        // at −30; with the sprite at −20, y = −30 + 20 − 13 = −23, so the sprite moves to −43. A
        // sprite already below the label is left alone.
        float LabelHeight = lable.relativeSize.y * lable.transform.localScale.y;
        float labelPosY = lable.transform.localPosition.y - LabelHeight;
        Vector3 spritePos = sprite.transform.localPosition;

        if (labelPosY <= spritePos.y)
        {
            float y = labelPosY - spritePos.y - DISTANCE;
            sprite.transform.localPosition = new Vector3(spritePos.x, spritePos.y + y, spritePos.z);
        }
    }

    private void SetCommentObjPos(UISprite sprite, UILabel lable)
    {
        // Uses the sprite's own y with no height, so the comment top goes DISTANCE below the
        // sprite's origin.
        float spritePosY = sprite.transform.localPosition.y;
        Vector3 labelPos = lable.transform.localPosition;

        if (spritePosY <= labelPos.y)
        {
            float y = spritePosY - labelPos.y - DISTANCE;
            lable.transform.localPosition = new Vector3(labelPos.x, labelPos.y + y, labelPos.z);
        }
    }

    private void SetNextInfoObjPos(UILabel lable, GameObject obj)
    {
        // Works in world positions and uses a fixed 78 gap instead of DISTANCE, so the new block's
        // origin ends up 78 below the previous comment's bottom.
        float LabelHeight = lable.relativeSize.y * lable.transform.localScale.y;
        float labelPosY = lable.transform.position.y - LabelHeight;
        Vector3 lastPos = obj.transform.position;

        if (labelPosY <= lastPos.y)
        {
            float y = labelPosY - lastPos.y - 78;
            obj.transform.position = new Vector3(lastPos.x, lastPos.y + y, lastPos.z);
        }
    }

    private void SetSpriteBGPos()
    {
        UILabel lable = m_CommentList.Last();
        float LabelHeight = lable.relativeSize.y * lable.transform.localScale.y;
        float labelOffset = lable.transform.position.y - LabelHeight;
        // labelOffset becomes the world-space distance from the background's origin down to the
        // bottom of the last comment. For example, a background at 100 and a label bottom at −150
        // give 250.
        labelOffset = m_BGSprite.transform.position.y - labelOffset;
        Vector3 spritePos = m_BGSprite.transform.localScale;

        // The background only grows, never shrinks: a scale already taller than the content is
        // kept, and the new height is the content plus 26.
        if (spritePos.y <= labelOffset)
        {
            // 用querySize竟然不行
            m_BGSprite.transform.localScale = new Vector3(spritePos.x, labelOffset + 26f, spritePos.z);
            SetOtherPos(m_BGSprite.transform.localPosition.y, labelOffset);
        }
    }

    private void SetOtherPos(float posBGY, float scaleBGY)
    {
        // Uses the content height without the extra 26. With scaleBGY 250 and posBGY 10, y = 115,
        // so the pattern moves down 115.
        float y = (scaleBGY / 2f) - posBGY;
        m_PatternR.transform.localPosition -= new Vector3(0f, y, 0f);
    }
}
