// Stand-in for the game's servers: HeroTournamentService (tournament ranks and trophies).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class HeroTournamentService
	{
		/// <summary>Each user's three defence parties as updateDefenseParties set them, character keys.</summary>
		static readonly Dictionary<Account, string[]> defenseParties = new Dictionary<Account, string[]>();

		/// <summary>A target's three defence parties, rows of characters; a user who never set them defends with his deck.</summary>
		static JsonArray Parties(Account account)
		{
			string deck = (string)Account.Find(account.decks, "deckKey", account.Get("selectedDeckKey"))?["slots"] ?? string.Empty;
			string[] parties;
			defenseParties.TryGetValue(account, out parties);
			JsonArray rows = new JsonArray();
			for (int i = 0; i < 3; i++)
			{
				string keys = parties == null ? deck : i < parties.Length ? parties[i] : string.Empty;
				rows.Add(new JsonArray(keys.Split(',').Select(k => Account.Find(account.characters, "characterKey", k)).Where(c => c != null).Select(c => c.DeepClone()).ToArray()));
			}
			return rows;
		}

		static int Rank(World world, Account account)
		{
			if (account.tournamentRank == 0)
			{
				account.tournamentRank = world.accounts.Max(a => a.tournamentRank) + 1;
			}
			return account.tournamentRank;
		}

		/// <summary>The player's rank, trophies and defence parties as he set them, and the three other users nearest his rank as targets, with their defence parties.</summary>
		public static JsonObject getHeroTournamentTargets(Call call)
		{
			// Users take ranks in the order they joined.
			call.world.accounts.Where(a => a.user != null).ToList().ForEach(a => Rank(call.world, a));
			int mine = Rank(call.world, call.account);
			JsonArray targets = new JsonArray();
			foreach (Account other in call.world.accounts.Where(a => a != call.account && a.user != null).OrderBy(a => Math.Abs(Rank(call.world, a) - mine)).Take(3).OrderBy(a => a.tournamentRank))
			{
				targets.Add(new JsonObject { ["userKey"] = other.key, ["rank"] = other.tournamentRank, ["nickname"] = (string)other.user["nickname"], ["parties"] = Parties(other) });
			}
			string[] saved;
			defenseParties.TryGetValue(call.account, out saved);
			JsonArray parties = new JsonArray((saved ?? new string[0]).Select(p => (JsonNode)p).ToArray());
			return new JsonObject { ["rank"] = mine, ["accumTrophy"] = call.account.accumTrophy, ["targets"] = targets, ["defenseParties"] = parties };
		}

		/// <summary>("keys;keys;keys"): the player's three defence parties, character keys comma-separated.</summary>
		public static JsonObject updateDefenseParties(Call call)
		{
			defenseParties[call.account] = call.S(0).Split(';');
			return new JsonObject();
		}

		/// <summary>(targetUserKey, 1 win / 2 lose, seconds, time): a win earns a trophy and takes the target's rank when it is better.</summary>
		public static JsonObject finishHeroTournament(Call call)
		{
			Account account = call.account;
			Account target = call.world.Find((uint)call.N(0));
			int mine = Rank(call.world, account);
			int theirs = target == null ? mine : Rank(call.world, target);
			if (call.N(1) == 1)
			{
				account.accumTrophy++;
				account.Add("trophy", 1);
				if (target != null && theirs < mine)
				{
					account.tournamentRank = theirs;
					target.tournamentRank = mine;
				}
			}
			return new JsonObject
			{
				["endPlayTime"] = Account.Now(), ["accumTrophy"] = account.accumTrophy, ["lastAccumTrophyUpdateTime"] = Account.Now(),
				["targetRank"] = account.tournamentRank, ["rank"] = target?.tournamentRank ?? theirs, ["trophy"] = account.Get("trophy")
			};
		}

		public static JsonObject getMyHeroTournamentReward(Call call)
		{
			return new JsonObject();
		}
	}
}
