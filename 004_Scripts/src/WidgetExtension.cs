/*
 * Grays or restores every UIWidget under a GameObject, inactive ones included. Widgets whose
 * GameObject name appears in filter are skipped.
 */
using System.Linq;
using UnityEngine;

public static class UIWidgetExtension
{
    public static void SetGray(this GameObject go, bool isGray = true, string[] filter = null)
    {
        foreach (var widget in go.GetComponentsInChildren<UIWidget>(true))
        {
            if (filter != null && filter.Contains(widget.gameObject.name))
                continue;

            if (isGray)
            {
                // Color.gray halves r, g and b and keeps alpha, so each call darkens the widget
                // further.
                widget.color *= Color.gray;
            }
            else
            {
                // Restoring sets pure white and discards any tint the widget had before.
                widget.color = Color.white;
            }
        }
    }

}
