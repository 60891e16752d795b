/*
 * Builds one chat message row. Create loads the prefab under a parent. SetData fills it from a
 * ChatUnit, sizes the bubble and tap collider to the text, and tints the bubble by channel. The
 * player icon is built on the first SetData and refreshed by StartHandle, which Start calls after
 * wiring the tap handler and the drag-panel component. A tap sends a request for the sender's
 * data. AskClientData looks a player up in friends, then chat rooms, then group info.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using UnityEngine;
using TELRELIN.Network.Protocols;

public class CommonChatObj : IBaseUI<CommonChatObj>
{
	//namechat
	public GameObject m_NodeMonoChat;
	public UILabel m_ChatLabel;
	//guychat
	public GameObject m_NodeGuyChat;
	public UILabel m_ChatCaption;
	public UILabel m_ChatContent;
	public GameObject m_AnchorChatIcon;
	public GuildIcon m_ChatIcon;
	//common
	public UISprite m_ChatBubble;
	public GameObject m_AnchorBubbleRight;
	public UILabel m_ChatTime;

	//NGUI 没有提供求label宽度的方法

	const float BBOX_PADDING_X = 100.0f;
	const float TIME_PADDING_X = 25.0f;
	const float BUBBLE_PADDING_X = 60.0f;
	const float BUBBLE_PADDING_Y = 30.0f;

	const int CHAT_PADDING_SIZE = 5;
	/// <summary>
	/// Five spaces when CHAT_PADDING_SIZE is 5, otherwise four. It is appended to content shorter
	/// than CHAT_PADDING_SIZE characters.
	/// </summary>
	const string CHAT_PADDING_STR = CHAT_PADDING_SIZE == 5 ? "     " : "    ";

	private ChatUnit m_ChatUnit;
	private UIDragPanelContents m_DragPanelContent;
	private Vector3 m_Bound;

	public static CommonChatObj Create(GameObject parent)
	{
		CommonChatObj pCommonChatObj = DataLoadManager.Instance.LoadUI<CommonChatObj>("CalraRio/MainScreen/CommonChatObj", true);
		NGUITools.SetLayer(pCommonChatObj.gameObject, parent.layer);
		pCommonChatObj.transform.parent = parent.transform;
		// z is -5 in the parent's space, and the layer is copied from the parent so the row stays
		// on the parent's layer.
		pCommonChatObj.transform.localPosition = new Vector3(0, 0, -5);
		return pCommonChatObj;
	}

	private void SetDataLabel(Color c)
	{
		m_ChatLabel.color = c;
		m_ChatCaption.color = c;
		m_ChatContent.color = c;
	}

	public void SetData(ChatUnit cu, CHAT.TYPE type = CHAT.TYPE.WORLD)
	{
		m_ChatUnit = cu;
		m_NodeMonoChat.SetActive(false);
		m_NodeGuyChat.SetActive(false);
		// The text is split at the first colon only. "Guild: meet at 10:30" gives caption "Guild"
		// and content " meet at 10:30". Text with no colon gives one piece, which becomes the
		// content with no caption and no icon.
		var split = cu.text.Split(new char[]{ ':' }, 2);
		var caption = string.Empty;
		var content = string.Empty;
		if (split.Length > 1)
		{
			m_NodeGuyChat.SetActive(true);
			m_AnchorChatIcon.SetActive(true);
			caption = split[0];
			content = split[1];
		}
		else
		{
			// Both branches show the guy-chat node. The mono node stays hidden, though its label
			// still gets the content.
			m_NodeGuyChat.SetActive(true);
			m_AnchorChatIcon.SetActive(false);
			caption = string.Empty;
			content = cu.text;
		}

		// A login_id of 0 hides the icon even when a caption exists. OnTapChat ignores such rows
		// too.
		if (cu.login_id == 0)
		{
			m_AnchorChatIcon.SetActive(false);
		}

		//set chat content
		m_ChatLabel.text = content;
		m_ChatCaption.text = caption;
		// For example, "hi" (length 2) gets the padding appended, while "hello" (length 5) is kept
		// as it is.
		m_ChatContent.text = CHAT_PADDING_SIZE >content.Length? content+ CHAT_PADDING_STR : content;

		// The icon is created only on the first call. Later SetData calls on the same row leave it
		// alone, and StartHandle refreshes it.
		if (m_ChatIcon == null)
		{
			m_ChatIcon = GuildIcon.Create(m_AnchorChatIcon, GuildIcon.Style.Px48, GuildIcon.TYPE.Player);
			m_ChatIcon.SetPlayerIcon(m_ChatUnit.icon, m_ChatUnit.login_id);
		}

		//parent
		m_ChatContent.pivot = UIWidget.Pivot.BottomRight;
		// Moving the pivot moves the label's position, so the offset between its BottomRight and
		// TopLeft positions gives the text's rendered width and height in m_Bound. The bubble's
		// right anchor goes 25 units past the bottom-right corner.
		Vector3 vOrig = m_ChatContent.transform.localPosition;
		m_AnchorBubbleRight.transform.localPosition = m_ChatContent.transform.localPosition + new Vector3 (TIME_PADDING_X, 0, 0);
		m_ChatContent.pivot = UIWidget.Pivot.TopLeft;
		Vector3 vNow = m_ChatContent.transform.localPosition;

		//reseat chat bound
		m_Bound.x = Mathf.Abs(vOrig.x - vNow.x);
		m_Bound.y = Mathf.Abs(vOrig.y - vNow.y);

		// The text width plus 100 sets the box width, centred from the left edge. A 200-wide text
		// gives a 300-wide box centred at x 150, with a fixed height of 60.
		float boxWidth = m_Bound.x + BBOX_PADDING_X;
		BoxCollider box = gameObject.GetComponent<BoxCollider>();
		box.center = new Vector3 (boxWidth / 2, -30f, -20);
		box.size = new Vector3 (boxWidth, 60, 1);

		SetDataLabel(Color.black);
		m_ChatTime.color = Color.white;

		// The bubble is sized by scale. A 200 by 40 text gives a scale of 260 by 70.
		m_ChatBubble.transform.localScale = new Vector3 (m_Bound.x + BUBBLE_PADDING_X, m_Bound.y + BUBBLE_PADDING_Y, 1);

		switch (type)
		{
			case CHAT.TYPE.WORLD:
				m_ChatBubble.color = Color.white;
				break;
			case CHAT.TYPE.REGION:
				m_ChatBubble.color = new Color (0.5f, 1, 1);
				break;
			case CHAT.TYPE.CHATROOM:
				m_ChatBubble.color = new Color (1, 1, 0.5f);
				break;
			case CHAT.TYPE.TEAM:
				m_ChatBubble.color = new Color (0.5f, 1, 0.5f);
				break;
			case CHAT.TYPE.UNION:
				m_ChatBubble.color = new Color (1, 0.5f, 0);
				break;
			case CHAT.TYPE.PRIVATE:
				m_ChatBubble.color = new Color (1, 0.5f, 1);
				break;
		default:
			m_ChatBubble.color = Color.white;
			break;
		}

		// The time shows as the abbreviated month, the day and 24-hour time.
		m_ChatTime.text = string.Format("{0:MMM d HH:mm:ss}", cu.time);
	}

	private void OnTapChat(GameObject go)
	{
		if (m_ChatUnit.login_id == 0)
		{
			return;
		}

		// Only the sender's login id is sent. Nothing here waits for a reply.
		NetworkTask.PostPacket(new C2M_RequestChatGuyData{ guyLoginID = m_ChatUnit.login_id });
	}

	private DB_CLIENT_DATA AskClientData(Int64 loginID)
	{
		DB_CLIENT_DATA client;

		PlayerParams params_ = PlayerParams.Instance;
		// Each later source is tried only while client is still null, so the first match wins.
		params_.Friends.TryGetFriendClient(loginID, out client);

		if (client == null)
		{
			// Flattens the members of every room in m_MyChatRoomList and takes the first member
			// with that login_id.
			client = (from d in params_.Chats.m_MyChatRoomList.Values.SelectMany(d => d.MemberList)
					where d.login_id == loginID
					select d).FirstOrDefault();
		}

		if (client == null)
		{
			if (GroupInfo.g_Instance != null)
				client = GroupInfo.g_Instance.FindClientData(loginID);
		}

		return client;
	}

	public void SetDragPanel(UIDraggablePanel dp)
	{
		if (m_DragPanelContent == null)
		{
			// Start may not have run yet, so the component is fetched or added here on demand.
			m_DragPanelContent = gameObject.GetOrAddComponent<UIDragPanelContents>();
		}

		if (m_DragPanelContent != null)
		{
			m_DragPanelContent.draggablePanel = dp;
		}
	}

	public void StartHandle()
	{
		if (m_ChatIcon != null)
		{
			m_ChatIcon.SetPlayerIcon(m_ChatUnit.icon, m_ChatUnit.login_id);
		}
	}

	void Start()
	{
		// Reads the parent's layer, so the row must already have a parent when Start runs.
		NGUITools.SetLayer(gameObject, gameObject.transform.parent.gameObject.layer);
		UIEventDispatcher.Get(gameObject).onTap += OnTapChat;
		m_DragPanelContent = gameObject.GetOrAddComponent<UIDragPanelContents>();
		StartHandle();
	}
}
