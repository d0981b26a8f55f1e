// Stand-in for the Unity player executable: Player [--scene NAME] [--resources DIR] [--data DIR], commands on stdin.
using System;
using UnityEngine;

namespace Player
{
	static class Program
	{
		static void Main(string[] args)
		{
			string scene = "01.Logo";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--scene")
					scene = args[i + 1];
				else if (args[i] == "--resources")
					EngineHost.ResourcesRoot = args[i + 1];
				else if (args[i] == "--data")
					EngineHost.PersistentDataPath = args[i + 1];
				else
				{
					Console.Error.WriteLine("usage: Player [--scene NAME] [--resources DIR] [--data DIR]");
					return;
				}
			}
			Host.Start(scene);
			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
				Console.Write(Host.Execute(line));
		}
	}
}
