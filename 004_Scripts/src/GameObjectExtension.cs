/*
 * Extension methods that get or add, destroy and list the components and direct children of a
 * GameObject, with child destruction handed to UnityEngineExtension using the object's transform.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class GameObjectExtension {
	public static T GetOrAddComponent<T>(this GameObject go) where T : Component {
		T comp = go.GetComponent<T>();
		// Adds a component only when none is found, so repeated calls return the existing one
		// instead of stacking duplicates.
		return comp == null ? go.AddComponent<T>() : comp;
	}

	public static void DestroyComponentIfGot<T>( this GameObject go ) where T : Component {
		T comp = go.GetComponent<T>();
		if ( comp != null )
			UnityEngine.Object.Destroy( comp );
	}

	public static void DestroyChildrenObjects( this GameObject go ) {
		UnityEngineExtension.DestroyChildrenObjects( go.transform );
	}

	public static IEnumerable<GameObject> GetChildrens( this GameObject go, Func<GameObject, bool> filter = null ) {
		for ( var i = 0; i < go.transform.childCount; ++i ) {
			var child = go.transform.GetChild( i ).gameObject;
			// A null filter yields every direct child in index order; grandchildren are never
			// visited.
			if ( filter == null || filter( child ) )
				yield return child;
		}
	}
}
