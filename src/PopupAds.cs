/*
 * Reward-ad popup. Init sets the icon and offer text for one ad type and logs an analytics event.
 * OnClickAds hides the popup and plays a rewarded video whose callback grants the matching reward;
 * OnCancelAds hides it and logs the cancel. The ad type stored by Init is used by both buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAds : MonoBehaviour {
    private Guiderlevel4.ADS_TYPE adsType;

    public Text textAds;
    public Image iconAds;

    public void Init(Guiderlevel4.ADS_TYPE _adsType, Sprite icon) {
        adsType = _adsType;
        iconAds.sprite = icon;
        switch (adsType) {
            case Guiderlevel4.ADS_TYPE.GEM:
                textAds.text = "Watch a short video and get 500";
                break;
            case Guiderlevel4.ADS_TYPE.OIL:
                textAds.text = "Watch a short video and get 150";
                break;
            case Guiderlevel4.ADS_TYPE.HERO_EXP:
                textAds.text = "Watch a short video and get x2 hero exprience boost";
                break;
            case Guiderlevel4.ADS_TYPE.HEART:
                textAds.text = "Watch a short video and get 3";
                break;
        }
        Constant.LogAnalytics(Application.loadedLevelName, "click", "linh vat");
    }

    public void OnClickAds() {
        gameObject.SetActive(false);
        // Rewards are given only inside the callback passed to ShowRewardVideo. They are 500 gems,
        // 150 coins for OIL, the hero experience flag, or DecreaseHeart with -3 for the 3 hearts
        // offered.
        AdManager.ShowRewardVideo(() => {
            switch (adsType) {
                case Guiderlevel4.ADS_TYPE.GEM:
                    CoinManager.GetInstance().Gem += 500;
                    break;
                case Guiderlevel4.ADS_TYPE.OIL:
                    CoinManager.GetInstance().Coin += 150;
                    break;
                case Guiderlevel4.ADS_TYPE.HERO_EXP:
                    ButtonGameItem.instance.isExpBuff = true;
                    break;
                case Guiderlevel4.ADS_TYPE.HEART:
                    GameManager.instance.DecreaseHeart(-3);
                    break;
            }
        });
        // This success event is logged right after the video is requested, outside the reward
        // callback.
        Constant.LogAnalytics(Application.loadedLevelName, "watch_" + adsType, "success");
    }

    public void OnCancelAds() {
        gameObject.SetActive(false);
        Constant.LogAnalytics(Application.loadedLevelName, "watch_" + adsType, "cancel");
    }
}
