/*
 * Sets one label's text from a string the caller passes in.
 */
using UnityEngine;

public class ItemComment : MonoBehaviour
{
    // UI组件
    public UILabel ItemCommentLabel;

    public void ItemCommentString(string LabelText)
    {
        ItemCommentLabel.text = LabelText;
    }
}
