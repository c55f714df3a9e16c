using System;
using UnityEngine;

/// <summary>
/// Currencies: Coin is the oil of the running level, Gem the saved premium currency and GemGame
/// the gems earned in this level. One is made on first use in each scene and dies with it, so
/// Coin and GemGame start again with every level.
/// </summary>
public class CoinManager : MonoBehaviour
{
    static CoinManager _instance;

    public event Action OnCoinChanged;

    int coin;
    int gemGame;

    public static CoinManager instance {
        get {
            return GetInstance();
        }
    }

    /// <summary>
    /// Uses the CoinManager already in the scene if there is one, and otherwise creates one.
    /// </summary>
    public static CoinManager GetInstance()
    {
        if (_instance == null) {
            _instance = FindObjectOfType(typeof(CoinManager)) as CoinManager;
            if (_instance == null)
                _instance = new GameObject("CoinManager").AddComponent<CoinManager>();
        }
        return _instance;
    }

    /// <summary>
    /// Every assignment raises OnCoinChanged.
    /// </summary>
    public int Coin {
        get {
            return coin;
        }
        set {
            coin = value;
            if (OnCoinChanged != null)
                OnCoinChanged();
        }
    }

    /// <summary>
    /// Saved in pref "gem".
    /// </summary>
    public int Gem {
        get {
            return PlayerPrefs.GetInt("gem", 0);
        }
        set {
            PlayerPrefs.SetInt("gem", value);
        }
    }

    public int GemGame {
        get {
            return gemGame;
        }
    }

    /// <summary>
    /// Pays v coins if there are enough; otherwise nothing changes and false is returned.
    /// </summary>
    public bool SpendCoin(int v)
    {
        if (coin < v)
            return false;
        Coin -= v;
        return true;
    }

    /// <summary>
    /// Gems earned now count both in the saved total and in this level's GemGame.
    /// </summary>
    public void AddGem(int v)
    {
        Gem += v;
        gemGame += v;
    }
}
