/*
 * Animates a window's title and menu items in and out. Init shifts the title 370 left and the menu
 * 800 down, and StartOpen restores the menu container at once. It then slides the title and each
 * item in with staggered delays. ChangeScene slides the items out last to first; after item 0
 * leaves, the title slides out and the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonWndControll : MonoBehaviour
{
	public GameObject m_TitleObj;
	public GameObject m_MenuObj;
	public float m_fMoveTimeDelta = 0.05f;
	public float m_fMoveSpeed = 0.3f;

	public List<GameObject> m_MenuList = new List<GameObject>();
	private Vector3 m_TitleStartPos;

	private bool m_bStartOpen = false;
	void Start()
	{
		Init();
		StartOpen();
	}

	void Update()
	{
		if(m_bStartOpen == true)
			return;
		// Runs only on the first Update and shifts each item 670 left, so it sits off-screen until
		// its delayed MenuOpen starts placing it.
		m_bStartOpen = true;
		foreach(GameObject obj in m_MenuList)
		{
			if(obj.transform.localPosition.x != -670)
			{
				obj.transform.localPosition += new Vector3(-670,0,0);
			}
		}
	}

	public void ChangeScene()
	{
		EndLeave();
	}
	
	private void Init()
	{
		m_TitleStartPos = m_TitleObj.transform.position;
		m_TitleObj.transform.position += new Vector3(-370, 0, 0);

		m_MenuObj.transform.position += new Vector3(0, -800, 0);
	}

	private void StartOpen()
	{
		m_MenuObj.transform.position += new Vector3(0, 800, 0);
		StartCoroutine(TitleOpen());

		for(int i=0; i<m_MenuList.Count; ++i)
		{
			StartCoroutine(MenuOpen(i, m_fMoveTimeDelta * i));
		}
	}

	private void EndLeave()
	{
		for(int i=m_MenuList.Count-1; i>=0  ; --i)
		{
			// Delays grow from the last item: with 4 items and a delta of 0.05, item 3 leaves at
			// 0, item 2 at 0.05, and item 0 at 0.15.
			StartCoroutine(MenuLeave(i, m_fMoveTimeDelta * (m_MenuList.Count - 1 - i) ));
		}
	}

	//title left open
	IEnumerator TitleOpen()
	{
		Vector3 TitleMoveDis = new Vector3(-370, 0, 0);
        float fStartTime  = Time.time;

		// Moves linearly from the offset position back to m_TitleStartPos over m_fMoveSpeed
		// seconds, then snaps exactly onto it.
		while(Time.time - fStartTime < m_fMoveSpeed)
		{
			float fFactor = (Time.time - fStartTime)/m_fMoveSpeed;
			m_TitleObj.transform.position = m_TitleStartPos + TitleMoveDis *  (1- fFactor);
			yield return new WaitForEndOfFrame();
		}

		m_TitleObj.transform.position = m_TitleStartPos;
        yield break;
	}

	IEnumerator MenuOpen(int nIndex, float fDelayTime)
	{
		yield return new WaitForSeconds(fDelayTime);
		Vector3 MovDis = new Vector3(-670, 0, 0);
		// The item's current x is ignored and taken as 0, so items open to, and later leave from,
		// local x 0.
		Vector3 StartPos = new Vector3(0, m_MenuList[nIndex].transform.localPosition.y, m_MenuList[nIndex].transform.localPosition.z);
		float fStartTime= Time.time;

		while(Time.time - fStartTime < m_fMoveSpeed)
		{
			float fFactor = (Time.time - fStartTime)/m_fMoveSpeed;
			m_MenuList[nIndex].transform.localPosition = StartPos + MovDis *  (1- fFactor);
			yield return new WaitForEndOfFrame();
		}
		m_MenuList[nIndex].transform.localPosition = StartPos;
	}

	//title left leave
	IEnumerator TitleLeave()
	{
		Vector3 TitleMoveDis = new Vector3(-370, 0, 0);

		float fStartTime = Time.time;
		while(Time.time - fStartTime < m_fMoveSpeed)
		{
			float fFactor = (Time.time - fStartTime)/m_fMoveSpeed;
			m_TitleObj.transform.position = m_TitleStartPos + TitleMoveDis *  fFactor;
			yield return new WaitForEndOfFrame();
		}
		m_TitleObj.transform.position = m_TitleStartPos + TitleMoveDis;
		Destroy(this.gameObject);	
	}

	IEnumerator MenuLeave(int nIndex, float fDelayTime)
	{
		yield return new WaitForSeconds(fDelayTime);

		Vector3 MovDis = new Vector3(-670, 0, 0);
		Vector3 StartPos = new Vector3(0, m_MenuList[nIndex].transform.localPosition.y, m_MenuList[nIndex].transform.localPosition.z);
		float fStartTime = Time.time;
		while(Time.time - fStartTime < m_fMoveSpeed)
		{
			float fFactor = (Time.time - fStartTime)/m_fMoveSpeed;
			m_MenuList[nIndex].transform.localPosition = StartPos + MovDis *  fFactor;
			yield return new WaitForEndOfFrame();
		}
		m_MenuList[nIndex].transform.localPosition = StartPos + MovDis;
		// Item 0 has the longest delay, so the title leaves after it and TitleLeave then destroys
		// the window.
		if(nIndex == 0)
		StartCoroutine(TitleLeave());
	}
}
