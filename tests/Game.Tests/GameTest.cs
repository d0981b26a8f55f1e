// The harness: one server stand-in for the run on free loopback ports, a fresh engine, data and persistent folder a test.
extern alias server;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	public static readonly server::GameServer.Server Server = server::GameServer.Server.Start(new server::GameServer.Settings { httpPort = 0, chatPort = 0, battlePort = 0 });
	static readonly string Temp = Directory.CreateTempSubdirectory("game-tests-").FullName;
	static readonly string Resources = CopyResources();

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
