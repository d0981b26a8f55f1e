namespace AutomaticDef
{
	/// <summary>
	/// Automatic play: the game replays waves and raids on its own while the player's option is on.
	/// </summary>
	public static class Service
	{
		/// <summary>
		/// The player's VIP level has reached the level that the extra infos' "etc"
		/// "canUseAutomaticByVIPLevel" sets.
		/// </summary>
		public static bool isAvailable
		{
			get
			{
				return Root.Instance.UserInfo != null &&
					Root.Instance.UserInfo.VipLevel >= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "canUseAutomaticByVIPLevel");
			}
		}

		public static bool isWorking
		{
			get { return isAvailable && Option.instance.wave.active; }
		}

		public static bool isRaidWorking
		{
			get { return isAvailable && Option.instance.raid.active; }
		}
	}
}
