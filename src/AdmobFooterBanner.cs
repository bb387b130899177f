/*
 * Shows and hides one AdMob banner anchored to the bottom of the screen. The first ShowFootBanner
 * call builds a SmartBanner view and loads an ad. Later calls only re-show that same view,
 * HideFootBanner hides it, and OnDestroy frees it along with the GameObject.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobFooterBanner : MonoBehaviour {

    private BannerView bannerView;

    public void ShowFootBanner()
    {
        if (!Const.IsBannerEnable) return;
        string adUnitId = Const.ADMOB_BANNER_UNITID_FOOT_ANDROID;

        // The view is created once per component, so a later show call never reloads the ad.
        if (bannerView == null)
        {
            bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
            AdRequest request;
            if (Const.IsBannerDistribution)
            {
                request = new AdRequest.Builder().Build();
            }
            else
            {
                request = new AdRequest.Builder().AddTestDevice(Const.ADMOB_BANNER_TEST_DEVICE_ANDROID).Build();
            }
            bannerView.LoadAd(request);
            Debug.Log("ここの時点 AdmobFooterBanner bannerView is = " + bannerView);
        }
        else
        {
            bannerView.Show();
        }
    }

    public void HideFootBanner()
    {
        Debug.Log("AdmobFooterBanner HideFootBanner bannerView is = " + bannerView);
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    void OnDestroy()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }
}
