/*
 * Holds the effect quality settings and applies them to particle systems. ConfigArguments turns a
 * quality preset into slash, update-rate, particle-filter, detail and outline values, then calls
 * AdjustUpdateParam to derive the frame interval and its reciprocal from the update rate.
 * SetParticleQuality turns the child particle systems of an effect object on or off using the
 * exclude list from EffectSystemData, and on first setup scales their particle limits and emission
 * by ParticleDetail.
 */
using System;
using UnityEngine;
using System.Linq;

using TELRELIN;
using TELRELIN.Game;

[Serializable]
public class EffectSystem
{
	public EffectQuality Quality;
	public bool EnableSlash;
	public EffectUpdateRate UpdateRate;
	/// <summary> 更新時間(FPSでは集約しきれないので補正値で) </summary>
	public float UpdateTime;
	public float CacheTimeDetail;
	public ParticleCreate ParticleCreate;
	public bool GlobalFilter;
	public float ParticleDetail;
	public bool EnableParticleScaler;
	public OutlineShader OutlineShader;

	public EffectSystem()
	{
	}

	/// <summary>
	/// エフェクトの品質レベルから共通パラメータを初期設定
	/// </summary>
	public void ConfigArguments()
	{
		// CUSTOM keeps every field as already set, so for it only the update timing is recomputed
		// below.
		switch (Quality)
		{
		//・slash		= false 
		//・ FPS 		= 30 		
		//・particle	= BASIC(_Floor_)
		//・パーティクルの詳細度	
		//	50%（＊実パーティクル数を50%）
		//・パーティクルスケーラー = false 
		// ・アウトライン（輪郭線） 
		//変更しません。 FYシェーダのまま
		case EffectQuality.BASIC:
			EnableSlash = false;
			UpdateRate = EffectUpdateRate.FPS30;
			ParticleCreate = ParticleCreate.BASIC;
			ParticleDetail = 0.5f;
			EnableParticleScaler = false;
			OutlineShader = OutlineShader.TELRELIN;
			break;
			
		//・slash		= true 
		//・ FPS 		= 60 		
		//・particle	= FULL(すべてのパーティクル)
		//・パーティクルの詳細度	
		//	100%（＊実パーティクル数を100%）
		// ・パーティクルスケーラー = true 
		// ・アウトライン（輪郭線） 
		//変更しません。 FYシェーダのまま
		case EffectQuality.FULL:
			EnableSlash = true;
			UpdateRate = EffectUpdateRate.FPS60;
			ParticleCreate = ParticleCreate.FULL;
			ParticleDetail = 1.0f;
			EnableParticleScaler = true;
			OutlineShader = OutlineShader.TELRELIN;
			break;
			
		//個別設定済パラメータを尊重する
		//変更しません。
		case EffectQuality.CUSTOM:
			break;
		}
		
		// This runs for every preset, CUSTOM included, so UpdateTime and CacheTimeDetail follow
		// UpdateRate after each call.
		AdjustUpdateParam();
	}
	
	public void AdjustUpdateParam()
	{
		// If UpdateRate matches none of the three cases, UpdateTime keeps its previous value.
		switch (UpdateRate)
		{
		case (EffectUpdateRate.FPS15):
			UpdateTime = 0.06666f;
			break;
		case (EffectUpdateRate.FPS30):
			UpdateTime = 0.03333f;
			break;
		case (EffectUpdateRate.FPS60):
			UpdateTime = 0.01666f;
			break;
		}
		// Example: FPS30 gives UpdateTime 0.03333 and CacheTimeDetail of about 30.0.
		CacheTimeDetail = 1.0f / UpdateTime;
	}
	
	public void SetParticleQuality(GameObject go, DataLoadManager.LoadEffectParam lep, bool isInit)
	{
		for(int i = 0; i<go.transform.childCount; ++i)
		{
			ParticleSystem ps = go.transform.GetChild(i).gameObject.GetComponent<ParticleSystem>();
			
			// A child whose name is in the exclude list for the current particle level is
			// deactivated, and every other child is reactivated, so a later call after the level
			// changes brings hidden children back.
			string[] excludePS = EffectSystemData.GetExcludeParticles(lep);
			if(excludePS != null && excludePS.Contains(ps.name))
			{
				ps.gameObject.SetActive(false);
			}
			else
			{
				ps.gameObject.SetActive(true);
				
				// Detail is applied only on init because each call multiplies the current values
				// again; two calls at 0.5 would leave a quarter.
				if (isInit)
					SetParticleDetail(ps);
			}
		}
		
		if (isInit)
		{
			// The root's own ParticleSystem is scaled as well but is never filtered out.
			ParticleSystem psParent = go.GetComponent<ParticleSystem>();
			if (psParent != null)
				SetParticleDetail(psParent);
		}
	}
	
	public void SetParticleDetail(ParticleSystem p)
	{
		// A limit of 1 or less is left alone; otherwise the result is truncated, so at 0.5 a limit
		// of 300 becomes 150 and 3 becomes 1.
		if (p.maxParticles > 1)
			p.maxParticles = (int)(p.maxParticles * this.ParticleDetail);
		
		ParticleSystem.EmissionModule emission = p.emission;
		ParticleSystem.MinMaxCurve rate = emission.rate;
		// Only the curve's constantMax is scaled, and the struct is written back because the
		// module hands out a copy.
		rate.constantMax *= this.ParticleDetail;
		emission.rate = rate;
	}
}
