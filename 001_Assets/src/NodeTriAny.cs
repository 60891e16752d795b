/*
 * Approximates a triangle with two scaled sprites. OnSetHexTri1 takes the centre and two outer
 * vertices, picks the shorter centre-to-vertex side, then sizes, mirrors, rotates and places the
 * node so the sprites span the shape.
 */
using TELRELIN;
using UnityEngine;

public class NodeTriAny : MonoBehaviour
{
	public const string ResourcePath = "CalraRio/AttribWndNew/NodeTriAny";

    public UISprite m_tri1;
    public UISprite m_tri2;
    public GameObject m_tri1n;
    public GameObject m_tri2n;

    public static NodeTriAny Create(GameObject parent)
    {
		var wnd = DataLoadManager.Instance.LoadUI<NodeTriAny>(ResourcePath, true);
        wnd.transform.parent = parent.transform;
        NGUITools.SetLayer(wnd.gameObject, parent.layer);
        return wnd;
    }

    public void OnSetHexTri1(Vector3 pos1, Vector3 pos2, Vector3 pos3, float dir)
    {
        float disAB = 0f;
        float disAC = 0f;
        float bottomSide = 0f;
        float topSide = 0f;
        float height = 0f;
        int isSwitch = 0;
        float shortSide = 0f;
        float longSide = 0f;
        float changeDir = dir;
        Vector3 connPos = pos2;

        disAB = Vector3.Distance(pos1, pos2);
        disAC = Vector3.Distance(pos1, pos3);
        if (disAC > disAB)
        {
            isSwitch = 0;
            shortSide = disAB;
            longSide = disAC;
            changeDir = changeDir + 30f;
            connPos = pos2;
        } else
        {
            isSwitch = 1;
            shortSide = disAC;
            longSide = disAB;
            changeDir = changeDir + 90f;
            connPos = pos3;
        }

        // The sizes assume a 60 degree angle at the centre. For example a short side of 10 and a
        // long side of 20 give bottom 5, top 15 and height about 8.66.
        bottomSide = 0.5f * shortSide;
        topSide = longSide - bottomSide;
        height = Mathf.Sin(1f * Mathf.PI / 3f) * shortSide;

        m_tri1.transform.localScale = new Vector3(topSide, height, 1f);
        m_tri2.transform.localScale = new Vector3(bottomSide, height, 1f);

        // When the second vertex is nearer, the node is flipped vertically, anchored at pos3 and
        // turned by dir+90 instead of dir+30.
        if (isSwitch == 1)
            this.transform.localScale = new Vector3(1f, -1f, 1f);
        else
            this.transform.localScale = new Vector3(1f, 1f, 1f);

        // connPos is used as an offset from the parent's world position.
        this.transform.position = this.transform.parent.position + connPos;
        this.transform.localEulerAngles = new Vector3(0f, 0f, changeDir);
    }
}
