using System;
using Object = UnityEngine.Object;

/// <summary>
/// Loads assets from downloaded asset bundles. The game ships no bundle, so every load answers
/// null and callers keep their Resources copy.
/// </summary>
public class BundleManager
{
	public static readonly BundleManager Instance = new BundleManager();

	public void UnloadAll()
	{
	}

	/// <summary>
	/// Calls back at once (immediate is true) with null: no bundle holds the asset.
	/// </summary>
	public void LoadObjectAsync(int bundleUID, string assetName, Type type, Action<Object, bool> callback)
	{
		if (callback != null)
			callback(null, true);
	}
}
