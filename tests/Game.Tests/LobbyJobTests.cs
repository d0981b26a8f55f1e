// The lobby's windows, each run as a player runs it: overlay, shop, chat, mail, coupon, allies and visits, nation skills, wheel, fan site,
// Facebook friends, character details, help and guides, and the small ones.
extern alias server;
using System;
using System.Linq;
using System.Threading;
using Player;
using Xunit;

public class LobbyJobTests : GameTest
{
	[Fact]
	public void TheShopOffersOnePackageAndSellsForGoldAndStaminaForWhatItChargesThenACashPurchaseEndsUnpaid()
	{
		const string Chat = "[UI] Common/Chatting/State/ChannelChatting/List";
		NewAccountInLobby();
		// The offer shown on entering (the Starter) is never replaced by the shop's second offer.
		for (int i = 0; i < 4; i++)
		{
			Run("click " + Lobby + "BottomMenu/Shop", "frames 5");
			Assert.Equal("Starter Package", Text("[UI] Common/PackagePopup/Info/labelTitle"));
			Run("click [UI] Common/PackagePopup/Back", "frames 2", "click " + W + "Shop/Back", "frames 5");
		}
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5", "click [UI] Common/PackagePopup/Back", "frames 2");
		Assert.False(Shown("[UI] Common/PackagePopup"));
		Run("click " + W + "Shop/VIPBenefit", "frames 2");
		Assert.Equal("VIP 1 daily resets: event dungeons 1, single raids 1", Text(W + "Shop/VIPBenefitInfo/labelVIPDesc"));

		Run("click " + W + "Shop/VIPBenefit", "click " + W + "Shop/Tab/TabItem", "frames 5");
		Assert.Equal("1000", Text(W + "Shop/State/Item/List/Grid/1410014/Buy/labelCost"));
		Run("click " + W + "Shop/State/Item/List/Grid/1410014/Buy", "frames 2");
		Assert.Equal("Buy Equipment Box for [ffd200]1000Gold[-]?", Text(Box + "labelMessage"));
		Run("click " + Box + "twoButton1", "frames 10");
		Assert.False(Shown("[UI] Common/MessageBox"));
		Assert.Equal(10000, User.Gold);
		Run("click " + W + "Shop/State/Item/List/Grid/1410014/Buy", "frames 2", "click " + Box + "twoButton2");
		Assert.True(Shown("[UI] Common/ServerLoading"));
		Run("frames 10");
		Assert.False(Shown("[UI] Common/ServerLoading"));
		Assert.Equal("9000", Text(Lobby + "TopMenu/labelGoldValue"));
		string box = User.GetDontEquipedItemList().Single().GetNAME();

		// Stamina is asked for and charged at COST x VALUE.
		Run("click " + Box + "oneButton", "click " + W + "Shop/Tab/TabVipRecharge", "frames 5", "click " + W + "Shop/State/VipRecharge/List/Grid/1410019/Buy", "frames 2");
		Assert.Equal("Buy [ffd200]Stamina[-] for [ffd200]10Cash[-]?", Text(Box + "labelMessage"));
		Run("click " + Box + "twoButton2", "frames 10", "click " + Box + "oneButton");
		Assert.Equal("90", Text(Lobby + "TopMenu/labelCashValue"));

		// A guest is warned first; the account bound, the purchase reaches billing, which answers unpaid.
		Run("click " + W + "Shop/Tab/TabCash", "frames 5", "click " + W + "Shop/State/Cash/List/Grid/1410024/Buy", "frames 2", "click " + Box + "twoButton2", "frames 10");
		Assert.Equal("Warning not buy xes as a guest", Text(Box + "labelMessage"));
		Run("click " + Box + "twoButton2", "frames 10", "click " + W + "Shop/State/Cash/List/Grid/1410024/Buy", "frames 2", "click " + Box + "twoButton2", "frames 30");
		Assert.Contains("[billing] cash_60 not paid", Log.ToString());
		Assert.Contains("PurchaseFinished  : {\"Result\":\"1\"}", Log.ToString());
		Assert.Equal("90", Text(Lobby + "TopMenu/labelCashValue"));

		// The equipment box's draw is told to everyone in chat.
		Run("click " + Lobby + "TopMenu/Chat", "frames 30");
		Until(() => Host.Find(Chat).GetComponentsInChildren<UILabel>().Any(l => l.text.StartsWith("Summoned ") && l.text.EndsWith(" " + box + "!")));
	}

