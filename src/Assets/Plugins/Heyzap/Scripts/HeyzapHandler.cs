/*
 * Wraps the Heyzap SDK's interstitial, rewarded-video and banner ads behind one component.
 * Instance finds the scene's HeyzapHandler or creates one, and Awake keeps the first instance and
 * destroys the component of any later duplicate. Before each fetch, show or banner call, Listen
 * registers three callbacks with the SDK again. Each callback turns a state string reported by the
 * SDK into the matching C# event and passes the ad tag. States that a switch does not list are
 * dropped, and an event with no subscribers is skipped.
 */
using UnityEngine;
using System;
using Heyzap;

// The game's wrapper over the Heyzap SDK: fetches and shows ads and raises an event (of the ad tag) for each state the SDK reports.
public class HeyzapHandler : MonoBehaviour {

    public enum BannerPosition { Top, Bottom }

    static HeyzapHandler instance;

    public static HeyzapHandler Instance {
        get {
            // Created lazily: the lookup runs only while no instance is known, and a new object is
            // made only if none is found.
            if (instance == null) {
                instance = FindObjectOfType<HeyzapHandler>();
                if (instance == null) {
                    instance = new GameObject("HeyzapHandler").AddComponent<HeyzapHandler>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Every event receives the ad's tag string as reported by the SDK.
    /// </summary>
    public event Action<string> OnInterstitialAdAvailable, OnInterstitialAdFetchFailed, OnInterstitialAdShow, OnInterstitialAdHide,
        OnInterstitialAdShowFailed, OnInterstitialAdAudioStarted, OnInterstitialAdAudioFinished;
    public event Action<string> OnRewardedVideoAdAvailable, OnRewardedVideoAdFetchFailed, OnRewardedVideoAdShow, OnRewardedVideoAdHide,
        OnRewardedVideoAdShowFailed, OnRewardedVideoAdAudioStarted, OnRewardedVideoAdAudioFinished,
        OnRewardedVideoAdResultComplete, OnRewardedVideoAdResultIncomplete;
    public event Action<string> OnBannerAdLoaded, OnBannerAdError, OnBannerAdLeaveApplication;

    void Awake() {
        if (instance != null && instance != this) {
            // Destroys only this component, not its GameObject.
            Destroy(this);
            return;
        }
        instance = this;
        // DontDestroyOnLoad is called only for a root object; one placed under a parent lasts only
        // as long as that parent does.
        if (transform.parent == null) {
            DontDestroyOnLoad(gameObject);
        }
        Listen();
    }

    #region Ads

    public void PreloadInterstitialAd() {
        Listen();
        HZInterstitialAd.Fetch();
    }

    public void PreloadRewardedVideoAd() {
        Listen();
        HZIncentivizedAd.Fetch();
    }

    public bool IsInterstitialAvailable() {
        return HZInterstitialAd.IsAvailable();
    }

    public bool IsRewardedVideoAvailable() {
        return HZIncentivizedAd.IsAvailable();
    }

    public void ShowInterstitialAd() {
        Listen();
        // When nothing is cached, a fetch is started, but the show below is still called at once,
        // without waiting for the fetch.
        if (!HZInterstitialAd.IsAvailable()) {
            HZInterstitialAd.Fetch();
        }
        HZInterstitialAd.ShowWithOptions(new HZShowOptions());
    }

    public void ShowRewardedVideoAds() {
        Listen();
        if (!HZIncentivizedAd.IsAvailable()) {
            HZIncentivizedAd.Fetch();
        }
        HZIncentivizedAd.ShowWithOptions(new HZIncentivizedShowOptions());
    }

    public void ShowBannerAd(BannerPosition position, string tag) {
        Listen();
        HZBannerShowOptions options = new HZBannerShowOptions();
        // Top maps to POSITION_TOP; any other value maps to the bottom.
        options.Position = position == BannerPosition.Top ? HZBannerShowOptions.POSITION_TOP : HZBannerShowOptions.POSITION_BOTTOM;
        // A null or empty tag leaves the option's default tag in place.
        if (!string.IsNullOrEmpty(tag)) {
            options.Tag = tag;
        }
        HZBannerAd.ShowWithOptions(options);
    }

    public void HideBannerAd() {
        HZBannerAd.Hide();
    }

    #endregion

    #region SDK listeners

    // The SDK keeps one listener per ad kind (others may set theirs): take them back before each call.
    void Listen() {
        HZInterstitialAd.SetDisplayListener(InterstitialState);
        HZIncentivizedAd.SetDisplayListener(RewardedVideoState);
        HZBannerAd.SetDisplayListener(BannerState);
    }

    void InterstitialState(string state, string tag) {
        // Each SDK state string maps to one event; an unlisted state raises nothing.
        switch (state) {
            case "available": Raise(OnInterstitialAdAvailable, tag); break;
            case "fetch_failed": Raise(OnInterstitialAdFetchFailed, tag); break;
            case "show": Raise(OnInterstitialAdShow, tag); break;
            case "hide": Raise(OnInterstitialAdHide, tag); break;
            case "failed": Raise(OnInterstitialAdShowFailed, tag); break;
            case "audio_starting": Raise(OnInterstitialAdAudioStarted, tag); break;
            case "audio_finished": Raise(OnInterstitialAdAudioFinished, tag); break;
        }
    }

    void RewardedVideoState(string state, string tag) {
        switch (state) {
            case "available": Raise(OnRewardedVideoAdAvailable, tag); break;
            case "fetch_failed": Raise(OnRewardedVideoAdFetchFailed, tag); break;
            case "show": Raise(OnRewardedVideoAdShow, tag); break;
            case "hide": Raise(OnRewardedVideoAdHide, tag); break;
            case "failed": Raise(OnRewardedVideoAdShowFailed, tag); break;
            case "audio_starting": Raise(OnRewardedVideoAdAudioStarted, tag); break;
            case "audio_finished": Raise(OnRewardedVideoAdAudioFinished, tag); break;
            // These two states carry the reward outcome, telling a rewarded video watched to the
            // end from one left unfinished.
            case "incentivized_result_complete": Raise(OnRewardedVideoAdResultComplete, tag); break;
            case "incentivized_result_incomplete": Raise(OnRewardedVideoAdResultIncomplete, tag); break;
        }
    }

    void BannerState(string state, string tag) {
        switch (state) {
            case "loaded": Raise(OnBannerAdLoaded, tag); break;
            case "error": Raise(OnBannerAdError, tag); break;
            // The SDK's "click" state is raised as OnBannerAdLeaveApplication.
            case "click": Raise(OnBannerAdLeaveApplication, tag); break;
        }
    }

    static void Raise(Action<string> adEvent, string tag) {
        // An event with no subscribers is null, so it is only invoked when at least one handler is
        // attached.
        if (adEvent != null) {
            adEvent(tag);
        }
    }

    #endregion
}
