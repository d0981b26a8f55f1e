/*
 * Acts as a shared overlay UI controller: it listens for named Messenger events and, for each one,
 * finds a child panel by name, fills it and switches its active state. OnEnable registers every
 * handler and caches the help state object, and OnDisable removes the same set, so events reach
 * this object only while it is enabled. Most handlers look up their panel again on each call
 * instead of caching it. Shared state is small: a static pulsing alpha written every frame, a
 * queue of pending notice strings that feeds one on-screen notice at a time through
 * UIGameNotice.current, and the help state object. Raid invitations, enchant results and package
 * popups are longer flows that send reject packets, wait in coroutines or pick one random eligible
 * entry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UICommon : UIManager
{
    public UISceneLoading			sceneLoading;

	// Alpha
	private float	alphaTime;
	
	/// <summary>
	/// Static so any script can read the pulse without holding a reference to this object; Update
	/// rewrites it every frame, so it changes only while an enabled instance is running, and two
	/// instances would both write it.
	/// </summary>
	[HideInInspector]
	public static float effectAlpha;

    /// <summary>
    /// Filled in Awake from a component on this same GameObject; it stays null if no FadeInOut is
    /// attached.
    /// </summary>
    public FadeInOut FadeInOut { get; set; }

    public override void Awake()
    {
        // This override replaces the base Awake, so the explicit base call is what keeps
        // UIManager's own setup running.
        base.Awake();
        FadeInOut = GetComponent<FadeInOut>();
    }
    #region Event Methods

    void OnEnable()
    {
        // Each event name and type signature registered here must match its RemoveListener call in
        // OnDisable exactly, or a handler would stay registered after this object is disabled.
        Messenger<uint>.AddListener("OnShowItemDetailByID", OnShowItemDetailByID);
        Messenger<uint, float, float>.AddListener("OnShowItemDetailByIDAndPos", OnShowItemDetailByIDAndPos);
        Messenger<EquipItem, bool, GameObject>.AddListener("OnShowItemDetailByItem", OnShowItemDetailByItem);
        Messenger<int>.AddListener("OnShowItemDetailByGetDungeon", OnShowItemDetailByGetDungeon);
        Messenger.AddListener("OnHideItemDetail", OnHideItemDetail);
        Messenger<bool, GameObject>.AddListener("OnEnchantItem", OnEnchantItem);
        Messenger<uint, CharInfo>.AddListener("OnShowSkillDetailInfo", OnShowSkillDetailInfo);
        Messenger.AddListener("OnHideSkillDetailInfo", OnHideSkillDetailInfo);
        Messenger.AddListener("OnShowChatting", OnShowChatting);
        Messenger.AddListener("OnHideChatting", OnHideChatting);
        Messenger<int, string>.AddListener("OnShowChattingOneLineMessage", OnShowChattingOneLineMessage);
        Messenger<UIChatting.ChatData>.AddListener("OnAddChattingMessage", OnAddChattingMessage);
        Messenger<UIChatting.ChatData>.AddListener("OnAddNoticeMessage", OnAddNoticeMessage);
        Messenger<string>.AddListener("OnAddChattingNotice", OnAddChattingNotice);
        Messenger<uint, uint, string>.AddListener("OnAddChattingGachaCharacter", OnAddChattingGachaCharacter);
        Messenger<int>.AddListener("OnChangeChannel", OnChangeChannel);
        Messenger.AddListener("OnGetNextArenaRankUpdateDateTime", OnGetNextArenaRankUpdateDateTime);
        Messenger<CharInfo, bool>.AddListener("OnShowCharacterDetailInfo", OnShowCharacterDetailInfo);
        Messenger.AddListener("OnHideCharacterDetailInfo", OnHideCharacterDetailInfo); 
        // 알림
        Messenger.AddListener("OnShowNoticeEmptyList", OnShowNoticeEmptyList);
        Messenger.AddListener("OnHideNoticeEmptyList", OnHideNoticeEmptyList);
        Messenger<string>.AddListener("OnPushNotice", OnPushNotice);
        Messenger.AddListener("OnShowNotice", OnShowNotice);
        Messenger.AddListener("OnNextNotice", OnNextNotice);

        Messenger<UILevelUpDialog.ELevelUp, int, int>.AddListener("OnShowLevelUp", OnShowLevelUp);
        Messenger<bool>.AddListener("OnBattleStart", OnBattleStart);

        Messenger<UIRemind.Type>.AddListener("OnShowRemind", OnShowRemind);

        Messenger.AddListener("OnHideRaidInvite", OnHideRaidInvite);

        // The help state is cached here, not looked up in OnShowHelp. If the Help child is
        // missing, uiHelp keeps its previous value (null at first) and OnShowHelp does nothing.
        GameObject go = GetControlGameObject("Help", gameObject);
        if(go != null)
        {
            uiHelp = GetControlComponent<XSUIState>("State", go);
        }

        Messenger<string,string,string>.AddListener("OnShowHelp", OnShowHelp);
    }

    void OnDisable()
    {
        // Removes the same listeners that OnEnable adds. The order differs, but each name and
        // signature pairs up one to one with an AddListener call.
        Messenger<uint>.RemoveListener("OnShowItemDetailByID", OnShowItemDetailByID);
        Messenger<EquipItem, bool, GameObject>.RemoveListener("OnShowItemDetailByItem", OnShowItemDetailByItem);
        Messenger<int>.RemoveListener("OnShowItemDetailByGetDungeon", OnShowItemDetailByGetDungeon);
        Messenger<uint, float, float>.RemoveListener("OnShowItemDetailByIDAndPos", OnShowItemDetailByIDAndPos);
        Messenger.RemoveListener("OnHideItemDetail", OnHideItemDetail);
        Messenger<bool, GameObject>.RemoveListener("OnEnchantItem", OnEnchantItem);

        Messenger<uint, CharInfo>.RemoveListener("OnShowSkillDetailInfo", OnShowSkillDetailInfo);
        Messenger.RemoveListener("OnHideSkillDetailInfo", OnHideSkillDetailInfo);

        Messenger.RemoveListener("OnShowChatting", OnShowChatting);
        Messenger.RemoveListener("OnHideChatting", OnHideChatting);
        Messenger.RemoveListener("OnGetNextArenaRankUpdateDateTime", OnGetNextArenaRankUpdateDateTime);
        Messenger<UIChatting.ChatData>.RemoveListener("OnAddChattingMessage", OnAddChattingMessage);
        Messenger<UIChatting.ChatData>.RemoveListener("OnAddNoticeMessage", OnAddNoticeMessage);
        Messenger<int, string>.RemoveListener("OnShowChattingOneLineMessage", OnShowChattingOneLineMessage);
        Messenger<string>.RemoveListener("OnAddChattingNotice", OnAddChattingNotice);
        Messenger<uint, uint, string>.RemoveListener("OnAddChattingGachaCharacter", OnAddChattingGachaCharacter);
        Messenger<int>.RemoveListener("OnChangeChannel", OnChangeChannel);
        Messenger<CharInfo, bool>.RemoveListener("OnShowCharacterDetailInfo", OnShowCharacterDetailInfo);
        Messenger.RemoveListener("OnHideCharacterDetailInfo", OnHideCharacterDetailInfo);

        Messenger.RemoveListener("OnShowNoticeEmptyList", OnShowNoticeEmptyList);
        Messenger.RemoveListener("OnHideNoticeEmptyList", OnHideNoticeEmptyList);

        Messenger<UILevelUpDialog.ELevelUp, int, int>.RemoveListener("OnShowLevelUp", OnShowLevelUp);
        Messenger<bool>.RemoveListener("OnBattleStart", OnBattleStart);
        Messenger<string>.RemoveListener("OnPushNotice", OnPushNotice);
        Messenger.RemoveListener("OnShowNotice", OnShowNotice);
        Messenger.RemoveListener("OnNextNotice", OnNextNotice);

        Messenger<UIRemind.Type>.RemoveListener("OnShowRemind", OnShowRemind);

        Messenger.RemoveListener("OnHideRaidInvite", OnHideRaidInvite);
        Messenger<string, string, string>.RemoveListener("OnShowHelp", OnShowHelp);
    }

    #endregion

    #region Unity Mono Methods
    void Update()
    {
        alphaTime += Time.deltaTime;
        if(alphaTime > 1.57f)
            alphaTime = 0f;
        
        // alphaTime rises by frame time and wraps to 0 once it passes 1.57 s, so the sine argument
        // runs from 0 to PI. Worked numbers: at alphaTime 0.785 the sine is 1 and effectAlpha is
        // 1.0; at 0 or 1.57 it is 0.1, which is the floor of the pulse.
        effectAlpha = Mathf.Sin(Mathf.PI * alphaTime / 1.57f) * 0.9f + 0.1f;
    }
    #endregion

    #region Etc Methods

    /// <summary>
    /// 기본 메시지 박스
    /// </summary>
    /// <param name="title"></param>
    /// <param name="text"></param>
    /// <param name="mode"></param>
    /// <param name="btnText1"></param>
    /// <param name="btnText2"></param>
    #region Show MessageBox KEY
    public void ShowMessageBoxKey_OneButton(string titleKey, string textKey, string btnTextKey, MessageBox.buttonDelegate callback = null, string data = "")
    {
        // The one-button form passes an empty second key. The key variants only localize their
        // keys and then hand off to ShowMessageBox.
        ShowMessageBoxKey(titleKey, textKey, MessageBox.Mode.OneButton, btnTextKey, string.Empty, callback, data);
    }

    public void ShowMessageBoxKey_TwoButton(string titleKey, string textKey, string btnTextKey1, string btnTextKey2, MessageBox.buttonDelegate callback = null, string data = "")
    {
        ShowMessageBoxKey(titleKey, textKey, MessageBox.Mode.TwoButton, btnTextKey1, btnTextKey2, callback, data);
    }

    /// <summary>
    /// Callers pass localization keys here, never display text. Every key, including the second
    /// button's, goes through Localization.Localize before it is displayed.
    /// </summary>
    public void ShowMessageBoxKey(string titleKey, string textKey, MessageBox.Mode mode, string btnTextKey1, string btnTextKey2 = "", MessageBox.buttonDelegate callback = null, string data = "")
    {
        ShowMessageBox(Localization.Localize(titleKey), Localization.Localize(textKey), mode, Localization.Localize(btnTextKey1), Localization.Localize(btnTextKey2), callback, data);
    }
    #endregion

    #region Show MessageBox
    public void ShowMessageBox_OneButton(string title, string text, string btnText, MessageBox.buttonDelegate callback = null, string data = "")
    {
        ShowMessageBox(title, text, MessageBox.Mode.OneButton, btnText, string.Empty, callback, data);
    }

    public void ShowMessageBox_TwoButton(string title, string text, string btnText1, string btnText2, MessageBox.buttonDelegate callback = null, string data = "")
    {
        ShowMessageBox(title, text, MessageBox.Mode.TwoButton, btnText1, btnText2, callback, data);
    }

	/// <summary>
	/// All six show wrappers end here. The single MessageBox child is fetched by name on each call,
	/// and the callback and data string are handed to it unchanged.
	/// </summary>
	public void ShowMessageBox(string title, string text, MessageBox.Mode mode, string btnText1, string btnText2 = "", MessageBox.buttonDelegate callback = null, string data = "")
    {
        MessageBox dlg = GetControlComponent<MessageBox>("MessageBox", null);
        dlg.Show(title, text, mode, btnText1, btnText2, callback, data);
    }

    /// <summary>
    /// Hiding goes through the dialog's own Hide method instead of deactivating its GameObject
    /// directly.
    /// </summary>
    public void HideMessageBox()
    {
        MessageBox dlg = GetControlComponent<MessageBox>("MessageBox", null);
        dlg.Hide();
    }

    /// <summary>
    /// Reports only the box's own active flag, so a box under an inactive parent still reads as
    /// shown.
    /// </summary>
    public bool IsShowMessageBox()
    {
        MessageBox dlg = GetControlComponent<MessageBox>("MessageBox", null);
        return dlg.gameObject.activeSelf;
    }
    #endregion

    /// <summary>
    /// 레이들 관련 함수
    /// </summary>
    /// 
    #region Raid Invite

    void OnHideRaidInvite()
    {
        // Hides the invite banner without sending any reply to the inviter.
        GetControlGameObject("RaidInvite", null).SetActive(false);
    }

    void OnClickRaidInvite(GameObject go)
    {
        // 미궁에 거부 패킷 보냄
        // 로비가 아닐 경우 거부 띄움
        if (SceneManager.Instance.IsLobby() == false)
        {
            // Outside the lobby the invite cannot be taken. The box asks whether to reject it;
            // only button index 1 (the YES text, passed second) sends the reject and hides the
            // banner, through OnMessageBoxCallback_InviteReject. On any other answer the banner
            // stays visible.
            ShowMessageBoxKey_TwoButton("ALERT", "ERROR_RAID_INVITE_PLAY", "NO", "YES",
                new MessageBox.buttonDelegate(OnMessageBoxCallback_InviteReject), string.Empty);
            return;
        }
        // 없어짐
        HideInviteUser();

        // 레이드 창이 열려 있을 경우에는 확인만 가능
        if (UIWindowManager.Instance.IsShow("Raid"))
        {
            // If the Raid window is already open, the invite is refused at once with the
            // StaminaNotEnough reject type, and the player only gets a confirmation box.
            RaidInfo.ZRaidInviteInfo raidInfo = GameDataManager.Instance.GetRaidInfo();
            NetworkManager.ChatInterface.SendRejectUser((uint)raidInfo.inviteUserKey, Protocol.InviteRejectType.StaminaNotEnough);
            ShowMessageBoxKey_OneButton("ALERT", "ERROR_RAID_INVITE_RAID", "CONFIRM", null, string.Empty);
            return;
        }
        // OnMessageBoxCallback_Invite
        ShowMessageBox_TwoButton(Localization.Localize("ALERT"), string.Format(Localization.Localize("MSG_RAID_INVITE"), GameDataManager.Instance.GetRaidInfo().inviteNickName),
            Localization.Localize("NO"), Localization.Localize("YES"),
            new MessageBox.buttonDelegate(OnMessageBoxCallback_Invite), string.Empty);
    }

    void OnMessageBoxCallback_Invite(int buttonIndex, string data)
    {
        // Button index 1 (YES) accepts. Acceptance runs three checks in order: stamina against the
        // dungeon's stamina cost, LastDungeonID against the dungeon's open trigger ID, then free
        // inventory space. The first check that fails sends its own reject type and stops the
        // flow.
        if (buttonIndex == 1)
        {
            // Worked example: with a cost of 10 and 7 stamina, the first check fails and sends
            // StaminaNotEnough. With enough stamina but LastDungeonID 120 against a trigger ID of
            // 130, the second check fails and sends CannotEnterDungeonByLimit.
            DataDungeon dunData = DataDungeon.GetByID((uint)GameDataManager.Instance.GetRaidInfo().inviteDungeonID);
            if (Root.Instance.UserInfo.Stamina < dunData.GetCOST_STAMINA())
            {
                RaidInfo.ZRaidInviteInfo raidInfo = GameDataManager.Instance.GetRaidInfo();
                NetworkManager.ChatInterface.SendRejectUser((uint)raidInfo.inviteUserKey, Protocol.InviteRejectType.StaminaNotEnough);
                // Invoke finds the method by its name string, so renaming
                // ShowErrorMessage_NotEnough or the two methods below would silently stop the
                // error box. The 0.1 s delay runs it after this callback has returned.
                Invoke("ShowErrorMessage_NotEnough", 0.1f);
                return;
            }

            if (Root.Instance.UserInfo.LastDungeonID < dunData.GetOPEN_TRIGGER_DUNGEON_ID().GetID())
            {
                NetworkManager.ChatInterface.SendRejectUser((uint)GameDataManager.Instance.GetRaidInfo().inviteUserKey, Protocol.InviteRejectType.CannotEnterDungeonByLimit);
                Invoke("ShowErrorMessage_CannotEnterDungeon", 0.1f);
                return;
            }

            if (Root.Instance.UserInfo.isEnoughItemInventory() == false)
            {
                NetworkManager.ChatInterface.SendRejectUser((uint)GameDataManager.Instance.GetRaidInfo().inviteUserKey, Protocol.InviteRejectType.ItemFull);
                Invoke("ShowErrorMessage_ItemFull", 0.1f);
                return;
            }


            // The flag is set before either branch, so it is already true when the Raid window
            // opens or the lobby scene loads.
            GameDataManager.Instance.GetRaidInfo().isInvite = true;
            if (SceneManager.Instance.IsLobby())
            {
                UIWindowManager.Instance.OnShowUIWindow("Raid", true);
            }
            else
            {
                // Outside the lobby only the scene change happens; the Raid window is not opened
                // in this branch.
                SceneManager.Instance.ChangeScene("04.Lobby", true);
            }
        }
        else
        {
            // Declining sends InviteRejectType.None. The banner was already hidden before this
            // prompt opened.
            NetworkManager.ChatInterface.SendRejectUser((uint)GameDataManager.Instance.GetRaidInfo().inviteUserKey, Protocol.InviteRejectType.None);
        }
    }

    void ShowErrorMessage_NotEnough()
    {
        // The second button is routed to GameHelper's recharge callback, which this class does not
        // handle itself.
        ShowMessageBoxKey_TwoButton("ALERT", "ERROR_GAME_NOTENOUGH_STAMINA", "CONFIRM", "UI_LABEL_SHOP",
                   new MessageBox.buttonDelegate(GameHelper.OnMessageBoxCallback_Recharge), string.Empty);
    }

    void ShowErrorMessage_CannotEnterDungeon()
    {
        ShowMessageBoxKey_OneButton("ALERT", "ERROR_RAID_CANNOT_ENTER_DUNGEON_BY_LIMIT", "CONFIRM", null, string.Empty);
    }

    void ShowErrorMessage_ItemFull()
    {
        ShowMessageBoxKey_OneButton("ALERT", "MSG_ITEM_SLOT_IS_FULL", "CONFIRM", null, string.Empty);

    }

    void OnMessageBoxCallback_InviteReject(int buttonIndex, string data)
    {
        // Index 1 (YES in the out-of-lobby prompt) rejects the invite and hides the banner. Any
        // other button leaves both the invite and the banner untouched.
        if (buttonIndex == 1)
        {
            NetworkManager.ChatInterface.SendRejectUser((uint)GameDataManager.Instance.GetRaidInfo().inviteUserKey, Protocol.InviteRejectType.None);
            HideInviteUser();
        }
    }

    public void ShowInviteUser()
    {
        // Only switches the banner on. The invite details are read from GameDataManager's raid
        // info when the banner is clicked.
        GetControlGameObject("RaidInvite", null).SetActive(true);
    }

    public void HideInviteUser()
    {
        GetControlGameObject("RaidInvite", null).SetActive(false);
    }
    #endregion

    /// <summary>
    /// 서버 대기 UI
    /// </summary>
    /// 
    #region Server Loding

    public void ShowServerLoding()
    {
        // The root and its Collider child are switched together. A child keeps its own active
        // flag, so enabling the root alone would not bring back a Collider that was turned off.
        GameObject go = GetControlGameObject("ServerLoading", null);
        go.SetActive(true);
        go.transform.FindChild("Collider").gameObject.SetActive(true);
    }

    public void HideServerLoading()
    {
        // Mirrors ShowServerLoding, so the next show starts from a known state for both objects.
        GameObject go = GetControlGameObject("ServerLoading", null);
        go.SetActive(false);
        go.transform.FindChild("Collider").gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// 캐릭터 상세 정보 관련 함수
    /// </summary>
    /// 
    #region Character Detail Info
    void OnShowCharacterDetailInfo(CharInfo info, bool editable)
    {
        // Data is set before activation and Refresh runs afterwards, so the panel is filled when
        // it appears and refreshed while active.
        UICharacterDetailInfo detailCharacter = GetControlComponent<UICharacterDetailInfo>("CharacterDetailInfo", null);
        detailCharacter.SetChar(info, editable);
        detailCharacter.gameObject.SetActive(true);
        detailCharacter.Refresh();
    }

    void OnHideCharacterDetailInfo()
    {
        GetControlGameObject("CharacterDetailInfo", null).SetActive(false);
    }
    #endregion

    /// <summary>
    /// 공지
    /// </summary>
    /// 
    #region Notice
    void OnShowNoticeEmptyList()
    {
        GameObject go = GetControlGameObject("NoticeEmptyList", null);
        go.SetActive(true);
    }

    void OnHideNoticeEmptyList()
    {
        GameObject go = GetControlGameObject("NoticeEmptyList", null);
        go.SetActive(false);
    }

    /// <summary>
    /// Holds pending notice strings. OnPushNotice only enqueues them; nothing appears until
    /// OnShowNotice or OnNextNotice runs.
    /// </summary>
    Queue<string> noticeQueue = new Queue<string>();
    void OnPushNotice(string msg)
    {
        noticeQueue.Enqueue(msg);
    }

    void OnShowNotice()
    {
        // Starts the chain only when no notice is on screen, so repeated OnShowNotice calls do not
        // stack notices. A notice that is already running advances through OnNextNotice instead.
        if (UIGameNotice.current == null)
        {
            OnNextNotice();
        }
    }

    void OnNextNotice()
    {
        // The template stays in place and is cloned for each message. Each clone becomes
        // UIGameNotice.current and is destroyed when the next notice is requested.
        GameObject goGuerrilla = GetControlGameObject("NoticeGuerrillaShop", null);

        // 현재 메시지 지운다
        if (UIGameNotice.current != null)
        {
            Destroy(UIGameNotice.current);
        }
        // Cleared even when the queue is empty, so after the last message OnShowNotice can start a
        // new chain.
        UIGameNotice.current = null;

        // 홍보 게시판에서만 동작 하도록 수정
        if (goGuerrilla != null && noticeQueue.Count > 0)
        {
            GameObject go = Instantiate(goGuerrilla) as GameObject;
            if (go != null)
            {
                UILabel label = GetControlComponent<UILabel>("labelGuerrillaTitle", go);
                if (label != null)
                {
                    // The message is dequeued only once the label is found. With no label, the
                    // clone still becomes current but the message stays in the queue.
                    string message = noticeQueue.Dequeue();
                	
						// Messages have the form text;stateName, and parts after the second are
						// ignored. Example: "Sale open;Event" shows "Sale open" and switches the
						// first XSUIState to "Event", while "Hello" shows "Hello" with the state
						// "Default".
						string [] splits = message.Split(';');
						if(splits.Length > 0 )
                        {
							label.text = splits[0];
						}
						else
						{
							label.text = message;
						}
                    
                    // Setting the parent keeps the clone's world position, so local position and
                    // scale are then reset to land the clone exactly where the template sits.
                    go.transform.parent = goGuerrilla.transform.parent;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;

                    go.SetActive(true);

                    // The search includes inactive children, and only the first XSUIState found
                    // receives the state name.
                    XSUIState[] states = go.GetComponentsInChildren<XSUIState>(true);
                    if (states.Length > 0)
                    {
						if(splits.Length > 1) {
							states[0].SetActive(splits[1]);
						} else {
							states[0].SetActive("Default");
						}
                     }
                }
                UIGameNotice.current = go;
            }
        }
    }
    #endregion

    #region Remind
    void OnShowRemind(UIRemind.Type type)
    {
        // A missing remind popup is ignored without error. Set runs before activation so the popup
        // appears already configured.
        UIRemind remind = GetControlComponent<UIRemind>("NoticeRemindPopup", null);
        if (remind != null)
        {
            remind.Set(type);
            remind.gameObject.SetActive(true);
        }
    }
    #endregion

    #region Dialog
    public IEnumerator OnNextMissionPopup()
    {
        // Public coroutine: the caller must start it with StartCoroutine, and UIMissionPopup.Next
        // runs 0.1 s after that.
        yield return new WaitForSeconds(0.1f);
        UIMissionPopup.Next();
    }
    #endregion

    #region Chatting
    public void OnShowChatting()
    {
        GameObject goChatting = GetControlGameObject("Chatting", null);
        GameObject goOneLine = GetControlGameObject("ChattingOneLine", null);
        // Full chat and the one-line ticker exclude each other. Opening chat hides the ticker, and
        // OnShowChattingOneLineMessage refuses to show a line while chat is open.
        goOneLine.SetActive(false);
        goChatting.SetActive(true);
    }

    public void OnHideChatting()
    {
        GameObject goChatting = GetControlGameObject("Chatting", null);
        goChatting.SetActive(false);
    }

    public void OnShowChattingOneLineMessage(int title, string message)
    {
        GameObject goChatting = GetControlGameObject("Chatting", null);
        if (goChatting.activeSelf == true)
        {
            return;
        }

        GameObject goOneLine = GetControlGameObject("ChattingOneLine", null);
        UIChattingOneLine element = goOneLine.GetComponent<UIChattingOneLine>();
        element.ShowMessage(title, message);
    }

    /// <summary>
    /// This and the chat handlers below only forward to the UIChatting component on the Chatting
    /// object. That component receives messages even while its GameObject is inactive.
    /// </summary>
    public void OnAddChattingMessage(UIChatting.ChatData data)
    {
        GameObject goChatting = GetControlGameObject("Chatting", null);
        UIChatting element = goChatting.GetComponent<UIChatting>();
        element.AddChattingMessage(data);
    }

    public void OnAddNoticeMessage(UIChatting.ChatData data)
    {
        GameObject goNoticeChat = GetControlGameObject("NoticeChatLine", null);

        // The notice line is shown, and the message copied into chat, only when a labelMessage
        // child is found. Without that child the notice is dropped entirely.
        Transform child = GameObjectHelper.Search(goNoticeChat.transform, "labelMessage");
        if (child != null)
        {
            child.GetComponent<UILabel>().text = data.message;
            goNoticeChat.SetActive(true);

            GameObject goChatting = GetControlGameObject("Chatting", null);
            UIChatting element = goChatting.GetComponent<UIChatting>();
            element.AddNoticeChattingMessage(data);
        }
    }

    public void OnAddChattingNotice(string message)
    {
        GameObject goChatting = GetControlGameObject("Chatting", null);
        UIChatting element = goChatting.GetComponent<UIChatting>();
        element.AddChattingNotice(message, Protocol.ChatMessageType.Notice);
    }

    public void OnAddChattingGachaCharacter(uint key, uint itemCode, string nickName)
    {
        GameObject goChatting = GetControlGameObject("Chatting", null);
        UIChatting element = goChatting.GetComponent<UIChatting>();
        element.AddChattingGachaCharacter(key, itemCode, nickName);
    }

    public void OnChangeChannel(int channelNo)
    {
        GameObject goChatting = GetControlGameObject("Chatting", null);
        UIChatting element = goChatting.GetComponent<UIChatting>();
        element.ChangeChannel(channelNo);
    }

    public void OnGetNextArenaRankUpdateDateTime()
    {
        GameObject goChatting = GetControlGameObject("Chatting", null);
        UIChatting element = goChatting.GetComponent<UIChatting>();
        element.GetNextArenaRankUpdateDateTime();
    }
    #endregion

    #region Item detail
    void OnShowItemDetailByIDAndPos(uint ID, float x = 0.0f, float y = 0.0f)
    {
        // Shows and tweens the panel first, then moves it. x and y are world coordinates, and the
        // panel keeps its own z.
        OnShowItemDetailByID(ID);
        GameObject goDetail = GetControlGameObject("ItemDetail", null);
        goDetail.transform.position = new Vector3(x, y, goDetail.transform.position.z);
    }

    void OnShowItemDetailByID(uint ID)
    {
        GameObject goDetail = GetControlGameObject("ItemDetail", null);
        goDetail.SetActive(true);
        // Resetting before playing restarts the alpha tween on every show, even if a previous fade
        // was still running.
        TweenAlpha tween = goDetail.GetComponent<TweenAlpha>();
        if (tween != null)
        {
            tween.Reset();
            tween.Play(true);
        }
        UIItemDetail detail = goDetail.GetComponent<UIItemDetail>();
        DataEquipment dataEquipment = DataEquipment.GetByID(ID);

        // An unknown ID only logs an error; the panel stays shown.
        if (dataEquipment == null)
        {
            Debug.LogError("Not Exist Item ID : " + ID.ToString());
            return;
        }
    }
    void OnShowItemDetailByItem(EquipItem item, bool showEnchant = false, GameObject targetFrame = null)
    {
        GameObject goDetail = GetControlGameObject("ItemDetail", null);
        goDetail.SetActive(true);
        TweenAlpha tween = goDetail.GetComponent<TweenAlpha>();
        if (tween != null)
        {
            tween.Reset();
            tween.Play(true);
        }
    }

    void OnShowItemDetailByGetDungeon(int index)
    {
        GameObject itemDetails = GetControlGameObject("ItemDetail", null);
        itemDetails.SetActive(true);
        TweenAlpha tween = itemDetails.GetComponent<TweenAlpha>();
        tween.Reset();
        tween.Play(true);
        UIItemDetail detail = itemDetails.GetComponent<UIItemDetail>();
        ItemInfo itemInfo = GameDataManager.Instance.GetDungeonInfo().GetItem(index);
        DataEquipment dataEquipment = DataEquipment.GetByID(itemInfo.data.GetID());

        if (dataEquipment == null)
        {
            Debug.LogError("Not Exist Item ID : " + itemInfo.data.GetID().ToString());
            return;
        }

        string option = string.Empty;
        // Stat lines follow APPLY_STAT order and stop at the first zero stat type. Example: types
        // [A, B, 0, C] give two lines, each the localized stat name, then the value at the same
        // index in StatValues, then a newline.
        for (int i = 0; i < dataEquipment.GetAPPLY_STATCount(); i++)
        {
            EAppliableStat statType = (EAppliableStat)dataEquipment.GetAPPLY_STAT(i);
            if (statType == 0)
            {
                break;
            }
            option += Localization.instance.Get(statType.ToString()) + StatHelper.statToString(itemInfo.StatValues[i], statType, false);
            option += "\n";
        }
    }
    public void OnHideItemDetail()
    {
        GameObject goDetail = GetControlGameObject("ItemDetail", null);
        goDetail.SetActive(false);
    }

    public void OnEnchantItem(bool success, GameObject target)
    {
        // Particles live under Anchor/Trigger. The success or failure effect is chosen by the
        // flag, told which object to follow and then activated.
        Transform parent = transform.FindChild("Anchor");
        parent = parent.FindChild("Trigger");
        if (parent != null)
        {
            ActiveSpawnParticle particle = null;
            if (success)
            {
                particle = GetControlComponent<ActiveSpawnParticle>("ItemEnchatSuccess", parent.gameObject);
            }
            else
            {
                particle = GetControlComponent<ActiveSpawnParticle>("ItemEnchatFail", parent.gameObject);
            }

            if (particle != null)
            {
                particle.followTarget = target;
                particle.gameObject.SetActive(true);
            }
        }

        // Started by the method's name string, so processResult must keep this exact name for the
        // coroutine to run.
        StartCoroutine("processResult", success);
    }

    IEnumerator processResult(bool isSuccess)
    {
        // 강화 시간
        yield return new WaitForSeconds(2.0f);

        // After the fixed 2 s wait, only a success refreshes the character detail panel; a failure
        // does nothing further here.
        if (isSuccess)
        {
            UICharacterDetailInfo detailCharacter = GetControlComponent<UICharacterDetailInfo>("CharacterDetailInfo", null);
            detailCharacter.Refresh();

            UIItemDetail detailItem = GetControlComponent<UIItemDetail>("ItemDetail", null);
        }
    }

    #endregion

    #region Skill Detail
    public void OnShowSkillDetailInfo(uint id, CharInfo info)
    {
        GameObject goSkillDetail = GetControlGameObject("SkillDetail", null);
        DataSkill dataSkill = DataSkill.GetByID(id);

        // Missing skill data or a missing panel ends the call quietly, leaving any open skill
        // panel as it was.
        if (dataSkill == null || goSkillDetail == null)
        {
            return;
        }

        UISkillDetailInfo component = goSkillDetail.GetComponent<UISkillDetailInfo>();
        component.Setup(dataSkill, info);
        goSkillDetail.SetActive(true);
    }

    public void OnHideSkillDetailInfo()
    {
        GameObject goSkillDetail = GetControlGameObject("SkillDetail", null);
        if (goSkillDetail != null)
        {
            goSkillDetail.SetActive(false);
        }
    }
    #endregion

    #region Item Simple Info
    public void OnShowItemSimpleInfo(uint itemID)
    {
        GameObject goSimpleInfo = GetControlGameObject("ItemSimpleInfo", null);
        // The goods type decides which data table the ID is looked up in; only Equipment and
        // Material are handled.
        EGoodsType gt = GameHelper.GetGoodsTypeByID(itemID);
        if (EGoodsType.Equipment == gt)
        {
            DataEquipment data = DataEquipment.GetByID(itemID);
            if (data == null || goSimpleInfo == null)
            {
                return;
            }

            UIItemDetailInfo component = goSimpleInfo.GetComponent<UIItemDetailInfo>();
            component.Setup(data);
        }
        else if (EGoodsType.Material == gt)
        {
            DataMaterial data = DataMaterial.GetByID(itemID);
            if (data == null || goSimpleInfo == null)
            {
                return;
            }

            UIItemDetailInfo component = goSimpleInfo.GetComponent<UIItemDetailInfo>();
            component.Setup(data);
        }
        else
        {
            // Any other goods type logs an error and falls through, so the panel is still
            // activated without a new Setup.
            Debug.LogError("NotItem...");
        }

        goSimpleInfo.SetActive(true);
    }

    public void OnShowItemSimpleInfo(InvenItem item)
    {
        GameObject goSimpleInfo = GetControlGameObject("ItemSimpleInfo", null);
        // The InvenItem fills the panel itself through SetUI before the panel is activated.
        item.SetUI(goSimpleInfo.GetComponent<UIItemDetailInfo>());
                     
        goSimpleInfo.SetActive(true);
    }

    public void OnHideItemSimpleInfo()
    {
        GameObject goSimpleInfo = GetControlGameObject("ItemSimpleInfo", null);
        if (goSimpleInfo != null)
        {
            goSimpleInfo.SetActive(false);
        }
    }
    #endregion

    #region Other Item Simple Info
    public void OnShowOtherItemSimpleInfo(EGoodsType type, int gachaItemID = 0)
    {
        // A zero gacha ID means there is nothing to show, so the panel is not touched.
        if (gachaItemID == 0)
        {
            return;
        }
        GameObject goSimpleInfo = GetControlGameObject("OtherItemSimpleInfo", null);

        UIItemDetailInfo component = goSimpleInfo.GetComponent<UIItemDetailInfo>();
        component.Setup(type, gachaItemID);

        goSimpleInfo.SetActive(true);
    }

    public void OnHideOtherItemSimpleInfo()
    {
        GameObject goSimpleInfo = GetControlGameObject("OtherItemSimpleInfo", null);
        if (goSimpleInfo != null)
        {
            goSimpleInfo.SetActive(false);
        }
    }
    #endregion

    #region Character Simple Info
    public void OnShowCharacterSimpleInfo(uint id)
    {
        GameObject goSimpleInfo = GetControlGameObject("CharacterSimpleInfo", null);

        // A zero ID or a missing panel returns early. Here the panel is activated before Setup,
        // which is the reverse of the skill and item panels.
        if (id == 0 || goSimpleInfo == null)
        {
            return;
        }
        goSimpleInfo.SetActive(true);
        UICharacterSimpleInfo component = goSimpleInfo.GetComponent<UICharacterSimpleInfo>();
        component.Setup(id);
    }

    public void OnHideCharacterSimpleInfo()
    {
        GameObject goSimpleInfo = GetControlGameObject("CharacterSimpleInfo", null);
        if (goSimpleInfo != null)
        {
            goSimpleInfo.SetActive(false);
        }
    }
    #endregion

    #region Level up
    void OnShowLevelUp(UILevelUpDialog.ELevelUp type, int prevLevel, int currentLevel)
    {
        GameObject dialogObject = GetControlGameObject("LevelUpDialog", null);
        dialogObject.SetActive(true);

        UILevelUpDialog dialog = dialogObject.GetComponent<UILevelUpDialog>();
        dialog.Set(type, prevLevel, currentLevel);
    }
    #endregion

    public void OnBannerBackCollider(bool on)
    {
        // true 시, 즉시 실행
        if (on)
        {
            // Turning on waits zero seconds and turning off waits 0.2 s. Pending coroutines are
            // not cancelled, so whichever finishes last sets the collider's final state.
            StartCoroutine(ColliderOnDelay(0.0f, on));
        }
        else
        {
            StartCoroutine(ColliderOnDelay(0.2f, on));
        }
    }

    IEnumerator ColliderOnDelay(float sec, bool on)
    {
        yield return new WaitForSeconds(sec);
        Debug.Log("Active Collider " + on + " " + sec);
        GameObject goCollider = GetControlGameObject("BannerBackCollider", null);
        goCollider.SetActive(on);

        yield return null;
    }

    #region battle
    void OnBattleStart(bool isBoss)
    {
        // Any battle start, boss or not, closes the skill detail panel.
        OnHideSkillDetailInfo();
    }
    #endregion

    #region MaterialCraft

    void OnShowMaterialCraft(DataMaterial data, UIMaterialCraft.CallbackFinishCraft callback)
    {
        if (data != null)
        {
            // callbackFinishCraft is static, so setting it here replaces the callback for every
            // UIMaterialCraft. A null data argument opens nothing and leaves the previous callback
            // in place.
            UIMaterialCraft matcraft = GameObjectHelper.Search(transform, "MaterialCraft").GetComponent<UIMaterialCraft>();
            matcraft.targetID = data.GetID();
            UIMaterialCraft.callbackFinishCraft = callback;
            matcraft.gameObject.SetActive(true);
        }
    }

    #endregion

    #region Package Popup
    /// <summary>
    /// Showing by ID skips every eligibility gate and the random roll of the type-based overload;
    /// it only checks that the package exists.
    /// </summary>
    public void OnShowPackagePopup(uint packageID)
    {
        // Skips when the package popup is already open, so at most one package is offered at a
        // time.
        if (UIWindowManager.Instance.IsShow("PackagePopup"))
        {
            return;
        }

        DataPackageShop data = DataPackageShop.GetByID(packageID);

        if (data != null)
        {
            ShowPackagePopupDialog(data);
        }
    }

    public void OnShowPackagePopup(EPackageShopPopupType currentPopupType)
    {
        if (UIWindowManager.Instance.IsShow("PackagePopup"))
        {
            return;
        }

        Dictionary<uint, DataPackageShop> dataDic = DataPackageShop.GetDicDataPackageShop();
        List<DataPackageShop> list = new List<DataPackageShop>();
        // Each entry must be in the Using state with the requested popup type, then pass the gates
        // in order: package condition, item check, the stored per-package preference, tutorial
        // completion, and the special-ID content check. Each later gate runs only while the flag
        // is still true.
        foreach (KeyValuePair<uint, DataPackageShop> pair in dataDic)
        {
            DataPackageShop data = pair.Value;
            if (data.GetSTATE() == (int)EDataState.Using &&
                data.GetPOPUP_TYPE() == (uint)currentPopupType)
            {
                bool isShowItemPackage = Root.Instance.CheckPackageCondition(data.GetID());
                // 아이템 조건 검사
                if (isShowItemPackage)
                {
                    isShowItemPackage = Root.Instance.IsShowPackageItem(data.GetID());
                }

                if (isShowItemPackage)
                {
                    isShowItemPackage = SettingPrefs.Instance.IsShowPackagePopupCheck((int)data.GetID());
                }

				// 튜토리얼 체크
				if(isShowItemPackage) {
					isShowItemPackage = Root.Instance.UserInfo.isCompleteTutorial;
				}

                // 울티메이트 체크
                if (isShowItemPackage)
                {
                    // 울티메이트 TW
                    isShowItemPackage = !(data.GetID() == 2600011 && (!NetworkManager.isReviewServer && !GameHelper.isOpenContents("Ultimate")));
                }

                // The chance roll runs for every matching entry, eligible or not, with POPUP_RATE
                // passed against 100. An entry joins the list only when both the roll and the
                // gates pass. Package 2600011 is kept only on the review server or when the
                // Ultimate content is open.
                bool isFlag = MathHelper.IsPercentChanceByFloat(data.GetPOPUP_RATE(), 100);

                if (isFlag)
                {
                    if (isShowItemPackage)
                    {
                        list.Add(data);
                    }
                }
            }
        }

        if (list.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so with three candidates the
            // index is 0, 1 or 2 with equal chance, and the bound check below always holds.
            int index = UnityEngine.Random.Range(0, list.Count);
            if (index < list.Count)
            {
                ShowPackagePopupDialog(list[index]);
            }
        }
    }

    private void ShowPackagePopupDialog(DataPackageShop data)
    {
        Debug.Log("ShowPackagePopupDialog");

        // The popup only needs the package ID, which is set before activation. Nothing happens if
        // the object or its UIPackageShop component is missing.
        GameObject go = GetControlGameObject("PackagePopup", null);
        if (go != null)
        {
            UIPackageShop pakage = go.GetComponent<UIPackageShop>();
            if (pakage != null && data != null)
            {
                pakage.ID = data.GetID();
                go.SetActive(true);
            }
        }
    }
    #endregion

    /// <summary>
    /// Searches only the direct children of Anchor by name. Returns null when Anchor or the named
    /// child is absent.
    /// </summary>
    public GameObject GetUI(string name)
    {
        Transform parent = transform.FindChild("Anchor");
        if (parent != null)
        {
            Transform child = parent.FindChild(name);
            if (child != null)
            {
                return child.gameObject;
            }
        }

        return null;
    }

    public UIGuide GetGuide()
    {
        UIGuide guide = GetControlGameObject("Guide", null).GetComponent<UIGuide>();
        return guide;
    }

    #region Helper
    /// <summary>
    /// Root XSUIState of the help overlay, cached in OnEnable. Its parent object is the part that
    /// gets activated to show help.
    /// </summary>
    XSUIState uiHelp;

    void OnShowHelp(string value1, string value2, string value3)
    {
        // Nothing is shown while the GameHelp setting is true.
        if(SettingPrefs.Instance.GameHelp)
        {
            return;
        }

        if (null != uiHelp)
        {
            // Selection has three levels. value1 picks a page on the root state, value2 picks a
            // state inside that page's State child, and value3 sets the page's Current child.
            // Example: ("Battle", "Step1", "Page2"). The overlay's parent is activated only once
            // value2 resolves to an object, and a failed value3 still leaves the overlay shown.
            GameObject go = uiHelp.SetActive(value1);
            if (null != go)
            {
                XSUIState state = GetControlComponent<XSUIState>("State", go);
                if(null != state)
                {
                    if(null != state.SetActive(value2))
                    {
                        uiHelp.transform.parent.gameObject.SetActive(true);

                        state = GetControlComponent<XSUIState>("Current", go);
                        if (null != state)
                        {
                            state.SetActive(value3);
                        }
                    }
                }
            }
        }
    }
    #endregion
    #endregion
}
