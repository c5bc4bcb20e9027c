/*
 * Enumerates native ad kinds; CustomTemplate is the only one defined.
 */
namespace GoogleMobileAds
{
    namespace Api
    {
        public enum NativeAdType
        {
            CustomTemplate,
        }
    }
}
