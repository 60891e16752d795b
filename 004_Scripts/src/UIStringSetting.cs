/*
 * Fills a UILabel with a string-table entry by id when the component starts and on each later
 * enable, also in edit mode. If the label belongs to a UIInput, the text goes to the input's
 * default text instead.
 */
using UnityEngine;
using TELRELIN.GameData;

[AddComponentMenu("TELRELIN/NGUIEx/String Setting")]
[RequireComponent(typeof(UILabel))]
[ExecuteInEditMode]
public class UIStringSetting : MonoBehaviour
{
    public UILabel label;
    public uint id;

    /// <summary>
    /// OnEnable runs before Start the first time, so this flag keeps OnEnable from injecting until
    /// Start has run.
    /// </summary>
    bool Started = false;

    public string text {
        set {
            // Null or empty values are ignored, so assigning an empty string here leaves the label
            // unchanged.
            if (!string.IsNullOrEmpty (value)) {
                label = label ?? GetComponent<UILabel> ();
                // Unity's bool conversion is false for a destroyed label, which is then cleared so
                // the next set looks it up again.
                if (label) {
                    UIInput input = NGUITools.FindInParents<UIInput> (label.gameObject);

                    if (input != null && input.label == label) {
                        input.defaultText = value;
                    } else
                        label.text = value;
                } else {
                    label = null;
                }
            }
        }
    }
    void OnEnable ()
    {
        if (Started)
            OnInjectResource ();
    }

    void Start ()
    {
        Started = true;
        OnInjectResource ();
    }

    void OnInjectResource ()
    {
        if (id <= 0)
            this.text = string.Empty;
        // Until the string table is loaded this returns without setting text, and the next enable
        // retries.
        if (!_GAME_SETTING_<uint, _STRING_>.Done)
            return;

        if (id > 0) {
            _STRING_ str = null;
            if ((str = _STRING_.GetData (id)) != null)
                text = str.pString;
        }
    }

    void OnAdjustDepth ()
    {
        // Forces z to -50 and keeps x and y.
        transform.position = new Vector3 (transform.position.x, transform.position.y, -50f);
    }
}
