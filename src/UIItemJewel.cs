using UnityEngine;

/// <summary>
/// The jewel sockets of one worn item: the item, the jewel picked and the socket it goes into.
/// JewelDef's message box and network callbacks act on it.
/// </summary>
public class UIItemJewel : MonoBehaviour
{
	public EquipItem currentEquipment;
	public JewelItem currentJewel;
	public int jewelSocketIndex;

	void OnEnable()
	{
		JewelDef.CallBackBase.ui = this;
	}

	void OnDisable()
	{
		if (JewelDef.CallBackBase.ui == this)
		{
			JewelDef.CallBackBase.ui = null;
		}
	}

	/// <summary>
	/// After a socket reply: the top menu, the item slots and the inventory show the new state.
	/// </summary>
	public void Refresh()
	{
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnRefreshAllItemSlot", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<UIItemInventory.Tab, bool>.Broadcast("OnBuildInventory", UIItemInventory.Tab.Equipment, true, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
