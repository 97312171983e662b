/*
 * Drives the tower selection panel. A tower_click puts the tower in saveTower and fades the panel
 * in, while a drop-area click or a sale fades it out. saveTower is cleared and the object
 * deactivated only when that fade-out completes, and hideTween is set only while the fade-out
 * runs. While a tower is selected, Update and energy_updated keep the TowerManagerView in step.
 * Both fades use SetUpdate(true), so they run even when Time.timeScale is zero.
 */
using DG.Tweening;
using UnityEngine;

public class TowerManager : MonoBehaviour
{
    [SerializeField]
    private TowerManagerView view;
    private float lastRefreshTime;
    private TowerBase saveTower;
    private UIWidget myWidget;
    private float delta = 1;
    private float timeToAnimate = 0.3f;
    private float sellTime = 45;
    private Tween hideTween;
    // Use this for initialization
    private void Awake()
    {
        // Listeners stay registered until OnDestroy, so the hidden, inactive panel still receives
        // tower_click and Show can reactivate it.
        Messenger<TowerBase>.AddListener("tower_click", TowerClick);
        Messenger<DropArea>.AddListener("drop_area_click", DropAreaClick);
        Messenger<float>.AddListener("energy_updated", EnergyUpdated);
    }

    private void Update()
    {
        if (saveTower != null)
        {
            // With delta 1 the view is rebuilt at most once a second, keeping stats and costs
            // current.
            if (Time.time > lastRefreshTime + delta)
            {
                lastRefreshTime = Time.time;
                view.Init(saveTower);
            }
        }
    }
    // Use this for initialization
    private void Start()
    {
        myWidget = GetComponent<UIWidget>();
        // The panel starts hidden: the fade-out ends by deactivating the object.
        Hide();
    }

    private void EnergyUpdated(float energy)
    {
        if (saveTower != null)
        {
            view.UpdateView(EnergyGenerator.Link.CanBuy(saveTower.LevelUpCost));
        }
    }

    private void TowerClick(TowerBase towerBase)
    {
        if (towerBase != null)
        {
            // A repeat click on the selected tower only refreshes it and does not fade the panel
            // in again, unless the panel is fading out.
            if(saveTower == towerBase && hideTween == null)
            {
                view.Init(towerBase);
                saveTower.SelectTower(true);
                return;
            }
            if(saveTower != null)
            {
                saveTower.SelectTower(false);
            }
            saveTower = towerBase;

            saveTower.SelectTower(true);
            Show();
        }
    }

    private void DropAreaClick (DropArea drop)
    {
        if (drop != null)
        {
            Hide(); 
        }
    }

    public void OnDestroy()
    {
        Messenger<TowerBase>.RemoveListener("tower_click", TowerClick);
        Messenger<DropArea>.RemoveListener("drop_area_click", DropAreaClick);
        Messenger<float>.RemoveListener("energy_updated", EnergyUpdated);
    }

    public void LevelUpClick()
    {
        if (saveTower != null)
        {
            if(EnergyGenerator.Link.CanBuy(saveTower.LevelUpCost))
            {
                saveTower.LevelUp();
                // Running TowerClick again on the same tower takes its refresh branch, so the view
                // shows the new level.
                TowerClick(saveTower);
            }
            saveTower.SelectTower(true);
        }
    }

    private void Show()
    {
        if (saveTower != null)
        {
            // A fade-out still running would close the panel just shown.
            if (hideTween != null)
                hideTween.Kill();
            hideTween = null;
            // Starting from zero alpha makes the panel fade in from transparent even if a fade-out
            // was cut off part way.
            myWidget.alpha = 0;
            view.Init(saveTower);
            gameObject.SetActive(true);
            DOTween.To(() => myWidget.alpha, x => myWidget.alpha = x, 1f, timeToAnimate).SetUpdate(true);
        }
        else
            Hide();
    }

    public void SellClick()
    {
        if(saveTower != null)
        {
            saveTower.SellTower(sellTime);
            Messenger<TowerBase>.Broadcast("tower_sale", saveTower, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        Hide();
    }

    private void Hide()
    {
        // Unity's bool test also treats a destroyed tower as absent.
        if (saveTower)
        {
            saveTower.SelectTower(false);
        }
        if (hideTween != null)
            hideTween.Kill();
        hideTween = DOTween.To(() => myWidget.alpha, x => myWidget.alpha = x, 0, timeToAnimate).
        SetUpdate(true).OnComplete(() => {
            hideTween = null;
            view.Hide();
            saveTower = null;
            gameObject.SetActive(false);
        });
        

    }
}
