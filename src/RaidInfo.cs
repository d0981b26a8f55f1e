using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The raid being played: its dungeon, its mode and its party.
/// </summary>
public class RaidInfo
{
	public enum Mode
	{
		Multi,
		Guild,
		Single,
	}

	/// <summary>
	/// The raid together with the invitation to another user's raid that the chat server brought.
	/// </summary>
	public class ZRaidInviteInfo : RaidInfo
	{
		public bool isInvite;
		public int inviteUserKey;
		public string inviteNickName;
		public int inviteDungeonID;
		public int inviteChannelID;

		public override void Init()
		{
			base.Init();
			isInvite = false;
			inviteUserKey = 0;
			inviteNickName = string.Empty;
			inviteDungeonID = 0;
			inviteChannelID = 0;
		}
	}

	public int dungeonID;
	public Mode mode;
	public int channelID;
	public bool isPlay;
	public List<UIRaid.RaidPartyInfo> listRaidPartyInfo = new List<UIRaid.RaidPartyInfo>();

	public virtual void Init()
	{
		channelID = 0;
		isPlay = false;
		listRaidPartyInfo.Clear();
	}

	public UIRaid.RaidPartyInfo GetRaidPartyInfo(int userKey)
	{
		return listRaidPartyInfo.Find(p => p.userKey == userKey);
	}

	public bool IsSoloPlay()
	{
		return mode == Mode.Single;
	}

	/// <summary>
	/// The other members' user keys, "key,key".
	/// </summary>
	public string GetPartyUserKeysWithoutMe()
	{
		return string.Join(",", listRaidPartyInfo.Where(p => p.userKey != Root.Instance.UserInfo.Key).Select(p => p.userKey));
	}
}
