/*
 * Logs the ad events raised by a HeyzapHandler, with one switch for each ad kind. On enable, the
 * component takes the shared handler once, if it does not already hold one, and subscribes its
 * methods to the interstitial, rewarded video and banner events. On disable, it unsubscribes those
 * same methods. Each event method reads _debugMode when the event fires, so a mode change takes
 * effect without subscribing again. The event methods do nothing except write one log line that
 * includes the ad tag.
 */
using UnityEngine;
using System;

public class HeyzapDebugger : MonoBehaviour 
{
	/// <summary>
	/// Each base value holds its own bit, and the combined values are ORs of them, so one value can
	/// store any subset; for example, Interstitial_Banner = 1 | 4 = 5.
	/// </summary>
	[Flags]
	public enum DebugMode
	{
		Off							= 0,
		Interstitial				= 1<<0,
		RewardedVideo				= 1<<1,
		Banner						= 1<<2,
		Interstitial_RewardedVideo	= DebugMode.Interstitial | DebugMode.RewardedVideo,
		Interstitial_Banner			= DebugMode.Interstitial | DebugMode.Banner,
		RewardedVideo_Banner		= DebugMode.RewardedVideo | DebugMode.Banner,
		/// <summary>
		/// All = 1 | 2 | 4 = 7, so every check below succeeds.
		/// </summary>
		All							= DebugMode.Interstitial | DebugMode.RewardedVideo | DebugMode.Banner
	}

	#region PRIVATE MEMBERS

	private HeyzapHandler _heyzap;
	/// <summary>
	/// It is serialized, so the mask can be set in the inspector. Its default is 0 (Off), and with
	/// Off every event method stays silent.
	/// </summary>
	[SerializeField] private DebugMode _debugMode ;

	#endregion

	#region MonoBehaviour API

	void OnEnable()
	{
		// The reference is kept across disable and enable cycles, so Instance is only read while
		// none is held. If Instance gives null, every register step returns early, and the next
		// OnEnable tries again.
		if(_heyzap == null)
		{
			_heyzap = HeyzapHandler.Instance;
		}
		
		// Each enable adds the methods once and OnDisable removes them, so the two must stay
		// paired. A second += without a -= would log every event twice.
		RegisterCallbacks();			
	}

	void OnDisable()
	{
		// Unity also calls OnDisable before it destroys the component, so this keeps the handler's
		// events from holding methods of a destroyed debugger.
		UnRegisterCallbacks();
	}

	#endregion

	#region PUBLIC METHODS

	/// <summary>
	/// Replaces the whole mask and does not add bits to it. For example, after All, a call with
	/// Banner leaves only banner logging. The change applies from the next event, since the methods
	/// read the field each time.
	/// </summary>
	public void SetDebugMode(DebugMode debugMode)
	{
		this._debugMode = debugMode;
	}

	#endregion

	#region PRIVATE METHODS

	/// <summary>
	/// Masks out bit 1. This is true for Interstitial, Interstitial_RewardedVideo,
	/// Interstitial_Banner and All; for example, 5 &amp; 1 = 1. It is false for Off and for the
	/// other combinations.
	/// </summary>
	private bool DebugInterstitial(DebugMode debugMode)
	{
		return (debugMode & DebugMode.Interstitial) == DebugMode.Interstitial;
	}

	/// <summary>
	/// Tests bit 2; for example, RewardedVideo_Banner is 6, and 6 &amp; 2 = 2, so the result is
	/// true.
	/// </summary>
	private bool DebugRewardedVideo(DebugMode debugMode)
	{
		return (debugMode & DebugMode.RewardedVideo) == DebugMode.RewardedVideo;
	}

	/// <summary>
	/// Tests bit 4; for example, Interstitial_RewardedVideo is 3, and 3 &amp; 4 = 0, so the result
	/// is false.
	/// </summary>
	private bool DebugBanner(DebugMode debugMode)
	{
		return (debugMode & DebugMode.Banner) == DebugMode.Banner;
	}

	#region CALLBACK REGISTRATION

	/// <summary>
	/// Subscribes all three groups whatever the mask is. Filtering happens later, in each event
	/// method, so the mask can change freely while the component is enabled.
	/// </summary>
	private void RegisterCallbacks()
	{
		RegisterInterstitialAdCallbacks();
		RegisterRewardedVideoAdCallbacks();
		RegisterBannerAdCallbacks();
	}

	/// <summary>
	/// Mirrors RegisterCallbacks group by group, so every method added on enable is removed on
	/// disable.
	/// </summary>
	private void UnRegisterCallbacks()
	{
		UnRegisterInterstitialAdCallbacks();
		UnRegisterRewardedVideoAdCallbacks();
		UnRegisterBannerAdCallbacks();
	}

	#endregion CALLBACK REGISTRATION

	#region INTERSTITIAL AD CALLBACKS !!

