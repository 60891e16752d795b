/*
 * A clickable chat-channel tab that reports clicks to its subscribers and redraws its sprite only
 * after its selection changes. Start turns object clicks into OnClick(this), dropping them while
 * TutorialWnd.InTutorial() is true. The Selected setter flags a redraw that the next Update
 * performs and clears.
 */
using System;

public class ChatChannelTab : UnityEngine.MonoBehaviour
{
    public UISprite UISprite;

    public UISprite TipSprite;

    public TELRELIN.Game.CHAT.TYPE ChatChannel;

    public event Action<ChatChannelTab> OnClick;

    private bool NeedUpdate = false;

    private bool _Selected;

    public bool Selected
    {
        get { return this._Selected; }
        set
        {
            // With |= the flag stays set until Update clears it, so a change followed by a change
            // back before the next frame still causes one redraw.
            this.NeedUpdate |= this._Selected != value;
            this._Selected = value;
        }
    }

    private void Awake()
    {
        // The tip starts hidden, and Update hides it again whenever the tab is selected.
        this.TipSprite.gameObject.SetActive(false);
    }

    private void Start()
    {
        UIEventListener.Get(this.gameObject).onClick +=
            o =>
            {
                if (TutorialWnd.InTutorial())
                    return;
                if (this.OnClick != null)
                    this.OnClick(this);
            };
    }

    private void Update()
    {
        if(!this.NeedUpdate)
            return;

        // NeedUpdate is left set here, so the redraw is retried each frame until a sprite is
        // assigned.
        if (this.UISprite == null)
            return;

        // The sprite name is the channel prefix plus a state suffix, e.g. WORLD selected gives
        // chat_channel_world_off and unselected gives chat_channel_world_on.
        this.UISprite.spriteName = GetChannelSptireNamePrifex(this.ChatChannel) + (this.Selected ? "off" : "on");
        if (this.Selected)
        {
            this.TipSprite.gameObject.SetActive(false);
        }

        this.NeedUpdate = false;
    }

    private static String GetChannelSptireNamePrifex(TELRELIN.Game.CHAT.TYPE channel)
    {
        switch (channel)
        {
            case TELRELIN.Game.CHAT.TYPE.WORLD:
                return "chat_channel_world_";
            case TELRELIN.Game.CHAT.TYPE.REGION:
                return "chat_channel_area_";
            case TELRELIN.Game.CHAT.TYPE.CHATROOM:
                return "chat_channel_group_";
            case TELRELIN.Game.CHAT.TYPE.TEAM:
                return "chat_channel_party_";
            case TELRELIN.Game.CHAT.TYPE.UNION:
                return "chat_channel_guild_";
            case TELRELIN.Game.CHAT.TYPE.PRIVATE:
                return "chat_channel_pair_";
            default:
                // A channel with no prefix makes Update throw.
                throw new ArgumentOutOfRangeException("channel", "Sprite of channel " + channel + " not found.");
        }
    }
}
