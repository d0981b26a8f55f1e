/*
 * Shows achievement or notice popups one at a time from a static queue. Callers enqueue Raw
 * entries. Next dequeues one, finds the "MissionComplete" UI through the common UI manager, fills
 * it through one of the Set overloads and activates it. Disabling the popup starts the manager's
 * OnNextMissionPopup coroutine. The mail-box button either sends the player to the lobby with the
 * mail box reserved, or opens the mail box on the tab that matches the reward type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UIMissionPopup : MonoBehaviour
{
    /// <summary>
    /// Container that the reward entries are rebuilt into; its child count decides whether the
    /// mail-box button is shown.
    /// </summary>
    public UIGrid gridItems;
    public XSUIState rewardState;
    //成就獎勵顯示狀態(只會有經驗值和魔力值這兩種獎勵，Type1,Type2)
    public XSUIState rewardType;
    //成就標題文字
    public UILabel labelTitle;
    //顯示文字
    public UILabel[] labelDesc;
    public UILabel labelSubDesc;

    public GameObject btnGoMailBox;

    public GameObject guideArrow;

    public GameObject btnBack;

    /// <summary>
    /// Set when the mail-box tween starts so that repeated clicks are ignored, and cleared again in
    /// OnEnable.
    /// </summary>
    protected bool playTween;

    //成就資料
    protected CompletionInfo completionInfo;

    #region Next
    /// <summary>
    /// A queued popup request: either an achievement id, or a literal title and description with id
    /// left at 0.
    /// </summary>
    public struct Raw
    {
        public uint id;
        public string title;
        public string desc;

        public Raw(uint id)
        {
            this.id = id;
            title = string.Empty;
            desc = string.Empty;
        }

        public Raw(string title, string desc)
        {
            this.title = title;
            this.desc = desc;
            id = 0;
        }
    }

    /// <summary>
    /// Shared by every popup instance and consumed in first-in, first-out order by Next.
    /// </summary>
    static public Queue<Raw> queue = new Queue<Raw>();

    /// <summary>
    /// Does nothing when the queue is empty. An id above zero takes priority over text. An entry
    /// with id 0 and an empty title or description is still dequeued, and the popup is activated
    /// without calling Set, so it keeps its earlier content. If the UI or the component is missing,
    /// the entry has already been removed.
    /// </summary>
    static public void Next()
    {
        if (queue.Count > 0)
        {
            Raw raw = queue.Dequeue();

            GameObject go = Root.Instance.CommonUIManager.GetUI("MissionComplete");

            if (go != null)
            {
                UIMissionPopup popup = go.GetComponent<UIMissionPopup>();

                if (popup != null)
                {
                    if (raw.id > 0)
                        popup.Set(raw.id);
                    else if (!string.IsNullOrEmpty(raw.title) && !string.IsNullOrEmpty(raw.desc))
                        popup.Set(raw.title, raw.desc);

                    popup.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Shows the next entry only while the lobby scene is current; otherwise the queue is left as
    /// it is.
    /// </summary>
    static public void TurnUp()
    {
        if (SceneManager.Instance.IsLobby())
        {
            Next();
        }
    }
    

    /// <summary>
    /// Next calls Set before activating the popup, so this check runs after Set and can hide a
    /// button Set has just shown. A null UserInfo or tutorialUIManager does not hide the button for
    /// that check.
    /// </summary>
    void OnEnable()
    {
        playTween = false;



        //教學沒有結束時成就視窗不會出現領取獎勵按鈕
        if ((Root.Instance.UserInfo != null && Root.Instance.UserInfo.isCompleteTutorial == false)
            || (Root.Instance.tutorialUIManager != null && Root.Instance.tutorialUIManager.isCompleteExtensionTutorial == false))
        {
            btnGoMailBox.SetActive(false);
        }
    }

    /// <summary>
    /// The coroutine is started on the CommonUIManager because Unity stops coroutines on an object
    /// that becomes inactive, and this one is being disabled.
    /// </summary>
    void OnDisable()
    {
        if (Root.Instance.CommonUIManager != null)
        {
            Debug.Log("StartCoroutine OnNextMissionPopup!!!");
            Root.Instance.CommonUIManager.StartCoroutine(Root.Instance.CommonUIManager.OnNextMissionPopup());
        }
    }

    //顯示成就
    public void Set(string title, string desc)
    {
        // Text popups always use the Type2 layout and a Cash reward whose amount is the server's
        // "characterMaster" reward value. completionInfo is not changed here.
        labelTitle.text = title;

        foreach (UILabel label in labelDesc)
        {
            label.text = desc;
        }

        rewardType.SetActive("Type2");

        var value = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("rewards", "characterMaster").ToString();
        GameHelper.RefreshRewardList(gridItems, rewardState, EGoodsType.Cash, value, gameObject);

        btnGoMailBox.SetActive(gridItems.transform.childCount > 0);
    }

    //顯示成就
    public void Set(uint id)
    {
        // An unknown id is logged and the method returns without touching the UI, so the earlier
        // content stays visible.
        var ci = Root.Instance.UserInfo.GetCompletion(id);

        if (ci == null)
        {
            Debug.LogError("Not Exist ComletionInfo : " + id);
            return;
        }


        //目前顯示的成就
        completionInfo = ci;

        labelTitle.text = DatabaseHelper.OnLocalization(Localization.instance.Get(ci.title));

        foreach (UILabel label in labelDesc)
        {
            label.text = DatabaseHelper.OnLocalization(Localization.instance.Get(ci.desc));
        }



        //顯示成就的獎勵
        if (ci.type == CompletionType.VipCashBackNotice)
        {
            // VIP cash-back notices replace the stored reward value with a server value looked up
            // by the player's current VIP level.
            var value = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("rewards", "vipCashBackValue", Root.Instance.UserInfo.VipLevel.ToString());

            GameHelper.RefreshRewardList(gridItems, rewardState, ci.rewardType, value.ToString(), gameObject, ci.rewardUserExp);
        }
        else
            GameHelper.RefreshRewardList(gridItems, rewardState, ci.rewardType, ci.rewardValue, gameObject, ci.rewardUserExp);


        // Type1 also shows labelSubDesc. A missing completion record or an empty sub-description
        // falls back to Type2 and leaves labelSubDesc as it was.
        if (ci.dataCompletion == null)
        {   //個人戰戰鬥勝場數成就
            rewardType.SetActive("Type2");
        }
        else if (ci.dataCompletion.GetSUB_DESC() == null || string.IsNullOrEmpty(ci.dataCompletion.GetSUB_DESC()))
        {
            //顯示成就
            rewardType.SetActive("Type2");
        }
        else
        {   //顯示副標題
            labelSubDesc.text = ci.dataCompletion.GetSUB_DESC();
            rewardType.SetActive("Type1");
        }

        btnGoMailBox.SetActive(gridItems.transform.childCount > 0);
    }

    #endregion

    /// <summary>
    /// Clicks after the first are ignored until the popup is enabled again. Outside the lobby,
    /// LobbyMain and MailBox are reserved before the lobby scene loads. Inside the lobby, a
    /// mail-box tab is chosen only when completionInfo is set, which only Set(uint) does.
    /// </summary>
    void OnClickGoMailBox(GameObject go)
    {
        if (playTween)
        {
            return;
        }

        UIButtonTween uibt = GetComponent<UIButtonTween>();
        if (uibt != null)
        {
            if (!uibt.enabled)
            {
                uibt.enabled = true;
            }
            uibt.Play(true);
            playTween = true;
        }
        if (SceneManager.Instance.CurrentSceneName.Contains("04.Lobby") == false)
        {
            UIWindowManager.Instance.AddReservedEnableUIWindow(new string[] { "LobbyMain", "MailBox" });
            SceneManager.Instance.ChangeScene("04.Lobby", true);
        }
        else
        {
            if (completionInfo != null)
            {
                EGoodsType value = completionInfo.rewardType;
                UIMailBox mailbox = null;
                // An already visible mail box is reused instead of being shown again.
                if (!UIWindowManager.Instance.IsShow("MailBox"))
                {
                    UIWindow goWindow = UIWindowManager.Instance.OnShowUIWindow("MailBox", true);
                    if (goWindow != null)
                    {
                        mailbox = goWindow.GetComponent<UIMailBox>();
                    }
                }
                else
                {

                    mailbox = UIWindowManager.Instance.GetUIWindow("MailBox").GetComponent<UIMailBox>();
                }

                // Currency-like rewards go to the Present tab, stamina rewards to Recovery, and
                // every other type to Gacha.
                if (mailbox != null)
                {
                    //換晶石功能
                    if (value == EGoodsType.Cash ||
                        value == EGoodsType.Gold ||
                        value == EGoodsType.SkullRing ||
                        value == EGoodsType.Gem ||
                        value == EGoodsType.Trophy ||
                        value == EGoodsType.Silver)
                    {
                        mailbox.SetMailState(UIMailBox.Tab.Present);
                    }
                    else if (value == EGoodsType.PStamina || value == EGoodsType.Stamina)
                    {
                        mailbox.SetMailState(UIMailBox.Tab.Recovery);
                    }
                    else
                    {
                        mailbox.SetMailState(UIMailBox.Tab.Gacha);
                    }
                }
            }
        }
    }
}
