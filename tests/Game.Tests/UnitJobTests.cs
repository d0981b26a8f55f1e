// The hero and item screens: the unit screen's sell, enchant, upgrade and merge, the character window's equipment and materials,
// the collection book.
extern alias server;
using System.Linq;
using Player;
using Xunit;

public class UnitJobTests : GameTest
{
	const string Unit = W + "Unit/", Item = W + "CharacterDetailInfo/Edit/Item/State/";

	[Fact]
	public void TheUnitScreenSellsAHeroAndFeedsAnotherToEnchantThenUpgradesTheHero()
	{
		string nickname = NewAccountInLobby();
		// Three grade-B heroes, as a summon gives them; the hero in front at its last level, one enchant below its last.
		Account(nickname).AddCharacter(100001);
		Account(nickname).AddCharacter(100009);
		Account(nickname).AddCharacter(100009);
		CharInfo hero = User.GetCurrentDeckInfo().GetCharInfo(0);
		var record = Account(nickname).Character(hero.Key.ToString());
		record["exp"] = GameHelper.GetCharacterExpByLevel(hero.ID, hero.CharacterData.GetMAX_LEVEL()).ToString();
		record["enchantCount"] = (Server.world.ExtraInfo("maxes", "characterEnchantCountByGrade", "2") - 1).ToString();
		Restart();
		Boot();
		Run("click " + Lobby + "BottomMenu/Unit", "frames 3");
		// After the nation's three heroes and the tutorial's.
		string[] bought = Rows(Unit + "List/Grid").Skip(4).ToArray();
		Assert.Equal(3, bought.Length);

		Run("click " + Unit + "State/Formation/Sell", "frames 2", "click " + Unit + "List/Grid/" + bought[0], "frames 2");
		int price = int.Parse(Text(Unit + "State/Sell/labelGold"));
		Assert.InRange(price, 300, 400);
		Run("click " + Unit + "State/Sell/Sell", "frames 5");
		Assert.DoesNotContain(bought[0], Rows(Unit + "List/Grid"));
		Assert.Equal(10000 + price, User.Gold);

		// Not yet at its last enchant, the hero is not offered the upgrade.
		Run("click " + Unit + "Back", "frames 2", "click " + Unit + "State/Formation/DeckSlot0", "frames 2", "click " + Unit + "State/Formation/Upgrade", "frames 2");
		Assert.True(Shown(Unit + "State/Formation"));
		Run("click " + Unit + "State/Formation/Enchant", "frames 2",
			"click " + Unit + "List/Grid/" + bought[1], "click " + Unit + "List/Grid/" + bought[2], "frames 2", "click " + Unit + "State/Enchant/Enchant", "frames 5");
		Assert.Equal("Rachel is now enchanted to +7.", Text(Unit + "ResultPopup/labelResultDesc"));
		// The hero in the result laughs and shows its emoticon; the merge's buttons are not offered.
		Assert.Equal("Head#Face04", Host.Find(Unit + "ResultPopup/CharacterFrameMid/Model/Human_Rachel01/Face").GetComponent<UISprite>().spriteName);
		Assert.True(Shown(Unit + "ResultPopup/CharacterFrameMid/Model/Human_Rachel01/Emoticon/imgEmotion"));
		Assert.False(Shown(Unit + "ResultPopup/Result/SuccessedCombine/btnRecombine"));
		// At its last enchant the hero, selected again, is back on the first page.
		Run("click " + Unit + "ResultPopup/Confirm", "frames 3");
		// The material past the last enchant is kept.
		Assert.DoesNotContain(bought[1], Rows(Unit + "List/Grid"));
		Assert.Contains(bought[2], Rows(Unit + "List/Grid"));
		Assert.True(Shown(Unit + "State/Formation"));
		Assert.True(Shown(Unit + "List/Grid/" + hero.Key + "/Selection"));

		Run("click " + Unit + "State/Formation/Upgrade", "frames 2", "click " + Unit + "State/Upgrade/Upgrade", "frames 5");
		Assert.Equal("Upgraded to grade A: Rachel.", Text(Unit + "ResultPopup/labelResultDesc"));
		Assert.Equal(new[] { "Human_Rachel02" }, Rows(Unit + "ResultPopup/CharacterFrameMid/Model"));
	}

