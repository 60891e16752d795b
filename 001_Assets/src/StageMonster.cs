/*
 * Creates and updates a monster on the stage. Create clones a hidden template, then names, parents
 * and layers the clone. SetData loads the model, adds the outline material and sets scale and
 * range, and when the monster has a color it swaps "FY/NpcGeometry" materials for recolored
 * copies. These copies are shared through two static caches, one by key and one that lists each
 * copy's monsters, and OnDestroy destroys a copy once no living monster uses it. The class also
 * keeps the HP bar and the quest info object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using UnityEngine;

/// <summary>
/// 怪物状态
/// </summary>
public class StageMonster : StageChar {
	public _MONSTER_ m_MonsterData;
	private MonsterQuestInfo m_QuestInfo;
	protected MonsterInfo m_Info;

	/// <summary>
	/// 名字与变色材质之间的缓存
	/// </summary>
	protected static readonly IDictionary<string, Material> g_BiasMaterials =
		new Dictionary<string, Material>();
	/// <summary>
	/// 变色材质与使用该材质的怪物之间的缓存，所有使用者都不存在时会被删除
	/// 用于解决多个对象使用一个材质的情况
	/// </summary>
	protected static readonly IDictionary<Material, List<StageMonster>> g_BiasMaterialsReference =
		new Dictionary<Material, List<StageMonster>>();

	/// <summary>
	/// 给材质改色提供缓存使用的 key-string 拼接缓存
	/// </summary>
	protected static readonly StringBuilder MaterialKeyBuilder = new StringBuilder();

	/// <summary>
	/// 创建怪物模版
	/// </summary>
	private static StageMonster Template {
		get {
			if(_Template != null) {
				return _Template;
			}
			// Built once and kept inactive, so clones start inactive until Create activates them.
			_Template = new GameObject("StageMonsterTemplate").AddComponent<StageMonster>();
			_Template.gameObject.SetActive(false);
			return _Template;
		}
	}
	private static StageMonster _Template;

	/// <summary>
	/// 创建怪物
	/// </summary>
	/// <param name="parent">父游戏对象</param>
	/// <param name="data">协议数据</param>
	/// <returns>StageMonster实例</returns>
	public static StageMonster Create(GameObject parent, M2C_Monster data)
	{
		// Without monster settings nothing is created and the caller gets null.
		if(data.MonsterData == null) {
			Logger.Instance.Warning("Create stage monster#{0} but setting empty.", data.monster);
			return null;
		}

	    var monster = Template.Duplicate(false);
	    monster.SetActive(true);
	    monster.name = string.Format("{0}#{1}~{2}", data.MonsterData.pName, data.MonsterData.id, data.mobility.id);
		monster.transform.parent = parent.transform;
		// Uses the stage camera's layer so that camera renders the monster.
		monster.gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
		monster.SetData(data);
		monster.SetName();
		return monster;
	}

	/// <summary>
	/// 设置怪物数据
	/// </summary>
	/// <param name="data">协议数据</param>
	public void SetData(M2C_Monster data)
	{
		m_MonsterData = data.MonsterData;
		m_Range = m_MonsterData.fRange;

		// 模型
		m_Model = DataLoadManager.Instance.LoadModel(m_MonsterData.pModel, true).GetComponent<UnityEngine.Animation>();
		m_Model.transform.parent = transform;
		m_Model.transform.localPosition = Vector3.zero;
		m_Model.SetActive(true);
		ForeachRenderer(StageObj.AppendOutlineShader);
		// The setting is in thousandths, so 1500 gives 1.5.
		ModelScaleRate = m_MonsterData.ModelScaleRate / 1000.0f;

		base.SetData(data);
		SetName();

		// A uColor of 0 leaves the shared materials unchanged.
		if(m_MonsterData.uColor != 0) {
			ForeachRenderer(r => {
				var materials = new List<Material>();
				for(var i = 0; i < r.sharedMaterials.Length; i++) {
					// Only materials with this shader are recolored; the others, including the
					// appended outline material, are kept.
					if(r.sharedMaterials[i].shader.name == "FY/NpcGeometry") {
						materials.Add(GetBiasMaterial(r.sharedMaterials[i]));
					} else {
						materials.Add(r.sharedMaterials[i]);
					}
				}
				r.sharedMaterials = materials.ToArray();
			});
		}

		SetQuestInfo();
	}

	/// <summary>
	/// 获取材质在缓存链表中的键值
	/// </summary>
	/// <returns>键值</returns>
	protected static string GetCacheKey(Material src, _MONSTER_ setting)
	{
		var sb = MaterialKeyBuilder;
		sb.Length = 0;
		// The key joins the source material name, the model and the color in hex, so monsters with
		// the same model and color share one copy.
		return sb.Append(src.name)
			.Append('@')
			.Append(setting.pModel)
			.Append("C0x")
			.Append(setting.uColor.ToString("X"))
			.ToString();
	}

	/// <summary>
	/// 取得变色材质
	/// </summary>
	/// <param name="src">原始材质</param>
	/// <returns>材质</returns>
	protected Material GetBiasMaterial(Material src)
	{
		var key = GetCacheKey(src, m_MonsterData);
		Material ret;
		if(!g_BiasMaterials.TryGetValue(key, out ret)) {
			ret = new Material(src);
			// The copy keeps the source name, so GetCacheKey on the copy in OnDestroy rebuilds the
			// same key.
			ret.name = src.name;
			ret.SetColor("_BiasColor", Colors.FromUInt32(m_MonsterData.uColor));
			g_BiasMaterials.Add(key, ret);
		}

		List<StageMonster> refMonsters;
		if(!g_BiasMaterialsReference.TryGetValue(ret, out refMonsters)) {
			refMonsters = new List<StageMonster>();
			g_BiasMaterialsReference.Add(ret, refMonsters);
		}

		// 更新链表
		int i = 0;
		// Unity makes destroyed monsters compare equal to null, so their slots are reused; the
		// loop stops at the first free slot or at this monster's own slot.
		for(; i < refMonsters.Count; i++) {
			if(refMonsters[i] == null) {
				refMonsters[i] = this;
			}
			if(refMonsters[i] == this) {
				break;
			}
		}
		if(i >= refMonsters.Count) {
			refMonsters.Add(this);
		}
		// Later duplicates of this monster are cleared so that it appears only once.
		i++;
		for(; i < refMonsters.Count; i++) {
			if(refMonsters[i] == this) {
				refMonsters[i] = null;
			}
		}

		return ret;
	}

	/// <summary>
	/// 删除变色材质
	/// </summary>
	protected void OnDestroy()
	{
		ForeachRenderer(r => {
			for(var i = 0; i < r.sharedMaterials.Length; i++) {
				var material = r.sharedMaterials[i];
				List<StageMonster> refMonsters;
				// Materials missing from the reference cache, such as originals or the outline
				// material, are skipped.
				if(material == null || !g_BiasMaterialsReference.TryGetValue(material, out refMonsters)) {
					continue;
				}

				bool hasOther = false;
				for(int j = 0; j < refMonsters.Count; j++) {
					if(refMonsters[j] == this) {
						refMonsters[j] = null;
					} else if(refMonsters[j] != null) {
						hasOther = true;
					}
				}

				// Once the last user is gone, the copy is removed from both caches and destroyed,
				// and the next monster with this key builds a new one.
				if(!hasOther) {
					g_BiasMaterialsReference.Remove(material);
					g_BiasMaterials.Remove(GetCacheKey(material, m_MonsterData));
					Destroy(material);
				}
			}
		});
	}

	/// <summary>
	/// 死亡
	/// </summary>
	public override void Die()
	{
		// The collider is turned off so the dead monster no longer gets ray hits.
		GetComponent<BoxCollider>().enabled = false;
		base.Die();
	}

	/// <summary>
	/// 创建HP条
	/// </summary>
	public override void CreateInfo()
	{
		if(m_Info == null) {
			m_Info = MonsterInfo.Create(gameObject, m_MonsterData.pName, m_MonsterData.MainElement);
		}
	}

	/// <summary>
	/// HP变更
	/// </summary>
	/// <param name="hp">值</param>
	/// <param name="max_hp">最大值</param>
	public override void SetHP(int hp, int max_hp)
	{
		// HP at or below zero removes the bar.
		if(hp <= 0 && m_Info != null) {
			Destroy(m_Info.gameObject);
			return;
		}

		if(m_Info != null) {
			// The bar takes a ratio, so 250 of 1000 gives 0.25.
			m_Info.SetHP(hp / (float)max_hp);
		}
	}

	/// <summary>
	/// 创建任务信息
	/// </summary>
	public void SetQuestInfo()
	{
		if(m_QuestInfo == null) {
			m_QuestInfo = DataLoadManager.Instance.LoadUI<MonsterQuestInfo>("Stage/MonsterQuestInfo", true);
			m_QuestInfo.transform.parent = transform;
			// Placed 50 units from the monster along the stage camera's backward direction, toward
			// the camera.
			m_QuestInfo.transform.localPosition = Cameras.Instance.CameraStage.transform.rotation * (Vector3.forward * -50);
		}
	}

	/// <summary>
	/// 创建/销毁HP条
	/// </summary>
	public override void SetName()
	{
		// Called from both SetData and Create; CreateInfo makes the bar only once.
		if(GamePrefs.ShowMobName) {
			CreateInfo();
		} else if(m_Info != null) {
			Destroy(m_Info.gameObject);
		}
	}

	/// <summary>
	/// 为怪物做单独的加载调整
	/// </summary>
	/// <param name="anim">动画名</param>
	protected override void LoadAnim(string anim)
	{
		// fp 待机动作循环播放
		if(anim == "fp") {
			m_Model["fp"].wrapMode = WrapMode.Loop;
		}
	}
}
