/*
 * Runs the first-game tooltips. On start it shows four fixed hints plus a drop-zone hint, then it
 * listens for a drop-zone click, a tower build and the tower creator view opening or closing. Only
 * the drop-zone and build-tower tooltips keep hide actions, and each of these is dismissed by its
 * event. Listeners are removed once their step is done and again on destroy.
 */
using System;
using UnityEngine;

public class FirstGameTutorial : MonoBehaviour
{
	public GameObject DropAreaTooltip;

	public GameObject CoreTooltip;

	public GameObject EntranceTooltip;

	public GameObject BuildTowerToolTip;

	public GameObject EnergyTooltip;

	public TowerCreatorView TowerView;

	private Action dropZoneHide;

	private Action towerBuildTooltipHide;

	private bool towerWasBuild;

	public void Start()
	{
		// When TutorialPresenter.Link is null, the hide action stays null, and the later ?.Invoke
		// calls do nothing.
		dropZoneHide = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Left, DropAreaTooltip, "Нажмите на Дроп зону");
		TowerView.ShowEvent += OnTowerShow;
		Messenger<DropArea>.AddListener("drop_area_click", OnDropZoneSelected);
		Messenger.AddListener("build_tower_on_path", OnTowerBuild);
		// The hide actions for these three tooltips are not kept, so nothing in this class hides
		// them.
		TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Bottom, CoreTooltip, "Защищайте ядро");
		TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.Right, EntranceTooltip, "Защищайтесь от монстров");
		TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.TopLeft, EnergyTooltip, "Ваша энергия");
	}

	private void OnTowerBuild()
	{
		towerBuildTooltipHide?.Invoke();
		TowerView.ShowEvent -= OnTowerShow;
		Messenger.RemoveListener("build_tower_on_path", OnTowerBuild);
	}

	private void OnTowerShow(bool isShown)
	{
		// The old tooltip is hidden before a new one is shown, so reopening the view does not
		// stack copies.
		if (isShown)
		{
			towerBuildTooltipHide?.Invoke();
			towerBuildTooltipHide = TutorialPresenter.Link?.ShowTooltip(UIWidget.Pivot.BottomRight, BuildTowerToolTip, "Стройте вышки");
		}
		else
		{
			towerBuildTooltipHide?.Invoke();
		}
	}

	private void OnDropZoneSelected(DropArea da)
	{
		// Clicking the default drop zone does not finish this step; only another drop zone hides
		// the hint and stops listening.
		if (!da.IsDefaultDropZone)
		{
			dropZoneHide?.Invoke();
			Messenger<DropArea>.RemoveListener("drop_area_click", OnDropZoneSelected);
		}
	}

	private void OnDestroy()
	{
		Messenger<DropArea>.RemoveListener("drop_area_click", OnDropZoneSelected);
		Messenger.RemoveListener("build_tower_on_path", OnTowerBuild);
	}
}