	[Fact]
	public void AnItemIsWornReplacedAndEnchantedWithOthersThenOneIsSold()
	{
		string nickname = NewAccountInLobby();
		Buy("Item", "1410012");
		// A jewel in the bag is no enchant material.
		Account(nickname).AddEquipment(400101);
		Restart();
		Boot();
		Run("click " + Lobby + "BottomMenu/Inventory", "frames 5");
		Assert.Equal(10, Rows(Item + "Normal/Inventory/List/Grid").Length);
		// Two pieces of one type: the first is worn, then the second takes its place.
		InvenItem[] bag = User.GetDontEquipedItemList().ToArray();
		int first = Enumerable.Range(0, 10).First(i => bag.Count(b => b.GetTYPE() == bag[i].GetTYPE()) > 1);
		int second = Enumerable.Range(first + 1, 9 - first).First(i => bag[i].GetTYPE() == bag[first].GetTYPE());
		Run("click " + Item + "Normal/Inventory/List/Grid/" + first, "frames 2", "click " + Item + "Normal/Equip/btnEquip", "frames 5");
		Run("click " + Item + "Normal/Inventory/List/Grid/" + (second - 1), "frames 2");
		string name = Text(Item + "Normal/Equip/InvenInfo/labelName");
		Run("click " + Item + "Normal/Equip/btnEquip", "frames 5");
		Assert.Equal(name, Text(Item + "Normal/Equip/EquipedInfo/labelName"));
		Assert.Equal(9, Rows(Item + "Normal/Inventory/List/Grid").Length);
		Assert.Equal(0u, ((EquipItem)bag[first]).characterKey);

		Run("click " + Item + "Normal/Equip/btnEnchant", "frames 3");
		Assert.Equal(9, Rows(Item + "Enchant/List/Grid").Length);
		for (int i = 0; i < 4; i++)
			Run("click " + Item + "Enchant/List/Grid/" + i + "/Button");
		Run("frames 2", "click " + Item + "Enchant/btnEnchant", "frames 70");
		Assert.True(Shown(Item + "Enchant/Result"));
		Run("click " + Item + "Enchant/Result", "click " + Item + "Enchant/EnchantBack", "frames 2");
		Assert.Equal(5, Rows(Item + "Normal/Inventory/List/Grid").Length);

		int gold = User.Gold;
		Run("click " + Item + "Normal/Inventory/List/Grid/0", "frames 2", "click " + Item + "Normal/Equip/btnSell", "frames 5");
		Assert.Equal(4, Rows(Item + "Normal/Inventory/List/Grid").Length);
		Assert.True(User.Gold > gold);

		// The worn piece shows in its slot when the window opens in the next game.
		Restart();
		Boot();
		Run("click " + Lobby + "BottomMenu/Inventory", "frames 5");
		Assert.True(Shown(Item + "Normal/Equip/" + bag[second].key + "/imgIcon"));
	}

	[Fact]
	public void TwoHeroesAreMergedThenTheMergeIsMadeAgainForCash()
	{
		string nickname = NewAccountInLobby();
		string[] keys = new string[2];
		for (int i = 0; i < 2; i++)
		{
			var hero = Account(nickname).AddCharacter(100065);
			hero["enchantCount"] = Server.world.ExtraInfo("maxes", "characterEnchantCountByGrade", "2").ToString();
			keys[i] = (string)hero["characterKey"];
		}
		Restart();
		Boot();
		Run("click " + Lobby + "BottomMenu/Unit", "frames 3", "click " + Unit + "List/Grid/" + keys[0], "frames 2", "click " + Unit + "State/Formation/Combine", "frames 2",
			"click " + Unit + "List/Grid/" + keys[1], "frames 2", "click " + Unit + "State/Combine/Combine", "frames 120");
		Assert.Equal("Combined into grade A: Sabrina.", Text(Unit + "ResultPopup/labelResultDesc"));
		CharInfo merged = User.characterListRef.Last();
		Assert.True(Shown(Unit + "ResultPopup/Result/SuccessedCombine/btnRecombine"));

		// Grade A's re-merge costs the price the popup checks, and gives another grade A hero in its place.
		Run("click " + Unit + "ResultPopup/Result/SuccessedCombine/btnRecombine", "frames 2", "click " + Box + "twoButton2", "frames 10");
		CharInfo remerged = User.characterListRef.Last();
		Assert.Null(User.GetCharInfoByKey(merged.Key));
		Assert.Equal(EGrade.A, remerged.GetGrade());
		Assert.True(Shown(Unit + "ResultPopup/CharacterFrameMid/Model/" + remerged.CharacterData.GetPREFAB_NAME() + "/Emoticon/imgEmotion"));
		Assert.Equal("Combined into grade A: " + remerged.Name + ".", Text(Unit + "ResultPopup/labelResultDesc"));
		Assert.Equal(100 - Server.world.ExtraInfo("prices", "reCombineCharacterByGrade", "2"), User.Cash);
		Assert.Equal(User.Cash, Account(nickname).Get("cash"));

		// The merge is told to everyone in chat.
		Run("click " + Lobby + "TopMenu/Chat", "frames 30");
		Until(() => Host.Find("[UI] Common/Chatting/State/ChannelChatting/List").GetComponentsInChildren<UILabel>().Any(l => l.text == "Merged heroes into Sabrina (A)!"));
	}

