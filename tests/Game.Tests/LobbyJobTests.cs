// The lobby's windows, each run as a player runs it: overlay, shop, summon, chat, mail, coupon, allies and visits, nation skills, wheel, fan site,
// Facebook friends and MyCard, character details, help and guides, and the small ones.
extern alias server;
using System.Linq;
using Xunit;

public class LobbyJobTests : GameTest
{
	[Fact]
	public void TheCommonOverlayOffersAPackageAndAsksBeforeBuying()
	{
		NewAccountInLobby();
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5");
		Assert.Contains(Text("[UI] Common/PackagePopup/Info/labelTitle"), new[] { "Starter Package", "Ultimate Package" });
		Run("click [UI] Common/PackagePopup/Back", "frames 2");
		Assert.False(Shown("[UI] Common/PackagePopup"));

		Run("click " + W + "Shop/Tab/TabItem", "frames 5", "click " + W + "Shop/State/Item/List/Grid/1410014/Buy", "frames 2");
		Assert.Equal("Buy Equipment Box for [ffd200]1000Gold[-]?", Text(Box + "labelMessage"));
		Run("click " + Box + "twoButton1", "frames 10");
		Assert.False(Shown("[UI] Common/MessageBox"));
		Assert.Equal(10000, User.Gold);
	}

	[Fact]
	public void TheShopSellsForGoldAndACashPurchaseEndsUnpaid()
	{
		NewAccountInLobby();
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5", "click " + W + "Shop/Tab/TabItem", "frames 5");
		Assert.Equal("1000", Text(W + "Shop/State/Item/List/Grid/1410014/Buy/labelCost"));
		Run("click " + W + "Shop/State/Item/List/Grid/1410014/Buy", "frames 2", "click " + Box + "twoButton2");
		Assert.True(Shown("[UI] Common/ServerLoading"));
		Run("frames 10");
		Assert.False(Shown("[UI] Common/ServerLoading"));
		Assert.Equal("9000", Text(Lobby + "TopMenu/labelGoldValue"));

		// A guest is warned first; the account bound, the purchase reaches billing, which answers unpaid.
		Run("click " + W + "Shop/Tab/TabCash", "frames 5", "click " + W + "Shop/State/Cash/List/Grid/1410024/Buy", "frames 2", "click " + Box + "twoButton2", "frames 10");
		Assert.Equal("Warning not buy xes as a guest", Text(Box + "labelMessage"));
		Run("click " + Box + "twoButton2", "frames 10", "click " + W + "Shop/State/Cash/List/Grid/1410024/Buy", "frames 2", "click " + Box + "twoButton2", "frames 30");
		Assert.Contains("[billing] cash_60 not paid", Log.ToString());
		Assert.Contains("PurchaseFinished  : {\"Result\":\"1\"}", Log.ToString());
		Assert.Equal("100", Text(Lobby + "TopMenu/labelCashValue"));
	}

	[Fact]
	public void ChatEchoesAMessageThroughTheChatServerWithBannedWordsMasked()
	{
		const string Chat = "[UI] Common/Chatting/State/ChannelChatting/";
		string nickname = NewAccountInLobby();
		Run("click " + Lobby + "TopMenu/Chat", "frames 30", "type " + Chat + "inputMessage hello operator");
		// Rows are numbered on from the lines of earlier games.
		Until(() => Text(Chat + "List/Grid/" + Rows(Chat + "List/Grid").Last() + "/labelMessage") == "hello ********");
		Assert.Equal(nickname + " : ", Text(Chat + "List/Grid/" + Rows(Chat + "List/Grid").Last() + "/labelID"));
		// The server tells everyone of the tutorial's summon, and its notice names the event dungeons open.
		string summon = Rows(Chat + "List/Grid").Single(r => Text(Chat + "List/Grid/" + r + "/labelID") == "[ffff00]" + nickname);
		Assert.Equal("Chat gacha character B Rachel", Text(Chat + "List/Grid/" + summon + "/labelMessage"));
		Until(() => Shown("[UI] Common/Chatting/labelNotice"));
		Assert.StartsWith("Now on: ", Text("[UI] Common/Chatting/labelNotice"));
		Assert.Equal(Text("[UI] Common/Chatting/labelNotice"), Text("[UI] Common/NoticeChatLine/labelMessage"));

		Run("type " + Chat + "inputChannel 2");
		Until(() => Text(Chat + "labelChannel") == "Chat title 2");
		Assert.Equal("Chat title 2", Text(Chat + "labelChannel"));
	}

