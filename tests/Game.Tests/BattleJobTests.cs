// The way into battle and back: dungeon, chest game and result, sweep, raids, arena, the missions the clears count for, treasure island,
// the daily temple, event dungeons and the hero tournament.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

public class BattleJobTests : GameTest
{
	[Fact]
	public void ADungeonIsPickedOnTheMapPlayedWithAnAllyAndItsChestAndResultPaid()
	{
		NewAccountInLobby();
		int exp = User.Exp, cost = DataDungeon.GetByID(800001).GetCOST_STAMINA();
		Run("click " + Lobby + "BottomMenu/SelectWorld", "frames 5", "click " + W + "SelectWorld/Regions/SaintWest/State/Open", "frames 5");
		Assert.Equal("1-1 Western Plain", Text(W + "SelectBattleArea/Region/SAINTWEST/BattleArea/1/BtnState/Active/labelName"));
		Run("click " + W + "SelectBattleArea/Region/SAINTWEST/BattleArea/1/BtnState/Active", "frames 10");
		Assert.Equal(new[] { "800001", "800002", "800003" }, Rows(W + "SelectDungeonNew/DungeonList/Grid"));
		// The progress's dungeon is open, new and selected; the next ones wait locked.
		Assert.Equal(new[] { "New" }, Rows(W + "SelectDungeonNew/DungeonList/Grid/800001/Normal"));
		Assert.Equal(new[] { "Selected" }, Rows(W + "SelectDungeonNew/DungeonList/Grid/800001/State"));
		Assert.Equal(new[] { "Lock" }, Rows(W + "SelectDungeonNew/DungeonList/Grid/800002/DungeonState"));
		Assert.Equal("5", Text(W + "SelectDungeonNew/labelCostStamina"));
		Run("click " + W + "SelectDungeonNew/Enter", "frames 30");
		Assert.Equal(new[] { "Exos_0", "Exos_1" }, Rows(W + "SelectAlly/List/Grid"));
		// A built-in ally has just logged in and has no user to visit.
		Assert.DoesNotContain("Day", Text(W + "SelectAlly/List/Grid/Exos_0/labelLastDate"));
		Assert.Contains("[player] inactive", Run("click " + W + "SelectAlly/List/Grid/Exos_0/spritePoint/VisitUser"));
		Run("click " + W + "SelectAlly/List/Grid/Exos_0/Select/SelectAlly", "frames 2", "click " + W + "SelectAlly/btnEnter", "frames 60");
		Assert.Contains("scene 10.PlayWaveBattle", Run("scene"));
		// Spending stamina schedules the local notification for its recharge.
		Assert.Contains("[notification] scheduled #1", Log.ToString());

		// The first chest, then a paid retry's second: the clear grants both and the waves' gold; a built-in ally's row shows no points, and he pays none.
		const string Shells = "[UI] Play/RewardShellGame/Shells/";
		Run("frames 300", "click [UI] Play/RewardShellGame/Trigger/1.Select1/ChestCollision1", "frames 100");
		Assert.True(Shown("[UI] Play/RewardShellGame/State/2.Result1/btnConfirmSelect"));
		Run("click [UI] Play/RewardShellGame/State/2.Result1/btnRetry", "frames 2", "click " + Box + "twoButton2", "frames 200",
			"click [UI] Play/RewardShellGame/Trigger/4.Select2/ChestCollision2", "frames 100");
		uint[] picked = { uint.Parse(Rows(Shells + "Shell1/Type/Item").Single()), uint.Parse(Rows(Shells + "Shell2/Type/Item").Single()) };
		Run("click [UI] Play/RewardShellGame/State/5.Result2/btnConfirmResult", "frames 30");
		Assert.All(picked, id => Assert.True(User.GetMaterialItemByID(id) != null || User.GetDontEquipedItemList().Any(i => i.id == id)));
		Assert.Equal(95, User.Cash);
		Assert.Equal(10100, User.Gold);
		Assert.Equal(0, User.AllyPoint);
		Assert.Equal("+" + cost, Text("[UI] Play/BattleResult/labelUserExp"));
		Assert.Equal("+10", Text("[UI] Play/BattleResult/Deck/Slot0/labelExp"));
		Run("click [UI] Play/BattleResult/Confirm", "frames 30");

		Assert.Contains("scene 04.Lobby", Run("scene"));
		Assert.True(Shown(W + "SelectWorld"));
		Assert.Equal("45/50", Text(Lobby + "TopMenu/Stamina/labelStaminaValue"));
		Assert.Equal(exp + cost + "/100", Text(M + "UserInfo/sliderUserExp/labelUserExp"));
		Assert.Equal("1 / 3", Text(M + "Quest/labelPG"));
	}

