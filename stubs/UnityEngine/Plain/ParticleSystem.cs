// Stand-in for the Unity engine (not rebuilt): particles are plain here; a system keeps its settings and play state
// (a played system is alive for its duration in game time, or until stopped when it loops). No particle is made.
namespace UnityEngine
{
	public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
			public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
			public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
			public float constantMin { get; set; }
			public float constantMax { get; set; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct EmissionModule
		{
			internal ParticleSystem m_System;
			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
			public MinMaxCurve rate { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
		}

		public struct MainModule
		{
			internal ParticleSystem m_System;
			public float duration { get { return m_System.duration; } set { m_System.duration = value; } }
			public bool loop { get { return m_System.loop; } set { m_System.loop = value; } }
			/// <summary>
			/// Only the maximum of the curve is kept, so a min/max range becomes a constant; Unity
			/// keeps both ends.
			/// </summary>
			public MinMaxCurve startSize { get { return m_System.startSize; } set { m_System.startSize = value.constantMax; } }
			public MinMaxCurve startLifetime { get { return m_System.startLifetime; } set { m_System.startLifetime = value.constantMax; } }
			public MinMaxCurve startSpeed { get { return m_System.startSpeed; } set { m_System.startSpeed = value.constantMax; } }
			public int maxParticles { get { return m_System.maxParticles; } set { m_System.maxParticles = value; } }
			public ParticleSystemScalingMode scalingMode { get { return m_System.scalingMode; } set { m_System.scalingMode = value; } }
		}

		float m_StartedAt = -1f;
		bool m_EmissionEnabled = true;
		MinMaxCurve m_Rate = new MinMaxCurve(10f);

		public EmissionModule emission { get { return new EmissionModule { m_System = this }; } }
		public MainModule main { get { return new MainModule { m_System = this }; } }
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float playbackSpeed { get; set; } = 1f;
		public int maxParticles { get; set; } = 1000;
		public ParticleSystemScalingMode scalingMode { get; set; } = ParticleSystemScalingMode.Local;
		public float time { get { return m_StartedAt < 0f ? 0f : Time.time - m_StartedAt; } set { m_StartedAt = Time.time - value; } }
		public bool isPlaying { get { return m_StartedAt >= 0f && (loop || time < duration + startLifetime); } }
		/// <summary>
		/// IsAlive is the same as isPlaying here, so it turns false right after Stop. In Unity it
		/// stays true while emitted particles are still alive.
		/// </summary>
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			m_StartedAt = Time.time;
			if (withChildren) foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			m_StartedAt = -1f;
			if (withChildren) foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Stop(false);
		}
		/// <summary>
		/// Pause does nothing, so a paused system keeps its play time; Unity freezes it.
		/// </summary>
		public void Pause() { }
		public void Pause(bool withChildren) { }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh { get; set; }
	}
}
