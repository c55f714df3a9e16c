/*
 * Acts as a stationary enemy. It initializes itself in Start with an empty path name, takes its
 * maximum health from the inspector field rather than from enemy data, and has no movement or
 * state-change behaviour.
 */
using UnityEngine;

public class Tentacle : EnemyBase
{
    public int health;
    void Start()
    {
        Init(string.Empty);
    }

    public override void Init(string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
    {
        if (target != null)
        {
            target = null;
        }
        enemyData = GameData.GetInstance().enemyDic[enemyType.ToString()];

        unitBody = GetComponent<UnitBody>();

        unitBody.Init(gameObject, enemyData.GetDamage(), enemyData.fireRate, health, 0f, 0f);

        this.pathName = pathName;
        State = STATE.MOVE;
        timeStun = 0;
        subtargetCount = 0;

        spawnCoin = includeCoin;
    }

    public override int PathIndex()
    {
        return 1;
    }

    public override int PointDistance()
    {
        return 1;
    }
    /// <summary>
    /// Only plays its clip; the base death handling is not called.
    /// </summary>
    public override void Death(UnitBody aBody)
    {
        anim.Play("thara");
    }

    protected override void OnMoveUpdate()
    {

    }

    protected override void OnChangeState()
    {
    }

}
