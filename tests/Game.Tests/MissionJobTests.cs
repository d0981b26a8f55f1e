// The lobby's missions and events, each run as a player runs it: the tutorial, the shop's hero draws and the achievement menu's
// missions, the hero and login events, the boot camp and the comeback.
using System;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class MissionJobTests : GameTest
{
	[Fact]
	public void ANewAccountLeavesTheTutorialWithItsFreeFirstHero()
	{
		NewAccountInTutorial();
		Assert.False(User.isCompleteTutorial);
		// The map's first dungeon is played as the tutorial's, and the map comes back on the tutorial's region.
		PlayDungeon("800001");
		Assert.Equal("Royal Academy 1", Text(W + "SelectBattleArea/AreaLabel"));
		Run("click " + W + "SelectBattleArea/Back", "frames 5");
		// The Mission window lists the tutorial's mission.
		Run("click " + Lobby + "BottomMenu/Mission", "frames 5");
		Assert.Equal(new[] { "1000001" }, Rows(W + "Mission/List/Grid"));
		Run("click " + W + "Mission/Back", "frames 2");
		// No package is offered meanwhile, and the tutorial's free summons lead the hero shop.
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5");
		Assert.False(Shown("[UI] Common/PackagePopup"));
		Assert.False(Shown(W + "Shop/Tab/TabPackage"));
		Run("click " + W + "Shop/Tab/TabCharacter", "frames 5");
		Assert.Equal(new[] { "1420001", "1420002" }, Rows(W + "Shop/State/Character/List/Grid").Take(2));
		Run("click " + W + "Shop/State/Character/List/Grid/1420001/Buy", "frames 10");
		// The summon shows the hero the player got.
		string hero = W + "SummonSequence/CharacterPosition/" + Rows(W + "SummonSequence/CharacterPosition").Single();
		Assert.Equal(User.characterListRef.Last().CharacterData.GetNAME(), Text(hero + "/Resize/Eff_NameTagUI/labelCharactername"));
		Assert.True(User.isCompleteTutorial);
		Assert.True(Shown(W + "Shop/Tab/TabPackage"));
		Run("click " + W + "SummonSequence/Confirm", "frames 2", "click " + W + "Shop/Back", "frames 5");
		Assert.True(Shown(M + "TutorialArrow"));
		Run("click " + Lobby + "BottomMenu/Mission", "frames 5");
		Assert.Equal(new[] { "1500001", "1500002" }, Rows(W + "Mission/List/Grid"));

		// The server keeps it: the next start is past the tutorial, and its summons are gone from the shop.
		Restart();
		Boot();
		Assert.True(User.isCompleteTutorial);
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5", "click [UI] Common/PackagePopup/Back", "frames 2", "click " + W + "Shop/Tab/TabCharacter", "frames 5");
		Assert.DoesNotContain("1420001", Rows(W + "Shop/State/Character/List/Grid"));
	}

	[Fact]
	public void AHeroDrawnInTheShopIsSummonedOnScreenAndItsDailyMissionFiledAsCompletedInTheAchievementMenuOnceItsRewardIsTaken()
	{
		string nickname = NewAccountInLobby();
		// 200 more cash, for the ten-hero draw after the first.
		Server.world.accounts.Find(a => (string)a.user?["nickname"] == nickname).Add("cash", 200);
		Restart();
		Boot();
		ELANManager.scheduled.Clear();
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5", "click [UI] Common/PackagePopup/Back", "frames 2", "click " + W + "Shop/Tab/TabCharacter", "frames 5",
			"click " + W + "Shop/State/Character/List/Grid/1410007/Buy", "frames 2", "click " + Box + "twoButton2", "frames 10");
		CharInfo hero = User.characterListRef.Last();
		Assert.Equal(new[] { hero.Key.ToString() }, Rows(W + "SummonSequence/CharacterPosition"));
		Assert.NotEmpty(Text(W + "SummonSequence/CharacterPosition/" + hero.Key + "/Resize/Eff_NameTagUI/labelCharactername"));
		// The advanced hero draw's notification (LocalPush's id 4) waits for its rebuy time.
		Assert.Contains(ELANManager.scheduled, n => n.ID == 4 && n.time > DateTime.Now);
		Run("click " + W + "SummonSequence/Confirm", "frames 2");
		Assert.False(Shown(W + "SummonSequence"));
		Assert.True(Shown(W + "Shop"));
		// Ten heroes drawn at once are listed.
		Run("click " + W + "Shop/State/Character/List/Grid/1410009/Buy", "frames 2", "click " + Box + "twoButton2", "frames 10");
		Assert.Equal(10, Rows(W + "SummonSequence/CharacterList").Length);
		Run("click " + W + "SummonSequence/Confirm", "frames 2", "click " + W + "Shop/Back", "frames 5");

		// The daily summon's reward waits in the mailbox until it is taken.
		Run("click " + Lobby + "BottomMenu/MailBox", "frames 10", "click " + W + "MailBox/Present", "frames 10");
		foreach (string mail in Rows(W + "MailBox/List"))
			Run("click " + W + "MailBox/List/" + mail + "/Get", "frames 10");

		Restart();
		Boot();
		Run("click " + Lobby + "BottomMenu/Achievement", "frames 3");
		Assert.False(Shown(Lobby + "MainMenu"));
		Run("click " + W + "MenuAchievement/Dailymission", "frames 5");
		Assert.Equal("일일미션", Text(W + "Mission/labelTitle"));
		Run("click " + W + "Mission/Tab/TabCompletedAchievement", "frames 5");
		Assert.Equal(new[] { "1500002" }, Rows(W + "Mission/List/Grid"));
		Run("click " + W + "Mission/Back", "click " + W + "MenuAchievement/Back", "frames 2");
		Assert.False(Shown(W + "MenuAchievement"));
		Assert.True(Shown(Lobby + "MainMenu"));
		Assert.Contains("btnMain (on)", Run("dump " + Lobby + "BottomMenu/btnMain"));
	}

	[Fact]
	public void TheHeroEventIntroducesItsHeroOnceAndTheLoginEventCountsTheNextLogin()
	{
		NewAccountInLobby();
		Assert.Equal("Hero event sub description B Garff", Text(M + "Popup/TempHeroEvent/labelDesc"));

		// Two more starts on one day count one login.
		for (int i = 0; i < 2; i++)
		{
			Restart();
			Boot();
		}
		Assert.False(Shown(M + "Popup/TempHeroEvent"));
		// The events of this start's first keep-alive.
		Until(() => HotTime.buffRef(ECompletionType.Attendance).FirstOrDefault() == User.GetCompletion(1500012));
		Run("click " + M + "LoginEvent", "frames 5");
		Assert.Equal("Login event title 3", Text(W + "LoginEvent/labelTitle"));
		Assert.Equal("Login event description 3 1", Text(W + "LoginEvent/labelDesc"));
		Assert.True(Shown(W + "LoginEvent/grid/0/imgOK"));
		Assert.False(Shown(W + "LoginEvent/grid/1/imgOK"));
		Assert.Equal("20", Text(W + "LoginEvent/grid/1/parent/Stamina/labelValue"));
	}

	[Fact]
	public void TheBootCampShowsItsRewardsAndMarksAndAReturningPlayerGetsTheComebackSheet()
	{
		string nickname = NewAccountInLobby();
		const string Camp = M + "Popup/BootCamp/";
		Run("click " + M + "BootCamp", "frames 5");
		Transform[] days = Host.Find(Camp + "Attendance/Grid").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
		Assert.Equal("Boot Camp Day 1", days[0].FindChild("labelTitle").GetComponent<UILabel>().text);
		Assert.Equal("1000", days[0].FindChild("Temp/Gold/labelGoldValue").GetComponent<UILabel>().text);
		Assert.True(days[0].FindChild("imgComplete").gameObject.activeSelf);
		Assert.False(days[1].FindChild("imgComplete").gameObject.activeSelf);
		Transform[] missions = Host.Find(Camp + "State/LV0/List/Grid").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
		Assert.Equal(new[] { "5000", "2000" }, missions.Select(m => m.FindChild("Items/Gold/labelValue").GetComponent<UILabel>().text));

		// A week away: the comeback sheet opens beside the attendance, and its first day's reward is mailed.
		Server.world.accounts.First(a => (string)a.user?["nickname"] == nickname).attendanceDate = DateTime.Today.AddDays(-8);
		Restart();
		Boot();
		Run("click " + M + "AttendanceCheck", "frames 5");
		Assert.True(Shown(W + "Comeback"));
		Assert.Equal(new[] { "ToDay" }, Rows(W + "Comeback/list/Day1/Item/Stamp"));
		Assert.Equal(new[] { "NextDay" }, Rows(W + "Comeback/list/Day3/Item/Stamp"));
		Assert.True(Shown(W + "Comeback/list/Day2/Item/Cash"));
		Run("click " + W + "Comeback/Back", "click " + Lobby + "BottomMenu/MailBox", "frames 10", "click " + W + "MailBox/Present", "frames 10");
		Assert.Contains("10000", Rows(W + "MailBox/List").Select(m => Text(W + "MailBox/List/" + m + "/0/Gold/labelValue")));
	}
}