	[Fact]
	public void TheAttendanceRewardArrivesAsMailAndTakingItPaysTheGold()
	{
		NewAccountInLobby();
		Run("click " + M + "AttendanceCheck", "frames 5");
		Assert.Equal("1", Text(W + "AttendanceCheck/labelToDay"));
		Assert.Equal(new[] { "ToDay" }, Rows(W + "AttendanceCheck/List/Grid/1/Stamp"));
		Run("click " + W + "AttendanceCheck/Confirm", "frames 10");
		Assert.Equal("Attendance confirm 1000 Gold", Text(Box + "labelMessage"));

		// The boot camp's first day counts the same attendance.
		Run("click " + Box + "oneButton", "click " + Lobby + "BottomMenu/MailBox", "frames 10", "click " + W + "MailBox/Present", "frames 10");
		Assert.Equal(new[] { "1000", "1000" }, Rows(W + "MailBox/List").Select(m => Text(W + "MailBox/List/" + m + "/Items/Gold/labelValue")));
		foreach (string mail in Rows(W + "MailBox/List"))
			Run("click " + W + "MailBox/List/" + mail + "/Get", "frames 10");
		Assert.Empty(Rows(W + "MailBox/List"));
		Assert.Equal("12000", Text(Lobby + "TopMenu/labelGoldValue"));

		// The hero event's reward of the day waits beside them.
		Run("click " + W + "MailBox/Gacha", "frames 10");
		string hero = Assert.Single(Rows(W + "MailBox/List"));
		Assert.StartsWith("'Hero event reward'", Text(W + "MailBox/List/" + hero + "/labelTitle"));
		Assert.Equal("5", Text(W + "MailBox/List/" + hero + "/Items/Material/labelCount"));
	}

	[Fact]
	public void ACouponCountsOnceAndItsGemsWaitInTheMailbox()
	{
		NewAccountInLobby();
		Run("click " + Lobby + "BottomMenu/Option", "frames 2");
		foreach (string message in new[] { "Coupon auth success", "Coupon already used" })
		{
			Run("click " + W + "Option/State/Account/Links/Coupon", "type " + W + "Option/Coupon/Code/0 WELC", "type " + W + "Option/Coupon/Code/1 OME0",
				"type " + W + "Option/Coupon/Code/2 0001", "frames 10");
			Assert.Equal(message, Text(Box + "labelMessage"));
			Run("click " + Box + "oneButton");
		}
		Run("click " + W + "Option/Back", "click " + Lobby + "BottomMenu/MailBox", "frames 10", "click " + W + "MailBox/Present", "frames 10");
		Assert.Contains("labelDesc \"[ffd200]100 Cash[-] WELCOME00001\"", Run("dump " + W + "MailBox/List"));
	}

	[Fact]
	public void AnAllyRequestFoundByNicknameReachesTheOtherPlayerWhoAcceptsIt()
	{
		string other = NewAccountInLobby();
		Restart("requester");
		string me = NewAccountInLobby();
		Run("click " + M + "AllyPresent", "frames 5", "type " + W + "Ally/FindAlly/ID " + other, "click " + W + "Ally/FindAlly/FindID", "frames 5");
		Assert.Equal(other, Text("[UI] Common/AllyRequest/labelAllyName"));
		Run("click [UI] Common/AllyRequest/btnAddAllyConfirm", "frames 5");
		Assert.Equal("Ally complete request", Text(Box + "labelMessage"));

		Restart();
		Boot();
		Run("click " + M + "AllyPresent", "frames 5", "click " + W + "Ally/Request", "frames 5");
		string row = Assert.Single(Rows(W + "Ally/List"));
		Assert.Equal(me, Text(W + "Ally/List/" + row + "/labelAllyName"));
		Run("click " + W + "Ally/List/" + row + "/State/Request/Accept", "frames 5");
		Assert.Equal("Ally applied", Text(Box + "labelMessage"));
		Run("click " + Box + "oneButton", "click " + W + "Ally/My", "frames 5");
		Assert.Equal(new[] { row }, Rows(W + "Ally/List"));
	}

