// Stand-in for the Unity engine (not rebuilt): animation is plain here. Clips, states and their play state are kept
// (a played state runs for its clip's length in game time); no object is moved by them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events.Clear(); m_Events.AddRange(value); } }
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
	}

	public sealed class AnimationState
	{
		internal Animation m_Owner;
		internal float m_StartedAt = -1f;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time
		{
			get { return m_StartedAt < 0f ? 0f : (Time.time - m_StartedAt) * speed; }
			set { m_StartedAt = Time.time - (speed != 0f ? value / speed : 0f); }
		}
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		internal bool Playing
		{
			get
			{
				if (!enabled) return false;
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode;
				return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || time < length;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		// The clips a model holds, serialized with it: a prefab names them ("m_Animations": ["path/fp", ...]).
		AnimationClip[] m_Animations { set { foreach (AnimationClip c in value) if (c != null) AddClip(c, c.name); } }
		public WrapMode wrapMode { get; set; }
		public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }
		public bool isPlaying { get { return m_States.Exists(s => s.Playing); } }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_States.Add(new AnimationState { m_Owner = this, name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
		}
		/// <summary>
		/// The first and last frame are ignored, so the whole clip is added under the new name;
		/// Unity makes a clip from just that frame range.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(s => s.clip == clip); }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }

		public bool Play() { return clip != null ? Play(clip.name) : m_States.Count > 0 && Play(m_States[0].name); }
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in m_States) if (s != state && s.layer == state.layer) s.enabled = false;
			state.enabled = true;
			state.weight = 1f;
			state.time = 0f;
			return true;
		}
		/// <summary>
		/// CrossFade and Blend only call Play: the state jumps to full weight at once and other
		/// states on its layer stop. Unity fades weights over time, and Blend leaves other
		/// animations playing.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Blend(string animation) { Play(animation); }
		public void Blend(string animation, float targetWeight) { Play(animation); }
		public void Stop() { foreach (AnimationState s in m_States) { s.enabled = false; s.m_StartedAt = -1f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.m_StartedAt = -1f; } }
		public void Rewind() { foreach (AnimationState s in m_States) if (s.enabled) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		/// <summary>
		/// Sample does nothing in this stub; Unity applies the current animation states to the
		/// object at once.
		/// </summary>
		public void Sample() { }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Playing; }
	}
}
