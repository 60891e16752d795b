/*
 * Builds a pet character on the stage from server pet data and keeps its display in step. Create
 * checks the data and adds the component to a new GameObject, then SetData loads the model and
 * info panel and, when a tint color is configured, swaps in tinted copies of materials. Tinted
 * copies are cached statically per source material, pet id and color, with a list per material of
 * the pets using it. HP and MP go to the floating panel and, for the player's own pet, to the
 * shared player parameters and PetInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Network.Protocols;

/// <summary>
/// 主场景的宠物
/// </summary>
public class StagePet : StageChar
{
	//----------------------------------------------------------------------
	//
	//  Methods
	//
	//----------------------------------------------------------------------

	/// <summary>
	/// 宠物模型材质
	/// </summary>
	private readonly List<Material> Materiallist = new List<Material>();
	
	#region [偏色材质]

	/// <summary>
	/// 偏色材质集合(Key:材质名，Value：材质)
	/// </summary>
	protected static IDictionary<string, Material> g_BiasMaterials = new Dictionary<string, Material>();

	/// <summary>
	/// 偏色材质引用集合
	/// </summary>
	protected static IDictionary<Material, List<StagePet>> g_BiasMaterialsReference = new Dictionary<Material, List<StagePet>>();

	#endregion

	//----------------------------------------------------------------------

	public TELRELIN.Network.Protocols.M2C_Pet m_Pet;

	//----------------------------------------------------------------------

	protected MonsterInfo m_Info;

	//----------------------------------------------------------------------

	public static StagePet Create(GameObject parent, M2C_Pet data)
	{
		// Missing pet config or a dead flag yields null instead of an object, so callers must
		// check the result.
		if (data.PetData == null || (data.flag & M2C_Char.FLAG_DEAD) != 0)
		{
			Logger.Instance.Warning("Create stage pet#{0} but setting empty.", data.pet);
			return null;
		}

		StagePet obj = new GameObject().AddComponent<StagePet>();
		obj.name = data.PetData.pName;
		obj.transform.parent = parent.transform;
		obj.gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
		// SetData has to run before SetHP and SetMP, because it creates m_Info and m_Model, which
		// they use.
		obj.SetData(data);
		//获取宠物数据
		if (TELRELIN.Data.PlayerParams.Instance.m_PetAttrib != null && TELRELIN.Data.PlayerParams.Instance.m_PetAttrib.id == data.mobility.id)
		{
			obj.SetHP(TELRELIN.Data.PlayerParams.Instance.m_PetAttrib.hp, TELRELIN.Data.PlayerParams.Instance.m_PetAttrib.max_hp);
			obj.SetMP(TELRELIN.Data.PlayerParams.Instance.m_PetAttrib.mp);
		}
		return obj;
	}

	public void SetData(M2C_Pet data)
	{
		m_Pet = data;
		m_Range = m_Pet.PetData.fRange;
		m_Model = DataLoadManager.Instance.LoadComponent<Animation>(m_Pet.PetData.pModel, true);
		m_Model.transform.parent = transform;
		m_Model.transform.localPosition = Vector3.zero;
		ModelScaleRate = m_Pet.PetData.fPetModelScale;
		ForeachRenderer(StageObj.AppendOutlineShader);

		CreateInfo();
		base.SetData(data);
		//读取配表偏色
		if (m_Pet.PetData.uColor != 0)
		{
			ForeachRenderer(delegate(Renderer r)
			{
				// Materiallist accumulates across all renderers, so start marks where this
				// renderer's entries begin. For example, after a first renderer adds 2 materials,
				// the second renderer starts at 2 and gets only its own slice back.
				int start = Materiallist.Count;
				for (int i = 0; i < r.sharedMaterials.Length; i++)
				{
					// Only materials with this shader get a tinted copy; all others are kept as
					// they are.
					if (r.sharedMaterials[i].shader.name == "FY/NpcGeometry")
					{
						Materiallist.Add(GetBiasMaterial(r.sharedMaterials[i]));
					}
					else
					{
						Materiallist.Add(r.sharedMaterials[i]);
					}

				}
				r.sharedMaterials = Materiallist.GetRange(start, Materiallist.Count - start).ToArray();
			});
			StartCoroutine(PetInfo3DMaterial());
		}
	}

	protected Material GetBiasMaterial(Material src)
	{
		// For color 0xFF0000 the suffix is "FF0000", so the same source with another color or pet
		// id gets its own cached material.
		string material_key = src.name + "_" + m_Pet.PetData.id + "_" + m_Pet.PetData.uColor.ToString("X");

		Material dest;
		if (!g_BiasMaterials.TryGetValue(material_key, out dest))
		{
			dest = new Material(src);
			dest.name = src.name;
			dest.SetColor("_BiasColor", Colors.FromUInt32(m_Pet.PetData.uColor));
			g_BiasMaterials.Add(material_key, dest);
		}

		List<StagePet> list;
		if (!g_BiasMaterialsReference.TryGetValue(dest, out list))
		{
			list = new List<StagePet>();
			g_BiasMaterialsReference.Add(dest, list);
		}

		// Finds the first slot that holds this pet or is null, claiming a null slot for this pet,
		// and appends if none is found.
		int i = 0;
		for (; i < list.Count; i++)
		{
			if (list[i] == null)
				list[i] = this;
			if (list[i] == this)
				break;
		}
		if (i >= list.Count)
			list.Add(this);

		// Clears any later duplicates so each pet appears at most once per material.
		i += 1;
		for (; i < list.Count; i++)
		{
			if (list[i] == this)
				list[i] = null;
		}

		return dest;
	}

	//创建信息面板
	public override void CreateInfo()
	{
		if (m_Info == null)
		{
			m_Info = DataLoadManager.Instance.LoadComponent<MonsterInfo>("Stage/MonsterInfo", true);
			m_Info.transform.parent = transform;
			m_Info.m_NameText.text = m_Pet.PetData.pName;
		}
	}

	public override void SetHP(int hp, int max_hp)
	{
		// With a panel present, hp of zero or less destroys the panel and returns early. Because
		// of that, the model is hidden at zero hp only when there is no panel.
		if (hp <= 0 && m_Info != null)
		{
			Object.Destroy(m_Info.gameObject);
			return;
		}
		if (m_Info != null)
		{
			// The panel takes a fraction, e.g. hp 30 of max_hp 120 gives 0.25.
			m_Info.SetHP(hp / (float)max_hp);
		}
		if (hp == 0) m_Model.SetActive(false);
		// Mirrors values only when this pet is the player's own pet.
		if (TELRELIN.Data.PlayerParams.Instance.m_PetAttrib != null && TELRELIN.Data.PlayerParams.Instance.m_PetAttrib.id == id)
		{
			TELRELIN.Data.PlayerParams.Instance.m_PetAttrib.hp = hp;
			TELRELIN.Data.PlayerParams.Instance.m_PetAttrib.max_hp = max_hp;
			if (PetInfo.g_Instance != null)
			{
				PetInfo.g_Instance.SetHP(TELRELIN.Data.PlayerParams.Instance.m_PetAttrib);
			}
		}
	}

	public override void SetMP(int mp)
	{
		if (TELRELIN.Data.PlayerParams.Instance.m_PetAttrib != null && TELRELIN.Data.PlayerParams.Instance.m_PetAttrib.id == id)
		{
			TELRELIN.Data.PlayerParams.Instance.m_PetAttrib.mp = mp;
			if (PetInfo.g_Instance != null)
			{
				PetInfo.g_Instance.SetMP(TELRELIN.Data.PlayerParams.Instance.m_PetAttrib);
			}
		}
	}

	protected override void LoadAnim(string anim)
	{
		if (anim == "fp")
		{
			// Only "fp" is set to loop; any other name is left unchanged.
			m_Model["fp"].wrapMode = WrapMode.Loop;
		}
	}
	public override IEnumerator Fadeout()
	{
		// The base fade runs as its own coroutine, so this one ends at once while the panel is
		// removed immediately.
		StartCoroutine(base.Fadeout());
		if (m_Info != null)
		{
			Object.Destroy(m_Info.gameObject);
		}
		yield break;
	}

	private IEnumerator PetInfo3DMaterial()
	{
		// Polls every fixed update until the PetInfo panel exists.
		while (PetInfo.g_Instance == null)
		{
			yield return new WaitForFixedUpdate();
		}
		PetInfo.g_Instance.m_MaterialList.Clear();
		// Hands over this pet's list itself rather than a copy, so PetInfo reads the tinted
		// materials.
		PetInfo.g_Instance.m_MaterialList = Materiallist;
		PetInfo.g_Instance.Pet3DMaterial();
	}
}
