/*
 * Keeps a chat window with three tabs (channel, raid and guild), each an XSUIList view backed by a
 * list of ChatData entries. Incoming messages enter through AddChattingMessage, which trims the
 * view and data list, stamps a running count and passes the entry to AddChatData to build the row.
 * The count also becomes the row's name, and OnClickID and OnClickMessage use that name to find
 * the entry behind a clicked row. Outgoing text flows from OnSubmitMessage to OnSendClick, which
 * picks the server by the static tab type. The tab choice, the counters and the current channel
 * are static, so they outlast any one instance and are reused by OnEnable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ProtoBuf;
using Protocol;

public class UIChatting : UIManager
{
	/// <summary>
	/// One chat line; the constructor sets chattingCount to 0, and only AddChattingMessage gives it
	/// a real value when it stores the entry.
	/// </summary>
	public struct ChatData
	{
		public uint key;
		public uint itemCode;
		public string nick;
		public string message;
		public Protocol.ChatMessageType type;
		public uint chattingCount;
		public bool isShowOneLine;

		public ChatData(uint key = 0, uint itemCode = 0, string nick = "", string message = "", Protocol.ChatMessageType type = Protocol.ChatMessageType.Normal, bool isShowOneLine = true)
		{
			this.key = key;
			this.nick = nick;
			this.message = message;
			this.type = type;
			this.itemCode = itemCode;
			this.chattingCount = 0;
			this.isShowOneLine = isShowOneLine;
		}

		/// <summary>
		/// True only when the sender key equals the signed-in user's key and the type is one of the
		/// four character or item result types; AddChatData then skips the one-line broadcast.
		/// </summary>
		public bool isMyGachaMessage
		{
			get
			{
				if(Root.Instance.UserInfo != null && key == Root.Instance.UserInfo.Key)
				{
					if (type == Protocol.ChatMessageType.GachaCharacter ||
						type == Protocol.ChatMessageType.CombineCharacter ||
						type == Protocol.ChatMessageType.UpgradeCharacter ||
						type == Protocol.ChatMessageType.GachaItem)
						return true;
				}

				return false;
			}
		}
	}

	private const int MAX_CHATTING_LINE = 300;
	/// <summary>
	/// These counters are shared by all instances and pre-incremented, so the first message in a
	/// tab is numbered 1 and its row is named "1".
	/// </summary>
	static uint channelChattingCount = 0;
	static uint raidChattingCount = 0;
	static uint guildChattingCount = 0;
	List<ChatData> ChannelChattingList = new List<ChatData>();
	List<ChatData> RaidChattingList = new List<ChatData>();
	List<ChatData> GuildChattingList = new List<ChatData>();
	/// <summary>
	/// Last chosen tab, kept across enables so that OnEnable reopens it.
	/// </summary>
	static EChatType chatType = EChatType.Normal;

	public XSUIList channelChatList = null;
	public XSUIList raidChatList = null;
	public XSUIList guildChatList = null;

	/// <summary>
	/// Stays -1 until ChangeChannel sets it; OnEnable refreshes the channel labels only when it is
	/// above 0.
	/// </summary>
	public static int currentChannel = -1;

	public UIInput channelChatInput = null;
	public UIInput raidChatInput = null;
	public UIInput channelInput = null;
	public UIInput guildChatInput = null;

	public UIDraggablePanel draggablePanelChannel;
	
	public UIDraggablePanel draggablePanelRaid;
	public UIDraggablePanel draggablePanelGuild;

	public XSUIState uiState;

	public UILabel labelNotice;

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Clears all inputs and reopens the tab saved in chatType, falling back to the channel tab for
	/// any other value. It then asks only the visible list to reposition on its next LateUpdate and
	/// to snap its panel back into bounds.
	/// </summary>
	private void OnEnable()
	{
		channelChatInput.text = string.Empty;
		raidChatInput.text = string.Empty;
		guildChatInput.text = string.Empty;
		channelInput.text = string.Empty;

		if(chatType == EChatType.Normal)
			uiState.SetActive("ChannelChatting");
		else if(chatType == EChatType.Raid)
			uiState.SetActive("RaidChatting");
		else if(chatType == EChatType.Guild)
			uiState.SetActive("GuildChatting");
		else
			uiState.SetActive("ChannelChatting");

		// 포지션 재조정
		if(channelChatList != null && uiState.GetActive().name.Equals("ChannelChatting"))
		{
			// The callback runs after the list lays out its rows, so the panel is reset against
			// the new content size.
			channelChatList.repositionOnLateUpdate = true;
			channelChatList.repositionCallback = delegate() {
				draggablePanelChannel.ResetPosition();
				draggablePanelChannel.RestrictWithinBounds(false);
			};

		}

		if(raidChatList != null && uiState.GetActive().name.Equals("RaidChatting"))
		{
			raidChatList.repositionOnLateUpdate = true;
			raidChatList.repositionCallback = delegate() {
				draggablePanelRaid.ResetPosition();
				draggablePanelRaid.RestrictWithinBounds(false);
			};
		}

		if(guildChatList != null && uiState.GetActive().name.Equals("GuildChatting"))
		{
			guildChatList.repositionOnLateUpdate = true;
			guildChatList.repositionCallback = delegate() {
				draggablePanelGuild.ResetPosition();
				draggablePanelGuild.RestrictWithinBounds(false);
			};
		}
		
		
		if(currentChannel >0)
		{
			// 채널번호 최신화
			UILabel label = transform.FindChild("State/ChannelChatting/labelChannel").GetComponent<UILabel>();
			label.text = string.Format(Localization.Localize("UI_LABEL_CHAT_TITLE"), currentChannel);

			label = transform.FindChild("Tab/btnChannel/ScaleFactor/labelName").GetComponent<UILabel>();
			label.text = string.Format(Localization.Localize("UI_LABEL_CHAT_CHANNEL"), currentChannel);
		}
	}

	void ClearChatMessage()
	{
		ChannelChattingList.Clear();
		RaidChattingList.Clear();
		GuildChattingList.Clear();

	}
	/// <summary>
	/// Each tab handler switches the view, queues a reposition and records the tab in chatType,
	/// which OnSendClick and OnEnable read.
	/// </summary>
	void OnClickRaid(GameObject go)
	{
		uiState.SetActive("RaidChatting");

		// 포지션 재조정
		raidChatList.repositionOnLateUpdate = true;
		raidChatList.repositionCallback = delegate() {
			draggablePanelRaid.ResetPosition();
			draggablePanelRaid.RestrictWithinBounds(false);
		};

		chatType = EChatType.Raid;
	}

	void OnClickGuild(GameObject go)
	{
		uiState.SetActive("GuildChatting");

		// 포지션 재조정
		guildChatList.repositionOnLateUpdate = true;
		guildChatList.repositionCallback = delegate() {
			draggablePanelGuild.ResetPosition();
			draggablePanelGuild.RestrictWithinBounds(false);
		};
		
		chatType = EChatType.Guild;

		// 길드키 조회하기 : 비동기방식
		NetworkManager.Instance.CallNoRetry(delegate(System.Collections.Hashtable result) {
			// The result value is unboxed as long first, because a boxed long can't be unboxed
			// straight to int; OnSendClick needs GuildKey above 0 to send guild chat.
			Root.Instance.UserInfo.GuildKey = (int)(long)result["guildKey"];
		},"GuildService.getGuildKey");
	}

	void OnClickChannel(GameObject go)
	{
		uiState.SetActive("ChannelChatting");
		// 포지션 재조정
		channelChatList.repositionOnLateUpdate = true;
		channelChatList.repositionCallback = delegate() {
			draggablePanelChannel.ResetPosition();
			draggablePanelChannel.RestrictWithinBounds(false);
		};
		
		chatType = EChatType.Normal;
	}

	
	/// <summary>
	/// Filters the text through Root.Instance.FilterChat before sending; OnSendClick still decides
	/// emptiness by the active input's text, not by this argument.
	/// </summary>
	void OnSubmitMessage(string inputString)
	{
		string checkMessage = Root.Instance.FilterChat(inputString);
		OnSendClick(checkMessage);
	}

	void OnSubmitChannel(string inputString)
	{
		int channelNo = 0;
		// channelInput is parsed instead of the callback argument; a parse failure leaves channelNo
		// at 0, which the range check below rejects.
		bool isSuccessed = int.TryParse(channelInput.text, out channelNo);

		// 채널번호 리셋
		channelInput.text = string.Empty;

		int maxChannelCount = NetworkManager.ChatInterface.MaxChannelCount;
		// Accepts 1 through MaxChannelCount. For example, with a maximum of 10, the inputs "0",
		// "11" or "abc" show the error box and nothing is sent.
		if(!isSuccessed || channelNo <1 || channelNo > maxChannelCount)
		{
			MessageBoxHelper.ShowMessageBox_OneButton(
					Localization.Localize("ALERT"),
					string.Format(Localization.Localize("ERROR_CHATSERVER_WRONG_CHANNELNO"),maxChannelCount),
					Localization.Localize("CONFIRM"),
					null, string.Empty);

			return;
		}

		// Only the request is sent here; the label and notice updates happen in ChangeChannel.
		bool isSent = NetworkManager.ChatInterface.SendChangeChannel(channelNo);
		if(isSent == false)
		{
			AddChattingNotice(Localization.Localize("ERROR_CHATSERVER_DISCONNECTED"));
			return;
		}
	}
	
	/// <summary>
	/// Drops trailing newline characters, then removes every literal backslash-n pair. For example,
	/// hi, a backslash, n, there and a newline become "hithere".
	/// </summary>
	string CheckMsg(string msg)
	{
		string newMsg = msg;
		newMsg = newMsg.TrimEnd(new char[] {'\n'});
		string[] strList = new string[] { "\\n" };
		for (int i = 0; i < strList.Length; i++)
			newMsg = newMsg.Replace(strList[i], string.Empty);
		
		return newMsg;
	}
	
	/// <summary>
	/// Picks the input of the visible tab, falling back to the channel input, and returns early
	/// when that input is empty.
	/// </summary>
	void OnSendClick(string text)
	{
		UIInput targetInput = null;

		if(uiState.GetActive().name.Equals("ChannelChatting"))
			targetInput = channelChatInput;
		else if(uiState.GetActive().name.Equals("RaidChatting"))
			targetInput = raidChatInput;
		else if(uiState.GetActive().name.Equals("GuildChatting"))
			targetInput = guildChatInput;
		else
			targetInput = channelChatInput;

		if (string.IsNullOrEmpty(targetInput.text))
		{
			return;
		}

		string strMsg = CheckMsg(text);
		string strNick = "nick";

		if(Root.Instance != null)
		{
			strNick = Root.Instance.UserInfo.Nickname;
		}

		bool isSent = true;
		// This local hides the static tab field and only sets the type of the failure notice, so
		// raid and guild failures appear in their own tabs.
		ChatMessageType chatType = ChatMessageType.Normal;

		if(UIChatting.chatType == EChatType.Normal)
			isSent = NetworkManager.ChatInterface.SendMessage(strMsg, ChatMessageType.Normal);
		else if(UIChatting.chatType == EChatType.Raid)
		{
			chatType = ChatMessageType.RaidNotice;
			isSent = NetworkManager.BattleInterface.SendMessage(strMsg);
		}
		else if(UIChatting.chatType == EChatType.Guild)
		{
			chatType = ChatMessageType.GuildNotice;

			// Without a guild key nothing is sent and a notice is shown instead; isSent stays
			// true, so no disconnect notice follows.
			if(Root.Instance.UserInfo.GuildKey >0)
			{
				isSent = NetworkManager.ChatInterface.SendMessage(strMsg, ChatMessageType.Guild);
			}else
			{
				AddChattingNotice(Localization.Localize("ERROR_MSG_GUILDCHAT_NOTJOIN_GUILD"), ChatMessageType.GuildNotice);
			}
		}
		else
			isSent = NetworkManager.ChatInterface.SendMessage(strMsg, ChatMessageType.Normal);

		if(!isSent)
		{
			// Raid text goes through the battle server, so its failure names that server; the
			// other tabs name the chat server.
			AddChattingNotice(Localization.Localize(UIChatting.chatType == EChatType.Raid ? "ERROR_BATTLESERVER_DISCONNECTED" : "ERROR_CHATSERVER_DISCONNECTED"), chatType);
		}
		
		// The input is cleared even when sending failed.
		targetInput.text = string.Empty;
	}

	/// <summary>
	/// Notices carry key 0, so AddChatData hides their ID label; with the default Notice type they
	/// land in the channel view only.
	/// </summary>
	public void AddChattingNotice(string message, Protocol.ChatMessageType type = Protocol.ChatMessageType.Notice)
	{
		AddChattingMessage(
			new ChatData(0,0,string.Empty, message, type,true)
			);

	}
	public void AddChattingGachaCharacter(uint key, uint itemCode, string nickName)
	{
	}
	
	/// <summary>
	/// Does nothing when the channel view is missing; otherwise updates both channel labels, posts
	/// an entry notice and stores the number for OnEnable.
	/// </summary>
	public void ChangeChannel(int channelNo)
	{
		if(channelChatList == null)
			return;

		// 채널번호 최신화
		UILabel label = transform.FindChild("State/ChannelChatting/labelChannel").GetComponent<UILabel>();
		label.text = string.Format(Localization.Localize("UI_LABEL_CHAT_TITLE"), channelNo);
		
		label = transform.FindChild("Tab/btnChannel/ScaleFactor/labelName").GetComponent<UILabel>();
		label.text = string.Format(Localization.Localize("UI_LABEL_CHAT_CHANNEL"), channelNo);


		
		AddChattingNotice(
			string.Format(Localization.Localize("MSG_CHAT_ENTERCHANNEL"), channelNo)
			);
		
		currentChannel = channelNo;
	}

	public void GetNextArenaRankUpdateDateTime()
	{
		NetworkManager.ChatInterface.SendGetNextArenaRankUpdateDateTime();
	}

	public void AddChattingMessage(ChatData data)
	{
		// Each branch trims its list first: when the view holds more than 30 rows, the oldest row
		// is removed from the view and its entry from the data list. For example, with 31 rows
		// shown, row 0 goes before the 32nd is added. The channel view also shows notices and
		// gacha item lines, which have no entry, so its entry is found by the row's name.
		if(data.type == ChatMessageType.Raid || data.type == ChatMessageType.RaidNotice)
		{
			// 최대 30개 리스트 제한
			if( 30 < this.raidChatList.GetItemCount())
			{
				RaidChattingList.RemoveAt(0);
				raidChatList.RemoveItem(0);
			}

			// The count is stamped before the add, so the row that AddChatData creates is named
			// after it and matches this entry.
			data.chattingCount = ++raidChattingCount;

			RaidChattingList.Add(data);
		}
		else if(data.type == ChatMessageType.Normal)
		{
			// 최대 30개 리스트 제한
			if( 30 < this.channelChatList.GetItemCount())
			{
				// If the oldest row is a notice named "0", no entry matches it, and only the row
				// is removed.
				ChannelChattingList.RemoveAll(d => d.chattingCount.ToString().Equals(channelChatList.GetItemByIndex(0).name));
				channelChatList.RemoveItem(0);
			}

			data.chattingCount = ++channelChattingCount;

			ChannelChattingList.Add(data);
		}
		else if(data.type == ChatMessageType.GachaCharacter ||
			data.type == ChatMessageType.CombineCharacter ||
			data.type == ChatMessageType.UpgradeCharacter)
		{
			// 최대 30개 리스트 제한
			if( 30 < this.channelChatList.GetItemCount())
			{
				ChannelChattingList.RemoveAll(d => d.chattingCount.ToString().Equals(channelChatList.GetItemByIndex(0).name));
				channelChatList.RemoveItem(0);
			}
			
			data.chattingCount = ++channelChattingCount;
			
			ChannelChattingList.Add(data);
		}
		else if(data.type == ChatMessageType.Guild || data.type == ChatMessageType.GuildNotice)
		{
			// 최대 30개 리스트 제한
			if( 30 < this.guildChatList.GetItemCount())
			{
				GuildChattingList.RemoveAt(0);
				guildChatList.RemoveItem(0);
			}

			data.chattingCount = ++guildChattingCount;

			GuildChattingList.Add(data);
		}

		// Notice and GachaItem match no branch above, so they get a channel row with no data
		// entry, named "0" from the constructor's default count.
		AddChatData(data);
	}

	/// <summary>
	/// Shows the message in the separate notice label instead of adding a row.
	/// </summary>
	public void AddNoticeChattingMessage(ChatData data)
	{
		labelNotice.gameObject.SetActive(true);
		labelNotice.text = data.message;
	}

	/// <summary>
	/// Empties the three data lists; the XSUIList views are not touched here.
	/// </summary>
	public void RemoveAllChattingItem()
	{
		ChannelChattingList.Clear();
		RaidChattingList.Clear();
		GuildChattingList.Clear();
	}

	void AddChatData(ChatData data)
	{
		// Raid and Guild messages and their notices go to their own views; all other types go to
		// the channel view.
		XSUIList chatList = channelChatList;

		if(data.type == ChatMessageType.Raid || data.type == ChatMessageType.RaidNotice)
		{
			chatList = raidChatList;
		}
		else if(data.type == ChatMessageType.Guild || data.type == ChatMessageType.GuildNotice)
		{
			chatList = guildChatList;
		}

		int oldCount = chatList.GetItemCount();
		// The row is named by the count, which OnClickID and OnClickMessage compare against to
		// find the entry.
		GameObject item = chatList.AddItem(data.chattingCount.ToString(), base.gameObject);
		UIFilledSprite uiSpriteRank = GetControlComponent<UIFilledSprite>("IconRank", item);
		UILabel uil_ID = GetControlComponent<UILabel>("labelID", item);
		UILabel uil_Message = GetControlComponent<UILabel>("labelMessage", item);

		// Player chat is shown with NGUI color encoding off, so tags typed by players appear as
		// plain text; other types keep encoding on so their color tags apply.
		if (data.type == ChatMessageType.Normal)
		{
			uil_Message.supportEncoding = false;
		}
		else
		{
			uil_Message.supportEncoding = true;
		}

		// The nick may carry a rank prefix. "3|Bob" shows "Bob" with sprite "Rank_03", while a
		// plain "Bob" shows "Bob" and, because it doesn't parse as a number, "Rank_00".
		string[] strSplit = data.nick.Split('|');
		uil_ID.text = (strSplit.Length <= 1) ? strSplit[0] : strSplit[1];

		uil_Message.text = data.message;

		uiSpriteRank.gameObject.SetActive(true);

		int nArenaRank = 0;
		if (false == int.TryParse(strSplit[0], out nArenaRank))
		{
			nArenaRank = 0;
		}
		int nFrameType = nArenaRank;

		uiSpriteRank.spriteName = "Rank_" + nFrameType.ToString("D2");


		
		// Key 0 marks system lines such as notices; their ID label is scaled to zero instead of
		// deactivated.
		if(data.key == 0)
		{
			uil_ID.transform.localScale = Vector3.zero;
		}else
		{
			// 시스템 메시지 아닐 경우만 체크
			if(data.type == ChatMessageType.Normal ||
			   data.type == ChatMessageType.Raid ||
			   data.type == ChatMessageType.Guild)
			{
				// :표시 추가
				uil_ID.text += " : ";
				
				// The collider is fitted to the label's new text size so that a click on the name
				// reaches OnClickID.
				BoxCollider box = (BoxCollider)uil_ID.gameObject.GetComponent(typeof(BoxCollider));
				box.size = new Vector3(uil_ID.relativeSize.x, uil_ID.relativeSize.y, 1f);
			}
			else
			{
				BoxCollider box = (BoxCollider)uil_ID.gameObject.GetComponent(typeof(BoxCollider));
				box.size = new Vector3(uil_ID.relativeSize.x, uil_ID.relativeSize.y, 1f);
				
				box = (BoxCollider)uil_Message.gameObject.GetComponent(typeof(BoxCollider));
				// Result lines keep a click area on the message for OnClickMessage, 14 units
				// narrower than the text; GachaItem lines get a zero-size collider.
				if(data.type != ChatMessageType.GachaItem)
				{
					box.size = new Vector3(uil_Message.relativeSize.x - 14f, uil_Message.relativeSize.y, 1f);
				}
				else
				{
					box.size = new Vector3(0, 0, 0);
				}

				// The name on a result line is prefixed with an NGUI color tag.
				uil_ID.text = "[ffff00]"+uil_ID.text;
			}
		}

		// Only the visible tab's list is queued for repositioning, whichever view received the
		// row.
		if(uiState.GetActive() != null)
		{
			if(uiState.GetActive().name.Equals("ChannelChatting"))
			{
				channelChatList.repositionOnLateUpdate = true;
				channelChatList.repositionCallback = delegate() {
					draggablePanelChannel.ResetPosition();
					draggablePanelChannel.RestrictWithinBounds(false);
				};
			}
			else if(uiState.GetActive().name.Equals("RaidChatting"))
			{
				raidChatList.repositionOnLateUpdate = true;
				raidChatList.repositionCallback = delegate() {
					draggablePanelRaid.ResetPosition();
					draggablePanelRaid.RestrictWithinBounds(false);
				};
			}
			else if(uiState.GetActive().name.Equals("GuildChatting"))
			{
				guildChatList.repositionOnLateUpdate = true;
				guildChatList.repositionCallback = delegate() {
					draggablePanelGuild.ResetPosition();
					draggablePanelGuild.RestrictWithinBounds(false);
				};
			}
		}

		// The one-line popup gets the rank number and the name plus message; the name already
		// carries " : " or the color tag added above.
		if(data.isShowOneLine && !data.isMyGachaMessage)
			Messenger<int, string>.Broadcast("OnShowChattingOneLineMessage", nFrameType, uil_ID.text + data.message);
	}

	/// <summary>
	/// The clicked control's parent is the row. Its name is searched for in the data list of the
	/// visible tab, which is the channel list when neither raid nor guild is active.
	/// </summary>
	void OnClickID(GameObject obj)
	{
		int removeIndex = -1;
		
		GameObject removeItem = obj.transform.parent.gameObject;
		List<ChatData> removeList = ChannelChattingList;
		if(uiState.GetActive().name.Equals("RaidChatting"))
			removeList = RaidChattingList;
		else if(uiState.GetActive().name.Equals("GuildChatting"))
			removeList = GuildChattingList;
		for(int i=0; i<removeList.Count; i++)
		{
			ChatData data = removeList[i];
			// When no row matches, removeIndex stays -1 and the check below returns.
			if(data.chattingCount.ToString().Equals(removeItem.name))
			{
				removeIndex = i;
				break;
			}
		}

		if(removeIndex < 0)
			return;
		uint key = removeList[removeIndex].key;
		
		// 자신이면 패스
		if(key == Root.Instance.UserInfo.Key)
			return;

		// 친구에 검색해 본다
		AllyInfo btmAllyInfo = Root.Instance.UserInfo.GetAlly(key);

		// 친구에 없으면 사용자 정보를 검색해 온다
		if(btmAllyInfo == null)
		{
			// Senders not in the ally list are fetched from the server, and
			// OnNetworkCallback_FindAlly then shows the request popup.
			NetworkManager.Instance.Call(new System.Action<System.Collections.Hashtable>(OnNetworkCallback_FindAlly),"UserService.findUser",1,key);
		}
		else
		{
			// A known ally is shown directly, without a server call.
			UIAllyRequest uiAllyReq = Root.Instance.CommonUIManager.GetControlGameObject("AllyRequest", null).GetComponent<UIAllyRequest>();
			uiAllyReq.AllyInfo = btmAllyInfo;
			uiAllyReq.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Looks up the clicked row's entry the same way as OnClickID and opens the simple info view
	/// for its item code.
	/// </summary>
	void OnClickMessage(GameObject obj)
	{
		int removeIndex = -1;
		GameObject removeItem = obj.transform.parent.gameObject;
		
		List<ChatData> removeList = null;
		
		if(uiState.GetActive().name.Equals("ChannelChatting"))
			removeList = ChannelChattingList;
		else if(uiState.GetActive().name.Equals("RaidChatting"))
			removeList = RaidChattingList;
		else if(uiState.GetActive().name.Equals("GuildChatting"))
			removeList = GuildChattingList;
		else
			removeList = ChannelChattingList;

		for (int i=0; i<removeList.Count; i++)
		{
			ChatData data = removeList[i];
			if(data.chattingCount.ToString().Equals(removeItem.name))
			{
				removeIndex = i;
				break;
			}
		}

		if(removeIndex < 0)
			return;
		Root.Instance.CommonUIManager.OnShowCharacterSimpleInfo(removeList[removeIndex].itemCode);
	}

	/// <summary>
	/// Builds an ally from the server result, shows the request popup with it and clears the "ID"
	/// label. It also adds the ally to the user's list, so a later click on the same sender is
	/// answered by GetAlly without a call.
	/// </summary>
	void OnNetworkCallback_FindAlly(System.Collections.Hashtable data)
	{
		AllyInfo btmAllyInfo = new AllyInfo(data, AllyInfo.AllyType.FIND);
		UIManager cm = Root.Instance.GetUIManager("CommonMenu");

		UIAllyRequest uiAllyReq = Root.Instance.CommonUIManager.GetControlGameObject("AllyRequest", null).GetComponent<UIAllyRequest>();
		uiAllyReq.AllyInfo = btmAllyInfo;
		uiAllyReq.gameObject.SetActive(true);

		UILabel lab = GetLabel("ID", null);
		lab.text = string.Empty;

		Root.Instance.UserInfo.AddAlly(btmAllyInfo);
	}

}
