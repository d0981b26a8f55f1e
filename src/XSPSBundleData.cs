/*
 * Fills a particle system's renderer material from an asset bundle whenever the object is enabled,
 * but only when Root reports asset bundles in use and both names and the system are set.
 */
using UnityEngine;

public class XSPSBundleData : MonoBehaviour {
	/// <summary>
	/// Material name looked up inside bundleName; it hides the inherited Object.name.
	/// </summary>
	public string name;
	public string bundleName;
	public ParticleSystem ps;
	
	//====================================================================================
	// Initialize
	//====================================================================================
	protected virtual void InitializeAtLoad()
	{
		if( Root.Instance != null && Root.Instance.buildSettings.useAssetBundle && !string.IsNullOrEmpty(bundleName) && !string.IsNullOrEmpty(name) && ps != null)
		{
			if(ps.gameObject.renderer.sharedMaterial == null)
			{
				// Loaded from the Texture-type bundle and set as sharedMaterial, so no
				// per-renderer material copy is made.
				ps.gameObject.renderer.sharedMaterial = XSAssetBundleManager.Instance.GetAsset(bundleName, name, typeof(Material), XSAssetBundle.Type.Texture) as Material;
			}
			else	//리로드가 필요할경우?
			{
				// An existing material is kept; only the bundle reference is requested.
				XSAssetBundleManager.Instance.GetAssetBundleRef(bundleName, XSAssetBundle.Type.Texture);
			}
		}
	}

	//====================================================================================
	// MonoBehaviour Functions
	//====================================================================================
	void OnEnable()
	{
		InitializeAtLoad();
	}
}
