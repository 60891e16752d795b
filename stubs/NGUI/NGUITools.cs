// Replacement for NGUI 2.x NGUITools (the NGUI package is not shipped here): the helpers the scripts call.
// Sounds play on the AudioListener's object (made when the scene has none): its first AudioSource plays the
// sounds at soundVolume (kept in PlayerPrefs "Sound"), its second the looping music (PlayMusic is the
// project's own addition to its NGUI copy; SetOptionWnd reads that second source's volume).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	static AudioListener mListener;
	static float mGlobalVolume = -1f;

	public static float soundVolume
	{
		get { if (mGlobalVolume < 0f) mGlobalVolume = PlayerPrefs.GetFloat("Sound", 1f); return mGlobalVolume; }
		set { if (mGlobalVolume != value) { mGlobalVolume = value; PlayerPrefs.SetFloat("Sound", value); } }
	}

	static AudioSource GetAudioSource(int index)
	{
		if (mListener == null)
		{
			mListener = Object.FindObjectOfType<AudioListener>();
			if (mListener == null) mListener = new GameObject("AudioListener").AddComponent<AudioListener>();
		}
		AudioSource[] sources = mListener.GetComponents<AudioSource>();
		for (int i = sources.Length; i <= index; ++i) mListener.gameObject.AddComponent<AudioSource>();
		return mListener.GetComponents<AudioSource>()[index];
	}

	public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f, 1f); }

	public static AudioSource PlaySound(AudioClip clip, float volume) { return PlaySound(clip, volume, 1f); }

	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		volume *= soundVolume;
		if (clip == null || volume <= 0.01f) return null;
		AudioSource source = GetAudioSource(0);
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
		return source;
	}

	/// <summary>Plays the clip as the looping music in place of the one playing; a null clip stops the music.</summary>
	public static AudioSource PlayMusic(AudioClip clip)
	{
		AudioSource source = GetAudioSource(1);
		source.Stop();
		source.clip = clip;
		source.loop = true;
		if (clip != null) source.Play();
		return source;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>The object's path from its root, as "Root/Child/Name".</summary>
	public static string GetHierarchy(GameObject obj)
	{
		string path = obj.name;
		for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	/// <summary>The first camera that draws the layer.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			if ((cam.cullingMask & mask) != 0) return cam;
		return null;
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	/// <summary>The children that UIGrid/UITable lay out: active ones only unless told otherwise, in order or by name.</summary>
	internal static List<Transform> GetLayoutChildren(Transform parent, bool sorted, bool hideInactive)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}
