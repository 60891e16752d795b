/*
 * Places a tutorial highlight at local (x, y) under a parent. The border is scaled to w by h, and
 * the optional mask is scaled 2560 larger on each axis so it covers the screen around the target.
 * The arrow's tween sits above the top edge.
 */
using System.Security.Permissions;
using TELRELIN;
using UnityEngine;

public class TutorialMark : MonoBehaviour
{
    public UISprite Mask;
    public UISprite Border;
    public UISprite Arrow;
    
    public void SetMarkPosition(GameObject parent, float x, float y, float w, float h, bool mask)
    {
        transform.parent= parent.transform;
        transform.localPosition = new Vector3(x ,y, 0);

        if (mask)
        {
            Mask.transform.localScale = new Vector3(2560f+ w, 2560f+ h, 1f);

            if (Mask.gameObject.activeSelf == false)
                Mask.SetActive(true);
        }
        else
        {
            Mask.SetActive(false);
        }

        Border.transform.localScale = new Vector3(w, h, 1f);

        TweenPosition tp = Arrow.GetComponent<TweenPosition>();

        float z = tp.transform.localPosition.z;

        // For example, h = 100 gives a top of 50, so the arrow bobs from y 114 to 82 at x -32.
        float placePosYTop = h/2f;

        tp.from = new Vector3(-32, placePosYTop + 64, z);
        tp.to   = new Vector3(-32, placePosYTop + 32, z);
    }
}