	[Fact]
	public void AThreeStarDungeonIsSweptForATicketAndItsStamina()
	{
		NewAccountInLobby();
		PlayDungeon("800001");
		Run("click " + W + "SelectWorld/Regions/SaintWest/State/Open", "frames 5", "click " + W + "SelectBattleArea/Region/SAINTWEST/BattleArea/1/BtnState/Active", "frames 10",
			"click " + W + "SelectDungeonNew/DungeonList/Grid/800001", "frames 2", "click " + W + "SelectDungeonNew/GetOnce", "frames 10");
		Assert.Equal(DataDungeon.GetByID(800001).GetCOST_STAMINA().ToString(), Text(W + "InstantDropInfo/labelExp"));
		Assert.Equal("100", Text(W + "InstantDropInfo/labelGold"));
		Assert.Equal(10200, User.Gold);
		Assert.Equal("10200", Text(Lobby + "TopMenu/labelGoldValue"));
		Assert.NotEmpty(Rows(W + "InstantDropInfo/Grid"));
		Assert.Equal("4", Text(W + "SelectDungeonNew/Ticket/labelDungeonTicketCount"));
		Assert.Equal(40, User.Stamina);
		Run("click " + W + "InstantDropInfo/Confirm", "click " + W + "SelectDungeonNew/GetFive", "frames 5");
		Assert.Equal("Cannot viplevel 3 1", Text(Box + "labelMessage"));
	}

	[Fact]
	public void ASingleRaidIsEnteredFoughtAndItsChestsOpened()
	{
		string nickname = Raids();
		Run("click " + W + "SelectRaid/State/SelectMode/SelectSingle", "frames 5", "click " + W + "SelectRaid/State/SelectLevel/Monsters/SpiderQueen/Checkbox", "frames 5",
			"click " + W + "SelectRaid/State/SelectLevel/Levels/SpiderQueen/Easy", "frames 10");
		Assert.Equal("Spider Queen", Text(W + "SelectRaid/SingleRaid/labelDungeonName"));
		Run("click " + W + "SelectRaid/SingleRaid/Start", "frames 60");
		Assert.Contains("scene 10.PlayRaid", Run("scene"));
		Run("frames 300", "click [UI] Play/SelectRewardRaid/Reward1/Chest", "frames 100");
		Assert.Equal(nickname, Text("[UI] Play/SelectRewardRaid/Reward1/labelNickName"));
		Assert.Equal(new[] { "Open" }, Rows("[UI] Play/SelectRewardRaid/Reward1/State"));
		Assert.NotEmpty(Rows("[UI] Play/SelectRewardRaid/Reward1/State/Open/ItemFrame"));
		Run("frames 300");
		Assert.Contains("scene 04.Lobby", Run("scene"));
	}

