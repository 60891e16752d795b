/*
 * Flies this object toward a target in two halves of m_Duration. m_Tweener moves linearly to the
 * midpoint and then to the anchor, while m_SubTweener adds a random sideways bulge that eases out
 * and then back to zero. m_Anchor is placed on the target in world space so its local position
 * gives the destination. isMoving blocks moves started through the m_Start flag.
 */
using UnityEngine;
using System.Collections;

public class MoveGadget : MonoBehaviour
{
	public bool m_Start = false;

	public TweenPosition m_Tweener;
	public TweenPosition m_SubTweener;
	public GameObject m_Target;
	public GameObject m_Anchor;
	public GameObject m_Container;
	public float m_Duration = 0f;
	bool isMoving = false;

	void Update()
	{
		if (isMoving)
		{
			// Clearing the flag while moving discards requests made mid-flight instead of queuing
			// them.
			m_Start = false;
		}
		else if(m_Start)
		{
            m_Start = false;
			StartCoroutine(Moving());
		}
	}

	public void SetData(GameObject target, float duration)
	{
		m_Target = target;
		m_Duration = duration;
		// SetData starts a move even while one is running, unlike the m_Start flag.
		StartCoroutine(Moving());
	}

	IEnumerator Moving()
	{
		// A null target or a non-positive duration exits without setting isMoving.
		if (m_Target == null || m_Duration <= 0)
			yield break;

		isMoving = true;

		m_Tweener.gameObject.transform.localPosition = Vector3.zero;
		m_SubTweener.gameObject.transform.localPosition = Vector3.zero;

		m_Anchor.transform.position = m_Target.transform.position;

		m_Tweener.from = m_Tweener.gameObject.transform.localPosition;
		m_Tweener.to = new Vector3(Mathf.Lerp(transform.localPosition.x, m_Anchor.transform.localPosition.x, 0.5f),
			Mathf.Lerp(transform.localPosition.y, m_Anchor.transform.localPosition.y, 0.5f), 0);
		m_Tweener.duration = m_Duration / 2f;
		m_Tweener.method = UITweener.Method.Linear;

		float random = TELRELIN.Utilities.Utility.GetRandomFloat(1.5f, 0.5f);
		bool randomPos = TELRELIN.Utilities.Utility.Prob100(50);
		m_SubTweener.from = m_SubTweener.gameObject.transform.localPosition;
		// One branch negates the y offset and the other the x offset, mirroring the bulge; for
		// example, midpoint (100, 40) with random 1.2 gives (120, -48) or (-120, 48).
		if (randomPos)
		{
			m_SubTweener.to = new Vector3(Mathf.Lerp(transform.localPosition.x, m_Anchor.transform.localPosition.x, 0.5f) * random,
				Mathf.Lerp(transform.localPosition.y, m_Anchor.transform.localPosition.y, 0.5f) * -random, 0);
		}
		else
		{
			m_SubTweener.to = new Vector3(Mathf.Lerp(transform.localPosition.x, m_Anchor.transform.localPosition.x, 0.5f) * -random,
				Mathf.Lerp(transform.localPosition.y, m_Anchor.transform.localPosition.y, 0.5f) * random, 0);
		}
		m_SubTweener.duration = m_Duration / 2f;
		m_SubTweener.method = UITweener.Method.EaseOut;
		m_Tweener.Reset();
		m_SubTweener.Reset();
		m_Tweener.enabled = true;
		m_SubTweener.enabled = true;
		yield return new WaitForSeconds(m_Duration / 2f);

		m_Tweener.from = m_Tweener.gameObject.transform.localPosition;
		m_Tweener.to = new Vector3(m_Anchor.transform.localPosition.x,
			m_Anchor.transform.localPosition.y, 0);
		m_Tweener.duration = m_Duration / 2f;
		m_Tweener.method = UITweener.Method.Linear;
		
		m_SubTweener.from = m_SubTweener.gameObject.transform.localPosition;
		m_SubTweener.to = Vector3.zero;
		m_SubTweener.duration = m_Duration / 2f;
		m_SubTweener.method = UITweener.Method.EaseIn;
		m_Tweener.Reset();
		m_SubTweener.Reset();
		m_Tweener.enabled = true;
		m_SubTweener.enabled = true;
		yield return new WaitForSeconds(m_Duration / 2f);

		isMoving = false;
	}
}