	private void RegisterInterstitialAdCallbacks()
	{
		// Without a handler there is nothing to subscribe to. The same guard appears in each
		// register and unregister method.
		if(_heyzap == null)
    	{
    		return;
    	}

		// This line is logged on every registration that gets past the guard, whatever _debugMode
		// holds.
		Debug.Log("Heyzap : "+_heyzap);

    	_heyzap.OnInterstitialAdAudioFinished 	+= OnInterstitialAdAudioFinished;
    	_heyzap.OnInterstitialAdAudioStarted 	+= OnInterstitialAdAudioStarted;
    	_heyzap.OnInterstitialAdAvailable 		+= OnInterstitialAdAvailable;
    	_heyzap.OnInterstitialAdFetchFailed 	+= OnInterstitialAdFetchFailed;
    	_heyzap.OnInterstitialAdHide 			+= OnInterstitialAdHide;
    	_heyzap.OnInterstitialAdShow 			+= OnInterstitialAdShow;
    	_heyzap.OnInterstitialAdShowFailed 		+= OnInterstitialAdShowFailed;
	}

	/// <summary>
	/// Must remove exactly the seven methods added above. A method added there but not removed here
	/// would stay on the handler's event after disable.
	/// </summary>
	private void UnRegisterInterstitialAdCallbacks()
	{
		if(_heyzap == null)
    	{
    		return;
    	}

    	_heyzap.OnInterstitialAdAudioFinished 	-= OnInterstitialAdAudioFinished;
    	_heyzap.OnInterstitialAdAudioStarted 	-= OnInterstitialAdAudioStarted;
    	_heyzap.OnInterstitialAdAvailable 		-= OnInterstitialAdAvailable;
    	_heyzap.OnInterstitialAdFetchFailed 	-= OnInterstitialAdFetchFailed;
    	_heyzap.OnInterstitialAdHide 			-= OnInterstitialAdHide;
    	_heyzap.OnInterstitialAdShow 			-= OnInterstitialAdShow;
    	_heyzap.OnInterstitialAdShowFailed 		-= OnInterstitialAdShowFailed;
	}

