namespace HotTimeDef
{
	/// <summary>
	/// The event dungeon window (UIDungeonEvent).
	/// </summary>
	public class DungeonDef
	{
		/// <summary>
		/// The views of the window, named as the children of its view state; Max counts them.
		/// </summary>
		public enum View
		{
			Lobby,
			Detail,
			Max,
		}

		public class CallBackBase
		{
			/// <summary>
			/// Set when the window starts; every callback subclass uses it.
			/// </summary>
			public static UIDungeonEvent ui;

			protected CallBackBase()
			{
			}
		}
	}
}
