// Prices, sorting and mission progress: the rules the unit, shop and lobby screens read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataRuleTests : GameTest
{
	/// <summary>
	/// Three actors of grades 2, 3 and 4 share experience table 1100001, whose thresholds 0, 20 and
	/// 80 the sort test's Exp values hit.
	/// </summary>
	const string Tables = @"#DataBalance
ID LEVEL
1100001 0,20,80

#DataActor
ID STATE GRADE GACHA_GRADE EXP_TABLE
100001 3 2 1 1100001
100002 3 3 1 1100001
100003 3 4 1 1100001

#DataEquipment
ID STATE GRADE LEVEL
400001 3 2 3
";

	[Fact]
	public void SellAndBuyPricesFollowTheExtraInfos()
	{
		Play("01.Logo");
		LoadData(Tables);
		ServerInfos(DateTime.Now, """
			{"prices": {"sellCharacter": {"3": 500}, "sellItemConstantValueByGrade": {"2": 10},
				"sellEquipmentConstantValue1": 1.5, "sellEquipmentConstantValue2": 2, "sellEquipmentConstantValue3": 0.5,
				"buyCharacterConstantValueByGachaGrade": [1, 1.5], "buyCharacterGoldByGrade": [0, 0, 0, 333]},
			"etc": {"goodsExchangeRate": {"1": 1, "2": 0.005}}}
			""");

		// Actor 100002 is grade 3, so it sells for the 500 gold listed under grade 3.
		Assert.Equal(500, GameHelper.GetSellItemPrice(100002, EGoodsType.Gold));
		// 2.5 cash rounds half away from zero.
		Assert.Equal(3, GameHelper.GetSellItemPrice(100002, EGoodsType.Cash));
		// 10 * 1.5 * round(2 ^ (3 * 0.5)).
		Assert.Equal(45, GameHelper.GetSellItemPrice(400001, EGoodsType.Gold));
		// Buying 100002 costs 499 gold; at the 0.005 exchange rate that is the 2.495 cash used
		// below.
		Assert.Equal(499, GameHelper.GetBuyItemPrice(100002, EGoodsType.Gold));
		// The count multiplies the rounded unit price: round(2.495) * 3.
		Assert.Equal(6, GameHelper.GetBuyItemPrice(100002, EGoodsType.Cash, 3));
	}

	[Fact]
	public void CharacterSortFallsBackToIdThenKey()
	{
		Play("01.Logo");
		LoadData(Tables);
		List<CharInfo> list = new[] { (5u, 100002u, 0), (3u, 100001u, 20), (4u, 100003u, 20), (1u, 100002u, 80), (2u, 100001u, 20) }
			.Select(c => new CharInfo(c.Item1, c.Item2) { Exp = c.Item3 }).ToList();

		// Exp 80 puts key 1 first and exp 0 puts key 5 last. Keys 2, 3 and 4 tie at exp 20, so
		// they fall back to ids 100001, 100001 and 100003, and keys 2 and 3 then fall back to
		// their own keys.
		GameHelper.Sort(ref list, ECharacterListAlign.LevelDown);
		Assert.Equal(new uint[] { 1, 2, 3, 4, 5 }, list.Select(c => c.Key));
		// Grades ascend 2, 3, 4 with ids 100001, 100002, 100003, and equal ids order by key: 2 and
		// 3, then 1 and 5, then 4.
		GameHelper.Sort(ref list, ECharacterListAlign.GradeUp);
		Assert.Equal(new uint[] { 2, 3, 1, 5, 4 }, list.Select(c => c.Key));
	}

	[Fact]
	public void ProgressGoesToOpenMissionsOnly()
	{
		// Monday 03:00 is still Sunday with the weekly reset at 04:00.
		Play("01.Logo");
		ServerInfos(new DateTime(2015, 6, 15, 3, 0, 0), """{"times": {"completionWeeklyResetHour": 4}}""");
		LoadData(@"#DataBalance
ID LEVEL
1100000 0,100

#DataCompletion
ID CATEGORY TYPE TERM_TYPE CONDITION COUNT LIMIT_USER_LEVEL START_TIME END_TIME
1500001 1 3 0 0 3 1
1500002 1 3 0 0 3 1
1500003 1 3 1 800001 5 1 Monday Friday
1500004 1 3 1 800001 5 1 Sunday Saturday
1500005 1 3 0 800002 1 1
1500006 1 3 0 0 1 9
");
		Root.Instance.UserInfo = new UserInfo(Json("""{"isCompleteTutorial": true}"""));
		Root.Instance.UserInfo.SetCompletionByRows(Json("""{"completions": [{"completionID": 1500001, "completionKey": 11, "count": 1}, {"completionID": 1500002, "completionKey": 12, "count": 3}]}"""));

		// Each entry starts with the record key (0 when no record exists yet) and the mission id.
		// 1500002 is left out because its count already reached 3, 1500003 because its Monday term
		// has not begun, 1500005 because it wants dungeon 800002, and 1500006 because it needs
		// user level 9. Condition 0 matches any dungeon.
		Assert.Equal("11,1500001,3,1,0;0,1500004,3,1,800001", CompletionHelper.checkCompletion(ECompletionType.ClearDungeon, "800001", 1));
	}
}
