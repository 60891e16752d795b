/*
 * Extensions on MainPanel that load a component from Resources with the panel's Main, Foreground
 * or Popup layer as its parent, then pass it to onLoad; only the popup callback is optional.
 */
using System;
using UnityEngine;

public static class MainPanelEx
{
	public static Coroutine LoadUiToMain<T>(this MainPanel panel, string path, Action<T> onLoad) where T : Component
	{
		return panel.LoadComponentFromResources(path, panel.Main, onLoad);
	}

	public static Coroutine LoadUiToForeground<T>(this MainPanel panel, string path, Action<T> onLoad) where T : Component
	{
		return panel.LoadComponentFromResources(path, panel.Foreground, onLoad);
	}

	public static Coroutine LoadUiToPopup<T>(this MainPanel panel, string path, Action<T> onLoad = null) where T : Component
	{
		return panel.LoadComponentFromResources(path, panel.Popup, onLoad);
	}
}
