/*
 * Runs a single shared fade-mask transition. CreateSwitching loads the instance, fades the mask in
 * and calls the switch callback at full opacity. With IsBack it then fades out and destroys
 * itself; otherwise Back or OnTimeout fades it out later.
 */
using TELRELIN;
using TELRELIN.GameData;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarkSwitching : MonoBehaviour
{
	public TweenAlpha m_Mark;

	public delegate void Switch();
	public Switch m_SwitchFunc;
	public static MarkSwitching g_Instance = null;

	public static void CreateSwitching(Switch SwitchFunc, bool IsBack)
	{
		// While an instance already exists, the callback runs at once with no second fade.
		if (g_Instance != null)
		{
			if (SwitchFunc != null)
				SwitchFunc();
			return;
		}

		g_Instance = DataLoadManager.Instance.LoadUI<MarkSwitching>("CalraRio/Common/MarkSwitching");
		g_Instance.transform.parent = MainPanel.Instance.transform;
		g_Instance.m_SwitchFunc = SwitchFunc;
		g_Instance.StartCoroutine(g_Instance.Co(IsBack));
	}

	public IEnumerator Co(bool IsBack)
	{
		m_Mark.Reset();
		m_Mark.from = 0;
		m_Mark.to = 1;
		m_Mark.enabled = true;

		yield return new WaitWhile(() => m_Mark.enabled);
		m_Mark.alpha = 1f;

		if (m_SwitchFunc != null)
			m_SwitchFunc();

		if (IsBack)
		{
			m_Mark.from = 1;
			m_Mark.to = 0;
			m_Mark.Reset();
			m_Mark.enabled = true;
			yield return new WaitWhile(() => m_Mark.enabled);
			m_Mark.alpha = 0;
			// After Destroy, Unity's overloaded equality makes g_Instance compare equal to null,
			// so the next CreateSwitching builds a new instance.
			Destroy(gameObject);
		}
	}

	public static void Back()
	{
		if (g_Instance != null)
		{
			g_Instance.StartCoroutine(g_Instance.Co2());
		}
	}
	
	public IEnumerator Co2()
	{
		m_Mark.from = 1;
		m_Mark.to = 0;
		m_Mark.Reset();
		m_Mark.enabled = true;
		yield return new WaitWhile(() => m_Mark.enabled);
		m_Mark.alpha = 0;
		Destroy(gameObject);
	}

	public void OnTimeout()
	{
		Back();
	}
}
