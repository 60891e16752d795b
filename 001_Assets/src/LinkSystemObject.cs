/*
 * Provides a single Unity object that runs queued callbacks on the main thread, plus a helper that
 * writes to the Android info log. Initialize creates the "LinkWrapper" object and starts auth.
 * PostAction enqueues work, and Update drains the queue every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LinkNativeLog
{
	private static AndroidJavaClass m_adroidLogClass = null;

	public static void show(string msg)
	{
		// The Java Log class is looked up once and then cached in the static field.
		if (m_adroidLogClass == null) {
			m_adroidLogClass = new AndroidJavaClass("android.util.Log");		
		}
		
		m_adroidLogClass.CallStatic<int> ("i", "LinkWrapper", msg);
	}
}

public class LinkSystemObject : MonoBehaviour {
	private Queue<Action> m_postActions = new Queue<Action>();
	private static LinkSystemObject theObject = null;
	
	public static void Initialize(string linkAccessToken = null, string linkBaseUrl = null, string itemDisplayName = null, string base64PublicKey = null)
	{
		if (!Application.isPlaying) {
			return;
		}
		// Looking the object up by name stops repeated Initialize calls from creating a second
		// object or running AuthInitialize again.
		if (GameObject.Find ("LinkWrapper") != null) {
			return;
		}
		GameObject newObject = new GameObject ("LinkWrapper");
		newObject.AddComponent<LinkSystemObject> ();
		// Instance() returns null until this assignment runs.
		LinkSystemObject.theObject = newObject.GetComponent<LinkSystemObject> ();
		LinkAuth.AuthInitialize (linkAccessToken, linkBaseUrl, itemDisplayName, base64PublicKey);
	}
	
	public static LinkSystemObject Instance() {
		return LinkSystemObject.theObject;
	}
	
	void Update () {
		// The whole queue is drained each frame, including any actions enqueued by actions running
		// in this loop.
		while (m_postActions.Count > 0) {
			Action action = m_postActions.Dequeue ();
			action ();
		}
	}
	
	public void PostAction(Action action)
	{
		m_postActions.Enqueue (action);
	}
}
