/*
 * Shows an enemy's stats in a panel when an enemy is tapped. On each touch release, the screen
 * point becomes a world point. The first collider tagged Enemy there is looked up in GameData's
 * enemy table by type name. InitEnemyInfo fills the texts, slides the panel to y -60 and restarts
 * a 5 s timer that slides it back to -110.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class GameInfo : MonoBehaviour
{

    public static GameInfo instance;

    public GameObject enemyInfo;

    public Image enemyIcon;
    public Text textEnemyAttack;
    public Text textEnemyArmor;
    public Text textEnemySpeed;
    public Text textEnemyHeath;
    public Text textEnemySkull;
    public SpriteAtlas enemyAtlas;
    private bool isOpen;
    // Use this for initialization
    void Start()
    {
        instance = this;
    }

    void OnEnable()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;
    }
    void EasyTouch_On_TouchUp(HedgehogTeam.EasyTouch.Gesture gesture)
    {
        Vector3 touchPos = Camera.main.ScreenToWorldPoint(gesture.position);
        // A 0.01 radius circle acts as a point test; only the first Enemy-tagged hit is used, even
        // when it has no EnemyBase.
        Collider2D[] listCols = Physics2D.OverlapCircleAll(touchPos, 0.01f);
        foreach(Collider2D col in listCols)
        {
            if(col.tag =="Enemy")
            {
                EnemyBase enemy = col.GetComponent<EnemyBase>();
                if(enemy != null)
                {
                    EnemyData eData = GameData.GetInstance().enemyDic[enemy.enemyType.ToString()];
                    InitEnemyInfo(eData);
                }
                break;
            }
        }
    }
    void OnDestroy()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
    }
    void OnDisable()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
    }

    public void InitEnemyInfo(EnemyData aData)
    {
        textEnemyAttack.text = aData.minDamage.ToString()+"~"+aData.maxDamage.ToString();
        textEnemyHeath.text = aData.health.ToString();
        textEnemySpeed.text = Constant.GetSpeedStatus(aData.velocity);
        textEnemyArmor.text = Constant.GetArmorStatus(aData.physicArmor);
        textEnemySkull.text = aData.skull.ToString();
        enemyIcon.sprite = enemyAtlas.GetSprite(aData.type.ToString());
        // Cancelling any pending Hide means repeated taps keep the panel open for 5 s after the
        // last tap.
        CancelInvoke();
        Invoke("Hide", 5);
        if(!isOpen)
        {
            isOpen = true;
            LeanTween.moveLocalY(gameObject, -60, 0.3f);
        }
    }

    void Hide()
    {
        isOpen = false;
        LeanTween.moveLocalY(gameObject, -110f, 0.3f);
    }
}
