/*
 * Runs the tower upgrade screen. It turns earned level stars plus bonus medals into points and
 * caches an upgrade level for each of seven tower types, mirroring what Constant stores. Awake
 * computes these values while the object is still active, and Start then hides it until Active
 * opens it through MapController. SetUpgradeLevel updates a cached level, persists it through
 * Constant and raises On_ChangeLevel. ResetPoint recomputes the points and uses SetUpgradeLevel to
 * zero every type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeRoom : MonoBehaviour
{
    int archerLevel = 0;
    int canonLevel = 0;
    int barrackLevel = 0;
    int laserLevel = 0;
    int reforcementLevel = 0;
    int rocketLevel = 0;
    int supportLevel = 0;

    public Text starTxt;
    public Text txtPoint;
    public Transform select;
    public static UpgradeRoom instance;
    public InfoUpgrade infoUpgrade;
	public Animator anim;
    public Text mapPoints;
	/// <summary>
	/// Static copy of Points that the setter keeps in step, so it can be read without an instance.
	/// </summary>
	public static int current_points;
	public delegate void OnChangeLevel(Constant.TOWER_TYPE pTypes, int level);
	/// <summary>
	/// Raised by SetUpgradeLevel after saving, with the type and its new level.
	/// </summary>
	public event OnChangeLevel On_ChangeLevel;
    int points = 0;
    /// <summary>
    /// Setting Points refreshes both labels and hides the map badge's parent when the value is 0 or
    /// less.
    /// </summary>
    public int Points
    {
        get { return points; }
        set
        {
            points = value;
            txtPoint.text = points.ToString();
            mapPoints.text = points.ToString();
            mapPoints.transform.parent.gameObject.SetActive(points > 0);
			current_points = points;
        }
    }

    private void Awake()
    {
        instance = this;
        int star = 0;
        // Sums the stars of levels 1 through 19. The "/90" after the sum is fixed text, not
        // derived from the loop; three stars on each of 10 levels shows 30/90.
        for (int i = 1; i < 20; ++i)
        {
            star += Constant.GetLevelStars(i);
        }
        starTxt.text = star.ToString("00") + "/90";
        Constant.LogUserProperty("Current_star", star.ToString());
        Points = star;

        // Points starts at stars plus bonus medals.
        Points += Constant.GetBonusMedal();
        archerLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.ARCHER);
        canonLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.CANON);
        barrackLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.BARRACK);
        laserLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.LASER);
        reforcementLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.REFORCEMENT);
        rocketLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.ROCKET);
        supportLevel = Constant.GetUpgradeLevel(Constant.TOWER_TYPE.SUPPORT);

        Constant.LogAnalytics("Upgrade Room", "information", "current_gun_level" + archerLevel, 0);
        Constant.LogAnalytics("Upgrade Room", "information", "current_cannon_level" + canonLevel, 0);
        Constant.LogAnalytics("Upgrade Room", "information", "current_barrack_level" + barrackLevel, 0);
        Constant.LogAnalytics("Upgrade Room", "information", "current_laser_level" + laserLevel, 0);
        Constant.LogAnalytics("Upgrade Room", "information", "current_reforcement_level" + reforcementLevel, 0);
        Constant.LogAnalytics("Upgrade Room", "information", "current_rocket_level" + rocketLevel, 0);
        Constant.LogAnalytics("Upgrade Room", "information", "current_support_level" + supportLevel, 0);
    }

    // Use this for initialization
    void Start()
    {
        // Hides the room after Awake has filled it, so it stays closed until Active is called.
        gameObject.SetActive(false);
    }

    public void Init()
    {

    }

    /// <summary>
    /// Returns the cached level; a type outside the seven listed cases gives 0.
    /// </summary>
    public int GetUpgradeLevel(Constant.TOWER_TYPE pType)
    {
        switch(pType)
        {
            case Constant.TOWER_TYPE.ARCHER:
                return archerLevel;
            case Constant.TOWER_TYPE.CANON:
                return canonLevel;
            case Constant.TOWER_TYPE.BARRACK:
                return barrackLevel;
            case Constant.TOWER_TYPE.LASER:
                return laserLevel;
            case Constant.TOWER_TYPE.REFORCEMENT:
                return reforcementLevel;
            case Constant.TOWER_TYPE.ROCKET:
                return rocketLevel;
            case Constant.TOWER_TYPE.SUPPORT:
                return supportLevel;
        }
        return 0;
    }

    public void SetUpgradeLevel(Constant.TOWER_TYPE pType, int level)
    {
        switch (pType)
        {
            case Constant.TOWER_TYPE.ARCHER:
                archerLevel = level;
                break;
            case Constant.TOWER_TYPE.CANON:
                canonLevel = level;
                break;
            case Constant.TOWER_TYPE.BARRACK:
                barrackLevel = level;
                break;
            case Constant.TOWER_TYPE.LASER:
                laserLevel = level;
                break;
            case Constant.TOWER_TYPE.REFORCEMENT:
                reforcementLevel = level;
                break;
            case Constant.TOWER_TYPE.ROCKET:
                rocketLevel = level;
                break;
            case Constant.TOWER_TYPE.SUPPORT:
                supportLevel = level;
                break;
        }
        // Saved for any type, even one that matched no case above, and listeners are told only
        // after saving.
        Constant.SetUpgradeLevel(pType, level);
        if (On_ChangeLevel != null)
            On_ChangeLevel(pType, level);
    }

    public void ResetPoint()
    {
        int star = 0;
        for (int i = 1; i < 20; ++i)
            star += Constant.GetLevelStars(i);

        starTxt.text = star.ToString("00") + "/90";
        Points = star;
        Points += Constant.GetBonusMedal();

        // Each type is zeroed through SetUpgradeLevel, so the reset is saved and On_ChangeLevel
        // fires once per type, seven times in all.
        archerLevel = 0;
        SetUpgradeLevel(Constant.TOWER_TYPE.ARCHER, 0);
        canonLevel = 0;
        SetUpgradeLevel(Constant.TOWER_TYPE.CANON, 0);
        barrackLevel = 0;
        SetUpgradeLevel(Constant.TOWER_TYPE.BARRACK, 0);
        laserLevel = 0;
        SetUpgradeLevel(Constant.TOWER_TYPE.LASER, 0);
        reforcementLevel = 0;
        SetUpgradeLevel(Constant.TOWER_TYPE.REFORCEMENT, 0);
        rocketLevel = 0;
        SetUpgradeLevel(Constant.TOWER_TYPE.ROCKET, 0);
        supportLevel = 0;
        SetUpgradeLevel(Constant.TOWER_TYPE.SUPPORT, 0);

       Constant.LogAnalytics("Upgrade Room", "reset", "reset skill at map " + MapController.instance.current_level, 0);

        SoundManager.PlaySound("touch");
    }

    public void Active()
    {
        // Registers as MapController's current popup; OnBack clears it only if it still points
        // here.
        MapController.instance.popup = gameObject;
        gameObject.SetActive(true);
        transform.localPosition = Vector3.zero;
        // Playing from time 0 makes the opening animation run each time the room opens.
        anim.Play("play", 0, 0.0f);
        Constant.LogAnalytics("Saga", "select", "upgrade room", 0);
        SoundManager.PlaySound("touch");
    }
    public void OnBack()
    {
        if (MapController.instance.popup == gameObject)
            MapController.instance.popup = null;
        gameObject.SetActive(false);
        // Besides being disabled, the room is moved 3000 units up; Active puts it back at the
        // origin.
        transform.localPosition = Vector3.up * 3000;
        SoundManager.PlaySound("touch");
    }
}
