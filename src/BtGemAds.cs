/*
 * Shows a rewarded video when an ad is ready, and grants 150 gems once the reward is given.
 */
using UnityEngine;

public class BtGemAds : MonoBehaviour {

	public void OnClickAds()
	{
		if (AdManager.IsReady ()) {
			AdManager.ShowRewardVideo (() => {
				CoinManager.instance.Gem += 150;
				GemRoom.instance.gemText.Init (150);
			});
		}
	}
}
