/*
 * On first access, creates a hidden GameObject carrying this component and keeps returning that
 * instance until the object is destroyed.
 */
using UnityEngine;

namespace I2.Loc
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
					GameObject go = new GameObject( "GoogleTranslation" );
					go.hideFlags |= HideFlags.HideAndDontSave;
					mInstance = go.AddComponent<CoroutineManager>();
				}
				return mInstance;
			}
		}
	}
}
