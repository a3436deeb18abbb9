/*
 * Wraps Heyzap rewarded video: ShowAdvertisement plays an ad for one tag when one is ready, and
 * runs the given callback and logs an analytics event once the listener reports completion. When
 * no ad is ready it requests one instead. Start fetches an interstitial, and the most recently
 * enabled instance becomes the static instance.
 */
using UnityEngine;
using Heyzap;
using UnityEngine.Advertisements;
using System;
using UnityEngine.UI;

public class VideoAdHandler : MonoBehaviour {

	public static VideoAdHandler instance;
	System.Action callBack;
	System.Action failedCallBack;
	void OnEnable () {
		instance = this;
	}


	void Start () {
		HZInterstitialAd.Fetch ();
	}
	

	void OnVideoCompleted() {
		
	}
	
	void OnVideoFailed() {
		failedCallBack();
	}
	
	void OnVideoCompleted(ShowResult result) {
		switch (result) {
		case ShowResult.Failed:
			OnVideoFailed ();
			break;
		case ShowResult.Skipped:
			// Don't give them reward or else!
			break;
		case ShowResult.Finished:
			
			OnVideoCompleted ();
			break;
			
		default:
			
			break;
		}
		
	}
	public void ShowAdvertisement(System.Action cb) {

		
		if (HZIncentivizedAd. IsAvailable ("VideoAle")) {
			
			
			// A new listener is installed on every call, so only the latest call's callback runs
			// on completion; an incomplete view grants nothing.
			HZIncentivizedAd.AdDisplayListener listen = delegate(string adState, string adTag) {
				if (adState.Equals("incentivized_result_complete")) {
					if (cb != null){
						callBack = cb;
						callBack();
					}
					else
						Debug.Log("Money Reward video Completed");
					
					GoogleAnalyticsV4.instance.LogEvent ("Ads", "Reward video", "Free coins", 1);
					// The user successfully watched the whole video.
				}
				if (adState.Equals("incentivized_result_incomplete")) {
					// The user did not watch the whole video.
				}
			};
						
			// Set the listener for incentivized ad results.
			HZIncentivizedAd.SetDisplayListener (listen);
			HZShowOptions show = null;
			show = new HZIncentivizedShowOptions();
			show.Tag ="VideoAle";
			
			HZIncentivizedAd.ShowWithOptions (show as HZIncentivizedShowOptions);
			
			// A new ad for the same tag is requested 20 seconds after showing, so later calls can
			// find one available.
			Invoke ("FetchAgaint", 20);
		}
		else {
			FetchAgaint ();
		}
		
	}
	
	public void FetchAgaint() {
		Debug.Log ("fetchagainT");
		HZIncentivizedAd.Fetch ("VideoAle");
	}
}
