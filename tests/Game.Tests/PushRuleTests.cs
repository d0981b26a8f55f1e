// When the local pushes for recharged stamina and the free gold come.
using System;
using System.Linq;
using Xunit;

public class PushRuleTests : GameTest
{
	[Fact]
	public void TheFreeGoldIsBoughtOnceADayAndItsPushComesWhenItCanBeBoughtAgain()
	{
		NewAccountInLobby();
		const string Gold = W + "Shop/State/VipRecharge/List/Grid/1410020/Buy";
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5", "click [UI] Common/PackagePopup/Back", "frames 2", "click " + W + "Shop/Tab/TabVipRecharge", "frames 5");
		Run("click " + Gold, "frames 10", "click " + Box + "oneButton");
		Assert.Equal(11000, User.Gold);
		Assert.False(Shown(Gold));
		ELANManager.Scheduled push = ELANManager.scheduled.Last(n => n.ID == 7);
		Assert.InRange((push.time - DateTime.Now).TotalMinutes, 1439, 1440);
		// A player who stays on the screen until the delay is over can buy it again.
		User.GetRebuyLocalInfo(1410020)._expiredTime = TimeHelper.GetServerCurrentTime().AddSeconds(1);
		Until(() => Shown(Gold));
	}

	[Fact]
	public void StaminaPushesComeWhenTheLastPointIsBack()
	{
		Play("01.Logo");
		ServerInfos(new DateTime(2015, 6, 15, 14, 0, 0), """{"times": {"staminaRecharge": 300, "pstaminaRecharge": 1800}}""");
		Root.Instance.UserInfo = new UserInfo(Json("""
			{"stamina": 47, "maxStamina": 50, "staminaUpdateTime": "2015-06-15 13:58:00",
			"pstamina": 3, "maxPStamina": 5, "pstaminaUpdateTime": "2015-06-15 13:50:00"}
			"""));
		LocalPush push = LocalPush.GetInstance();

		push.RechargedStaminaPushOn();
		push.RechargedPStaminaPushOn();

		// What is left of the current period, then one full period for each point after it.
		Assert.Equal(180 + 2 * 300, push.RechargedStaminaPush.delay);
		Assert.Equal(1200 + 1800, push.RechargedPStaminaPush.delay);
	}
}