	[Fact]
	public void AMultiRaidRoomOfTwoPlayersStartsOnceAndEndsWithOneChestEach()
	{
		const string Room = W + "SelectRaid/Raid/", Reward = "[UI] Play/SelectRewardRaid";
		Restart("member");
		string member = Raids();
		Restart();
		string nickname = Raids();
		using (OtherPlayer other = new OtherPlayer(Path.Combine(PersistentData, "member")))
		{
			other.Run("frames 400", "click Intro/Window/TouchScreen", "frames 60");
			Run("click " + W + "SelectRaid/State/SelectMode/SelectMulti", "frames 5", "click " + W + "SelectRaid/State/SelectLevel/Monsters/SpiderQueen/Checkbox", "frames 5",
				"click " + W + "SelectRaid/State/SelectLevel/Levels/SpiderQueen/Easy");
			Until(() => Shown(Room + "Party/Slot0/Info"));
			Assert.Equal(nickname, Text(Room + "Party/Slot0/labelNickName"));
			Run("click " + Room + "Invite", "frames 5", "click " + Room + "InvitePopup/SearchUser", "frames 2", "type " + Room + "InvitePopup/SearchPopup/Input " + member,
				"click " + Room + "InvitePopup/SearchPopup/Search", "frames 5", "click " + Box + "oneButton");
			Until(() => other.Run("frames 5", "dump [UI] Common/RaidInvite").StartsWith("RaidInvite"));
			other.Run("click [UI] Common/RaidInvite", "frames 5", "click " + Box + "twoButton2");
			// The member's game runs on while he joins.
			Until(() => { other.Run("frames 5"); return Text(Room + "Party/Slot1/labelNickName") == member && Shown(Room + "Party/Slot1/Info"); });
			Run("click " + Room + "Start");

			// The member plays at a third of the pace: the master's kill ends his battle, and both pick from the chests.
			Until(() => other.Run("frames 2", "dump " + Reward + "/labelTimeValue").Contains("Raid limittime") && Shown(Reward));
			Until(() => other.Run("frames 30", "scene").Contains("scene 04.Lobby") && Run("scene").Contains("scene 04.Lobby"));
			foreach (string output in new[] { Log.ToString(), other.Output })
			{
				Assert.Single(output.Split('\n'), line => line == "[error] OnStartBattle()");
				Assert.DoesNotContain("PlayRaid::OnDisconnect", output);
			}
			Assert.False(Shown("[UI] Common/MessageBox"));
		}

		// One chest each: the Great Forge Stone or the Steel Sword of the raid's drop row.
		Restart();
		Boot();
		Assert.Equal(1, User.GetDontEquipedItemList().Count(i => i.id == 400002) + (User.GetMaterialItemByID(2200002)?.bundleCount ?? 0));
	}

	[Fact]
	public void TheArenaMatchesAnotherPlayerAndCountsTheMatch()
	{
		Restart("third");
		NewAccountInLobby();
		Restart();
		string ally = NewAccountInLobby();
		Restart("challenger");
		string nickname = NewAccountInLobby();
		PlayDungeon("800001");
		PlayDungeon("800002");
		Run("click " + M + "AllyPresent", "frames 5", "type " + W + "Ally/FindAlly/ID " + ally, "click " + W + "Ally/FindAlly/FindID", "frames 5", "click [UI] Common/AllyRequest/btnAddAllyConfirm", "frames 5");
		Restart();
		Boot();
		Run("click " + M + "AllyPresent", "frames 5", "click " + W + "Ally/Request", "frames 5");
		Run("click " + W + "Ally/List/" + Rows(W + "Ally/List").Single() + "/State/Request/Accept", "frames 5");
		Restart("challenger");
		Boot();
		Run("click " + M + "Arena", "frames 30", "click " + W + "Arena/ScriptPortrait/NextScript");
		Assert.Equal("Fight other players for trophies.", Text(W + "Arena/ScriptPortrait/labelScript"));
		Run("click " + W + "Arena/ScriptPortrait/NextScript");
		Assert.Equal("Arena total rate 0 0", Text(W + "Arena/labelWinLose"));
		Assert.Equal("-", Text(W + "Arena/labelRank"));
		Run("click " + W + "Arena/Challenge", "frames 30");
		Assert.Equal(nickname, Text(W + "Arena/ArenaWait/Ally/nick"));
		Assert.Equal("-", Text(W + "Arena/ArenaWait/Ally/rank"));
		Assert.NotEqual(nickname, Text(W + "Arena/ArenaWait/Enemy/nick"));
		// The opponent can be refreshed again once the new one has faded in; each refresh shows another one.
		for (int i = 0; i < 2; i++)
		{
			string enemy = Text(W + "Arena/ArenaWait/Enemy/nick");
			Assert.True(Shown(W + "Arena/ArenaWait/RefreshMatchUser"));
			Run("click " + W + "Arena/ArenaWait/RefreshMatchUser", "frames 2", "click " + Box + "twoButton2", "frames 60");
			Assert.NotEqual(enemy, Text(W + "Arena/ArenaWait/Enemy/nick"));
		}
		Assert.True(Shown(W + "Arena/ArenaWait/RefreshMatchUser"));
		Run("click " + W + "Arena/ArenaWait/Challenge", "frames 60");
		Assert.Contains("scene 10.PlayArena", Run("scene"));
		// Up to the player's fifth match the opponent fights in his characters' first form at level 1: two clears win.
		Run("frames 600");
		Assert.Contains("scene 04.Lobby", Run("scene"));
		Assert.Equal("Arena total rate 1 0", Text(W + "Arena/labelWinLose"));
		Assert.Equal("4/5", Text(Lobby + "TopMenu/StaminaPVP/labelPvPStaminaValue"));

		// A friendly match against the ally's deck costs nothing and counts for nothing.
		Run("click " + W + "Arena/AllyBattle", "frames 10");
		Run("click " + W + "Arena/ArenaSelectAlly/List/Grid/" + Rows(W + "Arena/ArenaSelectAlly/List/Grid").Single() + "/Select/SelectAlly", "click " + W + "Arena/ArenaSelectAlly/Enter", "frames 60");
		Assert.Contains("scene 10.PlayArena", Run("scene"));
		Run("frames 600");
		Assert.Equal("Arena total rate 1 0", Text(W + "Arena/labelWinLose"));
		Assert.Equal("4/5", Text(Lobby + "TopMenu/StaminaPVP/labelPvPStaminaValue"));
	}

