/*
 * Handles the button presses of the jewel socket and unsocket confirmation boxes. Each static
 * callback acts only when button 1 is pressed. It reads the box's data string and the shared ui
 * object's current equipment and jewel, then sends the matching ItemService request.
 */
using System;
using UnityEngine;

namespace JewelDef
{
	class MessageBoxCallback : CallBackBase
	{
		/// <summary>
		/// The data string must parse as the jewel key, and a current equipment must be set;
		/// otherwise nothing is sent.
		/// </summary>
		public static void SocketWarning(int buttonIndex, string data)
		{
			if (buttonIndex == 1)
			{
				uint jewelKey = 0;
				
				if (UInt32.TryParse(data, out jewelKey))
				{
					EquipItem ownerItem = ui.currentEquipment;

					if (ownerItem != null)
					{
						uint equipmentKey = ownerItem.key;
						int slotNo = ownerItem.SlotNo;
						int socketIndex = ui.jewelSocketIndex;

						NetworkManager.Instance.Call(NetworkCallback.Socket, "ItemService.equipSocket",
							equipmentKey, jewelKey, slotNo, socketIndex);
					}
				}
			}
		}

		/// <summary>
		/// The data string carries the unsocket cost. The request names the equipment key and the
		/// jewel's socket index.
		/// </summary>
		public static void UnSocketWarning(int buttonIndex, string data)
		{
			if (buttonIndex == 1)
			{
				int cost = 0;

				if (int.TryParse(data, out cost))
				{
					if (cost <= Root.Instance.UserInfo.Gold)
					{
						EquipItem ownerItem = ui.currentEquipment;

						if (ownerItem != null)
						{
							JewelItem jewelItem = ui.currentJewel;

							if (jewelItem != null)
							{
								NetworkManager.Instance.Call(NetworkCallback.UnSocket, "ItemService.unEquipSocket",
									ownerItem.key, jewelItem.socket);
							}
						}
					}
					else
					{
						// When gold is short, a not-enough-gold box opens instead, and its second
						// button is routed to the recharge callback.
						MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM", "ERROR_GAME_NOTENOUGH_GOLD",
							"CONFIRM", "UI_LABEL_SHOP", new MessageBox.buttonDelegate(GameHelper.OnMessageBoxCallback_Recharge),
							3.ToString());

					}
				}
			}
		}  
	}
}
