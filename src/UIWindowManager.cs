using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the windows of a scene. It sits on the object that holds the scene's windows:
/// a window is the child of that name, or is made from the view "UI/Window/<name>" under it the
/// first time it is needed. Shown windows form a stack; the window that goes under another gets
/// OnBottomPosition, the one on top OnTopPosition.
/// </summary>
public class UIWindowManager : MonoBehaviour
{
	/// <summary>
	/// One open window kept over a scene change; the window fills data in OnSaveWindow and reads
	/// it back in OnRestoreWindow.
	/// </summary>
	public class saveUIWindow
	{
		public string name;
		public object data;
	}

	static UIWindowManager instance;
	static Dictionary<string, List<saveUIWindow>> savedSceneWindows = new Dictionary<string, List<saveUIWindow>>();
	static List<string> reservedEnableWindows = new List<string>();
	static List<string> reservedDisableWindows = new List<string>();
	static bool restoreSceneWindow;

	Dictionary<string, UIWindow> windows = new Dictionary<string, UIWindow>();
	List<UIWindow> shownWindows = new List<UIWindow>();

	public static UIWindowManager Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Set before going back to a scene: the windows that were open when it was left open again.
	/// After the load the reserved disabled windows are closed and the reserved enabled ones
	/// opened, with or without it.
	/// </summary>
	public bool RestoreSceneWindow
	{
		get { return restoreSceneWindow; }
		set { restoreSceneWindow = value; }
	}

	public string topWindowName
	{
		get
		{
			UIWindow top = GetTopWindow();
			return (top != null) ? top.name : string.Empty;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		List<saveUIWindow> saved;
		if (restoreSceneWindow && savedSceneWindows.TryGetValue(Application.loadedLevelName, out saved))
		{
			foreach (saveUIWindow w in saved)
			{
				if (reservedDisableWindows.Contains(w.name))
					continue;

				UIWindow window = OnShowUIWindow(w.name);
				if (window != null)
				{
					window.SendMessage("OnRestoreWindow", w, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		foreach (string name in reservedDisableWindows)
		{
			OnShowUIWindow(name, false);
		}
		foreach (string name in reservedEnableWindows)
		{
			OnShowUIWindow(name);
		}

		restoreSceneWindow = false;
		reservedEnableWindows.Clear();
		reservedDisableWindows.Clear();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Keeps the open windows of the current scene, bottom first, for RestoreSceneWindow.
	/// </summary>
	public void SaveSceneWindow()
	{
		List<saveUIWindow> saved = new List<saveUIWindow>();
		foreach (UIWindow window in shownWindows)
		{
			if (window == null || !window.gameObject.activeSelf)
				continue;

			saveUIWindow w = new saveUIWindow();
			w.name = window.name;
			window.SendMessage("OnSaveWindow", w, SendMessageOptions.DontRequireReceiver);
			saved.Add(w);
		}
		savedSceneWindows[Application.loadedLevelName] = saved;
	}

	public void AddReservedEnableUIWindow(params string[] names)
	{
		reservedEnableWindows.AddRange(names);
	}

	public void AddReservedDisableUIWindow(params string[] names)
	{
		reservedDisableWindows.AddRange(names);
	}

	/// <summary>
	/// The window of that name, made from its view if the scene has none yet. It is not shown.
	/// </summary>
	public UIWindow GetUIWindow(string name)
	{
		UIWindow window = FindUIWindow(name);
		if (window != null)
			return window;

		GameObject prefab = Resources.Load("UI/Window/" + name) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("UIWindowManager::GetUIWindow() no window " + name);
			return null;
		}

		// Made inactive, as a window kept hidden in the scene, so it wakes up when first shown.
		bool active = prefab.activeSelf;
		prefab.SetActive(false);
		GameObject go = Instantiate(prefab) as GameObject;
		prefab.SetActive(active);

		go.name = name;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		window = go.AddComponent<UIWindow>();
		windows[name] = window;
		return window;
	}

	/// <summary>
	/// An empty name gives the window named after T without its "UI" (UIRaid: "Raid").
	/// </summary>
	public T GetUIWindowComponent<T>(string name = "") where T : Component
	{
		if (string.IsNullOrEmpty(name))
		{
			name = typeof(T).Name.Substring(2);
		}

		UIWindow window = GetUIWindow(name);
		return (window != null) ? window.GetComponent<T>() : null;
	}

	/// <summary>
	/// A window of this scene, or else a shown screen of that name (a popup of [UI] Common, a panel
	/// inside a window) or scene root.
	/// </summary>
	public bool IsShow(string name)
	{
		UIWindow window = FindUIWindow(name);
		if (window != null)
			return window.gameObject.activeInHierarchy;
		GameObject root = GameObject.Find(name);
		return (root != null && root.transform.parent == null) ||
			System.Array.Exists(FindObjectsOfType(typeof(UIManager)), m => m.name == name);
	}

	/// <summary>
	/// Shows the window on top of the others, or hides it. Hiding a window that was never made
	/// does nothing.
	/// </summary>
	public UIWindow OnShowUIWindow(string name, bool isShow = true)
	{
		UIWindow window = isShow ? GetUIWindow(name) : FindUIWindow(name);
		if (window == null)
			return null;

		// A window already active comes to the top; otherwise its UIWindow tells OnEnableWindow.
		if (isShow && window.gameObject.activeSelf)
		{
			OnEnableWindow(window);
		}
		window.gameObject.SetActive(isShow);
		return window;
	}

	/// <summary>
	/// A window shown, by name or by its own SetActive, goes on top of the others.
	/// </summary>
	public void OnEnableWindow(UIWindow window)
	{
		UIWindow top = GetTopWindow();
		if (top == window)
			return;

		shownWindows.Remove(window);
		if (top != null)
		{
			top.SendMessage("OnBottomPosition", SendMessageOptions.DontRequireReceiver);
		}
		shownWindows.Add(window);
		window.SendMessage("OnTopPosition", SendMessageOptions.DontRequireReceiver);
	}

	public void OnDisableWindow(UIWindow window)
	{
		bool wasTop = shownWindows.Count > 0 && shownWindows[shownWindows.Count - 1] == window;
		shownWindows.Remove(window);

		UIWindow newTop = GetTopWindow();
		if (wasTop && newTop != null)
		{
			newTop.SendMessage("OnTopPosition", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnHideAllWindow()
	{
		shownWindows.Clear();
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
	}

	UIWindow FindUIWindow(string name)
	{
		UIWindow window;
		if (windows.TryGetValue(name, out window) && window != null)
			return window;

		Transform target = transform.Find(name);
		if (target == null)
			return null;

		window = target.GetComponent<UIWindow>();
		if (window == null)
		{
			window = target.gameObject.AddComponent<UIWindow>();
		}
		windows[name] = window;
		return window;
	}

	UIWindow GetTopWindow()
	{
		for (int i = shownWindows.Count - 1; i >= 0; --i)
		{
			if (shownWindows[i] != null && shownWindows[i].gameObject.activeSelf)
				return shownWindows[i];
		}
		return null;
	}
}
