/*
 * Shows the name of a spell being aimed and routes the player's next click to a cast request.
 * Create keeps one instance in g_Instance, and SetData narrows the stage UI camera's event mask to
 * the layers that suit the spell's target type. StageClick and ClickStageChar post the cast packet
 * when the click fits, and both then call Detach, which restores the default mask, clears the
 * static instance, fades the labels for one second and destroys the object. OnDestroy also
 * restores the mask, so it is reset however the object goes away.
 */
using UnityEngine;
using System.Collections;

using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

using TELRELIN.Game;
using TELRELIN.Game.MagicSystem;

public class MagicInfo : MonoBehaviour
{
	public static MagicInfo g_Instance;
	
	public UILabel m_NameText;
	public UISprite m_Background;
	public _MAGIC_ m_MagicData;
	
	protected StageChar m_Char;
	
	public static MagicInfo Create(_MAGIC_ magic = null)
	{
		// Only one aiming prompt exists at a time; an older one is destroyed before its
		// replacement loads.
		if (g_Instance != null)
			Destroy(g_Instance.gameObject);
		
		g_Instance = DataLoadManager.Instance.LoadComponent<MagicInfo>("Stage/MagicInfo");
		g_Instance.transform.parent = StageSelf.g_Instance.transform;
		NGUITools.SetLayer(g_Instance.gameObject, Cameras.Instance.CameraStageUI.gameObject.layer);
		
		if (magic != null)
			g_Instance.SetData(magic);
		
		return g_Instance;
	}
	
	protected void Start()
	{
		m_Char = NGUITools.FindInParents<StageChar>(gameObject);
	}
	
	public void SetData(_MAGIC_ magicdata)
	{
		m_MagicData = magicdata;
		
		m_NameText.text = m_MagicData.pName;
		
		UICamera camera = Cameras.Instance.UICameraStage;
		
		if (m_MagicData.target == MagicTarget.POS)
		{
			// Position spells take clicks only on the Stage layer, so characters can't be picked.
			camera.eventReceiverMask = 1 << LayerMask.NameToLayer("Stage");
		}
		else if (m_MagicData.target == MagicTarget.ENEMY)
		{
			System.Func<StageChar, bool> IsEnemy = (c) => (c != null
			                                               && c.enabled
			                                               && c.GetComponent<Collider>()
			                                               && c.GetComponent<Collider>().enabled
			                                               && c.m_bEnemy);
			StageSelf stageSelf = StageSelf.g_Instance;
			
			// When the last target is still an enabled, clickable enemy, or auto battle is on, the
			// cast goes out at once without waiting for a click; with auto battle and no last
			// target, ClickStageChar returns false and the prompt is left waiting.
			if ((stageSelf.LastCastTarget != null && IsEnemy(stageSelf.LastCastTarget))
			    || StageMenu.Instance.AutoBattle)
			{
				ClickStageChar(stageSelf.LastCastTarget);
			}
			else
			{
				camera.eventReceiverMask = 1 << LayerMask.NameToLayer("Stage") | 1 << LayerMask.NameToLayer("Enemy");
			}
		}
		else if (m_MagicData.target == MagicTarget.FRIEND)
		{
			camera.eventReceiverMask = 1 << LayerMask.NameToLayer("Stage") | 1 << LayerMask.NameToLayer("Friend");
		}
		else
		{
			// SELF and any other type need no click, so the prompt just fades out.
			StartCoroutine(Detach());
		}
	}
	
	public bool StageClick(Vector3 point)
	{
		if (m_MagicData != null && m_MagicData.target == MagicTarget.POS)
		{
			NetworkTask.PostPacket(
				new C2M_CastPos
				{
					magic = m_MagicData.id,
					pos = new Vector(point.x, point.z)
				}
			);
		}
		
		StartCoroutine(Detach());
		
		return true;
	}
	
	public bool ClickStageChar(StageChar c)
	{
		if (c == null)
			return false;
		
		if (m_MagicData == null)
		{
			TELRELIN.Logger.Instance.Warning("ClickStageChar on Magic data null");
			return false;
		}
		
		bool flag = true;
		
		// flag stays true only when an ENEMY spell hits an enemy, a FRIEND spell hits a non-enemy,
		// or the target type is none of those named here.
		if (m_MagicData.target == MagicTarget.POS
		    || m_MagicData.target == MagicTarget.SELF)
			flag = false;
		if (m_MagicData.target == MagicTarget.ENEMY && !c.m_bEnemy)
			flag = false;
		if (m_MagicData.target == MagicTarget.FRIEND && c.m_bEnemy)
			flag = false;
		
		if (m_MagicData.target == MagicTarget.CHARACTER
		    || m_MagicData.target == MagicTarget.MISSILE)
			flag = false;
		
		if (flag)
		{
			NetworkTask.PostPacket(
				new C2M_CastTarget
				{
					magic = m_MagicData.id,
					target = c.id
				}
			);
		}
		
		// Detaches even when nothing was sent, so a wrong click cancels the aim.
		StartCoroutine(Detach());
		
		return flag;
	}
	
	public IEnumerator Detach()
	{
		ResetStageCameraEventMask();
		
		// Clearing both at once lets Create build a new prompt and makes later clicks on this
		// fading one send nothing.
		g_Instance = null;
		m_MagicData = null;
		
		float time = Time.time, duration = 1.0f;
		float t;
		
		do
		{
			t = Time.time - time;
			// Alpha falls linearly from 1 to 0 over one second; the last frame can dip just below
			// 0 before the loop ends.
			m_NameText.alpha = 1 - t / duration;
			m_Background.alpha = 1 - t / duration;
			yield return null;
		} while (t < duration);
		
		UnityEngine.Object.Destroy(gameObject);
	}
	
	protected void Update()
	{
		// Without a StageChar parent the prompt stays where it was placed.
		if (m_Char != null)
		{
			Vector3 pos = m_Char.GetTopUIPosition();
			transform.position = new Vector3(Mathf.Floor(pos.x), Mathf.Floor(pos.y), 0.0f);
		}
	}
	
	void OnDestroy()
	{
		ResetStageCameraEventMask();
	}
	
	void ResetStageCameraEventMask()
	{
		// set to default
		Cameras.Instance.UICameraStage.eventReceiverMask = 1 << LayerMask.NameToLayer("Stage")
			| 1 << LayerMask.NameToLayer("Friend")
			| 1 << LayerMask.NameToLayer("Enemy");
	}
}
