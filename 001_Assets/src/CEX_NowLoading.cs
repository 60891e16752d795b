/*
 * Shows one shared loading overlay with a percent label and three cycling dots. CreateNowLoading
 * builds or reuses g_Instance and sets its time limit. Once the elapsed time passes m_nMaxTime,
 * Update hides the overlay and shows m_TimeoutMsg in an ask window, or calls Tip directly when
 * there is no message. It also reports a reconnect timeout to the network task.
 */
using UnityEngine;

public class NowLoading : MonoBehaviour
{
	public UISprite m_LoadWord;
	public UISprite m_Hime;
	public UISpriteAnimation m_HimeAnime;
	public UILabel m_Percent;
	public GameObject m_Block;

	public float m_Value;
	public MonoBehaviour m_Target;

	private float m_nMaxTime;
	private float m_Start;
	private float m_UpdtateTime;
	public GameObject[] m_Points = new GameObject[3];
	public float m_PointRunSpeed = 0.5f;
	public bool m_ShowBlock = true;
	public string m_TimeoutMsg = string.Empty;

	public static NowLoading g_Instance;

	public static NowLoading CreateNowLoading(float maxtime, MonoBehaviour target = null)
	{
		if (g_Instance == null)
		{
			g_Instance = DataLoadManager.Instance.LoadUI<NowLoading>("CalraRio/Common/NowLoading");
			if (g_Instance == null)
			{
				Debug.Log("Create NowLoading fail");
				return null;
			}

			g_Instance.InitializeTransform(MainPanel.Instance.Popup);
			g_Instance.SetActive(true);
		}
		
		g_Instance.SetMaxTime(maxtime);
		g_Instance.m_Target = target;
        g_Instance.m_TimeoutMsg = TELRELIN.GameData._STRING_.GetStringOrDefeult(678) ?? string.Empty;
		return g_Instance;
	}

	public static void DestroyNowLoading()
	{
		if( g_Instance != null)
        {
            UnityEngine.Object.Destroy(g_Instance.gameObject);
        }
		g_Instance = null;
	}

	public static void Alert(uint stringId)
	{
		Alert(TELRELIN.GameData._STRING_.GetString(stringId));
	}

	public static void Alert(string message)
	{
		if ( null != g_Instance )
			g_Instance.AlertCore( message );
	}

	void AlertCore(string s)
	{
		m_TimeoutMsg = s;
		// float.MinValue makes the next Update's elapsed-time check succeed, so Alert times the
		// overlay out at once with this message.
		m_nMaxTime = float.MinValue;
	}

	public void SetMaxTime(float time)
	{
		// m_Start is 0 before Start runs, so the limit then counts from Start; later calls add to
		// the time already elapsed, e.g. 3 s elapsed with time 10 gives a limit of 13.
		if( time >= float.MaxValue )
			m_nMaxTime = float.MaxValue;
		else if( Mathf.Abs( m_Start ) <= 0 )
			m_nMaxTime = time;
		else
			m_nMaxTime = Time.time - m_Start + time;
	}
	
	// Use this for initialization
	void Start()
	{
		m_Start = Time.time;
		m_UpdtateTime = Time.realtimeSinceStartup + m_PointRunSpeed;
		m_Percent.gameObject.SetActive( false );
		m_Block.SetActive(m_ShowBlock);
	}
	
	// Update is called once per frame
	void Update()
	{
		if (gameObject.activeSelf && Time.time - m_Start > m_nMaxTime)
		{
            gameObject.SetActive(false);
            if (m_TimeoutMsg != string.Empty)
                CommonAskWnd.CreateCommonAskWnd(string.Empty, m_TimeoutMsg, Tip, Tip);
            else
                Tip();

            if (TELRELIN.NetworkTasks.NetworkTask.Instance != null)
                TELRELIN.NetworkTasks.NetworkTask.Instance.ReconnectTimeout();
		}
		else if (m_nMaxTime > 0)
			m_Value = (Time.time - m_Start) / m_nMaxTime;

		m_Value = Mathf.Clamp01(m_Value);
		m_Percent.text = ((int)(m_Value * 100)) + "%";

        if (Time.realtimeSinceStartup - m_UpdtateTime > m_PointRunSpeed)
        {
            // After each reset, dot 0 shows 0.5–1.0 s in, dot 1 at 1.0–1.5 s and dot 2 at 1.5–2.0
            // s (speed 0.5); at index 3 all dots hide and the timer restarts.
            float t = Time.realtimeSinceStartup - m_UpdtateTime - m_PointRunSpeed;
            int dotindex = (int)(t / m_PointRunSpeed);
            if (dotindex < 3)
            {
                if (!m_Points[dotindex].activeSelf)
                    m_Points[dotindex].SetActive(true);
            }
            else
            {
                m_UpdtateTime = Time.realtimeSinceStartup;
                for (int i = 0; i < m_Points.Length; i++)
                    m_Points[i].SetActive(false);
            }
        }
	}

	bool Tip()
	{
		if (m_Target != null)
			m_Target.SendMessage("OnTimeout", SendMessageOptions.DontRequireReceiver);

		m_Target = null;
		DestroyNowLoading();
		return true;
	}
}
