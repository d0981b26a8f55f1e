// From the start to the lobby: a new account, an existing one, and the publisher SDK's guest sign-in behind both.
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class BootJobTests : GameTest
{
	[Fact]
	public void ANewAccountPicksANationAndAFreeNicknameThenPlaysThePrologueIntoTheLobby()
	{
		// The first account's nickname is kept so the second device can try it and be refused as
		// already taken.
		string taken = NewAccountInLobby();
		// The other device runs a publisher build: it starts against the stand-ins too and reports the new role to the SDK.
		Build("serverType = Staging_GF");
		// A second device name, so this Boot finds no account and begins with the nation choice.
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

		// A nickname that neither the filter nor the first account holds, so the prologue scene
		// follows.
		Run("type Openning/CreateNickname/Input Marin1", "click Openning/CreateNickname/Confirm", "frames 60");
		Assert.Contains("scene 03.PrologueBattle", Run("scene"));
		// Skipping the prologue still needs a long run of frames before the lobby scene is loaded.
		Run("click [Scene] PrologueBattle/Prologue/Skip", "frames 600");

		Assert.Contains("scene 04.Lobby", Run("scene"));
		Assert.Equal("Marin1", Text(M + "UserInfo/labelUserNickName"));
		Assert.Equal("LV. 1", Text(M + "UserInfo/labelUserLevel"));
		Assert.Equal(new[] { "Marinos" }, Rows(M + "Portrait"));
		// Starting wallet of a new account: 100 cash, 10000 gold and full 50/50 stamina.
		Assert.Equal("100", Text(Lobby + "TopMenu/labelCashValue"));
		Assert.Equal("10000", Text(Lobby + "TopMenu/labelGoldValue"));
		Assert.Equal("50/50", Text(Lobby + "TopMenu/Stamina/labelStaminaValue"));
		Assert.Equal("Free the Plain", Text(M + "Quest/labelTitle"));
		Assert.Equal("0 / 3", Text(M + "Quest/labelPG"));
		// The publisher build reports the created role to the SDK, with the nickname and level 1.
		Assert.Contains("[sdk] event roleCreate roleCreate,roleCreate=Marin1,1", Log.ToString());
	}

	[Fact]
	public void ARestartSignsTheSameDeviceIntoItsAccountWithItsOptions()
	{
		string nickname = NewAccountInLobby();
		// The language choice is offered to admin users only.
		Run("click " + Lobby + "BottomMenu/Option", "frames 2");
		// The admin list is empty here, so the language button stays hidden.
		Assert.False(Shown(W + "Option/State/Account/SelectLanguage"));
		// Alarms and event pushes turned off stay off on the device.
		Run("click " + W + "Option/Tab/btnTabGame", "frames 2", "click " + W + "Option/State/Game/btnAlarm", "click " + W + "Option/State/Game/btnEventPush", "frames 2");

		Restart();
		Boot();

		Assert.Contains("scene 04.Lobby", Run("scene"));
		Assert.Equal(nickname, Text(M + "UserInfo/labelUserNickName"));
		Run("click " + Lobby + "BottomMenu/Option", "frames 2", "click " + W + "Option/Tab/btnTabGame", "frames 2");
		Assert.Contains("btnAlarm (on)", Run("dump " + W + "Option/State/Game/btnAlarm"));
		Assert.Contains("btnEventPush (on)", Run("dump " + W + "Option/State/Game/btnEventPush"));
	}

	[Fact]
	public void WithNoServerTheIntroShowsTheUpdateFailureAndStartsAgain()
	{
		// Nothing listens on port 1 of the loopback address, so fetching the config fails and the
		// update error is shown.
		Build("configUrl = http://127.0.0.1:1/config.xml");
		Play("01.Logo", "frames 400");
		Assert.Equal("Update failed", Text(Box + "labelMessage"));

		Run("click " + Box + "oneButton", "frames 30");
		Assert.Contains("scene 02.Intro", Run("scene"));
		// Confirming the failure reloads the intro, and the box's button must not still be showing
		// afterwards.
		Assert.False(Shown(Box + "oneButton"));
	}

	[Fact]
	public void TwoServersAreOfferedInThePickerAndOneUnderMaintenanceIsRefused()
	{
		// The server list is swapped for this test and put back in finally, so the change does not
		// outlast it even when an assertion fails.
		var servers = Server.settings.servers;
		Server.settings.servers = new() { new() { id = 2, suffix = "A" }, new() { id = 3, maintenance = 1, suffix = "B" } };
		try
		{
			Play("01.Logo", "frames 400");
			// The picker's table lists a blur row first, then one row per server id.
			Assert.Equal(new[] { "blur", "2", "3" }, Rows("Intro/SelectServer/table"));
			Assert.Equal("2. Portrait saint west A", Text("Intro/SelectServer/table/2/labelDesc"));
			// Server 3 has maintenance set, so its row carries the lock.
			Assert.True(Shown("Intro/SelectServer/table/3/EffLock"));

			Run("click Intro/SelectServer/table/3", "frames 2");
			Assert.Equal("Login under inspection ", Text(Box + "labelMessage"));
			// Picking the server under maintenance shows the refusal and does not offer Connect.
			Assert.False(Shown("Intro/SelectServer/btnConnect"));

			Run("click " + Box + "oneButton", "click Intro/SelectServer/table/2", "frames 2", "click Intro/SelectServer/btnConnect", "frames 300");
			Assert.False(Shown("Intro/SelectServer"));
			// After connecting, the game keeps the id of the server that was picked.
			Assert.Equal(2, Root.Instance.ServerID);
			Run("click Intro/Window/TouchScreen", "frames 30");
			Assert.Contains("scene 03.Openning", Run("scene"));
		}
		finally
		{
			Server.settings.servers = servers;
		}
	}

	[Fact]
	public void AnAssetBundleBuildPatchesItsBundlesAndReachesTheLobby()
	{
		Build("useAssetBundle = true");
		// The player's music volume as the options saved it; before the patch no music plays and no effect has its material.
		SettingPrefs.Instance.BGMRatio = 0.4f;
		Play("01.Logo", "frames 100");
		// Before the bundles are downloaded, nothing plays and no renderer has a material yet.
		Assert.DoesNotContain(Object.FindObjectsOfType(typeof(AudioSource)), source => ((AudioSource)source).isPlaying);
		Assert.DoesNotContain(Object.FindObjectsOfType(typeof(Renderer)), renderer => ((Renderer)renderer).sharedMaterial != null);
		// The loading cartoon ran during the download, from its first cut; the music (at the player's volume) and the effect come from the downloaded bundles.
		Run("frames 300");
		Assert.Equal(new[] { "Cut13" }, Rows("Intro/LoadingToon/Cuts"));
		Assert.False(Shown("Intro/LoadingToon"));
		AudioSource music = Host.Find("[UI] Common/BGM").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		// The clip comes from the bundle and the volume is the 0.4 set before Play.
		Assert.Equal(("bgm_intro", 0.4f), (music.clip.name, music.volume));
		GameObject effect = Host.Find("[UI] Common/Effect");
		Assert.Equal("eff_intro", effect.renderer.sharedMaterial.name);
		// A name no bundle lists gives nothing.
		effect.GetComponent<XSPSBundleData>().name = "no_such_material";
		effect.renderer.sharedMaterial = null;
		effect.SetActive(false);
		effect.SetActive(true);
		Assert.Null(effect.renderer.sharedMaterial);

		Run("click Intro/Window/TouchScreen", "frames 30", "click Openning/SelectCharacter/SaintWest", "frames 60", "click Openning/CharacterInfo/SelectCharacter", "frames 1");
		Run("type Openning/CreateNickname/Input Bundle1", "click Openning/CreateNickname/Confirm", "frames 60", "click [Scene] PrologueBattle/Prologue/Skip", "frames 600");
		Assert.Contains("scene 04.Lobby", Run("scene"));
		Assert.Equal("Bundle1", Text(M + "UserInfo/labelUserNickName"));
		Assert.True(Shown("[UI] Common"));
	}

	[Fact]
	public void AnAdminUserSwitchesTheLanguageToKoreanThroughTheIntro()
	{
		// deviceUniqueIdentifier reads or creates the device-id file in the persistent folder, so
		// this marks the test's own device as admin; finally empties the list again.
		Server.settings.admins.Add(SystemInfo.deviceUniqueIdentifier);
		try
		{
			NewAccountInLobby();
			Run("click " + Lobby + "BottomMenu/Option", "frames 2", "click " + W + "Option/State/Account/SelectLanguage", "frames 2");
			// Before the switch, Traditional Chinese is the selected language.
			Assert.Contains("btnko (off)\n  btnzh_TW (on)", Run("dump " + W + "Option/Popup/Localization"));

			Run("click " + W + "Option/Popup/Localization/btnko", "click " + W + "Option/Popup/Localization/ConfirmPopup", "frames 2");
			Assert.Equal("Option change warning", Text(Box + "labelMessage"));
			// Confirming the warning reloads the game through the intro, which has to be touched
			// again to reach the lobby.
			Run("click " + Box + "twoButton2", "frames 400", "click Intro/Window/TouchScreen", "frames 60");

			Assert.Equal(BuildSettings.LanguageType.ko, Root.Instance.buildSettings.languageType);
			Run("click " + Lobby + "BottomMenu/Option", "frames 2");
			Assert.Contains("btnko (on)\n  btnzh_TW (off)", Run("dump " + W + "Option/State/Account/Languages"));
		}
		finally
		{
			Server.settings.admins.Clear();
		}
	}

	// The build's Resources with these settings lines added (a later line wins).
	void Build(string settings)
	{
		// The whole Resources tree is copied into a build folder under the persistent data,
		// keeping relative paths.
		string from = EngineHost.ResourcesRoot, to = Path.Combine(PersistentData, "build");
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			// File.Copy without overwrite throws IOException if the copy already exists, so a
			// second Build into the same data folder fails.
			File.Copy(file, copy);
		}
		// The leading newline keeps the added setting off the file's last line when that line has
		// no line break.
		File.AppendAllText(Path.Combine(to, "BuildSettings.txt"), "\n" + settings + "\n");
		// Resources are read from the patched copy after this.
		EngineHost.ResourcesRoot = to;
	}
}