	[Fact]
	public void TreasureIslandAndTodaysTempleOpenTheirDungeonInTheDungeonList()
	{
		NewAccountInLobby();
		foreach (string dungeon in new[] { "800001", "800002", "800003" })
			PlayDungeon(dungeon);
		Run("click " + W + "SelectAlly/Back", "click " + W + "SelectDungeonNew/Back", "frames 3", "click " + W + "SelectBattleArea/Region/SAINTWEST/ItemArea/1/BtnState/Active", "frames 5");
		Assert.Equal(new[] { "Selected" }, Rows(W + "SelectDungeonNew/DungeonList/Grid/840001/State"));
		Assert.Equal("4", Text(W + "SelectDungeonNew/labelCostStamina"));
		Assert.Equal(new[] { "Normal" }, Rows(W + "SelectDungeonNew/DungeonList/Grid/840002/DungeonState"));
		// The cave draws from the monster row that its list shows (DROP_MONSTER_GROUP_ID): Bathory.
		int bathory = User.characterListRef.Count(c => c.ID == 100001);
		Run("click " + W + "SelectDungeonNew/Enter", "frames 30");
		Fight();
		Assert.Equal(bathory + 1, User.characterListRef.Count(c => c.ID == 100001));
		LeaveDungeons();
		Run("click " + M + "TreasureIsland", "frames 5");
		Assert.Equal("Treasure Cave", Text(W + "TreasureIsland/labelName"));
		Assert.Equal("0", Text(W + "TreasureIsland/labelEnterCount"));
		Run("click " + W + "TreasureIsland/Enter", "frames 5");
		Assert.Equal("Treasure Cave", Text(W + "SelectDungeonNew/labelBattleAreaName"));
		Assert.Equal(new[] { "Selected" }, Rows(W + "SelectDungeonNew/DungeonList/Grid/840001/State"));

		// One temple a weekday: Sunday's Fire Temple 1 is 830001, Monday's Water Temple 1 830011 ...
		string temple = (830001 + 10 * (int)DateTime.Now.DayOfWeek).ToString();
		Run("click " + W + "SelectDungeonNew/Back", "frames 3", "click " + W + "TreasureIsland/Back", "click " + M + "DailyDungeon", "frames 5");
		Assert.Equal(new[] { temple }, Rows(W + "DailyDungeon/List"));
		Run("click " + W + "DailyDungeon/List/" + temple + "/Enter", "frames 5");
		Assert.Equal(new[] { "Selected" }, Rows(W + "SelectDungeonNew/DungeonList/Grid/" + temple + "/State"));
	}

	[Fact]
	public void AnEventDungeonListedByTheChatServerIsPlayedAndCountsAnEntry()
	{
		const string Events = W + "DungeonEvent/View/Lobby/List/Grid/", Detail = W + "DungeonEvent/View/Detail/";
		NewAccountInLobby();
		Until(() => Shown(M + "Quest/DungeonEvent"));
		Run("click " + M + "Quest/DungeonEvent", "frames 5");
		Assert.Equal(new[] { "530001", "530002" }, Rows(Events));
		Assert.Equal("King's Trial", Text(Events + "530001/labelTitle"));
		Assert.Equal("3/3", Text(Events + "530001/labelRemainCount"));
		Run("click " + Events + "530001", "frames 5");
		Assert.Equal("King's Trial I", Text(Detail + "Dungeon/List/Grid/820001/labelTitle"));
		Assert.Equal(new[] { "200004", "200009" }, Rows(Detail + "Monster/List/Grid"));
		Run("click " + Detail + "Enter", "frames 30");
		Fight();
		Assert.Equal("2/3", Text(Events + "530001/labelRemainCount"));
	}

