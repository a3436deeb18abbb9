/*
 * Runs a test panel that sends Heyzap ad commands from UI buttons and lists the ad events it hears
 * as on-screen text labels. Awake builds a pool of hidden label copies before anything can print.
 * Start connects each assigned button to a public test method and subscribes handlers on
 * HeyzapHandler.Instance that format the ad tag and pass it to PrintMessage. PrintMessage moves
 * labels between the hidden pool and the visible queue, keeping at most _limit labels on screen.
 * OnDestroy removes the button listeners added in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HeyzapTest : MonoBehaviour 
{
	/// <summary>
	/// These labels beyond _limit are spares: PrintMessage takes a label from the pool before it
	/// recycles the oldest visible one, so the pool needs at least one spare at that moment.
	/// </summary>
	private const int _limitOverflowSafe = 5;

	[SerializeField] private GameObject _labelPrefab;
	[SerializeField] private Transform _contentParent;
	[SerializeField] private int _limit = 20;
	[SerializeField] private Button _showInterstitialButton;
	[SerializeField] private Button _showRewardedVideoButton;
	[SerializeField] private Button _showBannerButton;
	[SerializeField] private Button _hideBannerButton;
	[SerializeField] private Button _preloadInterstitialButton;
	[SerializeField] private Button _preloadRewardedVideoButton;
	[SerializeField] private Button _isInterstitialAvailableButton;
	[SerializeField] private Button _isRewardedVideoAvailablelButton;

	/// <summary>
	/// Holds hidden labels parented to this object, ready to be reused.
	/// </summary>
	private Queue<GameObject> _pool = new Queue<GameObject>();
	/// <summary>
	/// Holds the visible labels in the order they were shown, oldest first, so the oldest is
	/// dequeued first when space is needed.
	/// </summary>
	private Queue<GameObject> _available = new Queue<GameObject>();

	#region MonoBehaviour API

	void Awake()
	{
		if(_labelPrefab == null)
		{
			// Stops setup here, so the loop below never tries to instantiate a missing prefab.
			throw new System.NullReferenceException("labelPrefab");
		}

		// init pool
		for(int i = 0; i < _limit+_limitOverflowSafe; i++)
		{
			GameObject o = Instantiate(_labelPrefab);
			o.SetActive(false);
			o.transform.SetParent(transform);
			// Scale is reset because SetParent keeps world position and scale by default, which
			// can leave a UI element with an odd local scale.
			o.GetComponent<RectTransform>().localScale = Vector3.one;
			_pool.Enqueue(o);
		}
	}

	void Start () 
	{
		// A button left unassigned in the inspector is skipped, so the panel still works with only
		// some buttons set.
		if(_showInterstitialButton!=null)
		{
			_showInterstitialButton.onClick.AddListener(ShowInterstitial);
		}

		if(_showRewardedVideoButton!=null)
		{
			_showRewardedVideoButton.onClick.AddListener(ShowRewardedVideo);
		}

		if(_showBannerButton!=null)
		{
			_showBannerButton.onClick.AddListener(ShowBanner);
		}

		if(_hideBannerButton!=null)
		{
			_hideBannerButton.onClick.AddListener(HideBanner);
		}

		if(_preloadInterstitialButton!=null)
		{
			_preloadInterstitialButton.onClick.AddListener(PreloadInterstitial);
		}

		if(_preloadRewardedVideoButton!=null)
		{
			_preloadRewardedVideoButton.onClick.AddListener(PreloadRewardedVideo);
		}

		if(_isInterstitialAvailableButton!=null)
		{
			_isInterstitialAvailableButton.onClick.AddListener(IsInterstitialAvailable);
		}

		if(_isRewardedVideoAvailablelButton!=null)
		{
			_isRewardedVideoAvailablelButton.onClick.AddListener(IsRewardedVideoAvailable);
		}

		// Each handler below turns the ad tag it receives into one line of text shown through
		// PrintMessage.
		HeyzapHandler.Instance.OnInterstitialAdShow+= (adTag) => 
		{
			PrintMessage("Show InterstitialAd with ad tag : "+adTag);
		};
		HeyzapHandler.Instance.OnRewardedVideoAdShow+= (adTag) => 
		{
			PrintMessage("Show RewardedVideoAd with ad tag : "+adTag);
		};

		HeyzapHandler.Instance.OnInterstitialAdShowFailed+= (adTag) => 
		{
			PrintMessage("Show Failed InterstitialAd with ad tag : "+adTag);
		};
		HeyzapHandler.Instance.OnRewardedVideoAdShowFailed+= (adTag) => 
		{
			PrintMessage("Show Failed RewardedVideoAd with ad tag : "+adTag);
		};

		HeyzapHandler.Instance.OnInterstitialAdFetchFailed+= (adTag) => 
		{
			PrintMessage("Fetch Failed InterstitialAd with ad tag : "+adTag);
		};
		HeyzapHandler.Instance.OnRewardedVideoAdFetchFailed+= (adTag) => 
		{
			PrintMessage("Fetch Failed RewardedVideoAd with ad tag : "+adTag);
		};

		HeyzapHandler.Instance.OnRewardedVideoAdResultComplete+= (adTag) => 
		{
			PrintMessage("Result Complete RewardedVideoAd with ad tag : "+adTag);
		};
		HeyzapHandler.Instance.OnRewardedVideoAdResultIncomplete+= (adTag) => 
		{
			PrintMessage("Result Incomplete RewardedVideoAd with ad tag : "+adTag);
		};

		HeyzapHandler.Instance.OnInterstitialAdAvailable+= (adTag) => 
		{
			PrintMessage("Preloaded InterstitialAd with ad tag : "+adTag);
		};
		HeyzapHandler.Instance.OnRewardedVideoAdAvailable+= (adTag) => 
		{
			PrintMessage("Preloaded RewardedVideoAd with ad tag : "+adTag);
		};

		HeyzapHandler.Instance.OnBannerAdError+= (adTag) => 
		{
			PrintMessage("Error BannerAd with ad tag : "+adTag);
		};
		HeyzapHandler.Instance.OnBannerAdLoaded+= (adTag) => 
		{
			PrintMessage("Loaded BannerAd with ad tag : "+adTag);
		};
	}

	/// <summary>
	/// RemoveListener matches the same method-group delegates added in Start, so each button loses
	/// only its own listener.
	/// </summary>
	void OnDestroy()
	{
		if(_showInterstitialButton!=null)
		{
			_showInterstitialButton.onClick.RemoveListener(ShowInterstitial);
		}

		if(_showRewardedVideoButton!=null)
		{
			_showRewardedVideoButton.onClick.RemoveListener(ShowRewardedVideo);
		}

		if(_showBannerButton!=null)
		{
			_showBannerButton.onClick.RemoveListener(ShowBanner);
		}

		if(_hideBannerButton!=null)
		{
			_hideBannerButton.onClick.RemoveListener(HideBanner);
		}

		if(_preloadInterstitialButton!=null)
		{
			_preloadInterstitialButton.onClick.RemoveListener(PreloadInterstitial);
		}

		if(_preloadRewardedVideoButton!=null)
		{
			_preloadRewardedVideoButton.onClick.RemoveListener(PreloadRewardedVideo);
		}

		if(_isInterstitialAvailableButton!=null)
		{
			_isInterstitialAvailableButton.onClick.RemoveListener(IsInterstitialAvailable);
		}

		if(_isRewardedVideoAvailablelButton!=null)
		{
			_isRewardedVideoAvailablelButton.onClick.RemoveListener(IsRewardedVideoAvailable);
		}
	}

	#endregion

	#region Printer

	private void PrintMessage(string message)
	{
		// A null message returns before any label is taken from the pool or recycled.
		if(message == null)
		{
			return;
		}

		GameObject messageObject = null;
		if(_pool.Count > 0)
		{
			messageObject = _pool.Dequeue();
		}

		// With _limit 20, the pool starts with 25 labels. After 20 messages, the pool holds 5 and
		// 20 labels are visible. On the 21st message one spare is taken (4 left), the oldest
		// visible label returns to the pool (5 again), and the new label joins the visible queue,
		// which stays at 20.
		if(_available.Count >= _limit)
		{
			GameObject oldLabel = _available.Dequeue();
			oldLabel.SetActive(false);
			oldLabel.transform.SetParent(transform);
			_pool.Enqueue(oldLabel);
		}

		// If the pool was empty, no label is taken and the message is dropped, though the
		// recycling above has already run.
		if(messageObject != null)
		{
			Text label = messageObject.GetComponent<Text>();
			// Without a Text component the label is still shown, but its text is left unchanged.
			if(label != null)
			{
				label.text = message;
			}
			messageObject.SetActive(true);
			messageObject.transform.SetParent(_contentParent);
			_available.Enqueue(messageObject);
		}
	}

	#endregion

	#region Heyzap API Test

	public void ShowInterstitial()
	{
		HeyzapHandler.Instance.ShowInterstitialAd();
	}

	public void ShowRewardedVideo()
	{
		HeyzapHandler.Instance.ShowRewardedVideoAds();
	}

	public void ShowBanner()
	{
		HeyzapHandler.Instance.ShowBannerAd(HeyzapHandler.BannerPosition.Top, null);
	}

	public void HideBanner()
	{
		HeyzapHandler.Instance.HideBannerAd();
	}

	public void PreloadInterstitial()
	{
		HeyzapHandler.Instance.PreloadInterstitialAd();
	}

	public void PreloadRewardedVideo()
	{
		HeyzapHandler.Instance.PreloadRewardedVideoAd();
	}

	public void IsInterstitialAvailable()
	{
		bool result = HeyzapHandler.Instance.IsInterstitialAvailable();
		// String concatenation formats the bool as "True" or "False".
		PrintMessage("IsInterstitialAvailable : "+result);
	}

	public void IsRewardedVideoAvailable()
	{
		bool result = HeyzapHandler.Instance.IsRewardedVideoAvailable();
		PrintMessage("IsRewardedVideoAvailable : "+result);
	}

	#endregion
}
