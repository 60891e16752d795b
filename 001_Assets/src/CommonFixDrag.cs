/*
 * Turns a drag on this object into a fixed-distance glide of a draggable panel, along each axis
 * whose drag delta beat its sensitivity and in the direction of the drag.
 */
using UnityEngine;
using System.Collections;

public class CommonFixDrag : MonoBehaviour 
{
	public UIDraggablePanel m_Target;
	public float m_fMoveX;
	public float m_fMoveY;
	public float m_fSensativeX;
	public float m_fSensativeY;
	public float m_Duration;

	bool m_bMoveX = false;
	bool m_bMoveY = false;
	bool m_isPositiveX = false;
	bool m_isPositiveY = false;

	bool m_isMoving = false;

	void Start()
	{
		UIEventListener.Get (this.gameObject).onDrag += DragFunction;
	}

	public void DragFunction(GameObject obj, Vector2 Delta)
	{
		// A negative sensitivity disables that axis; flags set while a glide is running stay set
		// and are consumed by the next StartMove.
		if (m_fSensativeX >= 0 && Mathf.Abs (Delta.x) > m_fSensativeX)
		{
			m_bMoveX = true;
		}
		m_isPositiveX = Delta.x >= 0;
		if (m_fSensativeY >= 0 && Mathf.Abs (Delta.y) > m_fSensativeY)
		{
			m_bMoveY = true;
		}
		m_isPositiveY = Delta.y >= 0;

		StartMove ();
	}

	public void StartMove()
	{
		if (m_isMoving)
			return;
		
		m_isMoving = true;
		float moveX = 0, moveY = 0;
		if (m_bMoveX == true)
		{
			moveX = m_fMoveX;
			if (m_isPositiveX == false)
			{
				moveX = -moveX;
			}
			m_bMoveX = false;
		}
		if (m_bMoveY == true)
		{
			moveY = m_fMoveY;
			if (m_isPositiveY == false)
			{
				moveY = -moveY;
			}
			m_bMoveY = false;
		}

		StartCoroutine(Moving(moveX, moveY));
	}

	IEnumerator Moving(float ForceX, float ForceY)
	{
		if (m_Duration == 0)
			m_Duration = 0.1F;
		
		// The glide is split into 10 ms steps: a duration of 0.1 gives 10 steps, each moving a
		// tenth of the force.
		int stepTake = (int)(m_Duration*100);
		ForceX /= stepTake;
		ForceY /= stepTake;
		for (int i = 0; i < stepTake; i++)
		{
			m_Target.MoveAbsolute(new Vector3(ForceX, ForceY, 0.0f));
			yield return new WaitForSeconds(0.01F);	
		}

		// Clamping back into bounds happens once, after the last step.
		if (m_Target.restrictWithinPanel == true)
		{
			m_Target.RestrictWithinBounds(true);
		}

		m_isMoving = false;
	}
}
