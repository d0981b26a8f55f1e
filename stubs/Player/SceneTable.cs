// Stand-in for the game's Unity scene files: each scene name lists the views its root objects are made from.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	public static class SceneTable
	{
		public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
		{
			{ "01.Logo", new[] { "Scenes/01.Logo/Root", "Scenes/01.Logo/LocalPush", "Scenes/01.Logo/Logo" } },
			{ "02.Intro", new[] { "Scenes/02.Intro/Intro" } },
			{ "03.Openning", new[] { "Scenes/03.Openning/Openning" } },
			{ "03.PrologueBattle", new[] { "Scenes/03.PrologueBattle/[Scene] PrologueBattle" } },
			{ "04.Lobby", new[] { "Scenes/04.Lobby/[Scene] Lobby" } },
			{ "10.PlayDungeon", new[] { "Scenes/10.PlayDungeon/[Scene] PlayDungeon" } },
			{ "10.PlayArena", new[] { "Scenes/10.PlayArena/[Scene] PlayArena" } },
			{ "10.PlayWaveBattle", new[] { "Scenes/10.PlayWaveBattle/[Scene] PlayWaveBattle" } },
			{ "10.PlayRaid", new[] { "Scenes/10.PlayRaid/[Scene] PlayRaid" } },
			{ "10.PlaySiege", new[] { "Scenes/10.PlaySiege/[Scene] PlaySiege" } },
			{ "10.PlayTournament", new[] { "Scenes/10.PlayTournament/[Scene] PlayTournament" } },
			{ "77.PlayUI", new[] { "Scenes/77.PlayUI/[UI] Play" } },
			{ "77.CommonUI", new[] { "Scenes/77.CommonUI/[UI] Common", "Scenes/77.CommonUI/[UI] Tutorial" } },
			{ "77.Scenario", new[] { "Scenes/77.Scenario/[UI] Scenario" } },
		};

		// Creates the scene's root objects from their views; a missing view is reported and skipped.
		public static IEnumerable<GameObject> Load(string scene)
		{
			if (!Scenes.TryGetValue(scene, out string[] views))
			{
				Console.WriteLine("[player] unknown scene " + scene);
				yield break;
			}
			foreach (string path in views)
			{
				GameObject view = Resources.Load(path) as GameObject;
				if (view == null)
					Console.WriteLine("[player] missing view " + path);
				else
					yield return EngineHost.Spawn(view);
			}
		}
	}
}
