using System;
using UnityEngine;

namespace I2.Loc
{
	[Serializable]
	public class EventCallback
	{
        public MonoBehaviour Target;
        public string MethodName = string.Empty;

		/// <summary>
		/// Only in play mode. The message reaches every component on Target's GameObject, and a
		/// missing method is not an error.
		/// </summary>
		public void Execute(UnityEngine.Object Sender=null)
		{
			if (HasCallback() && Application.isPlaying)
				Target.gameObject.SendMessage(MethodName, Sender, SendMessageOptions.DontRequireReceiver);
		}

		// if no target is selected in the Inspector or the methodName is empty
		public bool HasCallback()
		{
            return Target != null && !string.IsNullOrEmpty(MethodName);
		}
	}
}
