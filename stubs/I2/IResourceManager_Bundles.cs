// Stand-in for I2 Localization's IResourceManager_Bundles, written from the callers (RegisterBundlesManager).
namespace I2.Loc
{
	/// <summary>
	/// A supplier of assets from asset bundles; null when it has none for the path.
	/// </summary>
	public interface IResourceManager_Bundles
	{
	}
}