	[Fact]
	public void ANationSkillIsBoughtForCashAndStaysWithinTheUserLevel()
	{
		NewAccountInLobby();
		Run("click " + M + "ViewNationSkill", "frames 5");
		Assert.Equal(new[] { "Enable" }, Rows(W + "NationSkillInfo/SkillFrame0/SkillState"));
		Run("click " + W + "NationSkillInfo/SkillFrame0", "frames 10");
		Assert.Equal("Lv 1/1", Text(W + "NationSkillInfo/SkillFrame0/SkillState/Activated/labelActive"));
		Assert.Equal("90", Text(Lobby + "TopMenu/labelCashValue"));
		Run("click " + W + "NationSkillInfo/SelectedSkill/LevelUp", "frames 10");
		Assert.Equal("Nationskill max level", Text(Box + "labelMessage"));
	}

	[Fact]
	public void TheWheelOfDestinyCountsTheHeroesSummoned()
	{
		// The tutorial's hero is the player's one of all the heroes summoned on the server, as the keep-alive counts them.
		NewAccountInLobby();
		Run("click " + M + "WheelOfDestiny", "frames 5");
		Until(() => Root.Instance.Destiny.Current == 1);
		Assert.Equal(server::GameServer.ChatSocketServer.WheelOfDestinyTotalCount, Root.Instance.Destiny.Max);
		Assert.True(Shown(W + "WheelOfDestiny/Needle"));
		Run("click " + W + "WheelOfDestiny/Wheel", "frames 10");
		Assert.Equal(1, Root.Instance.Destiny.buyCharacterCount);
		Assert.InRange(Root.Instance.Destiny.rank, 1, Root.Instance.Destiny.totalUser);
	}

	[Fact]
	public void TheFanSiteOpensTheServersPageInTheWebView()
	{
		NewAccountInLobby();
		Run("click " + M + "FanSite", "frames 5");
		Assert.Contains("[webview] WebView loads " + Server.Url("/fansite"), Log.ToString());
		Run("click " + W + "FanSite/Back", "frames 2");
		Assert.False(Shown(W + "FanSite"));
	}

	[Fact]
	public void TheSmallWindowsShowWhatTheDataAndTheServerSay()
	{
		NewAccountInLobby();
		Run("click " + M + "NormalShop", "frames 5");
		Assert.Equal("Wandering Merchant", Text(W + "SpecialShop/labelTitle"));
		Run("click " + W + "SpecialShop/Back", "click " + M + "HeroTournament", "frames 10");
		Assert.Equal("Enter tournament " + Server.world.ExtraInfo("maxes", "heroTournamentLimitUserLevel"), Text(Box + "labelMessage"));
		Run("click " + Box + "oneButton", "click " + Lobby + "BottomMenu/btnGuild", "frames 5");
		Assert.Equal(new[] { "None" }, Rows(W + "Guild/State"));
		Run("click " + W + "Guild/Back", "click " + M + "HeroEvent", "frames 5");
		Assert.Equal("Garff", Text(W + "EventPage/Portrait/labelCurrent"));
		Run("click " + W + "EventPage/Back", "frames 5", "click " + M + "Quest/ShowServeQuest", "frames 5");
		Assert.Equal("Scout the Camp", Text(M + "Quest/ServeQuest/List/Grid/1500041/labelTitle"));
		Run("click " + M + "Quest/ServeQuest/List/Grid/1500041/Go/GoQuest", "frames 10");
		Assert.Equal("Western Plain", Text(W + "SelectDungeonNew/labelBattleAreaName"));
	}

