using System;

/// <summary>
/// A Facebook friend of the player, and what the game server knows of him.
/// </summary>
public class FB_FriendInfo
{
	public class FriendData
	{
		public string Appid;
		public string Uid;
		public string Name;
		public string URL;
	}

	public FriendData data = new FriendData();
	public uint UserKey;
	public string NickName;
	public int Exp;
	public uint LastDungeonID;
	public bool bLoadLastDungeonID;
	public bool bLoadFriend;
	public bool bSendFriend;
	public bool bAlly;
	public DateTime SendTime;

	public FB_FriendInfo(string appid, string uid, string name, string url)
	{
		data.Appid = appid;
		data.Uid = uid;
		data.Name = name;
		data.URL = url;
	}
}
