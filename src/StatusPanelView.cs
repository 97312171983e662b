/*
 * Runs the status panel: gold and crystal labels follow Messenger updates, a description frame
 * appears on request and fades after timeToHide, and a rewarded video ad is offered. Awake starts
 * loading an ad, and OnAdLoaded sets isAdLoaded. Update then shows the offer once the time saved
 * under SAVE_TIME is far enough behind and more than one mission is complete. ShowAdmob plays the
 * ad and restarts that timer, and OnAdRewarded grants rewardGold through add_gold_event and loads
 * the next ad.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using System;

public class StatusPanelView : MonoBehaviour
{
    public int rewardFactor = 2;
    [SerializeField]
    private float timeToHide = 2;
    private RewardBasedVideoAd rewardBasedVideoAd;
    [SerializeField]
    private UILabel goldLabel;
    [SerializeField]
    private UILabel vipMoneyLabel;
    [SerializeField]
    private float positionX1;
    [SerializeField]
     private float positionX2;
    [SerializeField]
    private GameObject admobObj;
    [SerializeField]
    private UILabel countReward;
    private bool isAdLoaded;
    private bool timeComlite;
    private int rewardGold;

    [SerializeField]
    private GameObject DescriptionObject;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private UILabel descriptionLabel;
    private IEnumerator hidEnum;

    private void Awake()
    {
        MobileAds.Initialize("YOUR_ADMOB_APP_ID");
        rewardBasedVideoAd = RewardBasedVideoAd.Instance;
        rewardBasedVideoAd.OnAdLoaded += OnAdLoaded;
        rewardBasedVideoAd.OnAdRewarded += OnAdRewarded;

        Messenger<int>.AddListener("gold_updated_event", UpdateGold);
        Messenger<int>.AddListener("crystal_updated_event", CrystalUpdated);

        DescriptionObject.SetActive(false);
        admobObj.gameObject.SetActive(false);

        LoadReward();
    }

    private void LoadReward()
    {
        rewardBasedVideoAd.LoadAd(new AdRequest.Builder().Build(), "YOUR_REWARDED_AD_UNIT_ID");
    }

    private void UpdateGold(int gold)
    {
        goldLabel.text = gold.ToString();
    }

    private void CrystalUpdated(int vipMoney)
    {
        vipMoneyLabel.text = vipMoney.ToString();
    }


    void Update()
    {
        // An offer left visible without a loaded ad is hidden.
        if (admobObj.activeInHierarchy && !isAdLoaded)
        {
            admobObj.SetActive(false);
        }

        if(!timeComlite)
		{ 
			// SAVE_TIME holds DateTime ticks as a string; with no saved value it parses as 0, so
			// the wait counts as already over.
			if (DateTime.Now.Ticks > Convert.ToInt64(PlayerPrefs.GetString("SAVE_TIME", "0")) + 18000000000)
			{
				timeComlite = true;
			}
		}
		if (isAdLoaded)
        {
            if (timeComlite)
            {
                // rewardGold is only recomputed while the offer is hidden, so the amount shown is
                // the amount later granted.
                if (!admobObj.activeInHierarchy)
				{
					if (MissionManager.Link.GetCountMissionComplite() > 1) 
					{
						timeComlite = false;
                        // For example, rewardFactor 2 and 150 gold from the last completed mission
                        // give rewardGold 300, shown as +300.
                        rewardGold = rewardFactor * MissionManager.Link.GetGoldOnLastMissionComlite();
						countReward.text = "+" + rewardGold;
						admobObj.SetActive (true);
					}
                }
            }
        }
    }

    private void OnDestroy()
    {
        rewardBasedVideoAd.OnAdLoaded -= OnAdLoaded;
        rewardBasedVideoAd.OnAdRewarded -= OnAdRewarded;

        Messenger<int>.RemoveListener("gold_updated_event", UpdateGold);
        Messenger<int>.RemoveListener("crystal_updated_event", CrystalUpdated);
    }

    public void ShowCrystalDescription()
    {
        ShowDescription(I2.Loc.ScriptLocalization.Get("cristal_description"), true);
    }

    public void ShowGoldDescription()
    {
        ShowDescription(I2.Loc.ScriptLocalization.Get("gold_description"), false);
    }

    private void ShowDescription(string message, bool isFirst)
    {
        // After the first call hidEnum is always set, so each later call cuts the pending hide
        // short and restarts the appear animation from a hidden frame.
        if(hidEnum != null)
        {
            StopCoroutine(hidEnum);
            HidDescription();
            DescriptionObject.SetActive(false);
        }
        DescriptionObject.SetActive(true);
        // The crystal description sits at positionX1 and the gold one at positionX2; y and z are
        // kept.
        DescriptionObject.transform.localPosition = new Vector3(isFirst ? positionX1 : positionX2, DescriptionObject.transform.localPosition.y, DescriptionObject.transform.localPosition.z);
        animator.Play("frame_Appear");
        descriptionLabel.text = message;
        
        hidEnum = HideEnumerator();
        StartCoroutine(hidEnum);
    }

    private IEnumerator HideEnumerator()
    {
        yield return new WaitForSeconds(timeToHide);
        HidDescription();
    }

    private void HidDescription()
    {
        animator.Play("frame_Disappear");
    }

    public void ShowAdmob()
    {
		if (isAdLoaded) 
		{
			rewardBasedVideoAd.Show ();
		}
        else
        {
            LoadReward();
            Debug.LogError("rewardBasedVideoAd loading error");
        }
        // The timer restarts even when no ad was ready, and in that case a new load is requested
        // instead.
        timeComlite = false;
        PlayerPrefs.SetString("SAVE_TIME", DateTime.Now.Ticks + string.Empty);
        PlayerPrefs.Save();
        admobObj.SetActive(false);
	}
	public void OnAdLoaded (object sender , EventArgs args)
    {
        Debug.LogError("OnAdLoaded");
        isAdLoaded = true;
	}
	public void OnAdRewarded(object sender, EventArgs args)
    {
		StartCoroutine(AddRewardGold());
	}

    private IEnumerator AddRewardGold()
    {
        yield return new WaitForSeconds(0.5f);
        isAdLoaded = false;
        // The shown ad is used up; the next offer needs a new one.
        LoadReward();
        Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", rewardGold, ResourceOrigin.Advertised, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
