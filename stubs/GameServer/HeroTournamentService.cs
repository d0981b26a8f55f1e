// Stand-in for the game's servers: HeroTournamentService (tournament ranks and trophies).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class HeroTournamentService
	{
		static int Rank(World world, Account account)
		{
			if (account.tournamentRank == 0)
			{
				account.tournamentRank = world.accounts.Max(a => a.tournamentRank) + 1;
			}
			return account.tournamentRank;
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
				["targetRank"] = account.tournamentRank, ["rank"] = target?.tournamentRank ?? theirs
			};
		}

		public static JsonObject getMyHeroTournamentReward(Call call)
		{
			return new JsonObject();
		}
	}
}
