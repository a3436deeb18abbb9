namespace WelbeVel.Common {
    // The app's identity in the stores.
    public static class vg_interstitial {
        public const string GBundleId = "com.welbevel.trucksimulator";
    }
}
