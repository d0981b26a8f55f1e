// The harness: one server stand-in for the run on free loopback ports, a fresh engine, data and persistent folder a test.
extern alias server;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	public static readonly server::GameServer.Server Server = server::GameServer.Server.Start(new server::GameServer.Settings { httpPort = 0, chatPort = 0, battlePort = 0, coupons = { ["WELCOME00001"] = "2,100", ["STARTER00001"] = "14,2700001" } });
	static readonly string Temp = Directory.CreateTempSubdirectory("game-tests-").FullName;
	static readonly string Resources = CopyResources();
	static int accounts;

	// What the game and the commands printed during the test.
	protected readonly StringWriter Log = new StringWriter();
	protected readonly string PersistentData = Directory.CreateTempSubdirectory("game-tests-data-").FullName;
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		EngineHost.Reset();
		DatabaseHelper.UnloadDatabase();
		EngineHost.ResourcesRoot = Resources;
		EngineHost.PersistentDataPath = PersistentData;
		Console.SetOut(Log);
		// The device's sign-in starts as a guest not linked to Facebook.
		com.jaldarex.gfexos2.Launcher.LogoutAccount(null);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Console.SetOut(console);
		Directory.Delete(PersistentData, true);
	}

	// The built Resources, with the build settings pointing at the server stand-in.
	static string CopyResources()
	{
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { Server.Dispose(); Directory.Delete(Temp, true); };
		string from = Path.Combine(AppContext.BaseDirectory, "Resources");
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(Temp, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to);
		}
		File.AppendAllText(Path.Combine(Temp, "BuildSettings.txt"), "\nconfigUrl = " + Server.Url("/config.xml") + "\nfilterUrl = " + Server.Url("/patch/Filter") + "\n");
		return Temp;
	}

	// Starts the Player at a scene, then runs typed commands (frames N, click PATH, dump ...); returns what they printed.
	protected string Play(string scene, params string[] commands)
	{
		Host.Start(scene);
		return Run(commands);
	}

	// The lobby, its window manager, the lobby's main window and the common message box, as the commands name them.
	protected const string Lobby = "[Scene] Lobby/", W = Lobby + "UIWindowManager/", M = W + "LobbyMain/", Box = "[UI] Common/MessageBox/";
	// The dialogue window of the scenario scene (77.Scenario); a click shows its next line.
	protected const string Talk = "[UI] Scenario/Script";

	// The game started as a player starts it: logo, intro (config, data patch, sign-in), a touch; an existing account lands in the lobby.
	protected string Boot()
	{
		return Play("01.Logo", "frames 400", "click Intro/Window/TouchScreen", "frames 30");
	}

	// A new account made on this device as a player makes one (nation, nickname, the prologue skipped), standing in the lobby in its tutorial; returns its nickname.
	protected string NewAccountInTutorial()
	{
		string nickname = "Hero" + ++accounts;
		Boot();
		Run("click Openning/SelectCharacter/SaintWest", "frames 60", "click Openning/CharacterInfo/SelectCharacter", "frames 1");
		Run("type Openning/CreateNickname/Input " + nickname, "click Openning/CreateNickname/Confirm", "frames 60");
		Run("click [Scene] PrologueBattle/Prologue/Skip", "frames 600");
		return nickname;
	}

	// A new account with its tutorial done as a player does it: the free first hero summoned in the shop (no question asked); returns its nickname.
	protected string NewAccountInLobby()
	{
		string nickname = NewAccountInTutorial();
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5", "click " + W + "Shop/Tab/TabCharacter", "frames 5", "click " + W + "Shop/State/Character/List/Grid/1420001/Buy", "frames 10",
			"click " + W + "SummonSequence/Confirm", "frames 2", "click " + W + "Shop/Back", "frames 5");
		return nickname;
	}

	// The game closed and started again on the device with that folder name ("" = the test's own device).
	protected void Restart(string device = "")
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = Path.Combine(PersistentData, device);
	}

	// Buys a shop item as a player does: the shop, its tab, Buy, YES, back to the lobby.
	protected void Buy(string tab, string shopId)
	{
		Run("click " + Lobby + "BottomMenu/Shop", "frames 5", "click " + W + "Shop/Tab/Tab" + tab, "frames 5",
			"click " + W + "Shop/State/" + tab + "/List/Grid/" + shopId + "/Buy", "frames 2", "click " + Box + "twoButton2", "frames 10", "click " + W + "Shop/Back", "frames 5");
	}

	// Plays a dungeon of the first area as a player does: world map, dungeon, the first ally, the battle, the first chest, the result, back in the lobby.
	protected void PlayDungeon(string id)
	{
		Run("click " + Lobby + "BottomMenu/SelectWorld", "frames 5", "click " + W + "SelectWorld/Regions/SaintWest/State/Open", "frames 5",
			"click " + W + "SelectBattleArea/Region/SAINTWEST/BattleArea/1/BtnState/Active", "frames 10",
			"click " + W + "SelectDungeonNew/DungeonList/Grid/" + id, "frames 2", "click " + W + "SelectDungeonNew/Enter", "frames 30");
		Fight();
	}

	// From the ally pick of a dungeon: the ally of that row (the first built-in one), the battle, the first chest, the result, back in the lobby.
	protected void Fight(string ally = "Exos_0")
	{
		Run("click " + W + "SelectAlly/List/Grid/" + ally + "/Select/SelectAlly", "frames 2", "click " + W + "SelectAlly/btnEnter");
		// A boss dungeon's dialogue, before the fight and after the win, is read to its end.
		for (int i = 0; i < 36; i++)
		{
			Run("frames 10");
			while (Shown(Talk))
				Run("click " + Talk);
		}
		Run("click [UI] Play/RewardShellGame/Trigger/1.Select1/ChestCollision1", "frames 100",
			"click [UI] Play/RewardShellGame/State/2.Result1/btnConfirmSelect", "frames 30", "click [UI] Play/BattleResult/Confirm", "frames 30");
	}

	// Runs frames until the condition holds, for replies that come over a socket in real time; ten seconds without it fail the test.
	protected void Until(Func<bool> condition)
	{
		for (Stopwatch watch = Stopwatch.StartNew(); !condition(); Thread.Sleep(10))
		{
			Assert.True(watch.Elapsed.TotalSeconds < 10, "The awaited condition did not come within ten seconds.");
			Run("frames 5");
		}
	}

	protected static bool Shown(string path)
	{
		GameObject go = Host.Find(path);
		return go != null && go.activeInHierarchy;
	}

	// The text of the label at the path, as the player reads it.
	protected static string Text(string path)
	{
		return Host.Find(path).GetComponent<UILabel>().text;
	}

	// The names of the shown objects under the path (list rows are named by their key).
	protected static string[] Rows(string path)
	{
		return Host.Find(path).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
	}

	protected static UserInfo User => Root.Instance.UserInfo;

	protected string Run(params string[] commands)
	{
		string output = string.Concat(commands.Select(Host.Execute));
		Log.Write(output);
		return output;
	}

	// Loads tables in the data file's form after its version line (cells split by tabs or spaces), as Intro loads the patched file.
	protected static void LoadData(string tables)
	{
		GameHelper.LoadStreamDatabase(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("version\t1\n" + tables.Replace("\r", "").Replace(' ', '\t')))));
	}

	// A server reply as NetworkManager hands it to a callback (MiniJSON's Hashtable, long integers).
	protected static Hashtable Json(string json)
	{
		return (Hashtable)MiniJSON.jsonDecode(json);
	}

	// The server's clock and game extra infos, as GlobalService's replies set them.
	protected static void ServerInfos(DateTime now, string extraInfos = "{}")
	{
		ServerProperty property = NetworkManager.Instance.ServerProperty;
		property.SettingEnvironmentInfos(new Hashtable { { "serverTime", now.ToString("yyyy-MM-dd HH:mm:ss") } });
		property.SettingGameExtraInfos(new Hashtable { { "gameExtraInfos", Json(extraInfos) } });
	}
}
