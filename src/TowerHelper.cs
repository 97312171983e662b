/*
 * Shows a helper object and pauses play by broadcasting a zero time scale. This happens either
 * when the loading view hides, or after a delay at the start of a chosen wave. Click hides it and
 * broadcasts the remembered scale.
 */
using UnityEngine;
using System.Collections;

public class TowerHelper : MonoBehaviour 
{
	[SerializeField] private float delayBeforeShowInSec;
	[SerializeField] private GameObject gameObjectToShow;

	[SerializeField] private bool showOnStart = true;
	[SerializeField] private int waveToShow = 1;

	/// <summary>
	/// Scale restored by Hide. Only values above 1 are remembered; otherwise the previous value is
	/// kept, starting at 1.
	/// </summary>
	private float timeScale = 1;

	// Use this for initialization
	private void Awake () 
	{
		if(showOnStart)
		{
			Messenger.AddListener("hide_loading_view", Show);
		}
		else
		{
			Messenger<int, bool>.AddListener("new_wave_start", OnNewWaveStart);
		}

		gameObjectToShow.SetActive(false);
	}

	private void OnDestroy ()
	{
		// Removes the same listener that Awake added, chosen by showOnStart.
		if(showOnStart)
		{
			Messenger.RemoveListener("hide_loading_view", Show);
		}
		else
		{
			Messenger<int, bool>.RemoveListener("new_wave_start", OnNewWaveStart);
		}
	}

	private void OnNewWaveStart (int waveNum, bool isFinal)
	{
		if(waveNum == waveToShow)
		{
			StartCoroutine(ShowCorotine());
		}
	}

	private IEnumerator ShowCorotine()
	{
		yield return new WaitForSeconds(delayBeforeShowInSec);
		Show();
	}

	private void Show()
	{ 
		if(Time.timeScale >1)
		{
			timeScale = Time.timeScale;
		}
		gameObjectToShow.SetActive(true);
		Messenger<float>.Broadcast("time_scale_update", 0f);
	}

	private void Hide()
	{
		Messenger<float>.Broadcast("time_scale_update", timeScale);
		gameObjectToShow.SetActive(false);
	}

	public void Click ()
	{
		Hide();
	}
}
