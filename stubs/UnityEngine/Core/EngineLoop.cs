// Stand-in for the Unity engine (not rebuilt): the player loop. Not a Unity API: the host (Launcher, tests)
// drives it one frame at a time with Step(), and Reset() clears the scene between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>Game time that one Step() advances.</summary>
		public const float FrameTime = 1f / 30f;

		static string s_ResourcesRoot;
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_StartPending = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static int s_Building;

		sealed class Invocation
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Time;
			public float Rate;
		}

		/// <summary>The folder Resources.Load reads; default: "Resources" beside the running program.</summary>
		public static string ResourcesRoot
		{
			get { return s_ResourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { s_ResourcesRoot = value; Resources.ClearCache(); }
		}

		/// <summary>One frame: time, FixedUpdate, Start of new scripts, Update, coroutines, LateUpdate, end of frame, pending Destroy.</summary>
		public static void Step()
		{
			// what input between frames destroyed goes first: in Unity input runs in Update and its Destroy ends that frame
			RunDestroys();
			// Game time moves by a fixed FrameTime on each Step, however much real time has
			// passed, whereas Unity's deltaTime follows the length of the real frame.
			Time.Advance(FrameTime);
			RunStarts();
			// FixedUpdate and the coroutines waiting for it run exactly once per Step here, unlike
			// Unity, which runs them on their own fixed timestep, so one frame there can have zero
			// or several FixedUpdate calls.
			CallAll("FixedUpdate");
			RunCoroutines(Coroutine.Wait.FixedUpdate);
			RunStarts();
			CallAll("Update");
			RunInvokes();
			RunCoroutines(Coroutine.Wait.NextFrame);
			CallAll("LateUpdate");
			RunCoroutines(Coroutine.Wait.EndOfFrame);
			RunDestroys();
			Input.EndFrame();
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Steps frames until that much game time has passed.</summary>
		public static void Run(float seconds)
		{
			Step(Mathf.CeilToInt(seconds / FrameTime - 0.0001f));
		}

		/// <summary>Destroys every object and clears the time, the scene, the loaded resources and the stand-in's other state.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_StartPending.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			s_Building = 0;
			Time.Reset();
			Resources.ClearCache();
			PlayerPrefs.Reset();
			Application.Reset();
			Input.Reset();
			Screen.Reset();
		}

		// Objects

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && !go.IsAsset) yield return go;
		}

		internal static List<GameObject> RootObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed && go.transform.parent == null && !go.m_IsAsset) roots.Add(go);
			return roots;
		}

		/// <summary>Brings one script's Awake/OnEnable/OnDisable up to date with its object's active state.</summary>
		internal static void Sync(MonoBehaviour b)
		{
			if (s_Building > 0 || b.m_Destroyed || b.m_GameObject == null) return;
			GameObject go = b.m_GameObject;
			if (go.activeInHierarchy && !b.m_Awoken)
			{
				b.m_Awoken = true;
				s_Behaviours.Add(b);
				Messages.Invoke(b, "Awake");
				if (b.m_Destroyed) return;
			}
			bool enable = b.m_Awoken && b.enabled && go.activeInHierarchy;
			if (enable && !b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = true;
				Messages.Invoke(b, "OnEnable");
				if (!b.m_Started && !s_StartPending.Contains(b)) s_StartPending.Add(b);
			}
			else if (!enable && b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = false;
				Messages.Invoke(b, "OnDisable");
			}
			if (!go.activeInHierarchy) StopCoroutines(b, c => true);
		}

		internal static void SyncTree(GameObject go)
		{
			if (s_Building > 0 || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) Sync(mb);
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.m_Parent == go.transform) SyncTree(child.gameObject);
		}

		static void RunStarts()
		{
			while (s_StartPending.Count > 0)
			{
				MonoBehaviour[] pending = s_StartPending.ToArray();
				s_StartPending.Clear();
				foreach (MonoBehaviour b in pending)
				{
					if (b.m_Destroyed || b.m_Started || !b.m_OnEnableCalled) continue;
					b.m_Started = true;
					Messages.Invoke(b, "Start");
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (!b.m_Destroyed && b.m_Started && b.m_OnEnableCalled) Messages.Invoke(b, message);
		}

		/// <summary>Sends a message with no argument to every active script (OnApplicationQuit, OnApplicationPause ...).</summary>
		internal static void Broadcast(string message, object value)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (!b.m_Destroyed && b.m_OnEnableCalled)
				{
					try { Messages.Call(b, message, value); }
					catch (Exception e) { Debug.LogException(e, b); }
				}
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner != null ? owner.name : "") + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (ReferenceEquals(c.m_Owner, owner) && match(c)) Finish(c, false);
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				bool more;
				try { more = c.m_Routine.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e, c.m_Owner);
					Finish(c, false);
					return;
				}
				if (c.m_Done) return;
				if (!more) { Finish(c, true); return; }
				object y = c.m_Routine.Current;
				c.m_Frame = Time.frameCount;
				c.m_WaitObject = y;
				switch (y)
				{
					case WaitForSeconds w:
						c.m_Wait = Coroutine.Wait.Seconds;
						c.m_ResumeAt = Time.time + w.m_Seconds;
						return;
					case WaitForEndOfFrame _:
						c.m_Wait = Coroutine.Wait.EndOfFrame;
						return;
					case WaitForFixedUpdate _:
						c.m_Wait = Coroutine.Wait.FixedUpdate;
						return;
					case AsyncOperation _:
						c.m_Wait = Coroutine.Wait.Async;
						return;
					case Coroutine child:
						if (child.m_Finished) continue;
						c.m_Wait = Coroutine.Wait.Child;
						child.m_Parent = c;
						return;
					case IEnumerator nested:
						Coroutine sub = new Coroutine(c.m_Owner, nested, null);
						s_Coroutines.Add(sub);
						Advance(sub);
						if (sub.m_Finished) continue;
						c.m_Wait = Coroutine.Wait.Child;
						c.m_WaitObject = sub;
						sub.m_Parent = c;
						return;
					default:
						c.m_Wait = Coroutine.Wait.NextFrame;
						return;
				}
			}
		}

		static void Finish(Coroutine c, bool finished)
		{
			if (c.m_Done) return;
			c.m_Done = true;
			c.m_Finished = finished;
			s_Coroutines.Remove(c);
			Coroutine parent = c.m_Parent;
			if (finished && parent != null && !parent.m_Done && parent.m_Wait == Coroutine.Wait.Child && parent.m_WaitObject == c)
				Advance(parent);
		}

		static void RunCoroutines(Coroutine.Wait phase)
		{
			int frame = Time.frameCount;
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner == null) { Finish(c, false); continue; }
				bool ready;
				switch (phase)
				{
					case Coroutine.Wait.NextFrame:
						ready = c.m_Frame < frame && (c.m_Wait == Coroutine.Wait.NextFrame
							|| (c.m_Wait == Coroutine.Wait.Seconds && Time.time >= c.m_ResumeAt)
							|| (c.m_Wait == Coroutine.Wait.Async && ((AsyncOperation)c.m_WaitObject).isDone));
						break;
					default:
						ready = c.m_Wait == phase;
						break;
				}
				if (ready) Advance(c);
			}
		}

		// Invoke

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Invokes.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + time, Rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(i)) continue;
				if (i.Owner == null) { s_Invokes.Remove(i); continue; }
				if (Time.time < i.Time) continue;
				if (i.Rate < 0f) s_Invokes.Remove(i);
				else i.Time += Mathf.Max(i.Rate, FrameTime);
				Messages.Invoke(i.Owner, i.Method);
			}
		}

		// Destroy

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Mathf.Max(delay, 0f)));
		}

		static void RunDestroys()
		{
			KeyValuePair<Object, float>[] due = s_PendingDestroy.FindAll(p => p.Value <= Time.time).ToArray();
			s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (obj is GameObject go)
			{
				Transform[] tree = go.transform.GetComponentsInChildren<Transform>(true);
				foreach (Transform t in tree)
					foreach (Component c in t.gameObject.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_OnEnableCalled && !mb.m_Destroyed)
						{
							mb.m_OnEnableCalled = false;
							Messages.Invoke(mb, "OnDisable");
						}
				foreach (Transform t in tree)
					foreach (Component c in t.gameObject.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Invoke(mb, "OnDestroy");
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				foreach (Transform t in tree)
				{
					foreach (Component c in t.gameObject.m_Components.ToArray()) Forget(c);
					t.gameObject.m_Destroyed = true;
					s_Objects.Remove(t.gameObject);
				}
				return;
			}
			if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					if (mb.m_OnEnableCalled)
					{
						mb.m_OnEnableCalled = false;
						Messages.Invoke(mb, "OnDisable");
					}
					if (mb.m_Awoken) Messages.Invoke(mb, "OnDestroy");
				}
				comp.m_GameObject?.m_Components.Remove(comp);
				Forget(comp);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			if (c is MonoBehaviour mb)
			{
				s_Behaviours.Remove(mb);
				s_StartPending.Remove(mb);
				s_Invokes.RemoveAll(i => ReferenceEquals(i.Owner, mb));
				foreach (Coroutine co in s_Coroutines.ToArray())
					if (ReferenceEquals(co.m_Owner, mb)) Finish(co, false);
			}
		}
	}
}
