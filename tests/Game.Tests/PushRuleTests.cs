// When the local pushes for recharged stamina come.
using System;
using Xunit;

public class PushRuleTests : GameTest
{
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
