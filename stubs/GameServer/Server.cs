// Stand-in for the game's servers: the HTTP side (config XML, patch files, fan site, the API) and the sockets beside it.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
	public class Server : IDisposable
	{
		/// <summary>bundle/bundles.txt: the asset bundles served, one a line (name, type, its assets comma-separated).</summary>
		const string Bundles = "XSAudio_BGM\tAudio\tbgm_intro\nXSTexture_Effect\tTexture\teff_intro\n";
		public readonly Settings settings;
		public readonly GameData data;
		public readonly World world;
		public int HttpPort { get; private set; }
		public int ChatPort { get { return chat.Port; } }
		public int BattlePort { get { return battle.Port; } }
		readonly HttpListener listener = new HttpListener();
		ChatSocketServer chat;
		BattleSocketServer battle;

		Server(Settings settings)
		{
			this.settings = settings;
			data = new GameData(settings.data);
			world = new World(this);
		}

		/// <summary>Starts every server on the settings' ports (0 = a free one) and returns at once.</summary>
		public static Server Start(Settings settings)
		{
			Server server = new Server(settings);
			IPAddress address = IPAddress.Parse(settings.host);
			server.chat = new ChatSocketServer(address, settings.chatPort != 0 ? settings.chatPort : FreePort(address));
			server.battle = new BattleSocketServer(address, settings.battlePort != 0 ? settings.battlePort : FreePort(address));
			ChatSocketServer.CheckSession = BattleSocketServer.CheckSession = server.world.CheckSession;
			ChatSocketServer.FindNickname = server.world.Nickname;
			ChatSocketServer.Events = server.world.Events;
			BattleSocketServer.GetCharacter = server.world.CharacterSlot;
			server.HttpPort = settings.httpPort != 0 ? settings.httpPort : FreePort(address);
			server.listener.Prefixes.Add("http://" + settings.host + ":" + server.HttpPort + "/");
			server.listener.Start();
			Task.Run(server.Serve);
			return server;
		}

		/// <summary>A free port below 32768: the client keeps the socket ports in a short.</summary>
		static int FreePort(IPAddress address)
		{
			while (true)
			{
				int port = Random.Shared.Next(20000, 32768);
				TcpListener probe = new TcpListener(address, port);
				try
				{
					probe.Start();
					probe.Stop();
					return port;
				}
				catch (SocketException)
				{
				}
			}
		}

		public string Url(string path)
		{
			return "http://" + settings.host + ":" + HttpPort + path;
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			byte[] body = null;
			string type = "text/plain";
			if (path == "/config.xml")
			{
				type = "text/xml";
				string list = string.Concat(settings.servers.Select(s => "<server id=\"" + s.id + "\"><server_maintenance>" + s.maintenance + "</server_maintenance><ip>" + Url("/api") + "</ip><suffix>" + s.suffix + "</suffix></server>"));
				body = Encoding.UTF8.GetBytes("<config><maintenance>" + settings.maintenance + "</maintenance><time>" + settings.time + "</time><server_list><branch code=\"1\">" + list + "</branch></server_list></config>");
			}
			else if (path == "/api" && context.Request.HttpMethod == "POST")
			{
				type = "application/json";
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					body = Encoding.UTF8.GetBytes(world.Handle(reader.ReadToEnd()));
				}
			}
			else if (path == "/fansite")
			{
				type = "text/html";
				body = Encoding.UTF8.GetBytes("<html><body><h1>Fan site</h1></body></html>");
			}
			else if (path.StartsWith("/patch/"))
			{
				body = PatchFile(path.Substring("/patch/".Length));
			}
			else if (path.StartsWith("/facebook/"))
			{
				body = Facebook(path.Substring("/facebook/".Length).Split('/'));
			}
			context.Response.StatusCode = body == null ? 404 : 200;
			context.Response.ContentType = type;
			if (body != null)
			{
				context.Response.OutputStream.Write(body, 0, body.Length);
			}
			context.Response.Close();
		}

		/// <summary>
		/// The Facebook stand-in: &lt;id&gt;/friends are the other accounts linked to Facebook here ("id&lt;TAB&gt;name" a
		/// line, the name their nickname); &lt;id&gt;/picture is a blank 1x1 face.
		/// </summary>
		byte[] Facebook(string[] path)
		{
			if (path.Length == 2 && path[1] == "friends")
			{
				lock (world)
				{
					return Encoding.UTF8.GetBytes(string.Concat(world.accounts.Where(a => a.user != null && a.facebookID.Length > 0 && a.facebookID != path[0]).Select(a => a.facebookID + "\t" + (string)a.user["nickname"] + "\n")));
				}
			}
			return path.Length == 2 && path[1] == "picture" ? PatchFile("bundle/" + path[0] + ".png") : null;
		}

		/// <summary>
		/// data/data_v&lt;N&gt;.bytes is the data file; dungeon/&lt;name&gt;.bytes holds the DataDungeon rows that
		/// import that file, in the data file's form. A .txt beside a file is its lower-case hex MD5.
		/// Filter/Filter_&lt;language&gt;.txt is the word filter (filter.txt beside the program, one word a
		/// line; a second tab-separated column matches the whole name only). bundle/&lt;name&gt;.png is a
		/// blank 1x1 image (the package banners and icons). bundle/bundles.txt is Bundles;
		/// bundle/&lt;name&gt;.unity3d is each bundle: the names of its assets, one a line.
		/// </summary>
		byte[] PatchFile(string path)
		{
			if (path == "bundle/bundles.txt")
			{
				return Encoding.UTF8.GetBytes(Bundles);
			}
			string bundle = Bundles.Split('\n').FirstOrDefault(line => line.Length > 0 && path == "bundle/" + line.Split('\t')[0] + ".unity3d");
			if (bundle != null)
			{
				return Encoding.UTF8.GetBytes(bundle.Split('\t')[2].Replace(',', '\n'));
			}
			if (path.StartsWith("bundle/") && path.EndsWith(".png"))
			{
				return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");
			}
			if (path.StartsWith("Filter/Filter_") && path.EndsWith(".txt"))
			{
				return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "filter.txt"));
			}
			string name = Path.GetFileNameWithoutExtension(path);
			byte[] file = null;
			if (path.StartsWith("data/") && name == "data_v" + data.version)
			{
				file = data.bytes;
			}
			else if (path.StartsWith("dungeon/"))
			{
				string[] rows = data.Rows("DataDungeon").Where(r => r.S("IMPORT_FILE_NAME") == name).Select(r => string.Join("\t", r.Values)).ToArray();
				file = rows.Length == 0 ? null : Encoding.UTF8.GetBytes("version\t" + data.version + "\n#DataDungeon\n" + string.Join("\t", data.Rows("DataDungeon")[0].Keys) + "\n" + string.Join("\n", rows) + "\n");
			}
			if (file == null)
			{
				return null;
			}
			return path.EndsWith(".txt") ? Encoding.ASCII.GetBytes(GameData.Md5(file)) : path.EndsWith(".bytes") ? file : null;
		}

		public void Dispose()
		{
			listener.Close();
			chat.Stop();
			battle.Stop();
		}
	}
}