	[Fact]
	public void AHeroTournamentChallengeFightsTheTargetsDefencePartiesAndWinsATrophy()
	{
		// Three players take ranks in the order they joined: a weak one, the target, the challenger. Level 2 (100 exp) opens the
		// tournament: the server's record gives the weak player that exp and the challenger half of it, which his tenth clear fills
		// up; the new level's stamina pays ten more clears that make his characters stronger.
		Restart("weak");
		string weak = NewAccountInLobby();
		uint weakKey = User.Key;
		Server.world.Find(weakKey).user["exp"] = 100L;
		Restart();
		string target = NewAccountInLobby();
		Restart("challenger");
		string challenger = NewAccountInLobby();
		Server.world.Find(User.Key).user["exp"] = 50L;
		PlayDungeon("800001");
		for (int i = 0; i < 19; i++)
			Fight();
		LeaveDungeons();
		Run("click " + M + "HeroTournament", "frames 10");
		string slot = Target(target);
		string mine = Text(W + "HeroTournament/labelRank"), theirs = Text(slot + "/labelRank");
		Assert.Equal("0", Text(W + "HeroTournament/labelTrophy"));

		Run("click " + slot, "frames 600");
		Assert.Equal(new[] { "Win" }, Rows("[UI] Play/TournamentResult/State"));
		Assert.Equal(mine + " > " + theirs, Text("[UI] Play/TournamentResult/labelRank"));
		Run("click [UI] Play/TournamentResult/Confirm", "frames 200");
		Assert.Equal(theirs, Text(W + "HeroTournament/labelRank"));
		Assert.Equal("1", Text(W + "HeroTournament/labelTrophy"));
		Assert.Equal("1", Text(Lobby + "TopMenu/labelTrophyValue"));

		// A challenger weaker than his target loses to the target's parties.
		Restart("weak");
		Boot();
		Run("click " + M + "HeroTournament", "frames 10");
		Run("click " + Target(challenger), "frames 1800");
		Assert.Equal(new[] { "Lose" }, Rows("[UI] Play/TournamentResult/State"));

		// Level 40 takes hundreds of clears: the server's record gives the weak player's first hero his final form, which reaches 40, and the exp. He alone defends, in the first round.
		Server.world.Find(weakKey).characters[0]["characterID"] = "100020";
		Server.world.Find(weakKey).characters[0]["exp"] = "30420";
		Restart("weak");
		Boot();
		Run("click " + M + "HeroTournament", "frames 10", "click " + W + "HeroTournament/Defense/Party0", "frames 2");
		string hero = Rows(W + "HeroTournament/SelectEnterCharacter/List/Grid").Single();
		Run("click " + W + "HeroTournament/SelectEnterCharacter/List/Grid/" + hero + "/Select", "frames 10", "click " + W + "HeroTournament/Close");
		Restart("weak");
		Boot();
		Run("click " + M + "HeroTournament", "frames 10");
		Assert.Equal("Lv.40", Text(W + "HeroTournament/Defense/Party0/Info/Frame0/FrameInfo/labelLevel"));
		Restart("challenger");
		Boot();
		Run("click " + M + "HeroTournament", "frames 10");
		Run("click " + Target(weak), "frames 1800");
		Assert.Equal(new[] { "Win" }, Rows("[UI] Play/TournamentResult/State"));
	}

	// The target slot of the hero tournament window that shows that nickname.
	string Target(string nickname)
	{
		return W + "HeroTournament/Targets/" + Rows(W + "HeroTournament/Targets").Single(t => Text(W + "HeroTournament/Targets/" + t + "/labelNickName") == nickname);
	}

