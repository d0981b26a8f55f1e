using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mailbox window ("MailBox"): the player's mails in tabs by what they carry; taking one gets
/// its goods, or deletes a plain message.
/// </summary>
public class UIMailBox : UIManager
{
	public enum Tab
	{
		MailBox,
		Present,
		Recovery,
		Gacha,
	}

	public XSUIList listMail;

	private Tab currentTab = Tab.MailBox;
	private List<MailInfo> mails = new List<MailInfo>();

	void OnEnable()
	{
		currentTab = Tab.MailBox;
		NetworkManager.Instance.Call(OnNetworkCallback_GetMyMails, "MailService.getMyMails");
	}

	/// <summary>
	/// Messages carry nothing; currencies are presents, stamina recovers, the rest are items and
	/// summons.
	/// </summary>
	static Tab GetTab(MailInfo info)
	{
		switch ((EGoodsType)info.subType)
		{
		case EGoodsType.None:
			return Tab.MailBox;
		case EGoodsType.Cash:
		case EGoodsType.Gold:
		case EGoodsType.AllyPoint:
		case EGoodsType.SkullRing:
		case EGoodsType.Trophy:
		case EGoodsType.Silver:
		case EGoodsType.Gem:
			return Tab.Present;
		case EGoodsType.Stamina:
		case EGoodsType.PStamina:
			return Tab.Recovery;
		default:
			return Tab.Gacha;
		}
	}

	public void SetMailState(Tab tab)
	{
		currentTab = tab;

		// One item a mail, named after its key.
		listMail.ClearItems();
		foreach (MailInfo info in mails.FindAll(m => GetTab(m) == tab))
		{
			GameObject item = listMail.AddItem(info.mailKey.ToString(), gameObject);
			item.GetComponent<UIMailBoxItem>().RefreshMailItem(tab, info);
			item.transform.FindChild("Read").gameObject.SetActive(info.subType == 0);
		}
	}

	void OnNetworkCallback_GetMyMails(Hashtable result)
	{
		mails.Clear();
		foreach (Hashtable row in (ArrayList)result["mails"])
		{
			mails.Add(new MailInfo(row));
		}
		MailInfo.notConfirmCount = mails.Count;

		SetMailState(currentTab);
		Messenger.Broadcast("RefreshButtonMenuNotice", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// The tab buttons are named after their Tab.
	/// </summary>
	void OnClickTab(GameObject go)
	{
		SetMailState((Tab)System.Enum.Parse(typeof(Tab), go.name));
	}

	void OnClickGet(GameObject go)
	{
		UIMailBoxItem item = NGUITools.FindInParents<UIMailBoxItem>(go);
		MailInfo info = mails.Find(m => m.mailKey.ToString() == item.name);
		if (info == null)
			return;

		if ((info.subType != 0) && (!Root.Instance.UserInfo.isEnoughItemInventory() || !Root.Instance.UserInfo.isEnoughCharacterInventory()))
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ITEM_SLOT_IS_FULL", "CONFIRM");
			return;
		}

		NetworkManager.Instance.Call(OnNetworkCallback_ConfirmMail, "MailService.confirmMail", (int)info.mailKey);
	}

	/// <summary>
	/// A message opens in the common message popup, where a message from an ally is answered.
	/// </summary>
	void OnClickRead(GameObject go)
	{
		MailInfo info = mails.Find(m => m.mailKey.ToString() == NGUITools.FindInParents<UIMailBoxItem>(go).name);
		UIMessage message = Root.Instance.CommonUIManager.GetControlGameObject("Message", null).GetComponent<UIMessage>();
		message.mailInfo = info;
		message.allyInfo = Root.Instance.UserInfo.GetAllyByNickName(info.sendUserNick);
		message.popupType = UIMessage.PopupType.recv;
		message.gameObject.SetActive(true);
	}

	void OnNetworkCallback_ConfirmMail(Hashtable result)
	{
		// Each currency the mail gives comes under its own name, with its new total.
		foreach (string name in new[] { "gold", "cash", "allyPoint", "skullRing", "trophy", "gem", "stamina", "pstamina" })
		{
			if (result.ContainsKey(name))
				Root.Instance.UserInfo.SetGoods((int)System.Enum.Parse(typeof(EGoodsType), name, true), (int)(long)result[name]);
		}

		// "key,id,count" each.
		foreach (string charInfo in (ArrayList)result["rewardCharacterInfos"])
		{
			string[] values = charInfo.Split(',');
			Root.Instance.UserInfo.AddNewCharInfo(uint.Parse(values[0]), uint.Parse(values[1]));
		}
		foreach (string itemInfo in (ArrayList)result["rewardItemInfos"])
		{
			string[] values = itemInfo.Split(',');
			uint key = uint.Parse(values[0]);
			uint id = uint.Parse(values[1]);
			if (GameHelper.GetBattleRewardTypeByID(id) == EBattleRewardType.Equipment)
				Root.Instance.UserInfo.AddNewEquipItem(key, id, int.Parse(values[2]));
			else if (GameHelper.GetBattleRewardTypeByID(id) == EBattleRewardType.Material)
				Root.Instance.UserInfo.AddNewMaterialItem(key, id, int.Parse(values[2]));
		}

		mails.RemoveAll(m => m.mailKey == (uint)(long)result["mailKey"]);
		MailInfo.notConfirmCount = mails.Count;

		SetMailState(currentTab);
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("RefreshButtonMenuNotice", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
