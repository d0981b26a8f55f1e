// Stand-in for the Unity player's host side: starts the first scene, runs frames and answers typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
	public static class Host
	{
		public static void Start(string firstScene = "01.Logo")
		{
			EngineHost.SceneLoader = SceneTable.Load;
			EngineHost.LoadScene(firstScene);
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
				EngineHost.Step();
		}

		// Runs one command and returns what it and the game printed meanwhile.
		public static string Execute(string commandLine)
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				Run(commandLine.Trim());
			}
			catch (Exception e)
			{
				Console.WriteLine("[player] " + e.Message);
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		static void Run(string line)
		{
			string[] words = line.Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "":
					break;
				case "frames":
					Frames(int.Parse(rest));
					break;
				case "click":
					Target(rest)?.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					break;
				case "send":
					Send(rest);
					break;
				case "drag":
					Drag(rest);
					break;
				case "type":
					TypeText(rest);
					break;
				case "dump":
					Dump(rest);
					break;
				case "scene":
					Console.WriteLine("scene " + Application.loadedLevelName);
					foreach (GameObject root in EngineHost.Roots)
						Console.WriteLine("  " + root.name + (root.activeSelf ? "" : " !inactive"));
					break;
				default:
					Console.WriteLine("[player] unknown command '" + words[0] + "' (frames N, click PATH, drag PATH DX DY, send PATH METHOD [ARG], type PATH TEXT, dump [PATH], scene, quit)");
					break;
			}
		}

		// A '/'-separated path of object names from a root object; inactive objects are found too.
		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
			foreach (GameObject root in EngineHost.Roots)
			{
				if (root.name != parts[0])
					continue;
				Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
				if (t != null)
					return t.gameObject;
			}
			return null;
		}

		static GameObject Target(string path)
		{
			GameObject go = Find(path);
			if (go == null)
				Console.WriteLine("[player] not found: " + path);
			else if (!go.activeInHierarchy)
				Console.WriteLine("[player] inactive: " + path);
			return go;
		}

		// PATH DX DY: a touch dragged over that object by (DX, DY) pixels, as NGUI's camera sends it.
		static void Drag(string rest)
		{
			string[] words = rest.Split(' ');
			string path = string.Join(" ", words, 0, words.Length - 2);
			Target(path)?.SendMessage("OnDrag", new Vector2(float.Parse(words[words.Length - 2], CultureInfo.InvariantCulture), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture)), SendMessageOptions.DontRequireReceiver);
		}

		// PATH METHOD [ARG]: the path is the longest prefix of words that names an object.
		static void Send(string rest)
		{
			string[] words = rest.Split(' ');
			for (int n = words.Length - 1; n >= 1; n--)
			{
				GameObject go = Find(string.Join(" ", words, 0, n));
				if (go == null)
					continue;
				string arg = words.Length > n + 1 ? string.Join(" ", words, n + 1, words.Length - n - 1) : null;
				Target(string.Join(" ", words, 0, n));
				go.SendMessage(words[n], Argument(go, words[n], arg));
				return;
			}
			Console.WriteLine("[player] not found: " + rest);
		}

		// A typed argument reaches a receiver that takes a number, bool or enum (e.g. OnApplicationPause true).
		static object Argument(GameObject go, string method, string arg)
		{
			if (arg == null)
				return null;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						ParameterInfo[] p = m.GetParameters();
						if (m.Name != method || p.Length != 1 || p[0].ParameterType == typeof(string))
							continue;
						Type type = p[0].ParameterType;
						return type.IsEnum ? Enum.Parse(type, arg, true) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
					}
				}
			}
			return arg;
		}

		// PATH TEXT: the path is the longest prefix of words that names an object with a UIInput.
		static void TypeText(string rest)
		{
			string[] words = rest.Split(' ');
			for (int n = words.Length; n >= 1; n--)
			{
				GameObject go = Find(string.Join(" ", words, 0, n));
				UIInput input = go != null ? go.GetComponent<UIInput>() : null;
				if (input == null)
					continue;
				Target(string.Join(" ", words, 0, n));
				input.Submit(string.Join(" ", words, n, words.Length - n));
				return;
			}
			Console.WriteLine("[player] no UIInput at: " + rest);
		}

		static void Dump(string path)
		{
			if (path.Length == 0)
			{
				foreach (GameObject root in EngineHost.Roots)
					Dump(root, 0);
				return;
			}
			GameObject go = Find(path);
			if (go == null)
				Console.WriteLine("[player] not found: " + path);
			else
				Dump(go, 0);
		}

		static void Dump(GameObject go, int depth)
		{
			if (!go.activeSelf)
				return;
			StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
			UILabel label = go.GetComponent<UILabel>();
			if (label != null)
				line.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null)
				line.Append(" [").Append(sprite.spriteName).Append(']');
			UICheckbox checkbox = go.GetComponent<UICheckbox>();
			if (checkbox != null)
				line.Append(checkbox.isChecked ? " (on)" : " (off)");
			UISlider slider = go.GetComponent<UISlider>();
			if (slider != null)
				line.Append(" =").Append(slider.sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
			Console.WriteLine(line);
			foreach (Transform child in go.transform)
				Dump(child.gameObject, depth + 1);
		}
	}
}
