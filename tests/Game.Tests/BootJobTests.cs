// From the start to the lobby: a new account, an existing one, and the publisher SDK's guest sign-in behind both.
using Xunit;

public class BootJobTests : GameTest
{
	[Fact]
	public void ANewAccountPicksANationAndAFreeNicknameThenPlaysThePrologueIntoTheLobby()
	{
		string taken = NewAccountInLobby();
		Restart("other");
		Boot();
		Run("click Openning/SelectCharacter/Marinos", "frames 60");
		Assert.Equal("Rera", Text("Openning/CharacterInfo/labelCharacterName"));
		Run("click Openning/CharacterInfo/SelectCharacter", "frames 1");
		// The word filter fetched from the server and a nickname already taken keep the player on the nickname screen.
		foreach ((string nickname, string message) in new[] { ("xadminx", "Nickname filter not permission"), (taken, "Nickname already taken") })
		{
			Run("type Openning/CreateNickname/Input " + nickname, "click Openning/CreateNickname/Confirm", "frames 60");
			Assert.Equal(message, Text(Box + "labelMessage"));
			Run("click " + Box + "oneButton");
			Assert.True(Shown("Openning/CreateNickname"));
		}

		Run("type Openning/CreateNickname/Input Marin1", "click Openning/CreateNickname/Confirm", "frames 60");
		Assert.Contains("scene 03.PrologueBattle", Run("scene"));
		Run("click [Scene] PrologueBattle/Prologue/Skip", "frames 600");

		Assert.Contains("scene 04.Lobby", Run("scene"));
		Assert.Equal("Marin1", Text(M + "UserInfo/labelUserNickName"));
		Assert.Equal("LV. 1", Text(M + "UserInfo/labelUserLevel"));
		Assert.Equal(new[] { "Marinos" }, Rows(M + "Portrait"));
		Assert.Equal("100", Text(Lobby + "TopMenu/labelCashValue"));
		Assert.Equal("10000", Text(Lobby + "TopMenu/labelGoldValue"));
		Assert.Equal("50/50", Text(Lobby + "TopMenu/Stamina/labelStaminaValue"));
		Assert.Equal("Free the Plain", Text(M + "Quest/labelTitle"));
		Assert.Equal("0 / 3", Text(M + "Quest/labelPG"));
	}

	[Fact]
	public void ARestartSignsTheSameDeviceIntoItsAccountWithItsOptions()
	{
		string nickname = NewAccountInLobby();
		Run("click " + Lobby + "BottomMenu/Option", "frames 2", "click " + W + "Option/Tab/btnTabGame", "frames 2", "click " + W + "Option/State/Game/btnAlarm", "frames 2");

		Restart();
		Boot();

		Assert.Contains("scene 04.Lobby", Run("scene"));
		Assert.Equal(nickname, Text(M + "UserInfo/labelUserNickName"));
		Run("click " + Lobby + "BottomMenu/Option", "frames 2", "click " + W + "Option/Tab/btnTabGame", "frames 2");
		Assert.Contains("btnAlarm (on)", Run("dump " + W + "Option/State/Game/btnAlarm"));
	}
}
