using UnityEngine;

/// <summary>
/// A MonoBehaviour of which the scene holds one: Instance is the last one awoken, else the one found in the scene.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // The scene is searched only while no instance is held, including after the held one
            // was destroyed.
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }

    /// <summary>
    /// The most recently awoken object wins. Overrides must call base.Awake.
    /// </summary>
    protected virtual void Awake()
    {
        instance = this as T;
    }
}