	[Fact]
	public void TheBossNoticeOfAComingAreaLeadsIntoTheSpecialDungeonWhereADefeatAdvisesWhatFitsTheDeck()
	{
		const string Notice = W + "SelectBattleArea/Region/SAINTWEST/BattleArea/3/MapNotice/Boss/SkyBoss01";
		NewAccountInLobby();
		// One hero left in the deck, without an ally, loses to the warlord: the advice is the page that fits the deck now (an empty slot:
		// more heroes from the shop), not the one an earlier defeat left, and its quick move opens the shop in the lobby.
		var deck = (System.Text.Json.Nodes.JsonObject)Server.world.Find(User.Key).decks[0];
		string hero = ((string)deck["slots"]).Split(',')[0];
		deck["slots"] = hero + ",0,0,0,0";
		Restart();
		Boot();
		SettingPrefs.Instance.DEFEAT_POPUP_INDEX = 3;
		Run("click " + Lobby + "BottomMenu/SelectWorld", "frames 5", "click " + W + "SelectWorld/Regions/SaintWest/State/Open", "frames 5", "click " + Notice, "frames 5");
		Assert.Equal("Goblin Warlord", Text(W + "SelectSpecialDungeon/labelName"));
		Run("click " + W + "SelectSpecialDungeon/Enter", "frames 30", "click " + W + "SelectAlly/btnEnter", "frames 300");
		Assert.Equal(new[] { "0" }, Rows("[UI] Play/DefeatPopup/State"));
		Run("click [UI] Play/DefeatPopup/QuickMove", "frames 60");
		Assert.True(Shown(W + "Shop"));

		// With an ally it wins; the hero stands 10 exp short of his form's MAX_LEVEL (30 at 16820 exp: the server's record gives it), and a clear of 20 brings him only there.
		Server.world.Find(User.Key).characters.First(c => (string)c["characterKey"] == hero)["exp"] = "16810";
		Restart();
		Boot();
		int exp = User.Exp;
		Run("click " + Lobby + "BottomMenu/SelectWorld", "frames 5", "click " + W + "SelectWorld/Regions/SaintWest/State/Open", "frames 5", "click " + Notice, "frames 5",
			"click " + W + "SelectSpecialDungeon/Enter", "frames 30");
		Fight();
		Assert.Equal(exp + DataDungeon.GetByID(810001).GetCOST_STAMINA() + "/100", Text(M + "UserInfo/sliderUserExp/labelUserExp"));
		Assert.Equal("Goblin Warlord", Text(W + "SelectSpecialDungeon/labelName"));
		Restart();
		Boot();
		Assert.Equal(16820, User.GetCharInfoByKey(uint.Parse(hero)).Exp);
	}

	// Closes the dungeon windows that the lobby reopens after a battle.
	void LeaveDungeons()
	{
		Run("click " + W + "SelectAlly/Back", "click " + W + "SelectDungeonNew/Back", "frames 3", "click " + W + "SelectBattleArea/Back", "frames 3", "click " + W + "SelectWorld/Back", "frames 3");
	}

	// A second player on a device of his own: the Player program in a process of its own, fed typed commands.
	sealed class OtherPlayer : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();
		int marks;

		public OtherPlayer(string data)
		{
			process = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { typeof(Host).Assembly.Location, "--resources", EngineHost.ResourcesRoot, "--data", data }, RedirectStandardInput = true, RedirectStandardOutput = true });
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
		}

		public string Output
		{
			get { lock (output) return output.ToString(); }
		}

		// Runs the commands; returns what they printed once the Player has got through them.
		public string Run(params string[] commands)
		{
			string mark = "[player] not found: mark" + ++marks;
			int from = Output.Length;
			foreach (string command in commands.Append("dump mark" + marks))
				process.StandardInput.WriteLine(command);
			for (Stopwatch watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < 30; Thread.Sleep(5))
			{
				string text = Output.Substring(from);
				if (text.Contains(mark))
					return text.Substring(0, text.IndexOf(mark));
			}
			throw new TimeoutException(string.Join(", ", commands));
		}

		public void Dispose()
		{
			process.StandardInput.WriteLine("quit");
			if (!process.WaitForExit(10000))
				process.Kill();
		}
	}

	// A new account that has cleared the first area opens the raid menu past its tutorial; returns its nickname.
	string Raids()
	{
		string nickname = NewAccountInLobby();
		foreach (string dungeon in new[] { "800001", "800002", "800003" })
			PlayDungeon(dungeon);
		Run("click " + M + "Raid", "frames 10", "click " + W + "SelectRaid/ScriptPortrait/NextScript", "click " + W + "SelectRaid/ScriptPortrait/NextScript");
		return nickname;
	}
}
