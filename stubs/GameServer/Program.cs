// Stand-in for the game's servers: starts them on 127.0.0.1 and runs until SIGTERM, Ctrl-C or the end of a piped stdin.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			using (Server server = Server.Start(Settings.Load(args)))
			using (ManualResetEventSlim stop = new ManualResetEventSlim())
			using (PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
			using (PosixSignalRegistration interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); }))
			{
				Console.WriteLine("GameServer listening on http://" + server.settings.host + ":" + server.HttpPort);
				// A background job's stdin is /dev/null: only a real pipe or terminal ends the server when it closes.
				if (new FileInfo("/proc/self/fd/0").LinkTarget is string input && input != "/dev/null")
				{
					new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
				}
				stop.Wait();
			}
		}
	}
}
