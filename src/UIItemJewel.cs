using System;
using UnityEngine;

/// <summary>
/// The jewel sockets of one worn item: the item, the jewel picked and the socket it goes into.
/// JewelDef's message box and network callbacks act on it. A jewel goes only into the item type of
/// its socketPair.
/// </summary>
public class UIItemJewel : MonoBehaviour
{
	public UICharacterDetailInfo uiCharDetailInfo;
	public UIItemFrame[] socketFrame;
	public XSUIList jewelList;
	public EquipItem currentEquipment;
	public JewelItem currentJewel;
	public int jewelSocketIndex;

	void OnEnable()
	{
		JewelDef.CallBackBase.ui = this;
		currentEquipment = uiCharDetailInfo.SelectedEquipItem;
		Refresh();
	}

	void OnDisable()
	{
		if (JewelDef.CallBackBase.ui == this)
		{
			JewelDef.CallBackBase.ui = null;
		}
	}

	/// <summary>
	/// On opening and after a socket reply: the top menu, the item slots and the inventory show the
	/// new state, the sockets their jewels and the list the jewels owned that fit the item.
	/// </summary>
	public void Refresh()
	{
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnRefreshAllItemSlot", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<UIItemInventory.Tab, bool>.Broadcast("OnBuildInventory", UIItemInventory.Tab.Equipment, true, MessengerMode.DONT_REQUIRE_LISTENER);
		for (int i = 0; i < socketFrame.Length; i++)
		{
			if (currentEquipment.jewels[i] != null)
				currentEquipment.jewels[i].SetUI(socketFrame[i]);
			else
				socketFrame[i].Reset(UIItemFrame.EStateCurrent.Empty);
		}
		jewelList.ClearItems();
		foreach (JewelItem jewel in Root.Instance.UserInfo.GetJewelItemList())
		{
			if (jewel.socketPair == (EEquipItemType)currentEquipment.GetTYPE())
				jewel.SetUI(jewelList.AddItem(jewel.key.ToString()).GetComponentInChildren<UIItemFrame>(true));
		}
		jewelList.OnReposition();
	}

	/// <summary>
	/// A full socket offers its jewel back to the inventory, for gold.
	/// </summary>
	void OnClickSocket(GameObject go)
	{
		currentJewel = currentEquipment.jewels[Array.IndexOf(socketFrame, go.GetComponent<UIItemFrame>())];
		if (currentJewel != null)
		{
			int cost = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "unEquipSocket");
			MessageBoxHelper.ShowMessageBox_TwoButton(Localization.Localize("ALERT"), string.Format(Localization.Localize("MSG_JEWEL_UNSOCKET"), currentJewel.GetNAME(), cost),
				Localization.Localize("NO"), Localization.Localize("YES"), JewelDef.MessageBoxCallback.UnSocketWarning, cost.ToString());
		}
	}

	/// <summary>
	/// A jewel of the list goes into the first empty socket, once the player agrees.
	/// </summary>
	void OnClickJewel(GameObject go)
	{
		jewelSocketIndex = Array.IndexOf(currentEquipment.jewels, null);
		if (jewelSocketIndex >= 0)
		{
			MessageBoxHelper.ShowMessageBox_TwoButton(Localization.Localize("ALERT"), string.Format(Localization.Localize("MSG_JEWEL_SOCKET"), Root.Instance.UserInfo.GetEquipItem(uint.Parse(go.name), 0).GetNAME()),
				Localization.Localize("NO"), Localization.Localize("YES"), JewelDef.MessageBoxCallback.SocketWarning, go.name);
		}
	}
}