    /// <summary>
    /// Like every event method below, this one checks the mask when the event fires, not when it
    /// was subscribed.
    /// </summary>
    private void OnInterstitialAdAvailable(string adTag)
    {
        if(DebugInterstitial(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - InterstitialAd Available with tag {0}", adTag));
        }
    }

    private void OnInterstitialAdShow(string adTag)
    {
        if(DebugInterstitial(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - InterstitialAd Show with tag {0}", adTag));
        }
    }

    private void OnInterstitialAdHide(string adTag)
    {
        if(DebugInterstitial(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - InterstitialAd Hide with tag {0}", adTag));
        }
    }

    private void OnInterstitialAdShowFailed(string adTag)
    {
        if(DebugInterstitial(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - InterstitialAd ShowFailed with tag {0}", adTag));
        }
    }

    private void OnInterstitialAdFetchFailed(string adTag)
    {
        if(DebugInterstitial(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - InterstitialAd FetchFailed with tag {0}", adTag));
        }
    }

    private void OnInterstitialAdAudioStarted(string adTag)
    {
        if(DebugInterstitial(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - InterstitialAd AudioStarted with tag {0}", adTag));
        }
    }

    private void OnInterstitialAdAudioFinished(string adTag)
    {
        if(DebugInterstitial(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - InterstitialAd AudioFinished with tag {0}", adTag));
        }
    }

    #endregion

    #region REWARDEDVIDEO AD CALLBACKS !!

    /// <summary>
    /// Subscribes nine events, two more than the interstitial group, because the rewarded video
    /// events also report a complete or incomplete result.
    /// </summary>
    private void RegisterRewardedVideoAdCallbacks() 
    { 
    	if(_heyzap == null)
    	{
    		return;
    	}

    	_heyzap.OnRewardedVideoAdAudioFinished 		+= OnRewardedVideoAdAudioFinished;
    	_heyzap.OnRewardedVideoAdAudioStarted 		+= OnRewardedVideoAdAudioStarted;
    	_heyzap.OnRewardedVideoAdAvailable 			+= OnRewardedVideoAdAvailable;
    	_heyzap.OnRewardedVideoAdFetchFailed 		+= OnRewardedVideoAdFetchFailed;
    	_heyzap.OnRewardedVideoAdHide 				+= OnRewardedVideoAdHide;
    	_heyzap.OnRewardedVideoAdResultComplete 	+= OnRewardedVideoAdResultComplete;
    	_heyzap.OnRewardedVideoAdResultIncomplete 	+= OnRewardedVideoAdResultIncomplete;
    	_heyzap.OnRewardedVideoAdShow 				+= OnRewardedVideoAdShow;
    	_heyzap.OnRewardedVideoAdShowFailed 		+= OnRewardedVideoAdShowFailed;
    }

    /// <summary>
    /// Removes the same nine methods that RegisterRewardedVideoAdCallbacks adds. Any event added
    /// there must also be listed here.
    /// </summary>
    private void UnRegisterRewardedVideoAdCallbacks() 
    { 
    	if(_heyzap == null)
    	{
    		return;
    	}

    	_heyzap.OnRewardedVideoAdAudioFinished-= OnRewardedVideoAdAudioFinished;
    	_heyzap.OnRewardedVideoAdAudioStarted-= OnRewardedVideoAdAudioStarted;
    	_heyzap.OnRewardedVideoAdAvailable-= OnRewardedVideoAdAvailable;
    	_heyzap.OnRewardedVideoAdFetchFailed-= OnRewardedVideoAdFetchFailed;
    	_heyzap.OnRewardedVideoAdHide-= OnRewardedVideoAdHide;
    	_heyzap.OnRewardedVideoAdResultComplete-= OnRewardedVideoAdResultComplete;
    	_heyzap.OnRewardedVideoAdResultIncomplete-= OnRewardedVideoAdResultIncomplete;
    	_heyzap.OnRewardedVideoAdShow-= OnRewardedVideoAdShow;
    	_heyzap.OnRewardedVideoAdShowFailed-= OnRewardedVideoAdShowFailed;
    }

    private void OnRewardedVideoAdAvailable(string adTag)
    {
        if(DebugRewardedVideo(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - RewardedVideoAd Available with tag {0}", adTag));
        }
    }

    private void OnRewardedVideoAdShow(string adTag)
    {
        if(DebugRewardedVideo(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - RewardedVideoAd Show with tag {0}", adTag));
        }
    }

    private void OnRewardedVideoAdHide(string adTag)
    {
        if(DebugRewardedVideo(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - RewardedVideoAd Hide with tag {0}", adTag));
        }
    }

    private void OnRewardedVideoAdShowFailed(string adTag)
    {
        if(DebugRewardedVideo(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - RewardedVideoAd ShowFailed with tag {0}", adTag));
        }
    }

    private void OnRewardedVideoAdFetchFailed(string adTag)
    {
        if(DebugRewardedVideo(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - RewardedVideoAd FetchFailed with tag {0}", adTag));
        }
    }

    private void OnRewardedVideoAdAudioStarted(string adTag)
    {
        if(DebugRewardedVideo(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - RewardedVideoAd AudioStarted with tag {0}", adTag));
        }
    }

    private void OnRewardedVideoAdAudioFinished(string adTag)
    {
        if(DebugRewardedVideo(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - RewardedVideoAd AudioFinished with tag {0}", adTag));
        }
    }

    /// <summary>
    /// The complete and incomplete results are separate events, and both are controlled by the same
    /// rewarded video bit.
    /// </summary>
    private void OnRewardedVideoAdResultComplete(string adTag)
    {
        if(DebugRewardedVideo(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - RewardedVideoAd ResultComplete with tag {0}", adTag));
        }
    }

    private void OnRewardedVideoAdResultIncomplete(string adTag)
    {
        if(DebugRewardedVideo(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - RewardedVideoAd ResultIncomplete with tag {0}", adTag));
        }
    }

    #endregion

    #region BANNER AD CALLBACKS !!

    /// <summary>
    /// The banner group has only three events: loaded, error and leave application.
    /// </summary>
    private void RegisterBannerAdCallbacks() 
    { 
    	if(_heyzap == null)
    	{
    		return;
    	}

    	_heyzap.OnBannerAdError 			+= OnBannerAdError;
    	_heyzap.OnBannerAdLeaveApplication	+= OnBannerAdLeaveApplication;
    	_heyzap.OnBannerAdLoaded 			+= OnBannerAdLoaded;
    }

    /// <summary>
    /// Removes the three banner methods that RegisterBannerAdCallbacks adds.
    /// </summary>
    private void UnRegisterBannerAdCallbacks() 
    { 
    	if(_heyzap == null)
    	{
    		return;
    	}

    	_heyzap.OnBannerAdError 			-= OnBannerAdError;
    	_heyzap.OnBannerAdLeaveApplication	-= OnBannerAdLeaveApplication;
    	_heyzap.OnBannerAdLoaded 			-= OnBannerAdLoaded;
    }

    /// <summary>
    /// All banner methods check only bit 4, so setting Banner alone logs these three events and
    /// nothing from the other groups.
    /// </summary>
    private void OnBannerAdLoaded(string adTag)
    {
        if(DebugBanner(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - BannerAd Loaded with tag {0}", adTag));
        }
    }

    private void OnBannerAdError(string adTag)
    {
        if(DebugBanner(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - BannerAd Error with tag {0}", adTag));
        }
    }

    /// <summary>
    /// Logged like the other banner events when bit 4 is set; it only writes the tag.
    /// </summary>
    private void OnBannerAdLeaveApplication(string adTag)
    {
        if(DebugBanner(_debugMode))
        {
            Debug.Log(string.Format("HeyzapDebugger - BannerAd LeaveApplication with tag {0}", adTag));
        }
    }

    #endregion

	#endregion
}
