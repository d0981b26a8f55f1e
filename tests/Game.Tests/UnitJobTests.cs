// The hero and item screens: the unit screen's sell, enchant and upgrade, the character window's equipment, the collection book.
using System.Linq;
using Xunit;

public class UnitJobTests : GameTest
{
	const string Unit = W + "Unit/", Item = W + "CharacterDetailInfo/Edit/Item/State/";

	[Fact]
	public void TheUnitScreenSellsAHeroAndFeedsAnotherToEnchantThenUpgradesTheHero()
	{
		NewAccountInLobby();
		Buy("Character", "1410007");
		Buy("Character", "1410007");
		Run("click " + Lobby + "BottomMenu/Unit", "frames 3");
		// After the nation's three heroes and the tutorial's.
		string[] bought = Rows(Unit + "List/Grid").Skip(4).ToArray();
		Assert.Equal(2, bought.Length);

		Run("click " + Unit + "State/Formation/Sell", "frames 2", "click " + Unit + "List/Grid/" + bought[0], "frames 2");
		Assert.Equal("300", Text(Unit + "State/Sell/labelGold"));
		Run("click " + Unit + "State/Sell/Sell", "frames 5");
		Assert.DoesNotContain(bought[0], Rows(Unit + "List/Grid"));
		Assert.Equal(10300, User.Gold);

		Run("click " + Unit + "Back", "frames 2", "click " + Unit + "State/Formation/DeckSlot0", "frames 2", "click " + Unit + "State/Formation/Enchant", "frames 2",
			"click " + Unit + "List/Grid/" + bought[1], "frames 2", "click " + Unit + "State/Enchant/Enchant", "frames 5");
		Assert.Equal("Rachel is now enchanted to +1.", Text(Unit + "ResultPopup/labelResultDesc"));
		Run("click " + Unit + "ResultPopup/Confirm", "frames 3", "click " + Unit + "Back", "frames 2");
		Assert.DoesNotContain(bought[1], Rows(Unit + "List/Grid"));

		Run("click " + Unit + "State/Formation/DeckSlot0",
			"click " + Unit + "State/Formation/Upgrade", "frames 2", "click " + Unit + "State/Upgrade/Upgrade", "frames 5");
		Assert.Equal("Upgraded to grade A: Rachel.", Text(Unit + "ResultPopup/labelResultDesc"));
		Assert.Equal(new[] { "Human_Rachel02" }, Rows(Unit + "ResultPopup/CharacterFrameMid/Model"));
	}

	[Fact]
	public void AnItemIsWornAndEnchantedWithOthersThenOneIsSold()
	{
		NewAccountInLobby();
		Buy("Item", "1410012");
		Run("click " + Lobby + "BottomMenu/Inventory", "frames 5");
		Assert.Equal(10, Rows(Item + "Normal/Inventory/List/Grid").Length);
		Run("click " + Item + "Normal/Inventory/List/Grid/0", "frames 2");
		string name = Text(Item + "Normal/Equip/InvenInfo/labelName");
		Run("click " + Item + "Normal/Equip/btnEquip", "frames 5");
		Assert.Equal(name, Text(Item + "Normal/Equip/EquipedInfo/labelName"));
		Assert.Equal(9, Rows(Item + "Normal/Inventory/List/Grid").Length);

		Run("click " + Item + "Normal/Equip/btnEnchant", "frames 3");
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
	}

	[Fact]
	public void TheCollectionBookShowsEveryHeroAndHowManyWereOwned()
	{
		NewAccountInLobby();
		Run("click " + M + "BookCharacterPosting", "frames 3");
		Assert.Equal("3/30", Text(W + "CollectionBook/labelCount"));
		Assert.Equal(30, Rows(W + "CollectionBook/List/Grid").Length);
	}
}