	[Fact]
	public void TheMenuShopSellsSlotsForTheCashShownAndADeckThatTheLobbyAndTheOpenArenaList()
	{
		string nickname = NewAccountInLobby();
		// Two dungeons open the arena and clear the serve quests' one quest: they close, and its gold waits in the mailbox beside 100
		// more cash from a coupon. The boot camp's level mission counts the clear that reaches level 5, as the lobby shows it, not a later one.
		Server.world.accounts.First(a => (string)a.user?["nickname"] == nickname).user["exp"] = 990L;
		foreach (string dungeon in new[] { "800001", "800002" })
		{
			PlayDungeon(dungeon);
			Assert.Equal(Text(M + "UserInfo/labelUserLevel") == "LV. 5" ? 1 : 0, User.GetCompletion(1500033).count);
		}
		Assert.Equal("LV. 5", Text(M + "UserInfo/labelUserLevel"));
		Assert.False(Shown(M + "Quest/ShowServeQuest"));
		Run("click " + Lobby + "BottomMenu/Option", "frames 2", "click " + W + "Option/State/Account/Links/Coupon", "type " + W + "Option/Coupon/Code/0 WELC",
			"type " + W + "Option/Coupon/Code/1 OME0", "type " + W + "Option/Coupon/Code/2 0001", "frames 10", "click " + Box + "oneButton", "click " + W + "Option/Back",
			"click " + Lobby + "BottomMenu/MailBox", "frames 10", "click " + W + "MailBox/Present", "frames 10");
		string[] gold = Rows(W + "MailBox/List").Where(m => Shown(W + "MailBox/List/" + m + "/0/Gold")).Select(m => Text(W + "MailBox/List/" + m + "/0/Gold/labelValue")).ToArray();
		Assert.Contains("800", gold);
		Assert.Contains("2000", gold);
		string mail = Rows(W + "MailBox/List").Single(row => Shown(W + "MailBox/List/" + row + "/0/Cash"));
		Run("click " + W + "MailBox/List/" + mail + "/Get", "frames 10", "click " + W + "MailBox/Back", "frames 2");
		Run("click " + M + "Arena", "frames 30", "click " + W + "Arena/ScriptPortrait/NextScript", "click " + W + "Arena/ScriptPortrait/NextScript");

		Run("click " + Lobby + "BottomMenu/btnMenuShop", "frames 2");
		Assert.False(Shown(Lobby + "MainMenu"));
		Run("click " + Lobby + "MenuShop/BuyCharacterSlot", "frames 2");
		Assert.Equal("Question buy characterslot 10 5", Text(Box + "labelMessage"));
		Run("click " + Box + "twoButton2", "frames 10");
		Assert.Equal("Buy characterslot 5 30 35", Text(Box + "labelMessage"));
		Assert.Equal("190", Text(Lobby + "TopMenu/labelCashValue"));

		Run("click " + Box + "oneButton", "click " + Lobby + "MenuShop/BuyDeckPreset", "frames 2", "click " + Box + "twoButton2", "frames 10", "click " + Box + "oneButton");
		Assert.Equal("90", Text(Lobby + "TopMenu/labelCashValue"));
		Assert.Equal(new[] { "Deck0", "Deck1" }, Rows(W + "Arena/Formation/DeckList/Grid"));
		Assert.Equal("Formation value 1 2", Text(W + "Arena/Formation/labelFormationCount"));

		Run("click " + Lobby + "MenuShop/Back", "frames 2");
		Assert.False(Shown(Lobby + "MenuShop"));
		Assert.True(Shown(Lobby + "MainMenu"));
		Assert.Equal(new[] { "Deck0", "Deck1" }, Rows(Lobby + "MainMenu/List/Grid"));
		Assert.Contains("btnMain (on)", Run("dump " + Lobby + "BottomMenu"));
		// The deck chosen in the lobby is the one the open arena shows.
		Run("click " + Lobby + "MainMenu/FormationNext", "frames 15");
		Assert.Equal("Formation value 2 2", Text(W + "Arena/Formation/labelFormationCount"));
	}

