// Stand-in for the game's servers: the settings (settings.json beside the program, then the command line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	public class Settings
	{
		public string host = "127.0.0.1";
		public int httpPort = 7780;
		public int chatPort = 7781;
		public int battlePort = 7782;
		public string data = Path.Combine(AppContext.BaseDirectory, "Resources", "GenerateData", "data.txt");
		/// <summary>Coupon code (12 characters) -> its reward, "goodsType,value".</summary>
		public Dictionary<string, string> coupons = new Dictionary<string, string>();
		/// <summary>The config XML: maintenance (0 open, another value shows the notice with time) and the server list.</summary>
		public int maintenance;
		public string time = "00:00~00:00";
		public List<ConfigServer> servers = new List<ConfigServer> { new ConfigServer { id = 1 } };
		/// <summary>Channel user ids (device ids) of admin devices: the environment marks them isAdmin, their new users get userType 100.</summary>
		public List<string> admins = new List<string>();

		/// <summary>A game server of the config's list (its id names its nation); every one is this server's API.</summary>
		public class ConfigServer
		{
			public int id;
			public int maintenance;
			public string suffix = string.Empty;
		}

		/// <summary>
		/// Reads settings.json from the program's folder, then applies --http-port, --chat-port,
		/// --battle-port and --data. A port of 0 picks a free one.
		/// </summary>
		public static Settings Load(string[] args)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "settings.json");
			Settings settings = File.Exists(file) ? JsonSerializer.Deserialize<Settings>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true }) : new Settings();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
				case "--http-port": settings.httpPort = int.Parse(args[i + 1]); break;
				case "--chat-port": settings.chatPort = int.Parse(args[i + 1]); break;
				case "--battle-port": settings.battlePort = int.Parse(args[i + 1]); break;
				case "--data": settings.data = args[i + 1]; break;
				default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			return settings;
		}
	}
}
