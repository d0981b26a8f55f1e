using System;
using System.Collections.Generic;

/// <summary>
/// The player's hero tournament decks: parties that defend and parties that attack.
/// </summary>
public class TournamentInfo
{
	public class PartyInfo
	{
		public int partyIndex;
		public CharInfo[] charInfos = new CharInfo[5];

		public PartyInfo(int partyIndex)
		{
			this.partyIndex = partyIndex;
		}

		public CharInfo GetCharInfo(int slot)
		{
			return charInfos[slot];
		}

		public int GetCharCount()
		{
			return Array.FindAll(charInfos, c => c != null).Length;
		}

		public bool IsExistCharInfo(CharInfo charInfo)
		{
			return Array.Exists(charInfos, c => c != null && c.Key == charInfo.Key);
		}

		/// <summary>
		/// Into the first empty slot; false when the party is full.
		/// </summary>
		public bool AddCharInfo(CharInfo charInfo)
		{
			int slot = Array.IndexOf(charInfos, null);
			if (slot < 0)
				return false;

			charInfos[slot] = charInfo;
			return true;
		}
	}

	/// <summary>
	/// A user the player challenges, with his defence parties.
	/// </summary>
	public class TargetInfo
	{
		public uint userKey;
		public int rank;
		public PartyInfo[] partyInfos = { new PartyInfo(0), new PartyInfo(1), new PartyInfo(2) };
	}

	public PartyInfo[] defensePartyInfos = { new PartyInfo(0), new PartyInfo(1), new PartyInfo(2) };
	public PartyInfo[] offensePartyInfos = { new PartyInfo(0), new PartyInfo(1), new PartyInfo(2) };
	public List<TargetInfo> targetInfos = new List<TargetInfo>();
	public int targetIndex;
	public int rank;
	public int prevRank;
	public int accumTrophy;
	public DateTime endPlayTime;
	public DateTime lastAccumTrophyUpdateTime;
	/// <summary>
	/// The round being fought: the offense party of that index.
	/// </summary>
	public int round;
	int winCount;
	int loseCount;

	public TargetInfo GetCurrentTargetTournamentInfo()
	{
		return targetInfos[targetIndex];
	}

	/// <summary>
	/// Counts the round and moves to the next; false once one side has won most of the rounds,
	/// which also readies the next challenge.
	/// </summary>
	public bool OnNextRound(bool isWin)
	{
		if (isWin)
			++winCount;
		else
			++loseCount;
		++round;

		int need = offensePartyInfos.Length / 2 + 1;
		if (winCount < need && loseCount < need)
			return true;

		round = winCount = loseCount = 0;
		return false;
	}
}
