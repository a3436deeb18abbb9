// Stand-in for the Heyzap ads SDK (namespace Heyzap): fetches and shows instantly, reporting each ad state to the listener.
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap {
    public class HZShowOptions {
        public string Tag = HZAds.DefaultTag;
    }

    public class HZIncentivizedShowOptions : HZShowOptions { }

    public class HZBannerShowOptions : HZShowOptions {
        public const string POSITION_TOP = "top";
        public const string POSITION_BOTTOM = "bottom";
        public string Position = POSITION_BOTTOM;
    }

    // One ad kind: the tags fetched and not yet shown, and the one display listener.
    class HZAds {
        public const string DefaultTag = "default";
        readonly string kind;
        readonly HashSet<string> available = new HashSet<string>();
        public System.Action<string, string> Listener;

        static readonly List<HZAds> all = new List<HZAds>();

        public HZAds(string kind) { this.kind = kind; all.Add(this); }

        // The engine's reset (tests): nothing fetched, no listeners, no banner, as in a new process.
        internal static void ResetAll() {
            foreach (HZAds ads in all) { ads.available.Clear(); ads.Listener = null; }
            HZBannerAd.Reset();
        }

        public static string TagOf(string tag) { return string.IsNullOrEmpty(tag) ? DefaultTag : tag; }

        public void Report(string state, string tag) {
            Debug.Log("Heyzap " + kind + " ad '" + tag + "': " + state);
            if (Listener != null) Listener(state, tag);
        }

        /// <summary>
        /// The ad becomes available, and "available" is reported, inside this call with no request
        /// made. The SDK fetches over the network and reports availability later.
        /// </summary>
        public void Fetch(string tag) {
            tag = TagOf(tag);
            available.Add(tag);
            Report("available", tag);
        }

        public bool IsAvailable(string tag) { return available.Contains(TagOf(tag)); }

        // Shows the fetched ad of that tag and uses it up; "failed" when none was fetched.
        public bool Show(string tag, bool video) {
            tag = TagOf(tag);
            if (!available.Remove(tag)) {
                Report("failed", tag);
                return false;
            }
            Report("show", tag);
            if (video) {
                Report("audio_starting", tag);
                Report("audio_finished", tag);
            }
            return true;
        }
    }

    public static class HZInterstitialAd {
        public delegate void AdDisplayListener(string adState, string adTag);
        static readonly HZAds ads = new HZAds("interstitial");

        public static void Fetch(string tag = null) { ads.Fetch(tag); }
        public static bool IsAvailable(string tag = null) { return ads.IsAvailable(tag); }
        public static void SetDisplayListener(AdDisplayListener listener) { ads.Listener = listener == null ? null : new System.Action<string, string>(listener); }

        public static void ShowWithOptions(HZShowOptions options) {
            string tag = HZAds.TagOf(options == null ? null : options.Tag);
            if (ads.Show(tag, false)) ads.Report("hide", tag);
        }
    }

    public static class HZIncentivizedAd {
        public delegate void AdDisplayListener(string adState, string adTag);
        static readonly HZAds ads = new HZAds("incentivized");

        public static void Fetch(string tag = null) { ads.Fetch(tag); }
        public static bool IsAvailable(string tag = null) { return ads.IsAvailable(tag); }
        public static void SetDisplayListener(AdDisplayListener listener) { ads.Listener = listener == null ? null : new System.Action<string, string>(listener); }

        // The video is watched to the end: "incentivized_result_complete", then "hide".
        public static void ShowWithOptions(HZIncentivizedShowOptions options) {
            string tag = HZAds.TagOf(options == null ? null : options.Tag);
            if (!ads.Show(tag, true)) return;
            ads.Report("incentivized_result_complete", tag);
            ads.Report("hide", tag);
        }
    }

    public static class HZBannerAd {
        public delegate void AdDisplayListener(string adState, string adTag);
        static System.Action<string, string> listener;
        static string shownTag;

        internal static void Reset() { listener = null; shownTag = null; }

        public static void SetDisplayListener(AdDisplayListener l) { listener = l == null ? null : new System.Action<string, string>(l); }

        public static void ShowWithOptions(HZBannerShowOptions options) {
            if (options == null) options = new HZBannerShowOptions();
            shownTag = HZAds.TagOf(options.Tag);
            Debug.Log("Heyzap banner ad '" + shownTag + "': loaded at the " + options.Position);
            if (listener != null) listener("loaded", shownTag);
        }

        public static void Hide() {
            if (shownTag == null) return;
            Debug.Log("Heyzap banner ad '" + shownTag + "': hidden");
            shownTag = null;
        }
    }
}
