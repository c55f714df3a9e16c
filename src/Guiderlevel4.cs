/*
 * Moves this object along a named path once the wave timer passes a start time, and offers a
 * randomly chosen ad reward on the way. Start picks the reward type and its icon, and picks a
 * random start time when startTime is negative. Update moves the object and hides it at the path's
 * end. While an ad is ready and the object has not been tapped, a dialog is shown. Tapping the
 * object while that dialog is active opens the ad popup with the chosen type and icon.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class Guiderlevel4 : MonoBehaviour
{
    /// <summary>
    /// MAX is a count sentinel: Start draws from 0 up to but not including it, so adsSpr needs one
    /// sprite for each of the other values, in this order.
    /// </summary>
    public enum ADS_TYPE
    {
        OIL,
        HERO_EXP,
        GEM,
        HEART,
        MAX,
    }

    public float startTime;
    public string path = "linhvat0";
    private FollowingPath pathFollower;
    public GameObject popupAds;
    public GameObject dialog;
    public Sprite[] adsSpr;

    public SpriteRenderer icon;
    ADS_TYPE adsType;
    private bool isTouch;
    // Use this for initialization
    void Start()
    {
        pathFollower = GetComponent<FollowingPath>();
        pathFollower.Init(path, 0);
        adsType = (ADS_TYPE)Random.Range(0, (int)ADS_TYPE.MAX);
        icon.sprite = adsSpr[(int)adsType];
        if (startTime < 0)
        {
            // With int arguments the upper bound is exclusive, so the start time falls between 100
            // and 299.
            startTime = Random.Range(100, 300);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Movement waits until the wave timer exceeds startTime, then advances by 0.7 per Move
        // call each frame.
        if (WaveManager.Instance.TimeCount > startTime)
        {
            if (!pathFollower.IsEndPoint())
            {
                pathFollower.Move(0.7f);
            }
            else
            {
                // Deactivating the object also runs OnDisable, which unsubscribes the tap handler.
                gameObject.SetActive(false);
            }
        }
        // This runs every frame, whatever the timer says; once a tap sets isTouch, the dialog is
        // no longer re-shown.
        if (CanShowAds() && !isTouch)
        {
            dialog.SetActive(true);
        }
    }

    void OnEnable()
    {
        EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
    }

    void EasyTouch_On_SimpleTap(Gesture gesture)
    {
        // A tap counts only while the dialog is showing and the picked object is this one.
        if (dialog != null && dialog.activeInHierarchy && gesture.pickedObject != null && gesture.pickedObject == gameObject)
        {
            isTouch = true;
            // Turning off the collider stops this object from being picked by later taps.
            GetComponent<Collider2D>().enabled = false;
            if (popupAds != null)
            {
                popupAds.GetComponent<PopupAds>().Init(adsType, icon.sprite);
                popupAds.SetActive(true);
                dialog.SetActive(false);
            }
        }
    }

    bool CanShowAds()
    {
        return AdManager.IsReady() && dialog != null;
    }

    void OnDisable()
    {
        EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
    }

    /// <summary>
    /// Removing a handler that is not subscribed has no effect on a C# event, so repeating this
    /// after OnDisable changes nothing.
    /// </summary>
    void OnDestroy()
    {
        EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
    }
}
