/*
 * Components that each animate one aspect of an already created effect object: moving it along a
 * line or arc, removing it, rotating it, scaling it, pinning it to a coordinate, fading it,
 * chasing a moving coordinate, or drawing a trail behind it. Each reads its tuning from the
 * integer nParam array and the string pParam in SetData. OnStart captures starting state, and
 * OnUpdate interpolates with the time argument until the limit passes, then destroys itself. Most
 * OnDestroy handlers then apply the end value, so the final pose holds even if the last frame was
 * skipped. Every step first checks that CreatedObject and its EffectObject still exist and
 * destroys itself if not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using Coord = TELRELIN.GameData._EFFECT_.Coord;

// 이펙트 오브젝트 움직이기
public class EffectObjectMove : EffectControlObject
{
	/// <summary>
	/// Duration in seconds, from milliseconds in nParam[0]; for example 500 becomes 0.5.
	/// </summary>
	protected float m_Time;
	protected Coord m_Coord;
	protected Vector3 m_LocalPosition;
	protected bool m_Rotate;
	/// <summary>
	/// Peak height added on top of the straight path; zero skips the arc entirely.
	/// </summary>
	protected float m_ParabolaHeight;
	/// <summary>
	/// Exponent applied to t before the arc sine, which shifts where the peak falls along the path.
	/// </summary>
	protected float m_Power;

	/// <summary>
	/// World position at OnStart; the straight path always starts here, not at the current frame's
	/// position.
	/// </summary>
	protected Vector3 m_Origin;
	/// <summary>
	/// Previous frame's position, used to derive the facing direction from the movement delta.
	/// </summary>
	protected Vector3 m_LastPos;

	public override void SetData(EffectControlObject.Arguments args)
	{
		base.SetData(args);
		m_Time = args.Setting.nParam[0] / 1000.0f;
		m_Coord = (Coord)args.Setting.nParam[1];
		m_LocalPosition = new Vector3(args.Setting.nParam[2], args.Setting.nParam[3], args.Setting.nParam[4]);
		m_Rotate = !(args.Setting.nParam[5] == 0);
		m_ParabolaHeight = args.Setting.nParam[6];
		m_Power = _EFFECT_.GetPower(args.Setting.nParam[7]);
	}

	protected override bool OnStart()
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return true;
		}
		m_Origin = CreatedObject.EffectObject.transform.position;
		m_LastPos = m_Origin;
		return true;
	}
	protected override void OnUpdate(float time)
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return;
		}
		// Normalised progress; once it passes 1 the component destroys itself and OnDestroy snaps
		// the object to the destination.
		float t = time / m_Time;
		if (t > 1.0f)
		{
			Destroy(this);
			return;
		}
		// The destination is recomputed every frame, so the path bends toward the coordinate if it
		// moves.
		Vector3 dest = Manager.GetCoordTransform(m_Coord).TransformPoint(m_LocalPosition);
		CreatedObject.EffectObject.transform.position = Vector3.Lerp(m_Origin, dest, t);
		if (Mathf.Abs(m_ParabolaHeight) > 0.0f)
		{
			// Adds sin(lerp(0, pi, t^power)) * height: with power 1 and t 0.5 this is sin(pi/2),
			// the full height, and it returns to zero at both ends.
			CreatedObject.EffectObject.transform.position += Vector3.up * Mathf.Sin(Mathf.Lerp(0.0f, 180.0f * Mathf.Deg2Rad, Mathf.Pow(t, m_Power))) * m_ParabolaHeight;
		}
		if (m_Rotate)
		{
			// Points the object's local +X axis along the last frame's movement.
			CreatedObject.EffectObject.transform.rotation = Quaternion.FromToRotation(Vector3.right, CreatedObject.EffectObject.transform.position - m_LastPos);
		}
		
		// Must run after the position is final for this frame, or the next rotation would use a
		// stale delta.
		m_LastPos = CreatedObject.EffectObject.transform.position;
	}
	protected void OnDestroy()
	{
		// Manager is checked as well because the destination comes from a coordinate transform it
		// supplies.
		if (CreatedObject != null && CreatedObject.EffectObjectAvailable && Manager != null)
			CreatedObject.EffectObject.transform.position = Manager.GetCoordTransform(m_Coord).TransformPoint(m_LocalPosition);
	}

}

// 이펙트 오브젝트 삭제
public class EffectObjectRemove : EffectControlObject
{
	/// <summary>
	/// Acts once and removes itself in the same call, so OnUpdate is never needed.
	/// </summary>
	protected override bool OnStart()
	{
		if (CreatedObject != null)
			Destroy(CreatedObject);
		Destroy(this);
		return true;
	}
}

// 이펙트 오브젝트 회전
public class EffectObjectRotate : EffectControlObject
{
	/// <summary>
	/// Duration in seconds, from milliseconds.
	/// </summary>
	protected float m_Time;
	protected Coord m_Coord;
	/// <summary>
	/// Euler angles in degrees, taken directly from the integer params.
	/// </summary>
	protected Vector3 m_From;
	protected Vector3 m_To;
	/// <summary>
	/// When set, the Z angles of both ends are negated for objects whose X scale is negative.
	/// </summary>
	protected bool m_Mirror;

	public override void SetData(EffectControlObject.Arguments args)
	{
		base.SetData(args);
		m_Time = args.Setting.nParam[0] / 1000.0f;
		m_Coord = (Coord)args.Setting.nParam[1];
		m_From = new Vector3(args.Setting.nParam[2], args.Setting.nParam[3], args.Setting.nParam[4]);
		m_To = new Vector3(args.Setting.nParam[5], args.Setting.nParam[6], args.Setting.nParam[7]);
		m_Mirror = args.Setting.nParam[8] > 0;
	}

	protected override bool OnStart()
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return true;
		}
		if (m_Mirror)
		{
			if (CreatedObject.EffectObject.transform.localScale.x < 0.0f)
			{
				// Negating Z makes the rotation turn the other way for an object flipped
				// horizontally.
				m_From = new Vector3(m_From.x, m_From.y, -m_From.z);
				m_To = new Vector3(m_To.x, m_To.y, -m_To.z);
			}
		}
		return true;
	}
	protected override void OnUpdate(float time)
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return;
		}
		if (time > m_Time)
		{
			Destroy(this);
			return;
		}
		Transform tr = Manager.GetCoordTransform(m_Coord);
		// The interpolated Euler offset is composed with the coordinate transform's current
		// rotation, so the result follows that transform if it turns.
		CreatedObject.EffectObject.transform.rotation = Quaternion.Euler(Vector3.Lerp(m_From, m_To, time / m_Time)) * tr.rotation;
	}

	protected void OnDestroy()
	{
		if (CreatedObject != null && CreatedObject.EffectObjectAvailable && Manager != null)
		{
			Transform tr = Manager.GetCoordTransform(m_Coord);
			// Applies the end angle so the final orientation holds whether or not the last frame
			// landed exactly on m_Time.
			CreatedObject.EffectObject.transform.rotation = Quaternion.Euler(m_To) * tr.rotation;
		}
	}
}

// 이펙트 오브젝트 크기변경
public class EffectObjectScale : EffectControlObject
{
	protected float m_Time;
	protected Vector3 m_Begin;
	protected Vector3 m_End;

	public override void SetData(EffectControlObject.Arguments args)
	{
		base.SetData(args);
		// Scales are given in percent: 150 becomes 1.5.
		m_Time = args.Setting.nParam[0] / 1000.0f;
		m_Begin = new Vector3(args.Setting.nParam[1] / 100.0f, args.Setting.nParam[2] / 100.0f, args.Setting.nParam[3] / 100.0f);
		m_End = new Vector3(args.Setting.nParam[4] / 100.0f, args.Setting.nParam[5] / 100.0f, args.Setting.nParam[6] / 100.0f);
	}

	protected override bool OnStart()
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return true;
		}
		// Both ends are made relative to the object's initial scale: a 2x initial scale and 150
		// percent give 3x.
		m_Begin = Vector3.Scale(m_Begin, CreatedObject.m_InitScale);
		m_End = Vector3.Scale(m_End, CreatedObject.m_InitScale);

		// Set immediately so the object does not show its old scale for a frame before OnUpdate
		// runs.
		CreatedObject.EffectObject.transform.localScale = m_Begin;
		return true;
	}
	protected override void OnUpdate(float time)
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return;
		}
		if (time > m_Time)
		{
			Destroy(this);
			return;
		}
		CreatedObject.EffectObject.transform.localScale = Vector3.Lerp(m_Begin, m_End, time / m_Time);
	}

	protected void OnDestroy()
	{
		if (CreatedObject != null && CreatedObject.EffectObjectAvailable)
			CreatedObject.EffectObject.transform.localScale = m_End;
	}
}

// 이펙트 오브젝트 좌표 설정
public class EffectObjectAttach : EffectControlObject
{
	/// <summary>
	/// Name of an event that keeps the attachment alive past m_Time; empty means no event is
	/// awaited.
	/// </summary>
	protected string m_TilEvent = string.Empty;

	protected float m_Time;
	protected Coord m_Coord;
	protected bool m_Mirror;
	protected float m_LastScale_x;
	/// <summary>
	/// Object position expressed in the coordinate transform's local space at start; re-applied
	/// each frame so the object rides along with that transform.
	/// </summary>
	protected Vector3 m_LocalPosition;

	public override void SetData(EffectControlObject.Arguments args)
	{
		base.SetData(args);
		m_TilEvent = args.Setting.pParam;
		m_Time = args.Setting.nParam[0] / 1000.0f;
		m_Coord = (Coord)args.Setting.nParam[1];
		m_Mirror = args.Setting.nParam[1] > 0;
	}
	protected override bool OnStart()
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return true;
		}

		Transform tr = Manager.GetCoordTransform(m_Coord);
		// Captures the offset relative to the coordinate, not a fixed parameter, so the object
		// keeps wherever it already was relative to it.
		m_LocalPosition = tr.InverseTransformPoint(CreatedObject.EffectObject.transform.position);
		// Remembered so a later sign change of the coordinate's X scale can be detected.
		m_LastScale_x = tr.localScale.x;
		return true;
	}

	public override void TriggerEvent(string e)
	{
        base.TriggerEvent(e);
		if (m_TilEvent != string.Empty && m_TilEvent == e && enabled)
		{
			// If we were already attached but we got an event that expects an attachment,
			// enlarge the attachment time. This will enable us to wait for the end of the event
			// to detach it.
			m_Time += (Time.time - StartTime);
		}
		// Once the awaited event arrives it is cleared, so the time limit in OnUpdate applies
		// again.
		if (m_TilEvent == e)
			m_TilEvent = string.Empty;
	}
	protected override void OnUpdate(float time)
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return;
		}
		// While an event is still awaited the duration is ignored and the object stays attached.
		if (time > m_Time && m_TilEvent == string.Empty)
		{
			Destroy(this);
			return;
		}

		Transform tr = Manager.GetCoordTransform(m_Coord);
		CreatedObject.EffectObject.transform.position = tr.TransformPoint(m_LocalPosition);
		if (m_Mirror)
		{
			// Any change of the coordinate's X scale, not only a sign change, flips the object's
			// own X scale once.
			if (m_LastScale_x != tr.localScale.x)
			{
				m_LastScale_x = tr.localScale.x;
				CreatedObject.EffectObject.transform.localScale = new Vector3(CreatedObject.EffectObject.transform.localScale.x * -1, CreatedObject.EffectObject.transform.localScale.y, CreatedObject.EffectObject.transform.localScale.z);
			}
		}
	}
}

// 이펙트 오브젝트 투명도 설정
public class EffectObjectFade : EffectControlObject
{
	protected float m_Time;
	protected Color m_Begin;
	protected Color m_End;
	/// <summary>
	/// Materials whose _Color alpha is driven; filled in OnStart from CreatedObject.
	/// </summary>
	protected List<Material> m_Mats = new List<Material>();

	public override void SetData(EffectControlObject.Arguments args)
	{
		base.SetData(args);
		m_Time = args.Setting.nParam[0] / 1000.0f;
		// Alpha comes from a byte: 128 gives about 0.5. Only values 0 to 255 map directly, since a
		// larger int wraps when cast.
		m_Begin = new Color32(255, 255, 255, (byte)args.Setting.nParam[1]);
		m_End = new Color32(255, 255, 255, (byte)args.Setting.nParam[2]);
	}

	protected override bool OnStart()
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return true;
		}

		m_Mats = CreatedObject.GetMaterials();
		foreach (var m in m_Mats)
		{
			// Starting alpha is applied right away so the first frame already shows it.
			m.SetColor("_Color", m_Begin);
		}
		return true;
	}
	protected override void OnUpdate(float time)
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return;
		}
		if (time > m_Time)
		{
			Destroy(this);
			return;
		}
		// RGB stays white throughout; only alpha changes, which the material multiplies in.
		Color c = Color.Lerp(m_Begin, m_End, time / m_Time);
		foreach (var m in m_Mats)
			m.SetColor("_Color", c);
	}

	protected void OnDestroy()
	{
		if (CreatedObject != null && CreatedObject.EffectObjectAvailable)
		{
			foreach (var m in m_Mats)
				m.SetColor("_Color", m_End);
		}
	}
}

// 좌표로 추적하여 이동
public class EffectObjectTrace : EffectControlObject
{
	/// <summary>
	/// Event sent to the Manager when the object reaches its target; empty sends nothing.
	/// </summary>
	protected string m_TriggerEvent = string.Empty;

	/// <summary>
	/// Speed in world units per second, so duration depends on distance rather than a fixed time.
	/// </summary>
	protected float m_Speed;
	protected Coord m_Coord;
	protected Vector3 m_LocalPosition;
	protected bool m_Rotate;
	protected float m_ParabolaHeight;
	protected float m_Power;

	protected Vector3 m_Origin;
	protected Vector3 m_LastPos;

	public override void SetData(EffectControlObject.Arguments args)
	{
		base.SetData(args);
		m_TriggerEvent = args.Setting.pParam;
		m_Speed = args.Setting.nParam[0];
		m_Coord = (Coord)args.Setting.nParam[1];
		m_LocalPosition = new Vector3(args.Setting.nParam[2], args.Setting.nParam[3], args.Setting.nParam[4]);
		m_Rotate = !(args.Setting.nParam[5] == 0);
		m_ParabolaHeight = args.Setting.nParam[6];
		m_Power = _EFFECT_.GetPower(args.Setting.nParam[7]);
	}

	protected override bool OnStart()
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return true;
		}

		m_Origin = CreatedObject.EffectObject.transform.position;
		m_LastPos = m_Origin;

		if (m_Rotate)
		{
			// Faces the initial target at once, since no movement delta exists yet on the first
			// frame.
			Vector3 dest = Manager.GetCoordTransform(m_Coord).TransformPoint(m_LocalPosition);
			CreatedObject.EffectObject.transform.rotation = Quaternion.FromToRotation(Vector3.right, dest - m_LastPos);
		}
		return true;
	}
	protected override void OnUpdate(float time)
	{
		if (CreatedObject == null || !CreatedObject.EffectObjectAvailable)
		{
			Destroy(this);
			return;
		}
		Vector3 dest = Manager.GetCoordTransform(m_Coord).TransformPoint(m_LocalPosition);

		// Progress is distance travelled over current distance: with speed 10, time 0.5 and
		// distance 10, t is 0.5.
		float t = m_Speed * time / Vector3.Distance(m_Origin, dest);
		if (t > 1.0f && m_TriggerEvent != string.Empty)
		{
			// The event fires before the component destroys itself, so listeners see the arrival
			// first.
			Manager.TriggerEvent(m_TriggerEvent);
		}
		if (t > 1.0f)
		{
			Destroy(this);
			return;
		}

		CreatedObject.EffectObject.transform.position = Vector3.Lerp(m_Origin, dest, t);
		if (m_ParabolaHeight != 0.0f)
			CreatedObject.EffectObject.transform.position += Vector3.up * Mathf.Sin(Mathf.Lerp(0.0f, 180.0f * Mathf.Deg2Rad, Mathf.Pow(t, m_Power))) * m_ParabolaHeight;
		if (m_Rotate)
		{
			CreatedObject.EffectObject.transform.rotation = Quaternion.FromToRotation(Vector3.right, CreatedObject.EffectObject.transform.position - m_LastPos);
		}
		m_LastPos = CreatedObject.EffectObject.transform.position;
	}

	protected void OnDestroy()
	{
		if (CreatedObject != null && CreatedObject.EffectObjectAvailable && Manager != null)
		{
			// Snaps to the target's current position and, if rotating, faces along the final step.
			CreatedObject.EffectObject.transform.position = Manager.GetCoordTransform(m_Coord).TransformPoint(m_LocalPosition);
			if (m_Rotate)
			{
				CreatedObject.EffectObject.transform.rotation = Quaternion.FromToRotation(Vector3.right, CreatedObject.EffectObject.transform.position - m_LastPos);
			}
		}
	}
}

// trail effect를 붙인다.
public class EffectObjectTrail : EffectControlObject
{
	protected string m_Path = string.Empty;

	protected Vector3 m_LocalPosition;
	protected float m_FadeTime;
	protected float m_StartWidth;
	protected float m_EndWidth;
	protected Color m_Color;
	protected float m_FadePower;
	
	/// <summary>
	/// Trail object owned by this component; it is parented to this component's transform.
	/// </summary>
	protected LocusTrail m_Trail;

	public override void SetData(EffectControlObject.Arguments args)
	{
		base.SetData(args);
		m_Path = args.Setting.pParam;
		m_LocalPosition = new Vector3(args.Setting.nParam[0], args.Setting.nParam[1], args.Setting.nParam[2]);
		m_FadeTime = args.Setting.nParam[3] / 1000.0f;
		m_StartWidth = args.Setting.nParam[4];
		m_EndWidth = args.Setting.nParam[5];
		m_Color = Colors.FromUInt32((uint)args.Setting.nParam[6]);
		m_FadePower = _EFFECT_.GetPower(args.Setting.nParam[7]);
	}
	protected override bool OnStart()
	{
		if (CreatedObject != null && CreatedObject.EffectObjectAvailable)
		{
			m_Trail = new GameObject("Trail").AddComponent<LocusTrail>();
			// Placed on the stage camera's layer so that camera renders it.
			m_Trail.gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
			m_Trail.transform.parent = this.transform;

			m_Trail.m_Material = DataLoadManager.Instance.LoadAsMaterial(m_Path);
			// The trail follows the effect object's transform; clearing this field later detaches
			// it.
			m_Trail.m_Transform = CreatedObject.EffectObject.transform;
			m_Trail.m_LocalPosition = m_LocalPosition;
			m_Trail.m_FadeTime = m_FadeTime;
			m_Trail.m_StartWidth = m_StartWidth;
			m_Trail.m_EndWidth = m_EndWidth;
			m_Trail.m_Color = m_Color;
			m_Trail.m_FadePower = m_FadePower;
		}
		return true;
	}
	protected override void OnUpdate(float time)
	{
		// Once the trail object is gone, this component has nothing left to manage and removes
		// itself.
		if (m_Trail == null)
		{
			Destroy(this);
			return;
		}
	}

	public override IEnumerator Interrupt()
	{
		// If it never started or is already disabled, it is simply removed with no wait.
		if (!m_bStarted || !enabled)
		{
			Destroy(this);
			yield break;
		}
		if (m_Trail != null)
		{
			m_Trail.m_Transform = null;
		}
		// Waits until Unity reports the trail destroyed, which is what lets it finish fading after
		// being detached.
		yield return new WaitWhile(() => m_Trail != null);
	}

	protected void OnDestroy()
	{
		if (m_Trail != null)
		{
			// Detaches rather than destroys the trail, leaving it to end on its own.
			m_Trail.m_Transform = null;
		}
	}
}
