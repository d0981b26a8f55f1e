/*
 * Patch fills bundles from the list, then downloads the bundles one after another in list order.
 * It updates the count and state that the progress properties read, and stops at the first error
 * through Fail. GetAsset reaches the same dictionary through GetAssetBundleRef, which makes an
 * empty entry for an unknown name. LoadLevel keeps each scene's load operation by name so
 * isCompletedLoadLevel and progressOfLoadLevel can poll it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The asset bundles of the build. The patch reads the bundle list "bundles.txt" from the patch
/// address: one bundle a line, "name<TAB>type<TAB>asset,asset,...", then downloads each bundle
/// "<name>.unity3d" beside it. An asset loads only from a downloaded bundle that lists it.
/// </summary>
public class XSAssetBundleManager : MonoBehaviour
{
	static XSAssetBundleManager instance;

	/// <summary>
	/// The manager is created on first access, on a new object that DontDestroyOnLoad keeps through
	/// scene changes.
	/// </summary>
	public static XSAssetBundleManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("[Manager] AssetBundle");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<XSAssetBundleManager>();
			}
			return instance;
		}
	}

	Dictionary<string, XSAssetBundle> bundles = new Dictionary<string, XSAssetBundle>();
	Dictionary<string, AsyncOperation> loadLevels = new Dictionary<string, AsyncOperation>();
	WWW download;
	int downloadedCount;
	/// <summary>
	/// Starts at 1 so the progress division does not divide by zero before a list is read.
	/// </summary>
	int bundleCount = 1;

	public bool isCompletePatch { get; private set; }
	public XSAssetBundle.Patch.State currentPatchState { get; private set; }

	public float progressOfDownloadBundles
	{
		get { return (download != null) ? download.progress : 0f; }
	}

	public float totalProgressOfDownloadBundles
	{
		// For example, 3 of 10 bundles done and the fourth half loaded gives (3 + 0.5) / 10 =
		// 0.35.
		get { return (downloadedCount + progressOfDownloadBundles) / bundleCount; }
	}

	public string progressCountOfDownloadBundles
	{
		get { return string.Format("{0}/{1}", downloadedCount, bundleCount); }
	}

	public void StartPatch(string url)
	{
		// Pollers see false from here until this run finishes every download; a failed run leaves
		// it false.
		isCompletePatch = false;
		StartCoroutine(Patch(url));
	}

	IEnumerator Patch(string url)
	{
		currentPatchState = XSAssetBundle.Patch.State.PrepareDownload;
		downloadedCount = 0;
		string path = url + "/bundles.txt";
		WWW list = new WWW(path);
		yield return list;

		// A failed list download ends the run with FailToPatch before any bundle is parsed.
		if (list.error != null)
		{
			Fail(path, list.error);
			yield break;
		}

		List<string> names = new List<string>();
		foreach (string line in list.text.Split('\n'))
		{
			// Trim drops the carriage return of CRLF lines. Lines with fewer than three cells,
			// such as blank ones, are skipped, and extra cells are ignored.
			string[] cells = line.Trim().Split('\t');
			if (cells.Length < 3)
				continue;

			XSAssetBundle bundle = new XSAssetBundle();
			bundle.name = cells[0];
			// A type name missing from XSAssetBundle.Type makes Enum.Parse throw, which ends the
			// coroutine without Fail.
			bundle.type = (XSAssetBundle.Type)Enum.Parse(typeof(XSAssetBundle.Type), cells[1]);
			bundle.assets.UnionWith(cells[2].Split(','));
			bundles[bundle.name] = bundle;
			names.Add(bundle.name);
		}

		// An empty list still gives a divisor of 1.
		bundleCount = Math.Max(names.Count, 1);
		currentPatchState = XSAssetBundle.Patch.State.DownLoading;
		foreach (string name in names)
		{
			path = url + "/" + name + ".unity3d";
			download = new WWW(path);
			// Bundles download one at a time, so download refers to the one in progress.
			yield return download;
			if (download.error != null)
			{
				Fail(path, download.error);
				yield break;
			}
			bundles[name].assetBundle = download.assetBundle;
			downloadedCount++;
		}
		// Clearing download makes the current progress 0, so the total reads 10/10 = 1 once all
		// are done.
		download = null;
		isCompletePatch = true;
	}

	void Fail(string path, string error)
	{
		Debug.LogError("XSAssetBundleManager " + path + " : " + error);
		currentPatchState = XSAssetBundle.Patch.State.FailToPatch;
		Messenger<string>.Broadcast("OnFailedDownload", path, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public XSAssetBundle GetAssetBundleRef(string bundleName, XSAssetBundle.Type type)
	{
		XSAssetBundle bundle;
		if (!bundles.TryGetValue(bundleName, out bundle))
		{
			bundle = new XSAssetBundle();
			bundle.name = bundleName;
			bundle.type = type;
			bundles[bundleName] = bundle;
		}
		// Every call, including each GetAsset, adds one to refCount.
		bundle.refCount++;
		return bundle;
	}

	public UnityEngine.Object GetAsset(string bundleName, string assetName, Type assetType, XSAssetBundle.Type type)
	{
		XSAssetBundle bundle = GetAssetBundleRef(bundleName, type);
		// Returns null when the bundle is not downloaded yet or does not list the asset.
		if (bundle.assetBundle == null || !bundle.assets.Contains(assetName))
			return null;
		return bundle.assetBundle.Load(assetName, assetType);
	}

	/// <summary>
	/// The names of the bundles of that type that hold any of the assets.
	/// </summary>
	public IEnumerable<string> GetBundlesIncludingAssets(XSAssetBundle.Type type, HashSet<string> assets)
	{
		return bundles.Values.Where(b => b.type == type && b.assets.Overlaps(assets)).Select(b => b.name).ToList();
	}

	public IEnumerator LoadLevel(string sceneName, bool isAdditive)
	{
		AsyncOperation operation = isAdditive ? Application.LoadLevelAdditiveAsync(sceneName) : Application.LoadLevelAsync(sceneName);
		// The operation is stored before waiting so pollers see it while it loads; loading the
		// same name again replaces it.
		loadLevels[sceneName] = operation;
		yield return operation;

		// The common UI from the bundles stays through every scene change, as
		// SceneManager.LoadCommonUI keeps it on builds without bundles.
		if (sceneName == "77.CommonUI" && Root.Instance.CommonUIManager != null)
		{
			DontDestroyOnLoad(Root.Instance.CommonUIManager.gameObject);
			if (Root.Instance.tutorialUIManager != null)
			{
				DontDestroyOnLoad(Root.Instance.tutorialUIManager.gameObject);
			}
		}
	}

	public bool isCompletedLoadLevel(string sceneName)
	{
		AsyncOperation operation;
		// A scene never passed to LoadLevel reads as not completed, with progress 0.
		return loadLevels.TryGetValue(sceneName, out operation) && operation.isDone;
	}

	public float progressOfLoadLevel(string sceneName)
	{
		AsyncOperation operation;
		return loadLevels.TryGetValue(sceneName, out operation) ? operation.progress : 0f;
	}
}
