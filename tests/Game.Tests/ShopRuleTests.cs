// Which package bundles the shop and lobby show.
using System;
using System.Linq;
using Xunit;

public class ShopRuleTests : GameTest
{
	static readonly DateTime Now = new DateTime(2015, 6, 15, 14, 0, 0);

	/// <summary>
	/// xUnit builds a new instance for every test, so each one starts from the logo scene with the
	/// server clock fixed at Now.
	/// </summary>
	public ShopRuleTests()
	{
		Play("01.Logo");
		ServerInfos(Now);
	}

	[Fact]
	public void PackageConditionsCompareLevelDungeonOrVip()
	{
		// Condition types 0 None, 1 LastDungeonID, 2 VipLevel, others the user level; signs 0 All, 1 =, 2 >=, 3 <=, 4 range min*100+max.
		LoadData(@"#DataBalance
ID LEVEL
1100000 0,100,300
1100012 0,10,50,100

#DataPackageShop
ID CONDITION_TYPE CONDITION_VALUE CONDITION_SIGN_TYPE
1 3 2 1
2 3 3 2
3 1 800005 3
4 2 204 4
5 2 405 4
6 0 2 1
7 3 2 0
");
		Root.Instance.UserInfo = new UserInfo(Json("""{"exp": 150, "vipExp": 60, "lastDungeonID": 800003}"""));

		// Exp 150 is user level 2 under thresholds 0, 100 and 300, so package 1 passes and 2
		// fails. Dungeon 800003 is at most 800005. VIP exp 60 gives a level within 204's range of
		// 2 to 4 but not 405's of 4 to 5. Type 0 passes, while sign 0 on package 7 gives False.
		Assert.Equal("True False True True False True False", string.Join(" ", new uint[] { 1, 2, 3, 4, 5, 6, 7 }.Select(Root.Instance.CheckPackageCondition)));
	}

	[Fact]
	public void BoughtPackagesHideByRebuyType()
	{
		Root root = Root.Instance;
		root.AddPackageItem(1, 10, 0, Now.AddYears(-1), EPackageShopRebuyType.Once, 0);
		root.AddPackageItem(2, 11, 0, Now.AddHours(-1), EPackageShopRebuyType.Period, 2);
		root.AddPackageItem(3, 12, 0, Now.AddHours(-3), EPackageShopRebuyType.Period, 2);
		root.AddPackageItem(4, 13, 0, Now.AddYears(-1), EPackageShopRebuyType.Monthly, 0);
		root.AddPackageItem(5, 14, 0, Now.AddMonths(-1), EPackageShopRebuyType.Monthly, 0);
		// A second record under a known key is dropped.
		root.AddPackageItem(3, 12, 0, Now, EPackageShopRebuyType.Once, 0);

		// Period 2 hides a package bought 1 hour ago but not one bought 3 hours ago, so key 12
		// shows; key 99, never bought, shows too.
		Assert.Equal("False False True False True True", string.Join(" ", new uint[] { 10, 11, 12, 13, 14, 99 }.Select(root.IsShowPackageItem)));
	}
}
