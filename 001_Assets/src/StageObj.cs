/*
 * Base component for objects on the stage, holding an id, a height that subclasses override, and
 * empty hooks for data and name. Static helpers add an outline material to a renderer and turn
 * stage world points into UI points. Instance helpers use that mapping for top, bottom and offset
 * positions, and find the nearest object of a type behind this one under the mouse.
 */
using TELRELIN;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using UnityEngine;
using TELRELIN.Utilities;

/// <summary>
/// 场景上物件
/// </summary>
public class StageObj : MonoBehaviour {
	public long id;

	/// <summary>
	/// 在指定的渲染器中追加 Outline Shader 之材質
	/// </summary>
	/// <param name="r">相對應的渲染器</param>
	public static void AppendOutlineShader(Renderer r) {
		Material outlineMaterial = null;

		var outlineShaderSetting = GameMainObject.Instance.EffectSystem.OutlineShader;
		// The effect setting picks the outline material to add; None leaves the renderer as it is
		// and unknown values throw.
		switch(outlineShaderSetting) {
		case OutlineShader.TELRELIN :
			outlineMaterial = MaterialExtension.OutlineMaterial;
			break;
		case OutlineShader.FY_Simple :
			outlineMaterial = MaterialExtension.OutlineFySimple;
			break;
		case OutlineShader.OutlinedDiffuse3 :
			outlineMaterial = MaterialExtension.OutlineDiffuse3;
			break;
		case OutlineShader.None :
			return;	// 直接返回，不用往下执行
		default :
			throw new ArgumentException("Unknow OutlineShader type: " + outlineShaderSetting);
		}

		var newMaterials = r.sharedMaterials;
		var count = newMaterials.Length;
		// Each call adds another slot, so two calls on one renderer add the material twice.
		Array.Resize(ref newMaterials, count + 1);
		newMaterials[count] = outlineMaterial;
		r.sharedMaterials = newMaterials;
	}

	public virtual IEnumerator Fadeout()
	{
		// The base fadeout destroys the object at once, without waiting any frames.
		Destroy(gameObject);
		yield break;
	}

    /// <summary>
    /// 身高
    /// </summary>
    public virtual float Height { get { return 0; } }

	/// <summary>
	/// 设置数据
	/// </summary>
	public virtual void SetData()
	{
		// 空方法
	}

	/// <summary>
	/// 设置名字
	/// </summary>
	public virtual void SetName()
	{
		// 空方法
	}

	/// <summary>
	/// 取得后个obj
	/// </summary>
	/// <typeparam name="T">T</typeparam>
	/// <returns>T，不存在时为 null</returns>
	public T FirstBackObjOrNull<T>() where T: StageObj
	{
		var camera = Cameras.Instance.CameraStage;
		var ray = camera.ScreenPointToRay(Input.mousePosition);
		var uicamera = Cameras.Instance.UICameraStage;
		// The ray uses the UI camera's range when it is positive, or else the stage camera's clip
		// depth.
		var distance = (uicamera.rangeDistance > 0.0f) ? (uicamera.rangeDistance) : (camera.farClipPlane - camera.nearClipPlane);
		var selfPosition = transform.position;
		var result = Physics.RaycastAll(ray, distance).Select(rh =>
		{
			T obj = rh.collider.GetComponent<T>();
			return new { Obj = obj, Position = rh.transform.position };
		}).Where(x =>
		{
			// Only hits that carry T and lie further along z than this object count, and the
			// nearest in z wins; with this object at z 5 and hits at 3, 8 and 12, the hit at 8 is
			// returned.
			return x.Obj != null && x.Position.z > selfPosition.z;
		}).OrderBy(x =>
		{
			return x.Position.z;
		}).FirstOrDefault();
		return (result == null) ? null : result.Obj;
	}

	/// <summary>
	/// 获取显示座标
	/// </summary>
	/// <returns>Vector3</returns>
	public Vector3 GetTopUIPosition()
	{
		return StageToUIPoint(transform.position + Vector3.up * (Height));
	}

	/// <summary>
	/// 获取显示座标
	/// </summary>
	/// <returns>Vector3</returns>
	public Vector3 GetBottomUIPosition()
	{
		return StageToUIPoint(transform.position);
	}

	/// <summary>
	/// 获取显示座标
	/// </summary>
	/// <returns>Vector3</returns>
	public Vector3 GetObjectUIPosition(Vector3 pos)
	{
		return StageToUIPoint(transform.position + pos);
	}

	/// <summary>
	/// 场景座标转换到 ui 座标
	/// </summary>
	/// <param name="stage_position">场景座标</param>
	/// <returns>ui 座标</returns>
	public static Vector3 StageToUIPoint(Vector3 stage_position)
	{
		var pos = Cameras.Instance.CameraStage.WorldToScreenPoint(stage_position);
		// A stage world point goes to a screen point through the stage camera and back to a world
		// point through the stage UI camera, with the screen z kept as depth.
		return Cameras.Instance.CameraStageUI.ScreenToWorldPoint(pos);
	}
}
