/*
 * Lists gender values for the ads API; Unknown is the zero default.
 */
namespace GoogleMobileAds.Api {
    public enum Gender {
        Unknown,
        Male,
        Female,
    }
}
