/*
 * Lazily creates a hidden host GameObject carrying this component, so static code can start
 * coroutines without owning a MonoBehaviour.
 */
using System.Collections;
using UnityEngine;

namespace I2
{
	public class CoroutineManager : MonoBehaviour
	{
		private static CoroutineManager mInstance;

		public static CoroutineManager pInstance
		{
			get
			{
				if( mInstance == null ) 
				{
					GameObject go = new GameObject( "_Coroutiner" );
					go.hideFlags |= HideFlags.HideAndDontSave;
					mInstance = go.AddComponent<CoroutineManager>();
					// The host is kept across scene loads only in play mode.
					if (Application.isPlaying)
						DontDestroyOnLoad( go );
				}
				return mInstance;
			}
		}

		public static Coroutine Start( IEnumerator coroutine )
		{
			return pInstance.StartCoroutine( coroutine );
		}
	}
}
