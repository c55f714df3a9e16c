using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Rewarded video ads. The ad is loaded on first use and again after each one closes; the
/// callback given to ShowRewardVideo runs only when the viewer is rewarded.
/// </summary>
public static class AdManager
{
	const string rewardVideoId = "reward_video";

	static RewardBasedVideoAd rewardVideo;
	static Action onRewarded;

	static RewardBasedVideoAd RewardVideo
	{
		get
		{
			if (rewardVideo == null)
			{
				rewardVideo = RewardBasedVideoAd.Instance;
				rewardVideo.OnAdFailedToLoad += HandleFailedToLoad;
				rewardVideo.OnAdRewarded += HandleRewarded;
				rewardVideo.OnAdClosed += HandleClosed;
				RequestRewardVideo();
			}
			return rewardVideo;
		}
	}

	public static bool IsReady()
	{
		return RewardVideo.IsLoaded();
	}

	/// <summary>
	/// With no ad loaded nothing is shown and the callback never runs.
	/// </summary>
	public static void ShowRewardVideo(Action onDone)
	{
		if (RewardVideo.IsLoaded())
		{
			onRewarded = onDone;
			rewardVideo.Show();
		}
	}

	static void RequestRewardVideo()
	{
		rewardVideo.LoadAd(new AdRequest.Builder().Build(), rewardVideoId);
	}

	static void HandleFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("Reward video failed to load: " + args.Message);
	}

	static void HandleRewarded(object sender, Reward args)
	{
		Action callback = onRewarded;
		onRewarded = null;
		if (callback != null)
			callback();
	}

	static void HandleClosed(object sender, EventArgs args)
	{
		onRewarded = null;
		RequestRewardVideo();
	}
}
