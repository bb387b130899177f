/*
 * Declares the purchase-handling contracts for the ads API: a custom processor receives a purchase
 * and reports its outcome through RecordResolution, while a default processor checks SKUs,
 * supplies an Android public key and handles completed results.
 */
namespace GoogleMobileAds.Api {
    public interface ICustomInAppPurchase {
        string ProductId { get ; }

        void RecordResolution(PurchaseResolutionType resolution) ;
    }

    public interface ICustomInAppPurchaseProcessor {
        void ProcessInAppPurchase(ICustomInAppPurchase purchase) ;
    }

    public interface IDefaultInAppPurchaseProcessor {
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result) ;

        bool IsValidPurchase(string sku) ;

        string AndroidPublicKey { get ; }
    }

    public interface IInAppPurchaseResult {
        string ProductId { get ; }

        void FinishPurchase() ;
    }

    public enum PurchaseResolutionType {
        Failure,
        Success,
        Cancelled,
        InvalidProduct,
    }
}
