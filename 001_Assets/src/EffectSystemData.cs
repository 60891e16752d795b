/*
 * Builds and looks up lists of particle-system names to hide in effects at reduced particle
 * levels. LoadExcludeParticles fills two path-keyed dictionaries, one for BASIC and one for
 * MEDIUM, from each CreateObject effect record, stores the split lists on each record, and then
 * overwrites some paths with built-in lists. GetExcludeParticles takes its answer either from
 * those dictionaries or from the record's own lists, depending on the GlobalFilter setting and on
 * whether the load parameter carries effect data. IsOmit and AnalyzeEffectPool build on that
 * lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using TELRELIN;
using TELRELIN.GameData;

public static class EffectSystemData
{
#region Effect Particle filter dictionary
	/// <summary>
	/// Fixed lists that LoadExcludeParticles assigns to specific paths after reading the data,
	/// replacing any data-supplied list for those paths.
	/// </summary>
	static readonly string[] _basic_buff70069 = new string[]{ "_Floor_", "spot01-1", };
	
	static readonly string[] _basic_sys_cash  = new string[]{ "_Floor_", "flash00-1", };
	static readonly string[] _medium_sys_cash = new string[]{ "_Floor_",             };
	
	static readonly string[] _basic_sys_cash1 = new string[]{ "_Floor_", "flash00-1", };
	static readonly string[] _medium_sys_cash1= new string[]{ "_Floor_",             };
	
	static readonly string[] _basic_sys_cash2 = new string[]{ "_Floor_", "flash00-1", };
	static readonly string[] _medium_sys_cash2= new string[]{ "_Floor_",             };
	
	static readonly string[] _basic_sys_box3  = new string[]{ "_Floor_", "flash00-1", };
	static readonly string[] _medium_sys_box3 = new string[]{ "_Floor_",             };
	
	static readonly string[] _basic_sys1005   = new string[]{ "Particle System", "0_ring00",     };
	static readonly string[] _medium_sys1005  = new string[]{ "Particle System",                 };
	
	static Dictionary<string, string[]> g_ExcludeParticlesBasic  = new Dictionary<string, string[]>();
	static Dictionary<string, string[]> g_ExcludeParticlesMedium = new Dictionary<string, string[]>() ;
	
	/// <summary>
	/// The global lookup indexes this array with (int)ParticleCreate, so the element order has to
	/// match the enum's numbering; it holds the same dictionary objects that LoadExcludeParticles
	/// clears and refills.
	/// </summary>
	public static readonly Dictionary<string, string[]>[] ParticleExclude = new Dictionary<string, string[]>[]
	{
		g_ExcludeParticlesBasic,
		g_ExcludeParticlesMedium,
	};
#endregion
	
	/// <summary>
	/// Entries in the data may be separated by semicolons, commas, tabs or line breaks.
	/// </summary>
	static readonly char[] Separator = new char[]{ ';', ',', '\t', '\n', '\r', };
	public static string DebugTypeKey(_EFFECT_ ed)
	{
		// Appends only the last decimal digit of Key, so Key 12345 gives "<type>.5".
		return "" + ed.cType + "." + (ed.Key % 10ul);
	}
	
	public static string[] GetExcludeParticles(DataLoadManager.LoadEffectParam lep, ParticleCreate pc = ParticleCreate.NONE)
	{
		string[] result = null;
		
		ParticleCreate pcNow = pc;
		// NONE means "use the current setting", which lets a caller ask about a specific level
		// without changing it.
		if (pcNow == ParticleCreate.NONE)
			pcNow = GameMainObject.Instance.EffectSystem.ParticleCreate;
		
		// Records without effect data fall back to the path dictionaries even when GlobalFilter is
		// off.
		if (GameMainObject.Instance.EffectSystem.GlobalFilter || lep.EffectData == null)
		{
			// from global
			result = GetExcludeParticlesGlobal(lep.Path, pcNow);
		}
		else
		{
			// from local
			result = GetExcludeParticlesLocal(lep.EffectData, pcNow);
		}
		
		return result;
	}
	
	static string[] GetExcludeParticlesGlobal(string path, ParticleCreate pcNow)
	{
		string[] result = null;
		
		// A level whose number lies outside the array, or a path missing from the dictionary,
		// gives null, which callers treat as nothing to hide.
		if( (int)pcNow < EffectSystemData.ParticleExclude.Length )
		{
			Dictionary<string, string[]> Exclude = EffectSystemData.ParticleExclude[ (int)pcNow ];
			if (Exclude.ContainsKey(path))
				result = Exclude[path];
		}
		
		return result;
	}

	static string[] GetExcludeParticlesLocal(_EFFECT_ ed, ParticleCreate pcNow)
	{
		string[] result = null;
		
		switch (pcNow)
		{
		case ParticleCreate.BASIC:
			result = ed.ExcludeParticlesBasic;
			break;
		case ParticleCreate.MEDIUM:
			result = ed.ExcludeParticlesMedium;
			break;
		// FULL, NONE and any other level give null here.
		default:
			result = null;
			break;
		}
		
		return result;
	}
	
	public static bool IsOmit(_EFFECT_ ed)
	{
		DataLoadManager.LoadEffectParam lep = new DataLoadManager.LoadEffectParam(ed);
		
		string path = lep.Path;
		string[] excludePS = GetExcludeParticles(lep);
		
		// A list whose first entry equals the effect's own path marks the whole effect as omitted;
		// a null or empty list never does.
		if (excludePS != null && excludePS.Length > 0 && excludePS[0] == path)
			return true;
		
		return false;
	}
	
	public static void LoadExcludeParticles()
	{
		// Clearing first lets this run again on reload without leaving stale paths behind.
		g_ExcludeParticlesBasic.Clear();
		g_ExcludeParticlesMedium.Clear();
		
		foreach(var e in _GAME_SETTING_<ulong, _EFFECT_>.GetDataList())
		{
			if( e.cType == TELRELIN.Game.EffectSystem.EffectType.CreateObject )
			{
				e.ExcludeParticlesBasic  = SetExcludeParticles(e, e.pExcludeParticleBasic , ref g_ExcludeParticlesBasic);
				e.ExcludeParticlesMedium = SetExcludeParticles(e, e.pExcludeParticleMedium, ref g_ExcludeParticlesMedium);
			}
		}
		
		// These assignments come after the data loop, so they win over any list the data gave for
		// the same path.
		g_ExcludeParticlesBasic ["Data/par0000/buff70069"] = _basic_buff70069;
		
		g_ExcludeParticlesBasic ["Data/par0002/sys_cash" ] = _basic_sys_cash ;
		g_ExcludeParticlesBasic ["Data/par0002/sys_cash1"] = _basic_sys_cash1;
		g_ExcludeParticlesBasic ["Data/par0002/sys_cash2"] = _basic_sys_cash2;
		g_ExcludeParticlesBasic ["Data/par0002/sys_box3" ] = _basic_sys_box3 ;
		g_ExcludeParticlesBasic ["Data/par0002/sys1005"  ] = _basic_sys1005  ;
		
		g_ExcludeParticlesMedium["Data/par0002/sys_cash" ] = _medium_sys_cash ;
		g_ExcludeParticlesMedium["Data/par0002/sys_cash1"] = _medium_sys_cash1;
		g_ExcludeParticlesMedium["Data/par0002/sys_cash2"] = _medium_sys_cash2;
		g_ExcludeParticlesMedium["Data/par0002/sys_box3" ] = _medium_sys_box3 ;
		g_ExcludeParticlesMedium["Data/par0002/sys1005"  ] = _medium_sys1005  ;
	}
	
	static string[] SetExcludeParticles(_EFFECT_ e, string pEx, ref Dictionary<string, string[]> gEx)
	{
		string[] result = null;
		
		string pParam = e.pParam;
		
		// An empty parameter yields null and adds nothing to the shared dictionary.
		if (pEx != string.Empty)
		{
			result = pEx.Split(Separator, System.StringSplitOptions.RemoveEmptyEntries);
			
			// The first record for a pParam owns the shared entry; later records keep their own
			// split list but don't replace it, and the conflict is logged only when the shared
			// dictionaries are in use.
			if (!gEx.ContainsKey(pParam))
			{
				gEx[pParam] = result;
			}
			else if (GameMainObject.Instance.EffectSystem.GlobalFilter)
			{
				TELRELIN.Logger.Instance.Warning(
					string.Concat("Pass, Conflict ExcludeParticles for (", pParam, ") in effect ", e.uGroup)
				);
			}
		}
		
		return result;
	}
	
	
	public static void AnalyzeEffectPool(GameObject gmo)
	{
		GameObject[] goNow = UnityEngineExtension.GetChildrens(gmo).ToArray();
		foreach(GameObject go in goNow)
		{
			// Only children named EffectTemplatePool are scanned; each of their children that has
			// a ParticleSystem gets a ParticleAnalyzer, added if missing, which records whether
			// exclude lists exist for it.
			if(go.name != "EffectTemplatePool")
				continue;
			
			GameObject[] goRes = go.GetChildrens().ToArray();
			foreach(GameObject childRes in goRes)
			{
				ParticleSystem ps = childRes.GetComponent<ParticleSystem>();
				if(ps == null)
					continue;
				
				ps.gameObject.GetOrAddComponent<ParticleAnalyzer>().CheckExcludeExist();
			}
		}
	}
}