	[Fact]
	public void ChatEchoesAMessageThroughTheChatServerWithBannedWordsMasked()
	{
		const string Chat = "[UI] Common/Chatting/State/ChannelChatting/";
		// The tutorial's free hero, as the summon screen shows his name and grade.
		string nickname = NewAccountInTutorial();
		// Channel changes fill the view with notices, which have no entry of their own; the summon's line still takes the place of the oldest.
		Run("click " + Lobby + "TopMenu/Chat", "frames 30");
		for (int channel = 2; channel <= 31; channel++)
		{
			Run("type " + Chat + "inputChannel " + channel);
			Until(() => Text(Chat + "labelChannel") == "Chat title " + channel);
		}
		Run("click [UI] Common/Chatting/Close", "frames 2");
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5", "click " + W + "Shop/Tab/TabCharacter", "frames 5", "click " + W + "Shop/State/Character/List/Grid/1420001/Buy", "frames 10");
		string tag = W + "SummonSequence/CharacterPosition/" + Assert.Single(Rows(W + "SummonSequence/CharacterPosition")) + "/Resize/Eff_NameTagUI/";
		string hero = Text(tag + "labelCharactername") + " (" + Host.Find(tag + "ReSizeimgGrade/imgGrade").GetComponent<UISprite>().spriteName.Substring("GradeMark".Length) + ")";
		Run("click " + W + "SummonSequence/Confirm", "frames 2", "click " + W + "Shop/Back", "frames 5");
		Run("click " + Lobby + "TopMenu/Chat", "frames 30", "type " + Chat + "inputMessage hello operator");
		// Rows are numbered on from the lines of earlier games.
		Until(() => Text(Chat + "List/Grid/" + Rows(Chat + "List/Grid").Last() + "/labelMessage") == "hello ********");
		Assert.Equal(nickname + " : ", Text(Chat + "List/Grid/" + Rows(Chat + "List/Grid").Last() + "/labelID"));
		// The server tells everyone of the tutorial's summon, and its notice shows in the chat window and the notice line alike.
		string summon = Rows(Chat + "List/Grid").Single(r => Text(Chat + "List/Grid/" + r + "/labelID") == "[ffff00]" + nickname);
		Assert.Equal("Summoned " + hero + "!", Text(Chat + "List/Grid/" + summon + "/labelMessage"));
		Until(() => Shown("[UI] Common/Chatting/labelNotice"));
		Assert.NotEmpty(Text("[UI] Common/Chatting/labelNotice"));
		Assert.Equal(Text("[UI] Common/Chatting/labelNotice"), Text("[UI] Common/NoticeChatLine/labelMessage"));

		Run("type " + Chat + "inputChannel 2");
		Until(() => Text(Chat + "labelChannel") == "Chat title 2");
		Assert.Equal("Chat title 2", Text(Chat + "labelChannel"));

		// Out of a raid, the raid tab's message gets the battle server's notice, shown in the raid list.
		Run("click [UI] Common/Chatting/Tab/btnRaid", "type [UI] Common/Chatting/State/RaidChatting/inputMessage hello", "frames 2");
		Assert.Contains("labelMessage \"Battle server disconnected\"", Run("dump [UI] Common/Chatting/State/RaidChatting/List"));
		Run("click [UI] Common/Chatting/Tab/btnChannel");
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
		Assert.Equal(new[] { "1000", "1000" }, Rows(W + "MailBox/List").Select(m => Text(W + "MailBox/List/" + m + "/0/Gold/labelValue")));
		foreach (string mail in Rows(W + "MailBox/List"))
			Run("click " + W + "MailBox/List/" + mail + "/Get", "frames 10");
		Assert.Empty(Rows(W + "MailBox/List"));
		Assert.Equal("12000", Text(Lobby + "TopMenu/labelGoldValue"));

		// The hero event's reward of the day waits beside them.
		Run("click " + W + "MailBox/Gacha", "frames 10");
		string hero = Assert.Single(Rows(W + "MailBox/List"));
		Assert.StartsWith("'Hero event reward'", Text(W + "MailBox/List/" + hero + "/labelTitle"));
		Assert.Equal("5", Text(W + "MailBox/List/" + hero + "/0/Material/labelCount"));
		// Its Hero Book is told of while pressed.
		Run("send " + W + "MailBox/List/" + hero + "/0/Material OnPress true", "frames 1");
		Assert.Equal("Hero Book", Text("[UI] Common/OtherItemSimpleInfo/labelName"));
		Run("send " + W + "MailBox/List/" + hero + "/0/Material OnPress false", "frames 1");
		Assert.False(Shown("[UI] Common/OtherItemSimpleInfo"));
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
		Run("click " + W + "Option/State/Account/Links/Coupon", "type " + W + "Option/Coupon/Code/0 STAR", "type " + W + "Option/Coupon/Code/1 TER0",
			"type " + W + "Option/Coupon/Code/2 0001", "frames 10", "click " + Box + "oneButton");
		Run("click " + W + "Option/Back", "click " + Lobby + "BottomMenu/MailBox", "frames 10", "click " + W + "MailBox/Present", "frames 10");
		Assert.Contains("labelDesc \"[ffd200]100 Cash[-] WELCOME00001\"", Run("dump " + W + "MailBox/List"));

		// The starter package's mail pays its cash and its gold at once.
		Run("click " + W + "MailBox/Gacha", "frames 10");
		int cash = User.Cash, gold = User.Gold;
		Run("click " + W + "MailBox/List/" + Rows(W + "MailBox/List").Single(m => Shown(W + "MailBox/List/" + m + "/0/Cash")) + "/Get", "frames 10");
		Assert.Equal((cash + 300).ToString(), Text(Lobby + "TopMenu/labelCashValue"));
		Assert.Equal((gold + 50000).ToString(), Text(Lobby + "TopMenu/labelGoldValue"));
	}

