/*
 * Adds a text field to the ask dialog: the OK callback receives the typed text, and SetTemplate
 * switches to a larger, top-left aligned layout with a character limit.
 */
using UnityEngine;
using TELRELIN.GameData;

public class CommonInputWnd : CommonAskWnd
{
    public UISprite m_InputBG;
	public BoxCollider m_Collider;
	public UILabel m_WarnLabel;
	UIInput Input;

    public static CommonInputWnd CreateCommonInputWnd(string title, string content, System.Func<string, bool> ok, System.Func<bool> cancel, CommonInputWnd ask)
    {
        if (ask.m_TitleLabel != null) { ask.m_TitleLabel.text = title; }
        if (ask.m_ContentLabel != null) { ask.m_ContentLabel.text = content; }
		ask.Input = ask.GetComponentInChildren<UIInput>();

		// Wraps the string callback so that the base OK handling passes in the current input text
		// and closes the dialog when it returns true.
		ask.m_OKFunc = () => 
		{
			return ok(ask.Input.text);
		};
		ask.m_CancelFunc = cancel;
		// Falls back to the panel root when no main screen exists.
		ask.transform.parent = MainScreenControll.g_Instance != null ? MainPanel.Instance.Popup : MainPanel.Instance.transform;
		ask.gameObject.SetActive(true);
		g_Asks.Add(ask);
		Order();
		return ask;
	}

	public static CommonInputWnd CreateCommonInputWnd(string title, string content, System.Func<string, bool> ok, System.Func<bool> cancel)
	{
		var original = DataLoadManager.Instance.LoadGameObject("CalraRio/Common/CommonInputWnd");
		if (original == null) 
		{
			return null;
		}

        var ask = original.Duplicate().GetComponent<CommonInputWnd>();
		if (ask == null) 
		{
			return null;
		}

        return CreateCommonInputWnd(title, content, ok, cancel, ask);
	}

	/// <summary>
	/// Needs Input, so call it only on a dialog returned by CreateCommonInputWnd; the warning label
	/// shows maxNum through string 5109.
	/// </summary>
	public void SetTemplate(int maxNum){
		m_InputBG.gameObject.SetActive(false);
		m_Collider.size = new Vector3(575, 220, 0);
		Input.maxChars = maxNum;
		m_ContentLabel.pivot = UIWidget.Pivot.TopLeft;
		m_ContentLabel.lineWidth = 582;
		m_ContentLabel.maxLineCount = 0;
		m_ContentLabel.transform.localPosition = new Vector3(-285, 106,-10);
		m_WarnLabel.gameObject.SetActive(true);
		m_WarnLabel.text = string.Format (_STRING_.GetString (5109), maxNum);
	}
		
	/// <summary>
	/// Uses the same close rule as the base: no callback, or a true result, destroys the dialog.
	/// </summary>
	void BlackMarkClick()
	{
		var destroy = m_CancelFunc == null || m_CancelFunc();
		if (destroy) { Destroy(gameObject); }
	}

	void EnterClick()
	{
		var destroy = m_OKFunc == null || m_OKFunc();
		if (destroy) { Destroy(gameObject); }
	}
}
