// Stand-in for the ads manager asset (AdsManager.Instance.bannerAd): prints when the banner is shown or hidden.
using UnityEngine;

public class AdsManager {
    public static readonly AdsManager Instance = new AdsManager();
    public readonly BannerAd bannerAd = new BannerAd();

    public class BannerAd {
        public void Show() {
            Debug.Log("Banner ad shown");
        }

        public void Hide() {
            Debug.Log("Banner ad hidden");
        }
    }
}
