/*
 * Adds itself to the shared resource manager's bundle-manager list while enabled and removes
 * itself when disabled. LoadFromBundle returns null for every path.
 */
using UnityEngine;
using System.Collections.Generic;

namespace I2.Loc
{
	public class RegisterBundlesManager : MonoBehaviour, IResourceManager_Bundles
    {
		#region Bundles API

		public T LoadFromBundle<T>( string path) where T : Object
		{
			return null;
		}
        #endregion

		public void OnEnable()
		{
			// The Contains check stops repeated enables from adding duplicates.
			if (!ResourceManager.pInstance.mBundleManagers.Contains(this))
				ResourceManager.pInstance.mBundleManagers.Add(this);
		}

		public void OnDisable()
		{
			ResourceManager.pInstance.mBundleManagers.Remove(this);
		}
    }
}
