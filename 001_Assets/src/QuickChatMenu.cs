/*
 * Provides the quick-chat popup: four preset phrases per page over three pages. Each phrase comes
 * from saved preferences, with a string-table entry as the default. Tapping a phrase puts it in
 * the main chat input, submits it and closes the popup. A press tracked by StartTimer/StopTimer
 * either becomes a horizontal swipe that changes page or closes the popup.
 */
using TELRELIN.GameData;
using UnityEngine;
using System.Collections;

public class QuickChatMenu : MonoBehaviour 
{
	/// <summary>
	/// Page indices are offsets of the first phrase slot, stepping by 4, so 0, 4 and 8 are pages
	/// one to three.
	/// </summary>
	private const int FIRSTPAGE = 0;
    private const int MIDPAGE = 4;
    private const int LASTPAGE = 8;
    private const float DEVIATIONVALUE = 5F;

	public UILabel[] m_QuickChats;
	public GameObject m_LeftArrow;
	public GameObject m_RightArrow;
	public GameObject[] m_QuickChatObjs;
	public UISprite[] m_Pages;
	private int m_PageIndex = 0;

    private float Timer;
    private bool TimerRun;
    private UICamera.MouseOrTouch m_Touch;

	public static QuickChatMenu g_Instance = null;
	public static QuickChatMenu Create()
	{
		// Only one popup exists at a time; an older one is destroyed before loading the new one.
		if (g_Instance != null)
			GameObject.Destroy(g_Instance.gameObject);
		g_Instance = DataLoadManager.Instance.LoadUI<QuickChatMenu>("Stage/QuickChatMenu", true);
        g_Instance.transform.localPosition = new Vector3(0, 0, -100);
		return g_Instance;
	}
	
	void Awake()
	{
		UIEventListener.Get(m_LeftArrow).onClick += (GameObject o) =>
	    {
	        OnClickLeftArrow();
	    };
		UIEventListener.Get(m_RightArrow).onClick += (GameObject o) =>
	    {
	        OnClickRightArrow();
	    };
		UIEventListener.Get(m_QuickChatObjs[0]).onClick += (GameObject o) =>
	    {
	        OnClickUpperLeft();
	    };
		UIEventListener.Get(m_QuickChatObjs[1]).onClick += (GameObject o) =>
	    {
	        OnClickUpperRight();
	    };
		UIEventListener.Get(m_QuickChatObjs[2]).onClick += (GameObject o) =>
	    {
	        OnClickBottomLeft();
	    };
		UIEventListener.Get(m_QuickChatObjs[3]).onClick += (GameObject o) =>
	    {
	        OnClickBottomRight();
	    };
		
		UpdateQuickChat(m_PageIndex);
	}
	
	private void OnClickQuickChatBlocker()
	{
		if (g_Instance != null)
			GameObject.Destroy(g_Instance.gameObject);
	}
	
	private void UpdateQuickChat(int pageIndex)
	{
		for (int i = 0; i < 4; ++i)
		{
			// Slot i+pageIndex is looked up in preferences, falling back to string id
			// 4550+i+pageIndex; for page 4 and i=2 that is slot 6 and id 4556.
			m_QuickChats[i].text = GamePrefs.GetQuickChat(i+pageIndex, _STRING_.GetString((uint)(4550+i+pageIndex)));
		}
		
		m_LeftArrow.SetActive(pageIndex != FIRSTPAGE);
		m_RightArrow.SetActive(pageIndex != LASTPAGE);
		
		// pageIndex/4 maps offsets 0, 4 and 8 to dot 0, 1 and 2.
		for (int i = 0; i < 3; ++i)
        {   
			if (i == pageIndex/4)
				m_Pages[i].spriteName = "nowPage";
			else
				m_Pages[i].spriteName = "otherPage";
		}
	}
	
	private void OnClickLeftArrow()
	{
		if (m_PageIndex == FIRSTPAGE)
			return;
		
		m_PageIndex = m_PageIndex - 4;
		UpdateQuickChat(m_PageIndex);
	}
	
	private void OnClickRightArrow()
	{
		if (m_PageIndex == LASTPAGE)
			return;
		
		m_PageIndex = m_PageIndex + 4;
		UpdateQuickChat(m_PageIndex);
	}
	
	private void OnClickUpperLeft()
	{
		QuickChat(0);
	}
	
	private void OnClickUpperRight()
	{
		QuickChat(1);
	}
	
	private void OnClickBottomLeft()
	{
		QuickChat(2);
	}
	
	private void OnClickBottomRight()
	{
		QuickChat(3);
	}
	
	private void QuickChat(int index)
	{
		MainChat m = MainChat.g_Instance;
        // Submission goes through MainChat's input field, so MainChat.g_Instance must exist when a
        // phrase is tapped.
        m.m_ChatInput.text = m_QuickChats[index].text;
        m.SubmitChat();
		
		OnClickQuickChatBlocker();
	}
	
	//滑动
	private void SlideAction()
	{	
		// Horizontal movement of under 5 units counts as a tap and closes the popup. A positive x
		// delta (rightward) goes to the previous page, and a negative one goes to the next.
		float senceX = m_Touch.delta.x;
		
		if (Mathf.Abs(senceX) < DEVIATIONVALUE)
		{
			OnClickQuickChatBlocker();
			return;
		}
		
		if (senceX > 0.0f)
		{
			OnClickLeftArrow();
		}
		else
		{
			OnClickRightArrow();
		}
	}
	
	#region 短按监听
	
	public void StartTimer()
	{
		Timer = 0f;
    	TimerRun = true;
        // The touch is captured now because UICamera.currentTouch refers to whichever touch is
        // being handled at the moment.
        m_Touch = UICamera.currentTouch;
        StartCoroutine(PressAction());
	}
	
	public void StopTimer()
	{
		TimerRun = false;
	}
	
	/// <summary>
	/// Polls every 0.1 s by starting a new coroutine per tick. A drag with squared total movement
	/// above 10 becomes a swipe. Otherwise, once StopTimer has run or 0.7 s has passed, the popup
	/// closes.
	/// </summary>
	IEnumerator PressAction()
	{
		if (!TimerRun)
        {
            yield break;
        }
		yield return new WaitForSeconds(0.1F);
        Timer += 0.1F;
        if (m_Touch != null && m_Touch.totalDelta.sqrMagnitude > 10)
        {
            TimerRun = false;
			
			SlideAction();
        }
		else if (Timer >= 0.7F || !TimerRun)//防止误差过大
        {
            TimerRun = false;
			
			OnClickQuickChatBlocker();
        }
        else
        {
            StartCoroutine(PressAction());
        }
	}
	#endregion
	
	//强制切换页面
	public void TurnToPageFirst()
	{
		m_PageIndex = FIRSTPAGE;
		UpdateQuickChat(m_PageIndex);
	}
	
	public void TurnToPageMid()
	{
		m_PageIndex = MIDPAGE;
		UpdateQuickChat(m_PageIndex);
	}
	
	public void TurnToPageLast()
	{
		m_PageIndex = LASTPAGE;
		UpdateQuickChat(m_PageIndex);
	}
}
