/*
 * Plays a staged level-up popup. ResetAndPlay clears earlier state and starts Play, which enables
 * one alpha/scale tween pair every m_JumpPeriod and then loads an extra object under this
 * transform. Two seconds later CloseWnd tells the item-merge window, if one exists, and destroys
 * the popup.
 */
using UnityEngine;
using System.Collections;

public class LevelupAnime : MonoBehaviour
{
	public TweenAlpha[] m_TweenAlphas = new TweenAlpha[8];
	public TweenScale[] m_TweenScales = new TweenScale[8];
	public float m_JumpPeriod = 0.1f;
	private GameObject m_Twinkle = null;

	public static LevelupAnime Create(GameObject parent)
	{
		var obj = DataLoadManager.Instance.LoadUI<LevelupAnime>("CalraRio/Common/LevelupAnime");
		obj.transform.parent = MainPanel.Instance.Popup;
		obj.transform.localPosition = new Vector3(0,100,0);
		return obj;
	}

	public void Reset()
	{
		StopAllCoroutines();

		Destroy(m_Twinkle);

		// m_TweenScales needs at least as many entries as m_TweenAlphas, because both arrays are
		// indexed up to that array's length here and in Play.
		for (int i = 0; i < m_TweenAlphas.Length; i++)
		{
			m_TweenAlphas[i].Reset();
			m_TweenScales[i].Reset();
		}
	}

	IEnumerator Play()
	{
		for (int i = 0; i < m_TweenAlphas.Length; i++)
		{
			yield return new WaitForSeconds(m_JumpPeriod);
			m_TweenAlphas[i].enabled = true;
			m_TweenScales[i].enabled = true;
		}

		yield return new WaitForSeconds(m_JumpPeriod);

		m_Twinkle = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0001d");
		m_Twinkle.transform.parent = transform;
		NGUITools.SetLayer(m_Twinkle, gameObject.layer);
		m_Twinkle.transform.localPosition = new Vector3(0, 0, -10);

		yield return new WaitForSeconds(2.0f);

		CloseWnd();
	}

	public void ResetAndPlay()
	{
		Reset();
		StartCoroutine(Play());
	}

	public void CloseWnd()
	{
		if (BaseWnd.NowWndItemMerge != null)
			BaseWnd.NowWndItemMerge.ReadyToShowResult();

		Destroy(gameObject);
	}
}
