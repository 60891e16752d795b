/*
 * Shows the current stage's name as a fading-in label with a particle effect, then removes itself.
 * Create destroys any earlier instance, loads the prefab under the main panel and keeps it in
 * g_Instance. Unity then runs Start, which waits for scene switching to end, reads the stage name
 * from game settings and starts Effect, which destroys the object at the end.
 */
using UnityEngine;
using System.Collections;
using TELRELIN;
using TELRELIN.Tasks.Base;
using TELRELIN.Tasks;
using TELRELIN.Data;
using Logger = TELRELIN.Logger;

/// <summary>
/// Ani map name.
/// </summary>
public class AniMapName : MonoBehaviour 
{
    /// <summary>
    /// The map name.
    /// </summary>
    public UILabel m_MapName;
    public GameObject Mask;

    public static AniMapName g_Instance;

    /// <summary>
    /// Create this instance.
    /// </summary>
    public static AniMapName Create()
    {
        // Only one banner exists at a time, so an earlier one still on screen is destroyed before
        // the new one loads.
        if( g_Instance != null )
        {
            Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadComponent<AniMapName>("Stage/AniMapName");
        g_Instance.transform.parent = MainPanel.Instance.transform;
        g_Instance.transform.localPosition = Vector3.zero;

        return g_Instance;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private IEnumerator Start () 
    {
        m_MapName.text = string.Empty;

        // The label stays empty while a Switching instance exists, checking again every physics
        // step.
        while(Switching.g_Instance)
        {
            yield return new WaitForFixedUpdate();
        }

        uint stageid = PlayerParams.Instance.StageID;
        TELRELIN.GameData._STAGE_ stageSetting = TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._STAGE_>.GetData(stageid);
        if(stageSetting == null)
        {
            Logger.Instance.Warning( "Stage setting not found. #" + stageid );
            yield break;
        }

        m_MapName.text = stageSetting.pName;

        StartCoroutine( this.Effect() );
    }

    private IEnumerator Effect()
    {
        m_MapName.alpha = 0.0f;
        yield return new WaitForSeconds( 0.05f );
        TweenAlpha.Begin(m_MapName.gameObject, 1.0f, 1.0f);

        yield return new WaitForSeconds( 0.1f );

        GameObject effect = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys_map1");
        effect.transform.parent = m_MapName.transform;
        NGUITools.SetLayer( effect.gameObject, m_MapName.gameObject.layer );
        effect.transform.position = m_MapName.transform.position;
        TweenAlpha.Begin ( effect.gameObject , 1, 1 );

        yield return new WaitForSeconds( 1.5f );

        // The waits add up to 0.05 + 0.1 + 1.5 s, so the banner is removed 1.65 s after Effect
        // starts, well after the 1 s label fade has ended.
        Destroy(gameObject);
    }
}
