using System.Collections;

namespace GuildDef
{
	internal class NetworkCallback
	{
		/// <summary>
		/// The guild of the user visited, shown in the guild window.
		/// </summary>
		public static void GetGuildByUserKey_Visit(Hashtable result)
		{
			Guild.instance = (result["guild"] != null) ? new Guild((Hashtable)result["guild"]) : null;
			UIWindowManager.Instance.OnShowUIWindow("Guild", true);
		}
	}
}
