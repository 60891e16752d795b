// Stand-in for the Unity engine (not rebuilt): finds and calls script messages by name
// (Awake, Update, OnClick ...), with any visibility, declared on the script's class or its bases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>The methods of that name with no or one parameter, most derived first.</summary>
		static MethodInfo[] Find(Type type, string name)
		{
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Flags))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				found = list.ToArray();
				s_Cache[(type, name)] = found;
				return found;
			}
		}

		/// <summary>Calls the method by name: with the value when it takes one (a null value gives its default), else with none.</summary>
		public static object Call(MonoBehaviour target, string name, object value)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Find(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) one = m;
			}
			MethodInfo best = value != null ? one ?? none : none ?? one;
			if (best == null) return null;
			object[] args = null;
			if (best == one)
			{
				Type pt = one.GetParameters()[0].ParameterType;
				args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { return best.Invoke(target, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		/// <summary>Lifecycle call: no argument; exceptions are logged as Unity does. An IEnumerator result runs as a coroutine.</summary>
		public static void Invoke(MonoBehaviour target, string name)
		{
			MethodInfo method = null;
			foreach (MethodInfo m in Find(target.GetType(), name))
				if (m.GetParameters().Length == 0) { method = m; break; }
			if (method == null) return;
			try
			{
				object result = method.Invoke(target, null);
				if (result is IEnumerator routine) EngineLoop.StartCoroutine(target, routine, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target); }
		}

		/// <summary>SendMessage: every script on the object that has the method receives it.</summary>
		public static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed || !HasReceiver(mb, name, value)) continue;
				received = true;
				try
				{
					object result = Call(mb, name, value);
					if (result is IEnumerator routine) EngineLoop.StartCoroutine(mb, routine, name);
				}
				catch (Exception e) { Debug.LogException(e, mb); }
			}
			return received;
		}

		static bool HasReceiver(MonoBehaviour mb, string name, object value)
		{
			foreach (MethodInfo m in Find(mb.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0 || value == null || ps[0].ParameterType.IsInstanceOfType(value)) return true;
			}
			return false;
		}
	}
}
