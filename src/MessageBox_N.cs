/// <summary>
/// Message box data: GameHelper.OnMessageBoxCallback_Recharge opens the shop on the tab it names.
/// </summary>
public static class MessageBox_N
{
	public enum Recharge
	{
		shop = (int)UIShop.Tab.Cash,
	}
}
