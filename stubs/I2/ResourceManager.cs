// Stand-in for I2 Localization's ResourceManager, written from the callers (RegisterBundlesManager).
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// Keeps the registered bundle managers. Created on first use on a hidden object that survives
	/// scene loads.
	/// </summary>
	public class ResourceManager : MonoBehaviour
	{
		private static ResourceManager mInstance;

		public List<IResourceManager_Bundles> mBundleManagers = new List<IResourceManager_Bundles>();

		public static ResourceManager pInstance
		{
			get
			{
				if (mInstance == null)
				{
					GameObject go = new GameObject("I2ResourceManager");
					go.hideFlags |= HideFlags.HideAndDontSave;
					mInstance = go.AddComponent<ResourceManager>();
					DontDestroyOnLoad(go);
				}
				return mInstance;
			}
		}
	}
}