	[Fact]
	public void AnAllyRequestFoundByNicknameReachesTheOtherPlayerWhoAcceptsIt()
	{
		// A third player, to be recommended.
		Restart("recommended");
		NewAccountInLobby();
		Restart();
		string other = NewAccountInLobby();
		Restart("requester");
		string me = NewAccountInLobby();
		Run("click " + M + "AllyPresent", "frames 5", "type " + W + "Ally/FindAlly/ID " + other, "click " + W + "Ally/FindAlly/FindID", "frames 5");
		Assert.Equal(other, Text("[UI] Common/AllyRequest/labelAllyName"));
		Assert.Equal("", Text("[UI] Common/AllyRequest/labelFriended"));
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
		Assert.Equal("Novice", Text(W + "Ally/List/" + row + "/labelArenaTitle"));

		// Ally points go with a message: the hint alone is refused, a written one arrives as mail, read and answered there.
		const string Message = "[UI] Common/Message/";
		Run("click " + W + "Ally/List/" + row + "/State/My/btnSendAllyPoint", "frames 2", "click " + Message + "btnConfirm", "frames 2");
		Assert.Equal("TO. " + me, Text(Message + "labelTitle"));
		Assert.Equal("Message notify", Text(Box + "labelMessage"));
		Run("click " + Box + "oneButton", "type " + Message + "imgTypeSquare thanks", "click " + Message + "btnConfirm", "frames 10");
		Assert.Equal("Send mail succeeded", Text(Box + "labelMessage"));
		Assert.False(Shown(Message));
		DateTime seen = DateTime.Now;
		Thread.Sleep(1000);

		Restart("requester");
		Boot();
		Run("click " + Lobby + "BottomMenu/MailBox", "frames 10");
		Run("click " + W + "MailBox/List/" + Assert.Single(Rows(W + "MailBox/List")) + "/Read", "frames 2");
		Assert.Equal("FROM. " + other, Text(Message + "labelTitle"));
		Assert.Equal("thanks", Text(Message + "imgTypeSquare/labelChattingMsg"));
		Run("click " + Message + "btnConfirm", "frames 2");
		Assert.Equal("TO. " + other, Text(Message + "labelTitle"));

		// In the ally pick the ally shows his own last login and the points he pays; a recommended player pays fewer.
		string friend = User.GetAllyByNickName(other).Key.ToString();
		Assert.True(User.GetAlly(uint.Parse(friend)).LoginTime <= seen);
		const string Allies = W + "SelectAlly/List/Grid/";
		Run("click " + Message + "Close", "click " + W + "MailBox/Back", "frames 2", "click " + M + "AllyCount", "frames 10", "click " + W + "Ally/Back", "frames 2");
		string recommended = User.sortedAllyListByTitleAndWithPlay.First(a => a.Value.AllyInfoType == AllyInfo.AllyType.RECOMMEND).Key.ToString();
		foreach (string ally in new[] { friend, recommended })
		{
			Run("click " + Lobby + "BottomMenu/SelectWorld", "frames 5", "click " + W + "SelectWorld/Regions/SaintWest/State/Open", "frames 5",
				"click " + W + "SelectBattleArea/Region/SAINTWEST/BattleArea/1/BtnState/Active", "frames 10", "click " + W + "SelectDungeonNew/Enter", "frames 30");
			Assert.Equal(ally == friend ? "10" : "5", Text(Allies + ally + "/labelPoint"));
			Fight(ally);
		}
		Assert.Equal(15, User.AllyPoint);
		// Taken along, he waits out the cool-down (times.sendAllyPointWithPlay, 12 minutes) before he can be picked again.
		Restart("requester");
		Boot();
		Run("click " + Lobby + "BottomMenu/SelectWorld", "frames 5", "click " + W + "SelectWorld/Regions/SaintWest/State/Open", "frames 5",
			"click " + W + "SelectBattleArea/Region/SAINTWEST/BattleArea/1/BtnState/Active", "frames 10", "click " + W + "SelectDungeonNew/Enter", "frames 30");
		Assert.Equal("00:11", Text(Allies + friend + "/Select/SelectAlly/labelSelectAlly"));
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
		// The tutorial's hero is the player's one of all the heroes summoned on the server (another player's too), as the keep-alive
		// counts them; the needle stands at that share of a turn.
		Restart("other");
		NewAccountInLobby();
		Restart();
		NewAccountInLobby();
		Run("click " + M + "WheelOfDestiny", "frames 5");
		Until(() => Root.Instance.Destiny.Current == 1);
		Run("frames 40");
		Assert.InRange(Root.Instance.Destiny.Max, 2, int.MaxValue);
		UnityEngine.Transform needle = Host.Find(W + "WheelOfDestiny/Needle").transform;
		Assert.True(needle.gameObject.activeInHierarchy);
		float angle = UnityEngine.Quaternion.AngleAxis(360f / Root.Instance.Destiny.Max, UnityEngine.Vector3.back).eulerAngles.z;
		Assert.Equal(0f, UnityEngine.Mathf.Repeat(needle.localEulerAngles.z - angle + 180f, 360f) - 180f, 2);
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
	public void ALongPressOnADeckHeroOpensItsDetails()
	{
		NewAccountInLobby();
		Run("send " + Lobby + "MainMenu/List/Grid/Deck0/CharacterFrame1 OnLongTap", "frames 3");
		Assert.Equal("Garff", Text("[UI] Common/CharacterDetailInfo/labelName"));
		Assert.Equal("Lv.1/30", Text("[UI] Common/CharacterDetailInfo/labelLevel"));
		Assert.True(Shown("[UI] Common/CharacterDetailInfo/Edit"));
		Run("click [UI] Common/CharacterDetailInfo/Back", "frames 2");
		Assert.False(Shown("[UI] Common/CharacterDetailInfo"));

		// The square's actor has played its lobby sequence (Idle, then ShowJump once), and the controller put itself away.
		Assert.Equal(UnityEngine.WrapMode.Loop, Host.Find(Lobby + "Square/Actor/Human_Baraka01").GetComponent<UnityEngine.Animation>()["Idle"].wrapMode);
		Assert.False(Host.Find(Lobby + "Square/ActorAction").activeSelf);

		// A drag over the lobby pans its camera against the finger and zooms it; the square's actor turns to the camera.
		Run("drag " + Lobby + "Drag -20 50", "frames 1");
		Assert.Equal(2f, Host.Find(Lobby + "LobbyCamera").transform.position.x, 3);
		Assert.Equal(55f, Host.Find(Lobby + "LobbyCamera/Camera Front").GetComponent<UnityEngine.Camera>().fieldOfView, 3);
		Assert.Equal(90f, Host.Find(Lobby + "Square/Actor").transform.localEulerAngles.y, 1);

		// With a second deck, the deck chosen in the lobby is the one the next start shows.
		server::GameServer.Account account = Server.world.Find(User.Key);
		account.AddDeck("0,0,0,0,0");
		account.user["maxDeckCount"] = 2L;
		Restart();
		Boot();
		Run("click " + Lobby + "MainMenu/FormationNext", "frames 15");
		Restart();
		Boot();
		Assert.Equal(1, User.DeckIndex);
	}

	[Fact]
	public void EachHelpShowsItsScreensScriptAPressShowsUntilReleaseAndTheGuideMarksItsStepOnlyWhileItRuns()
	{
		NewAccountInLobby();
		Run("click " + M + "AllyPresent", "frames 5", "click " + W + "Ally/Help", "frames 3");
		Assert.Equal("Allies fight beside you and send ally points.", Text(W + "UIScriptPortrait/labelScript"));
		Assert.Equal(0f, UnityEngine.Time.timeScale);
		Run("click " + W + "UIScriptPortrait/NextScript", "frames 3", "click " + W + "Ally/Back", "frames 3");
		Assert.False(Shown(W + "UIScriptPortrait"));
		Assert.Equal(1f, UnityEngine.Time.timeScale);
		Run("click " + Lobby + "BottomMenu/Mission", "frames 5", "click " + W + "Mission/Help", "frames 3");
		Assert.Equal("Finish missions for rewards.", Text(W + "UIScriptPortrait/labelScript"));
		Run("click " + W + "UIScriptPortrait/NextScript", "frames 3", "click " + W + "Mission/Back", "frames 3");

		// The first guide, equipping, leads from the unit button through the leader and his equipment to Equip, marking each step; Equip ends it.
		const string Formation = W + "Unit/State/Formation/", Equip = W + "CharacterDetailInfo/Edit/Item/State/Normal/";
		Buy("Item", "1410012");
		Assert.Equal(new[] { "EquipEquipment" }, Rows(Lobby + "GuideState/State"));
		Assert.True(Shown(Lobby + "BottomMenu/Unit/Effect"));
		Run("click " + Lobby + "GuideState/NextStep", "click " + Lobby + "BottomMenu/Inventory", "frames 3", "click " + W + "CharacterDetailInfo/Back", "frames 3");
		Assert.True(Shown(Lobby + "BottomMenu/Unit/Effect"));
		Run("click " + Lobby + "BottomMenu/Unit", "frames 3", "click " + Formation + "DeckSlot0", "frames 3");
		Assert.True(Shown(Formation + "Item/Effect"));
		Run("click " + Formation + "Item", "frames 3", "click " + Equip + "Inventory/List/Grid/0", "frames 2");
		Assert.True(Shown(Equip + "Equip/btnEquip/Effect"));
		Run("click " + Equip + "Equip/btnEquip", "frames 5");
		Assert.Equal(new[] { "EquipEnchant" }, Rows(Lobby + "GuideState/State"));

		// Each pending guide in turn, in the same game, starts as the last ends and ends through its own buttons; a last button not shown
		// (the upgrades, for a piece or hero that has none) leaves the unit button, which any last step takes.
		void Follow(string next, params string[] clicks)
		{
			foreach (string back in new[] { W + "CharacterDetailInfo/Back", W + "Unit/Back", W + "Unit/Back" })
				Run(Shown(back) ? "click " + back : "frames 1", "frames 3");
			foreach (string click in clicks)
				Run("click " + (Shown(click) ? click : Lobby + "BottomMenu/Unit"), "frames 3");
			Assert.Equal(new[] { next }, Rows(Lobby + "GuideState/State"));
		}
		string[] toItem = { Lobby + "BottomMenu/Unit", Formation + "DeckSlot0", Formation + "Item" }, toSlot = toItem.Take(2).ToArray();
		Follow("EquipUpgrade", toItem.Append(Equip + "Equip/btnEnchant").Append(W + "CharacterDetailInfo/Edit/Item/State/Enchant/btnEnchant").ToArray());
		Follow("CharEnchant", toItem.Append(Equip + "Equip/btnEquipUpgrade").ToArray());
		Follow("CharUpgrade", toSlot.Append(Formation + "Enchant").Append(W + "Unit/State/Enchant/Enchant").ToArray());
		Follow("CharSkillUp", toSlot.Append(Formation + "Upgrade").Append(W + "Unit/State/Upgrade/Upgrade").ToArray());
		Follow("CharLevelUp", toItem);
		Follow("NationSkillUp", toItem.Append(Equip + "Inventory/TabConsume").ToArray());
		Follow("Max", Lobby + "BottomMenu/NationSkill");

		// With every guide done none runs: its steps' buttons move nothing, and the unit screen's enchant tells its own help.
		Restart();
		Boot();
		Assert.Equal(new[] { "Max" }, Rows(Lobby + "GuideState/State"));
		Assert.DoesNotContain("NextStep", Run("click " + Lobby + "BottomMenu/Unit", "frames 3", "click " + Formation + "DeckSlot0", "frames 3"));
		Run("click " + Formation + "Enchant", "frames 3", "click " + W + "Unit/State/Enchant/Help", "frames 3");
		Assert.Equal("Feed other heroes to a hero to enchant it.", Text(W + "UIScriptPortrait/labelScript"));

		// A new player's skill frame shows the skill while pressed and hides it on release.
		Restart("new");
		Boot();
		Run("click Openning/SelectCharacter/SaintWest", "frames 60", "send Openning/CharacterInfo/SkillFrame0 OnPress true", "frames 1");
		Assert.Equal("Slash", Text("[UI] Common/SkillDetail/labelName"));
		Run("send Openning/CharacterInfo/SkillFrame0 OnPress false", "frames 1");
		Assert.False(Shown("[UI] Common/SkillDetail"));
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
	public void AJewelFromTheMailboxGoesIntoTheWornItemAndComesOutForGold()
	{
		const string Item = W + "CharacterDetailInfo/Edit/Item/State/";
		NewAccountInLobby();
		// The jewels of the coupon JEWELS000001, as its mail, after the hero event's reward of the day.
		Server.world.Find(User.Key).AddMail(2, 14, "2700005", "UI_LABEL_COUPON", "JEWELS000001");
		Run("click " + Lobby + "BottomMenu/MailBox", "frames 10", "click " + W + "MailBox/Gacha", "frames 10");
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
	public void AFacebookFriendWhoPlaysHereIsListedWithHisFaceSentStaminaAndVisited()
	{
		string other = NewAccountInLobby();
		Run("click " + Lobby + "TopMenu/MyCard", "frames 2", "click " + Box + "twoButton2", "frames 5");
		Restart();
		Boot();
		Restart("friend");
		string me = NewAccountInLobby();
		Run("click " + Lobby + "TopMenu/MyCard", "frames 2", "click " + Box + "twoButton2", "frames 5");
		Restart("friend");
		Boot();
		Run("click " + M + "FaceBookSendStamina", "frames 10", "click " + W + "FaceBookFriend/Tab/TabInstalled", "frames 10");
		string friend = W + "FaceBookFriend/List/Grid/" + Assert.Single(Rows(W + "FaceBookFriend/List/Grid"));
		Assert.Equal("LV.1 " + other, Text(friend + "/labelFriendNickName"));
		Until(() => Host.Find(friend + "/Face").GetComponent<UITexture>().mainTexture != null);
		Assert.NotNull(Host.Find(friend + "/Face").GetComponent<UITexture>().mainTexture);

		Run("click " + friend + "/State/Installed/SendStamina", "frames 10", "click " + W + "FaceBookFriend/Tab/TabFacebookEvent", "frames 5");
		Assert.Equal("<1/1>", Text(W + "FaceBookFriend/State/FacebookEvent/EventList/Grid/1500072/labelSliderValue"));
		Run("click " + W + "FaceBookFriend/Tab/TabInstalled", "frames 5", "click " + friend + "/State/Installed/VisitUser", "frames 10");
		Assert.Equal(other, Text(M + "UserInfo/labelUserNickName"));

		// The friend finds the stamina in his mailbox's Recovery tab, as a mail from the sender; taking it adds what it shows to the top menu's stamina.
		Restart();
		Boot();
		const string Stamina = Lobby + "TopMenu/Stamina/labelStaminaValue";
		int stamina = int.Parse(Text(Stamina).Split('/')[0]);
		Run("click " + Lobby + "BottomMenu/MailBox", "frames 10", "click " + W + "MailBox/Recovery", "frames 10");
		string mail = Rows(W + "MailBox/List").Single(m => Text(W + "MailBox/List/" + m + "/labelTitle").EndsWith(" " + me + " "));
		int amount = int.Parse(Text(W + "MailBox/List/" + mail + "/0/Stamina/labelValue"));
		Run("click " + W + "MailBox/List/" + mail + "/Get", "frames 10");
		Assert.Equal(stamina + amount, int.Parse(Text(Stamina).Split('/')[0]));
	}
}
