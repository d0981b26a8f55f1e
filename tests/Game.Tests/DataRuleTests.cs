// Data loading, levels, prices, sorting and stamina: the rules the unit, shop and lobby screens read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataRuleTests : GameTest
{
	const string Tables = @"#DataBalance
ID LEVEL
1100000 0,100,300,600,1000
1100001 0,20,80
1100012 0,10,50,100,100,100,300

#DataActor
ID STATE GRADE GACHA_GRADE EXP_TABLE
100001 3 2 1 1100001
100002 3 3 1 1100001
100003 3 4 1 1100001

#DataEquipment
ID STATE GRADE LEVEL
400001 3 2 3
";

	[Theory]
	[InlineData(BuildSettings.ServerType.Developer, false, "0,1,2,3")]
	[InlineData(BuildSettings.ServerType.Test, false, "1,2,3")]
	[InlineData(BuildSettings.ServerType.Dev2, false, "3")]
	[InlineData(BuildSettings.ServerType.Dev2, true, "0,1,2,3")]
	public void RowsAreStrippedByStateForTheServerType(BuildSettings.ServerType serverType, bool localRoot, string states)
	{
		if (localRoot)
			new GameObject("Root").AddComponent<LocalRoot>();
		else
			Play("01.Logo");
		Root.Instance.buildSettings.serverType = serverType;
		LoadData("#DataActor\nID STATE\n1 0\n2 1\n3 2\n4 3\n\n#DataDungeon\nID STATE\n11 0\n12 1\n13 2\n14 3\n");

		Assert.Equal(states, string.Join(",", DataActor.GetDicDataActor().Values.Select(a => a.GetSTATE())));
		Assert.Equal(states, string.Join(",", DataDungeon.GetDicDataDungeon().Values.Select(d => d.GetSTATE())));
	}

	[Fact]
	public void LevelsFollowTheExpTables()
	{
		Play("01.Logo");
		LoadData(Tables);
		Root.Instance.UserInfo = new UserInfo(Json("""{"exp": 299, "vipExp": 120}"""));

		Assert.Equal(2, Root.Instance.UserInfo.Level);
		Assert.Equal(5, new UserInfo(Json("""{"exp": 5000}""")).Level);
		Assert.Equal(200, GameHelper.GetUserLevelUpNeedExp(2));
		Assert.Equal(6, Root.Instance.UserInfo.VipLevel);
		// The next VIP level that raises a benefit skips the levels that only repeat it.
		DataBalance benefit = DataBalance.GetByID(1100012);
		Assert.Equal(6, GameHelper.GetNextVIPBenefitLevel(3, benefit));
		Assert.Equal(-1, GameHelper.GetNextVIPBenefitLevel(6, benefit));
		CharInfo character = new CharInfo(1, 100001) { Level = 3 };
		Assert.Equal(80, character.Exp);
		Assert.Equal(1, new CharInfo(2, 999999) { Exp = 500 }.Level);
	}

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

		Assert.Equal(500, GameHelper.GetSellItemPrice(100002, EGoodsType.Gold));
		// 2.5 cash rounds half away from zero.
		Assert.Equal(3, GameHelper.GetSellItemPrice(100002, EGoodsType.Cash));
		// 10 * 1.5 * round(2 ^ (3 * 0.5)).
		Assert.Equal(45, GameHelper.GetSellItemPrice(400001, EGoodsType.Gold));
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

		GameHelper.Sort(ref list, ECharacterListAlign.LevelDown);
		Assert.Equal(new uint[] { 1, 2, 3, 4, 5 }, list.Select(c => c.Key));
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

		Assert.Equal("11,1500001,3,1,0;0,1500004,3,1,800001", CompletionHelper.checkCompletion(ECompletionType.ClearDungeon, "800001", 1));
	}

	[Fact]
	public void StaminaComesBackOnePointAPeriod()
	{
		DateTime now = new DateTime(2015, 6, 15, 14, 0, 0);
		ServerInfos(now, """{"times": {"staminaRecharge": 300}}""");
		UserInfo user = new UserInfo(Json("""{"stamina": 3, "maxStamina": 10, "staminaUpdateTime": "2015-06-15 13:33:00"}"""));

		// 27 minutes give 5 points; the 2 minutes left count towards the next one.
		Assert.Equal(8, user.Stamina);
		Assert.Equal(new DateTime(2015, 6, 15, 13, 58, 0), user.StaminaUpdatedTime);
		Assert.False(user.IsStaminaFull);
		Assert.Equal(10, new UserInfo(Json("""{"stamina": 3, "maxStamina": 10, "staminaUpdateTime": "2015-06-15 04:00:00"}""")).Stamina);
	}
}
