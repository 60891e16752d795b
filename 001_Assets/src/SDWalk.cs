/*
 * Loops a sprite character through random idle actions while it is enabled. SetAction picks WALK
 * or ATK. WALK tweens the object to a random point inside the limits with walk frames, and ATK
 * plays attack frames. Each action's coroutine shows the "fight" frames for 3 seconds and then
 * calls SetAction again. Frame prefixes are m_Sprite plus "fight", "wk" or "atk". Disabling or
 * destroying the object stops the coroutines, and SetData restarts the loop when it is already
 * running.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Utilities;

public class SDWalk : MonoBehaviour
{
    private enum Action
    {
        WALK,
        ATK,

        COUNT
    }

    public UISprite m_SD;
    public UISpriteAnimation m_SDAnime;
    public TweenPosition m_SDMove;
    public float m_MoveSpeed = 20;
    public float m_RightLimit;
    public float m_LeftLimit;
    public float m_UpLimit;
    public float m_DownLimit;
    public float m_BaseZ;

    private string m_Sprite = string.Empty;
    private bool m_IsStart;
    /// <summary>
    /// True between OnEnable and OnDisable. SetData restarts the loop only while it is true.
    /// </summary>
    private Action m_NowAction;

    private void OnEnable()
    {
        m_IsStart = true;

        m_SDMove.enabled = false;
        SetAction();
    }

    private void OnDisable()
    {
        m_IsStart = false;

        m_SDMove.enabled = false;
        StopAllCoroutines();
    }

    public void SetData(string Atlas, string Sprite)
    {
        // If either name is empty the current sprite and animation stay unchanged.
        if (Atlas == string.Empty || Sprite == string.Empty) return;
        m_Sprite = Sprite;
        m_SD.atlas = DataLoadManager.Instance.LoadObject(Atlas).GetComponent<UIAtlas>();
        m_SDAnime.namePrefix = Sprite + "fight";
        m_SDAnime.enabled = true;

        if (m_IsStart && gameObject.activeSelf)
        {
            // Stops the running loop so that two coroutines do not both call SetAction.
            StopAllCoroutines();
            m_SDMove.enabled = false;
            SetAction();
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    private void SetAction()
    {
        // The random value modulo COUNT (2) picks WALK on even values and ATK on odd ones.
        m_NowAction = (Action)(Utility.GetRandomInt(100) % (int)Action.COUNT);

        switch (m_NowAction)
        {
            case Action.WALK:
                var orgPos = gameObject.transform.localPosition;
                var RandomPosX = UnityEngine.Random.Range(m_LeftLimit, m_RightLimit);
                var RandomPosY = UnityEngine.Random.Range(m_DownLimit, m_UpLimit);
                // The offset is 0 or less, so lower points get a smaller z. With up limit 100, y
                // 40 and base z 0, z becomes -60.
                var zOffset = RandomPosY - m_UpLimit;
                var toPos = new Vector3(RandomPosX, RandomPosY, (zOffset) + m_BaseZ);
                // Flips the sprite 180 degrees about Y when the target lies to the right.
                m_SD.gameObject.transform.localRotation = Quaternion.Euler(0f, orgPos.x < toPos.x ? 180 : 0, 0);
                m_SDMove.from = orgPos;
                m_SDMove.to = toPos;
                // Constant speed: 100 units at speed 20 takes 5 seconds.
                m_SDMove.duration = Vector3.Distance(orgPos, toPos) / m_MoveSpeed;
                StartCoroutine(WalkAnime());
                break;
            case Action.ATK:
                m_SDAnime.namePrefix = m_Sprite + "atk";
                StartCoroutine(AtkAnime());
                break;

            default:
                break;
        }
    }

    private IEnumerator WalkAnime()
    {
        m_SDMove.Reset();
        m_SDAnime.namePrefix = m_Sprite + "wk";
        m_SDMove.enabled = true;

        // Waits frame by frame until the tween's enabled flag turns false.
        while (m_SDMove.enabled)
        {
            yield return null;
        }

        m_SDAnime.namePrefix = m_Sprite + "fight";

        yield return new WaitForSeconds(3f);

        SetAction();
    }

    private IEnumerator AtkAnime()
    {
        // Attack frames play for 3 seconds, then the idle frames play for 3 more before the next
        // action.
        yield return new WaitForSeconds(3f);

        m_SDAnime.namePrefix = m_Sprite + "fight";

        yield return new WaitForSeconds(3f);

        SetAction();
    }
}
