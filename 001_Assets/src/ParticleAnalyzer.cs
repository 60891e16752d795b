/*
 * Inspector aid attached to pooled effect templates. CheckExcludeExist records the object's name
 * as the effect path and whether an exclude list exists for BASIC and MEDIUM, and the OutputData
 * context-menu entry collects the names of active and inactive child particle systems into two
 * strings.
 */
using TELRELIN;
using UnityEngine;
using System.Linq;

using TELRELIN.GameData;


public class ParticleAnalyzer : MonoBehaviour
{
	public bool ExportData = false;
	public string FullPath;
	public string IncludeParticles;
	public string ExcludeParticles;
	public bool ExcludeBasic;
	public bool ExcludeMedium;
	
	void GatherData()
	{
		this.IncludeParticles = string.Empty;
		this.ExcludeParticles = string.Empty;
		
		GameObject[] goArray = UnityEngineExtension.GetChildrens( base.gameObject ).ToArray();
		foreach(GameObject go in goArray)
		{
			ParticleSystem ps = go.GetComponent<ParticleSystem>();
			if(!ps)
				continue;
			
			// Names are joined with a trailing semicolon each, for example "a;b;", a form the
			// exclude-list separator splits.
			if(ps.gameObject.activeInHierarchy)
				this.IncludeParticles += ps.gameObject.name + ";";
			else
				this.ExcludeParticles += ps.gameObject.name + ";";
		}
	}

	public void CheckExcludeExist()
	{
		this.FullPath = base.gameObject.name;
		CheckExcludeExist(ParticleCreate.BASIC, out this.ExcludeBasic);
		CheckExcludeExist(ParticleCreate.MEDIUM, out this.ExcludeMedium);
	}
	void CheckExcludeExist(ParticleCreate pc, out bool flag)
	{
		// The level is passed explicitly, so the result doesn't depend on the current
		// ParticleCreate setting; any list found counts as true, even an empty one.
		string[] ss = EffectSystemData.GetExcludeParticles(new DataLoadManager.LoadEffectParam(this.FullPath), pc);
		
		if( ss == null)
			flag = false;
		else
			flag = true;
	}
	
	[ContextMenu("OutputData")]
	public virtual void OutputData()
	{
		GatherData();
	}
}
