/*
 * Draws a speech bubble over the owning StageObj: each frame it follows the character on screen,
 * scales with the stage camera zoom, and steps a dot animation every half second. When a refresh
 * is requested, it shows either the activity message or the indicator and speck group. Start finds
 * the StageObj and sets the initial visibility. Update checks a local flag and the quest manager's
 * flag, then clears both after refreshing.
 */
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Game.Client;
using TELRELIN.Game;

public class Dialog : MonoBehaviour {
    public UISprite Indicator;
    public UISprite[] m_Speck;
    public UILabel Message;
    public GameObject SpackAndBG;
    protected StageObj m_Char;
    int Count;
    /// <summary>
    /// Time.time after which ToggleSprite next steps; starting at 0 makes the first Update step
    /// immediately.
    /// </summary>
    float NextTimeToggleSprite = 0f;
    bool needUpdateText;

    TELRELIN.Data.PlayerParams PlayerParams {
        get {return TELRELIN.Data.PlayerParams.Instance;}
    }

    void Start() {
        m_Char = NGUITools.FindInParents<StageObj>(gameObject);
        Count = 0;

        foreach(UISprite sprite in m_Speck) {
            sprite.SetActive(false);
        }

        if(TutorialWnd.InTutorial()) {
            Indicator.SetActive(false);
        }else {
            QuestManager qm = TELRELIN.Data.PlayerParams.Instance.QuestManager;
            Indicator.SetActive(!qm.QuestsPassedLeaf.Contains(128));
        }

        // Forces Update to fill Message on the first frame even when the quest manager's flag is
        // clear.
        needUpdateText = true;
    }

    /// <summary>
    /// Cycles through four phases: Count 0, 1 and 2 each reveal m_Speck[Count] on top of the
    /// earlier ones, and 3 hides all and resets, so m_Speck needs at least three entries.
    /// </summary>
    void ToggleSprite() {
        switch(Count) {
            case 0: {
                    m_Speck[Count].SetActive(true);
                    Count++;
                    break;
                }
            case 1: {
                    m_Speck[Count].SetActive(true);
                    Count++;
                    break;
                }
            case 2: {
                    m_Speck[Count].SetActive(true);
                    Count++;
                    break;
                }
            case 3: {
                    foreach(UISprite sp in m_Speck)
                        sp.SetActive(false);
                    Count = 0;
                    break;
                }
        }
    }

	protected void Update() {
        if(this.m_Char != null) {
            // Anchors the bubble left of the character and above it by Height/2.3, floored to
            // whole units; z becomes 0.
            Vector3 pos = this.m_Char.GetObjectUIPosition(new Vector3(-8,this.m_Char.Height/2.3f,0));
            this.transform.position = new Vector3(Mathf.Floor(pos.x),Mathf.Floor(pos.y));
        }

        // Example: orthographicSize 50 gives scale 1.5 and 100 gives 1.0; from 142 upward the
        // result is held at 0.58.
        float size = 2.0f - Cameras.Instance.CameraStage.orthographicSize / 100.0f;
        if(size < 0.58f)
            size = 0.58f;
        gameObject.transform.localScale = new Vector3(size, size, transform.localScale.z);

        if(Time.time > NextTimeToggleSprite) {
            NextTimeToggleSprite = Time.time + 0.5f;
            ToggleSprite();
        }

        // Both flags are cleared below, so later frames skip this until the quest manager sets its
        // flag again.
        if(needUpdateText || PlayerParams.QuestManager.bNeedUpdateQuestBoardMessage) {
            Message.text = PlayerParams.Activitys.GetArgs(TELRELIN.Data.PlayerParams.ServerTime);
            if(Message.text != string.Empty) {
                Message.transform.parent.gameObject.SetActive(true);
                this.Indicator.gameObject.SetActive(false);
                this.SpackAndBG.SetActive(false);
            }else {
                Message.transform.parent.gameObject.SetActive(false);
                this.Indicator.gameObject.SetActive(!TutorialWnd.InTutorial() && !PlayerParams.QuestManager.QuestsPassedLeaf.Contains(128));
                this.SpackAndBG.SetActive(true);
            }
            needUpdateText = false;
            PlayerParams.QuestManager.bNeedUpdateQuestBoardMessage = false;
        }
    }
}
