/*
 * Keeps one banner ad through UM_AdManager. Awake publishes the instance and initialises the ad
 * system. SpawnBanner creates the banner once, and SetShow and SetHide change its visibility only
 * after the banner exists and has loaded.
 */
using UnityEngine;

public class ADManager : MonoBehaviour
{
    public static ADManager Instance;
    private bool isSpawned;
    private int bannerView;

    void Awake()
    {
        Instance = this;
        UM_AdManager.Init();
    }

    public void SpawnBanner()
    {
        if (isSpawned)
            return;

        // If the ad system is not yet initialised, nothing is created and isSpawned stays false,
        // so a later call can try again.
        if (UM_AdManager.IsInited)
        {
            isSpawned = true;
            // The banner is created at the lower centre and hidden at once, so it stays invisible
            // until SetShow is called.
            bannerView = UM_AdManager.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
            UM_AdManager.HideBanner(bannerView);
        }
    }

    public void SetHide()
    {
        // A bannerView of 0 means no banner has been created yet.
        if (bannerView == 0)
            return;
        if (!UM_AdManager.IsBannerLoaded(bannerView))
            return;
        if (UM_AdManager.IsBannerOnScreen(bannerView))
        {
            UM_AdManager.HideBanner(bannerView);
        }
    }

    public void SetShow()
    {
        if (bannerView == 0)
            return;
        if (!UM_AdManager.IsBannerLoaded(bannerView))
            return;
        if (!UM_AdManager.IsBannerOnScreen(bannerView))
        {
            UM_AdManager.ShowBanner(bannerView);
        }
    }
}
