// Stand-in for the publisher SDK's Java friend objects and the java.util.List holding them.
using System.Collections.Generic;

namespace com.jaldarex.gfexos2
{
	public class AppFriend
	{
		string uid, name;
		bool installed;

		public AppFriend(string uid, string name, bool installed)
		{
			this.uid = uid;
			this.name = name;
			this.installed = installed;
		}

		public string Appid() { return Launcher.AppID; }
		public string Uid() { return uid; }
		public string Name() { return name; }
		public string Picture() { return Launcher.Graph(uid, "picture"); }
		public bool Installed() { return installed; }
	}

	public class AppFriendList
	{
		List<AppFriend> items = new List<AppFriend>();

		public void add(AppFriend friend) { items.Add(friend); }
		public int size() { return items.Count; }
		public AppFriend get(int index) { return items[index]; }
	}
}