	[Fact]
	public void AMaterialInTheBagIsCraftedAndAPotionUsedOnTheHero()
	{
		string nickname = NewAccountInLobby();
		Account(nickname).AddItem(2200001, 3);
		Account(nickname).AddItem(2200006, 1);
		Restart();
		Boot();
		Run("click " + Lobby + "BottomMenu/Inventory", "frames 5", "click " + Item + "Normal/Inventory/TabEnchant", "frames 2",
			"click " + Item + "Normal/Inventory/List/Grid/0", "frames 2");
		Assert.False(Shown(Item + "Normal/Equip/btnUse"));
		// A Forge Stone opens the craft of the Great Forge Stone it makes.
		Run("click " + Item + "Normal/Equip/btnCraft", "frames 3");
		Assert.True(Shown(W + "MaterialCraft"));
		Assert.Equal("3/3", Text(W + "MaterialCraft/labelMaterialCount"));
		Run("click " + W + "MaterialCraft/btnCraft", "frames 5");
		Assert.Equal(1, User.GetMaterialItemByID(2200002).bundleCount);
		Assert.Equal(10000 - int.Parse(Text(W + "MaterialCraft/labelGold")), User.Gold);
		Run("click " + W + "MaterialCraft/Close", "frames 2");
		// The Great Forge Stone, made from the one below it, opens its own craft.
		Run("click " + Item + "Normal/Inventory/List/Grid/0", "frames 2", "click " + Item + "Normal/Equip/btnCraft", "frames 3");
		Assert.True(Shown(W + "MaterialCraft"));
		Run("click " + W + "MaterialCraft/Close", "frames 2");

		CharInfo hero = Host.Find(W + "CharacterDetailInfo").GetComponent<UICharacterDetailInfo>().GetCharInfo();
		Run("click " + Item + "Normal/Inventory/TabConsume", "frames 2", "click " + Item + "Normal/Inventory/List/Grid/0", "frames 2", "click " + Item + "Normal/Equip/btnUse", "frames 5");
		Assert.Null(User.GetMaterialItemByID(2200006));
		Assert.True(hero.Exp > 0);
		Assert.Equal("Lv." + hero.Level + "/30", Text(W + "CharacterDetailInfo/labelLevel"));
		Assert.NotEqual(1, hero.Level);
	}

	// The server's record of the account: a test's own shortcut to goods a player would collect over days.
	static server::GameServer.Account Account(string nickname)
	{
		return Server.world.accounts.Find(a => a.user != null && (string)a.user["nickname"] == nickname);
	}

	[Fact]
	public void TheCollectionBookShowsEveryHeroAndHowManyWereOwned()
	{
		NewAccountInLobby();
		Run("click " + M + "BookCharacterPosting", "frames 3");
		Assert.Equal("3/38", Text(W + "CollectionBook/labelCount"));
		// The list makes rows for the lines it can show at once.
		Assert.Equal(XSUIDraggablePanelInventory.Line.availableCount * 4, Rows(W + "CollectionBook/List/Grid").Length);
	}
}
