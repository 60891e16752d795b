/*
 * Queues login UI entries and opens them in order when the component starts; Create keeps one live
 * instance, destroying any earlier one. An entry with a wait coroutine runs it, then is polled
 * until IsDone returns true before its create callback fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ParamLoginOpenUI
{
    /// <summary>
    ///  登录等待几秒
    /// </summary>
    public Func<GameObject, IEnumerator> LoginWait;

    public Action LoginCreate;

    public Func<GameObject, bool> IsDone;
}

public class MainScreenLogin : MonoBehaviour {
	
	
	public static MainScreenLogin Instance;
    public static MainScreenLogin Create( GameObject parent, string name )
    {
        if (Instance != null)             
        {
            Logger.Instance.Warning( " MainScreenLogin is Unique, try del old one " );
            UnityEngine.Object.Destroy( Instance.gameObject );
        }
  
		var obj = new GameObject(name);
		obj.transform.parent = parent.transform;

	    return Instance = obj.AddComponent<MainScreenLogin>();
    }
			
	readonly List<ParamLoginOpenUI> m_WillOpen = new List<ParamLoginOpenUI>();

    const float ABORT_SEC = 180;

    public void Add( ParamLoginOpenUI anUI )
	{
		// Duplicates are detected by reference, so two separate objects holding the same delegates
		// are both accepted.
		if( m_WillOpen.Contains( anUI ) )
		{
			throw new InvalidOperationException( "MainScreenLogin Add, UI(" + anUI.GetType() + ") already exists" );
		}
		
		m_WillOpen.Add( anUI );
	}
	
    IEnumerator Start()
    {
        float time = 0;

        foreach (var each in m_WillOpen)
        {

            if (each.LoginWait != null)
            {
                yield return StartCoroutine(each.LoginWait(gameObject));
                while (!each.IsDone(gameObject))
                {
                    yield return 2;

                    // The timer spans the whole queue and only grows while polling, so 180 seconds
                    // covers all entries together.
                    time += Time.deltaTime;
                    if (time > ABORT_SEC)
                    {
                        Logger.Instance.Error(" Login UI >> Wait Cure Time out " + ABORT_SEC);

                        // Stops the whole queue: the current entry and every later one are never
                        // created.
                        yield break;
                    }
                }
            }
            
			
            each.LoginCreate();
        }
    }
}
