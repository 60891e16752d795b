/*
 * Draws a six-axis radar chart from six triangle nodes and shows the values as numbers. Six rays
 * from the origin, 60 degrees apart, start straight up and run clockwise to give the axis
 * directions, and each value times r sets how far along its axis a vertex lies. Triangle k joins
 * the centre with vertices k and k+1, the sixth wrapping to the first, and each piece is turned a
 * further -60 degrees so all use the same local shape. Triangles are created on first use and stay
 * hidden until a diagram is set.
 */
using TELRELIN;
using UnityEngine;

public class NodeHexTri : MonoBehaviour
{
    public NodeTriAny   m_tri1;
    public NodeTriAny   m_tri2;
    public NodeTriAny   m_tri3;
    public NodeTriAny   m_tri4;
    public NodeTriAny   m_tri5;
    public NodeTriAny   m_tri6;
    public UILabel      m_LableV1;
    public UILabel      m_LableV2;
    public UILabel      m_LableV3;
    public UILabel      m_LableV4;
    public UILabel      m_LableV5;
    public UILabel      m_LableV6;
    public UILabel      m_LableCT;
    public UILabel      m_NumV1;
    public UILabel      m_NumV2;
    public UILabel      m_NumV3;
    public UILabel      m_NumV4;
    public UILabel      m_NumV5;
    public UILabel      m_NumV6;

    /// <summary>
    /// A default Ray has a zero direction, and m_rayNULL does too, so comparing against it tells
    /// whether SetupRay has run.
    /// </summary>
    private Ray         m_rayToV1;
    private Ray         m_rayToV2;
    private Ray         m_rayToV3;
    private Ray         m_rayToV4;
    private Ray         m_rayToV5;
    private Ray         m_rayToV6;
    private Ray         m_rayNULL = new Ray(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));

    public void OnSetHexDiagram(float v1, float v2, float v3, float v4, float v5, float v6, float r)
    {
        Vector3 center = new Vector3(0f, 0f, 0f);
        // Rebuilds the axis rays when they are still unset.
        if (m_rayNULL.direction == m_rayToV1.direction)
            SetupRay();

        // Ray directions are normalised, so each vertex lies r times its value from the centre;
        // for example r 100 and v1 0.5 put the first vertex at (0, 50, 0).
        var v1p = m_rayToV1.GetPoint(r * v1);
        var v2p = m_rayToV2.GetPoint(r * v2);
        var v3p = m_rayToV3.GetPoint(r * v3);
        var v4p = m_rayToV4.GetPoint(r * v4);
        var v5p = m_rayToV5.GetPoint(r * v5);
        var v6p = m_rayToV6.GetPoint(r * v6);

        // Missing triangles are created before they are positioned.
        if (m_tri1 == null)
            MakeTris();

        m_tri1.gameObject.SetActive(true);
        m_tri1.OnSetHexTri1(center, v1p, v2p, 0f);

        m_tri2.gameObject.SetActive(true);
        m_tri2.OnSetHexTri1(center, v2p, v3p, -60f);

        m_tri3.gameObject.SetActive(true);
        m_tri3.OnSetHexTri1(center, v3p, v4p, -120f);

        m_tri4.gameObject.SetActive(true);
        m_tri4.OnSetHexTri1(center, v4p, v5p, -180f);

        m_tri5.gameObject.SetActive(true);
        m_tri5.OnSetHexTri1(center, v5p, v6p, -240f);

        m_tri6.gameObject.SetActive(true);
        m_tri6.OnSetHexTri1(center, v6p, v1p, -300f);
    }

    public void OnAbilityNumber(int v1, int v2, int v3, int v4, int v5, int v6)
    {
        m_NumV1.text = v1.ToString();
        m_NumV2.text = v2.ToString();
        m_NumV3.text = v3.ToString();
        m_NumV4.text = v4.ToString();
        m_NumV5.text = v5.ToString();
        m_NumV6.text = v6.ToString();
    }

    /// <summary>
    /// Draws only the first triangle from fixed points at depth -50.
    /// </summary>
    public void OnBtnTestTri()
    {
        var posC  = new Vector3(0f, 0f, -50f);
        var posV0 = new Vector3(0f, 36f, -50f);
        var posV1 = new Vector3(10f, 5f, -50f);

        m_tri1.OnSetHexTri1(posC, posV0, posV1, 0f);
    }

    /// <summary>
    /// Each missing triangle is created as a child of this object on its layer and starts hidden,
    /// so it shows only once OnSetHexDiagram activates it.
    /// </summary>
    void MakeTris()
    {
        if (m_tri1 == null)
        {
            m_tri1 = NodeTriAny.Create(this.gameObject);
            m_tri1.SetActive(false);
        }

        if (m_tri2 == null)
        {
            m_tri2 = NodeTriAny.Create(this.gameObject);
            m_tri2.gameObject.SetActive(false);
        }

        if (m_tri3 == null)
        {
            m_tri3 = NodeTriAny.Create(this.gameObject);
            m_tri3.gameObject.SetActive(false);
        }

        if (m_tri4 == null)
        {
            m_tri4 = NodeTriAny.Create(this.gameObject);
            m_tri4.gameObject.SetActive(false);
        }

        if (m_tri5 == null)
        {
            m_tri5 = NodeTriAny.Create(this.gameObject);
            m_tri5.gameObject.SetActive(false);
        }

        if (m_tri6 == null)
        {
            m_tri6 = NodeTriAny.Create(this.gameObject);
            m_tri6.gameObject.SetActive(false);
        }
    }

    void SetupRay()
    {
        m_rayToV1 = new Ray(Vector3.zero, new Vector3(0f, 1f, 0f));
        // (sqrt 3, 1) points 60 degrees clockwise from straight up; the later rays continue in 60
        // degree steps.
        m_rayToV2 = new Ray(Vector3.zero, new Vector3(Mathf.Sqrt(3f), 1f, 0f));
        m_rayToV3 = new Ray(Vector3.zero, new Vector3(Mathf.Sqrt(3f), -1f, 0f));
        m_rayToV4 = new Ray(Vector3.zero, new Vector3(0f, -1f, 0f));
        m_rayToV5 = new Ray(Vector3.zero, new Vector3(-Mathf.Sqrt(3f), -1f, 0f));
        m_rayToV6 = new Ray(Vector3.zero, new Vector3(-Mathf.Sqrt(3f), 1f, 0f));
    }

    void Awake()
    {
        m_LableCT.SetActive(false);

        SetupRay();
    }
}
