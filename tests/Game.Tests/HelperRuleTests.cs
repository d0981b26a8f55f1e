// The helpers' rules: the daily temples, the guild's sorting and name filter, the tip board's pages and dungeon tiers, the curve maths.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GuildDef;
using Tip;
using UnityEngine;
using Xunit;

public class HelperRuleTests : GameTest
{
	// GuildDef.Align/Filter and Tip.Helper are internal to the game: called by name.
	static object Call(string type, string method, params object[] args)
	{
		// Looks the type up in the game assembly that holds Rank, with nested types written
		// Outer+Inner; a wrong name gives null there and the call throws.
		return typeof(Rank).Assembly.GetType(type).InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public, null, null, args);
	}

	static object Enum(string type, string name)
	{
		return System.Enum.Parse(typeof(Rank).Assembly.GetType(type), name);
	}

	[Fact]
	public void TheDailyDungeonsAreThoseOfTheAreasOpenThatDay()
	{
		Play("01.Logo");
		LoadData(@"#DataBattleArea
ID EnumID STATE LIMIT_DAYS
530101 DAILY_FIRE_1 3 1
530102 DAILY_WATER_1 3 2

#DataDungeon
ID EnumID STATE BATTLEAREA_ID
830001 DAILY_FIRE_1_1 3 530101
830002 DAILY_FIRE_2_1 3 530101
830011 DAILY_WATER_1_1 3 530102
");
		// Area 530101 has LIMIT_DAYS 1 and serves Sunday, and 530102 has 2 and serves Monday; keys
		// are sorted so the check ignores the map's order.
		Assert.Equal(new uint[] { 830001, 830002 }, GameHelper.GetDailyDungeons(ELimitDays.Sunday).Keys.Order());
		Assert.Equal(new uint[] { 830011 }, GameHelper.GetDailyDungeons(ELimitDays.Monday).Keys);
		Assert.Empty(GameHelper.GetDailyDungeons(ELimitDays.Tuesday));
	}

	[Fact]
	public void GuildMembersSortByScoreThenAttendanceAndNamesPassTheWordFilter()
	{
		List<Member> members = new[] { "1,50,1,2001", "2,70,1,2002", "3,50,4,2000" }.Select(m => m.Split(','))
			.Select(m => new Member(Json("{\"userKey\": " + m[0] + ", \"siegeScore\": " + m[1] + ", \"siegeAttendanceCount\": " + m[2] + ", \"exp\": " + m[3] + "}"))).ToList();
		// Key 2 leads with score 70; keys 3 and 1 tie at 50, and key 3's attendance of 4 beats key
		// 1's 1.
		Call("GuildDef.Align", "Sort", members, Enum("GuildDef.Align+Type", "Siege"), Enum("GuildDef.Align+State", "Down"));
		Assert.Equal(new uint[] { 2, 3, 1 }, members.Select(m => m.key));
		// Ascending level follows the exps 2000, 2001 and 2002 of keys 3, 1 and 2.
		Call("GuildDef.Align", "Sort", members, Enum("GuildDef.Align+Type", "UserLevel"), Enum("GuildDef.Align+State", "Up"));
		Assert.Equal(new uint[] { 3, 1, 2 }, members.Select(m => m.key));

		Play("01.Logo", "frames 1");
		File.WriteAllText(Path.Combine(PersistentData, "Filter_zh_TW.txt"), "bad\r\n");
		Root.Instance.buildSettings.filterUrl = "file://" + PersistentData;
		Root.Instance.OnRefreshTextFilter(BuildSettings.LanguageType.zh_TW);
		Run("frames 2");
		// "xBADx" fails because the word matches inside a name regardless of case; the Chinese
		// name passes under zh_TW.
		Assert.Equal(new object[] { true, false, true }, new[] { "Guild1", "xBADx", "勇者!" }.Select(n => Call("GuildDef.Filter", "Name", n)));
		// An English build takes letters and digits only.
		Root.Instance.buildSettings.languageType = BuildSettings.LanguageType.en;
		Assert.Equal(false, Call("GuildDef.Filter", "Name", "勇者"));
		// An intro may hold spaces but is still checked against the word list.
		Assert.Equal(new object[] { true, false }, new[] { "We raid daily", "no bad words" }.Select(n => Call("GuildDef.Filter", "Intro", n)));
	}

	[Fact]
	public void TheTipBoardClampsItsPageAndResetsItsListOnceAPageOrAFreshRequest()
	{
		GameObject list = new GameObject("List");
		list.AddComponent<UIPanel>();
		UIDraggablePanel panel = list.AddComponent<UIDraggablePanel>();
		Run("frames 1");
		// With 3 pages the last index is 2, so page 5 lands there and marks the list for a forced
		// reset, which ResetPosition clears.
		Board board = new Board(10) { totalPageCount = 3 };
		board.changePageIndex = 5;
		Assert.Equal(2, board.pageIndex);
		Assert.True(board.isForceReset);
		board.ResetPosition(panel);
		Assert.False(board.isForceReset);
		// Reselecting the page already shown and a request index of 4 both leave the flag down; a
		// request index of 0 raises it.
		board.changePageIndex = 2;
		board.changeRequestIndex = 4;
		Assert.False(board.isForceReset);
		board.changeRequestIndex = 0;
		Assert.True(board.isForceReset);
	}

	[Fact]
	public void ATipsDungeonIsTypedByItsIdAndFoundAgainOnAnotherTier()
	{
		Play("01.Logo");
		LoadData(@"#DataBattleArea
ID EnumID STATE
520101 E_SW_1 3
520201 N_SW_1 3
530101 DAILY_FIRE_1 3

#DataDungeon
ID EnumID STATE TYPE BATTLEAREA_ID
800002 E_SW_1_2 3 0 520101
800001 E_SW_1_1 3 0 520101
810001 N_SW_1_1 3 0 520201
830001 DAILY_FIRE_1_3 3 0 530101
830003 DAILY_FIRE_3_3 3 0 530101
840001 I_N_5 3 0 530101
840002 I_E_5 3 0 530101
850001 GUILD_SIEGE 3 0 530101
860001 N_RAID_SINGLE 3 1 530101
860002 H_RAID_SINGLE 3 1 530101
860003 N_RAID_MULTI 3 1 530101
860004 N_RAID_BOSS 3 1 530101
");
		// The raid boss 860004 gives Error, and id 1, absent from the table, gives Max.
		Assert.Equal(new[] { Battle.Wave, Battle.Daily, Battle.Item, Battle.Siege, Battle.Single, Battle.Multi, Battle.Error, Battle.Max },
			new uint[] { 810001, 830001, 840001, 850001, 860001, 860003, 860004, 1 }.Select(id => (Battle)Call("Tip.Helper", "DungeonValue", id)));
		// A wave dungeon gives the first dungeon of its area on that tier; the others swap the tier in their own id.
		uint Tier(uint id, LODTab tab) => ((DataDungeon)Call("Tip.Helper", "GetDungeonByLOD", id, tab)).GetID();
		// 810001 is N_SW_1_1, and Easy gives E_SW_1's first dungeon 800001, even though 800002
		// comes first in the table.
		Assert.Equal(800001u, Tier(810001, LODTab.Easy));
		// Here DAILY_FIRE_1 becomes DAILY_FIRE_3; below, I_N becomes I_E and N_RAID becomes
		// H_RAID, while the siege dungeon stays itself.
		Assert.Equal(830003u, Tier(830001, LODTab.Hard));
		Assert.Equal(840002u, Tier(840001, LODTab.Easy));
		Assert.Equal(860002u, Tier(860001, LODTab.Hard));
		Assert.Equal(850001u, Tier(850001, LODTab.VeryHard));
	}

	[Fact]
	public void AQuadraticCurveRunsFromStartToEndPulledByItsControlPoint()
	{
		// The arguments are start, end and control point.
		QuadBez curve = new QuadBez(new Vector3(1, 1, 0), new Vector3(5, 1, 0), new Vector3(3, 5, 0));
		Assert.Equal(curve.st, curve.Interp(0));
		Assert.Equal(curve.en, curve.Interp(1));
		// 0.25·(1,1) + 0.5·(3,5) + 0.25·(5,1) = (3,3).
		Assert.Equal(new Vector3(3, 3, 0), curve.Interp(0.5f));
		// Twice each leg: 2·((3,5) − (1,1)) = (4,8) at the start and 2·((5,1) − (3,5)) = (4,−8) at
		// the end.
		Assert.Equal(new Vector3(4, 8, 0), curve.Velocity(0));
		Assert.Equal(new Vector3(4, -8, 0), curve.Velocity(1));
		// The velocity is the slope of the curve.
		Vector3 slope = (curve.Interp(0.251f) - curve.Interp(0.249f)) / 0.002f;
		Assert.True((slope - curve.Velocity(0.25f)).magnitude < 0.01f);
	}
}
