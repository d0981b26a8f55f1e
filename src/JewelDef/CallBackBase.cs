namespace JewelDef
{
	class CallBackBase
	{
		/// <summary>
		/// The jewel socket page the message box callbacks act on; it sets itself while enabled.
		/// </summary>
		public static UIItemJewel ui;

		protected CallBackBase()
		{
		}
	}
}
