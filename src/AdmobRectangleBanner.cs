/*
 * Same lifecycle as the footer banner, but for a medium-rectangle AdMob banner at the bottom. The
 * first ShowRectangleBanner call builds and loads it, later calls re-show the kept view,
 * HideRectangleBanner hides it, and OnDestroy destroys it.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobRectangleBanner : MonoBehaviour {

    private BannerView bannerView;

    public void ShowRectangleBanner()
    {
        // When this build switch is off, no view is ever created, so hiding and destroying do
        // nothing.
        if (!Const.IsBannerEnable) return;
        string adUnitId = Const.ADMOB_BANNER_UNITID_RECTANGLE_ANDROID;

        if (bannerView == null)
        {
            // smart bannerだと、resultBannerの下に余白が出てしまうため、mediumRectangleにした。
            bannerView = new BannerView(adUnitId, AdSize.MediumRectangle, AdPosition.Bottom);
            AdRequest request;
            // Release requests carry no test device; otherwise the Android test device id is
            // attached.
            if (Const.IsBannerDistribution)
            {
                request = new AdRequest.Builder().Build();
            }
            else
            {
                request = new AdRequest.Builder().AddTestDevice(Const.ADMOB_BANNER_TEST_DEVICE_ANDROID).Build();
            }
            bannerView.LoadAd(request);
            Debug.Log("ここの時点 AdmobRectangleBanner bannerView is = " + bannerView);
        }
        else
        {
            bannerView.Show();
        }
    }

    public void HideRectangleBanner()
    {
        Debug.Log("AdmobRectangleBanner HideFootBanner bannerView is = " + bannerView);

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
