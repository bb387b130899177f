/*
 * Internal contract for a native express ad view: create it, load a request into it, show, hide
 * and destroy it, while events report loading, failure, opening, closing and leaving the
 * application.
 */
using System ;
using GoogleMobileAds.Api ;

namespace GoogleMobileAds.Common {
    internal interface INativeExpressAdClient {
        event EventHandler<EventArgs>               OnAdLoaded ;
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad ;
        event EventHandler<EventArgs>               OnAdOpening ;
        event EventHandler<EventArgs>               OnAdClosed ;
        event EventHandler<EventArgs>               OnAdLeavingApplication ;

        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position) ;

        /// <summary>
        /// This overload places the view at explicit x and y coordinates instead of a preset
        /// AdPosition.
        /// </summary>
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y) ;

        void LoadAd(AdRequest request) ;

        void ShowNativeExpressAdView() ;

        void HideNativeExpressAdView() ;

        void DestroyNativeExpressAdView() ;
    }
}
