using System;
using System.Collections;

namespace JewelDef
{
	class NetworkCallback : CallBackBase
	{
		/// <summary>
		/// The jewel left the inventory for the socket picked.
		/// </summary>
		public static void Socket(Hashtable result)
		{
			uint jewelKey = Convert.ToUInt32(result["jewelKey"]);
			EquipItem jewel = Root.Instance.UserInfo.GetEquipItem(jewelKey, 0);
			if (jewel != null)
			{
				ui.currentEquipment.jewels[ui.jewelSocketIndex] = ui.currentJewel = new JewelItem(jewel.id, ui.currentEquipment, ui.jewelSocketIndex);
				Root.Instance.UserInfo.UpsertEquipItem(jewelKey, jewel.id, 0);
			}
			ui.Refresh();
		}

		/// <summary>
		/// The jewel came back to the inventory under a new key, for the gold left.
		/// </summary>
		public static void UnSocket(Hashtable result)
		{
			Root.Instance.UserInfo.AddNewEquipItem(Convert.ToUInt32(result["jewelKey"]), ui.currentJewel.id, 1);
			Root.Instance.UserInfo.SetGold(Convert.ToInt32(result["gold"]));
			ui.currentEquipment.jewels[ui.currentJewel.socket] = null;
			ui.currentJewel = null;
			ui.Refresh();
		}
	}
}
