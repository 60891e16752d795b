// Stand-in for the Java side of the Link SDK (the vendor's sign-in and billing, not rebuilt): the Android and Java
// classes its wrappers reach besides the SDK's own: the Unity player's current activity, the Android log and the Java
// list that carries product ids and products. The engine stand-in's Java bridge finds them by their Java names.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
	}

	/// <summary>The game's activity: it keeps the listener the game sets and runs what is posted to its UI thread.</summary>
	public class UnityPlayerActivity
	{
		public Func<string, object[], object> Listener;

		public void setListener(Func<string, object[], object> listener) { Listener = listener; }
		public void runOnUiThread(Action runnable) { runnable(); }
	}
}

namespace android.util
{
	public static class Log
	{
		public static int i(string tag, string msg)
		{
			Debug.Log(tag + ": " + msg);
			return msg.Length;
		}
	}
}

namespace java.util
{
	public class ArrayList
	{
		readonly List<object> m_Items = new List<object>();

		public bool add(object item) { m_Items.Add(item); return true; }
		public int size() { return m_Items.Count; }
		public object get(int index) { return m_Items[index]; }
	}
}