	[Fact]
	public void AHeroDrawnInTheShopIsSummonedOnScreenAndTheNextDrawNotified()
	{
		NewAccountInLobby();
		ELANManager.scheduled.Clear();
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5", "click " + W + "Shop/Tab/TabCharacter", "frames 5",
			"click " + W + "Shop/State/Character/List/Grid/1410007/Buy", "frames 2", "click " + Box + "twoButton2", "frames 10");
		CharInfo hero = User.characterListRef.Last();
		Assert.Equal(new[] { hero.Key.ToString() }, Rows(W + "SummonSequence/CharacterPosition"));
		Assert.NotEmpty(Text(W + "SummonSequence/CharacterPosition/" + hero.Key + "/Resize/Eff_NameTagUI/labelCharactername"));
		// The advanced hero draw's notification (LocalPush's id 4) waits for its rebuy time.
		Assert.Contains(ELANManager.scheduled, n => n.ID == 4 && n.time > System.DateTime.Now);
		Run("click " + W + "SummonSequence/Confirm", "frames 2");
		Assert.False(Shown(W + "SummonSequence"));
		Assert.True(Shown(W + "Shop"));
	}

	[Fact]
	public void ALongPressOnADeckHeroOpensItsDetails()
	{
		NewAccountInLobby();
		Run("send " + Lobby + "MainMenu/List/Grid/Deck0/CharacterFrame1 OnLongTap", "frames 3");
		Assert.Equal("Garff", Text("[UI] Common/CharacterDetailInfo/labelName"));
		Assert.Equal("Lv.1/30", Text("[UI] Common/CharacterDetailInfo/labelLevel"));
		Assert.True(Shown("[UI] Common/CharacterDetailInfo/Edit"));
		Run("click [UI] Common/CharacterDetailInfo/Back", "frames 2");
		Assert.False(Shown("[UI] Common/CharacterDetailInfo"));
	}

	[Fact]
	public void HelpShowsItsScriptAndTheGuideMarksItsStepUntilNextStep()
	{
		NewAccountInLobby();
		Run("click " + M + "AllyPresent", "frames 5", "click " + W + "Ally/Help", "frames 3");
		Assert.Equal("Allies fight beside you and send ally points.", Text(W + "UIScriptPortrait/labelScript"));
		Assert.Equal(0f, UnityEngine.Time.timeScale);
		Run("click " + W + "UIScriptPortrait/NextScript", "frames 3", "click " + W + "Ally/Back", "frames 3");
		Assert.False(Shown(W + "UIScriptPortrait"));
		Assert.Equal(1f, UnityEngine.Time.timeScale);

		// The first guide, equipping, marks the deck leader in the unit screen; NextStep ends it and starts the next.
		string leader = W + "Unit/List/Grid/" + User.GetCurrentDeckInfo().GetCharInfo(0).Key + "/Effect";
		Assert.Equal(new[] { "EquipEquipment" }, Rows(Lobby + "GuideState/State"));
		Run("click " + Lobby + "BottomMenu/Unit", "frames 3");
		Assert.True(Shown(leader));
		Run("click " + Lobby + "GuideState/NextStep", "frames 3");
		Assert.Equal(new[] { "EquipEnchant" }, Rows(Lobby + "GuideState/State"));
		Assert.False(Shown(leader));
	}

	[Fact]
	public void AVisitShowsTheOtherPlayersLobbyUntilTheWayBack()
	{
		string other = NewAccountInLobby();
		Restart("visitor");
		string me = NewAccountInLobby();
		Run("click " + M + "AllyPresent", "frames 5", "type " + W + "Ally/FindAlly/ID " + other, "click " + W + "Ally/FindAlly/FindID", "frames 5",
			"click [UI] Common/AllyRequest/btnVisitUser", "frames 10");
		Assert.Equal(other, Text(M + "UserInfo/labelUserNickName"));
		Assert.False(Shown(M + "Quest/ShowServeQuest"));
		Run("click " + M + "BackVisitUser", "frames 10");
		Assert.Equal(me, Text(M + "UserInfo/labelUserNickName"));
		Assert.True(Shown(M + "Quest/ShowServeQuest"));
	}

	[Fact]
	public void AJewelFromACouponGoesIntoTheWornItemAndComesOutForGold()
	{
		const string Item = W + "CharacterDetailInfo/Edit/Item/State/";
		Server.settings.coupons["JEWELS000001"] = "14,2700005";
		NewAccountInLobby();
		Run("click " + Lobby + "BottomMenu/Option", "frames 2", "click " + W + "Option/State/Account/Links/Coupon", "type " + W + "Option/Coupon/Code/0 JEWE",
			"type " + W + "Option/Coupon/Code/1 LS00", "type " + W + "Option/Coupon/Code/2 0001", "frames 10", "click " + Box + "oneButton", "click " + W + "Option/Back",
			"click " + Lobby + "BottomMenu/MailBox", "frames 10", "click " + W + "MailBox/Gacha", "frames 10");
		// The coupon's mail came after the hero event's reward of the day.
		Run("click " + W + "MailBox/List/" + Rows(W + "MailBox/List").OrderBy(uint.Parse).Last() + "/Get", "frames 10", "click " + W + "MailBox/Back");
		Buy("Item", "1410012");
		Run("click " + Lobby + "BottomMenu/Inventory", "frames 5", "click " + Item + "Normal/Inventory/List/Grid/0", "frames 2",
			"click " + Item + "Normal/Equip/btnEquip", "frames 5", "click " + Item + "Normal/Equip/btnJewel", "frames 2");

		// Of the three jewels only the one that pairs with the worn item's type is offered.
		string jewel = Assert.Single(Rows(Item + "Jewel/List"));
		Run("click " + Item + "Jewel/List/" + jewel, "click " + Box + "twoButton2", "frames 10");
		Assert.Empty(Rows(Item + "Jewel/List"));
		Assert.True(Shown(Item + "Jewel/Socket0/imgIcon"));
		Run("click " + Item + "Jewel/Socket0");
		Assert.EndsWith(" out for 500 gold?", Text(Box + "labelMessage"));
		Run("click " + Box + "twoButton2", "frames 10");
		Assert.False(Shown(Item + "Jewel/Socket0/imgIcon"));
		Assert.Single(Rows(Item + "Jewel/List"));
		Assert.Equal(500, User.Gold);
	}

	[Fact]
	public void MyCardBindsAGuestToFacebookWhoseFriendsAreListedThenItsBillingEndsUnpaid()
	{
		NewAccountInLobby();
		Run("click " + Lobby + "TopMenu/MyCard", "frames 2");
		Assert.Equal("Warning not buy xes as a guest", Text(Box + "labelMessage"));
		Run("click " + Box + "twoButton2", "frames 5");
		// The lobby offers the friends once it shows again, here after a battle.
		PlayDungeon("800001");
		Run("click " + M + "FaceBookSendStamina", "frames 10", "click " + W + "FaceBookFriend/Tab/TabUnInstalled", "frames 5");
		Assert.Equal("Facebook uninstall(3)", Text(W + "FaceBookFriend/Tab/TabUnInstalled/labelTab"));
		Assert.Equal(new[] { "Alice", "Bob", "Carol" }, Rows(W + "FaceBookFriend/List/Grid").Select(f => Text(W + "FaceBookFriend/List/Grid/" + f + "/labelFriendName")).Order());

		Run("click " + W + "FaceBookFriend/Back", "frames 3", "click " + Lobby + "TopMenu/MyCard", "frames 10");
		Assert.Contains("[billing] MyCard 0 not paid", Log.ToString());
		Assert.Equal(0, User.MyCardCoin);
		Assert.False(Shown("[UI] Common/MessageBox"));
	}
}
