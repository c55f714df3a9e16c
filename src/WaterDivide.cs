/*
 * Enemy that splits into five WaterSlem when killed and re-forms from the surviving pieces six
 * seconds later. It does this at most twice before dying for good. Death counts revivals in
 * timeRevive and routes to OnDivide, which gives each piece a fifth of lastHealth. MergeSlem
 * removes the live pieces and calls SetDivide, with health scaled by how many survived. The DIVIDE
 * state keeps DoUpdate from killing the empty body again in between.
 */
using UnityEngine;
using System.Collections; 

public class WaterDivide : WaterSmall
{ 
    public GameObject shadow;

    WaterSlem[] waterSlem;

    public Animator merge;  
    int lastHealth; 

    public int timeRevive; 

    float originalArmor;

    public override void Init(string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
    {
        base.Init(pathName, aData, index, includeCoin);
        waterSlem = new WaterSlem[5];
        merge.gameObject.SetActive(false);
        // lastHealth is the total that gets shared among the pieces at the next split.
        lastHealth = unitBody.healthMax;
        originalArmor = unitBody.armor;
		timeRevive = 0;
    }  

    public void SetDivide(int _health, int _timeRevive)
    { 
        // Resets health and target, then picks SWIM or MOVE from inWater so the restored body
        // matches the ground it stands on.
        unitBody.Health = _health;
		lastHealth = _health;
        unitBody.healthBar.parent.gameObject.SetActive(true);
        timeRevive = _timeRevive;
        target = null;
		if (inWater)
		{
			anim.gameObject.SetActive(false);
			waterBody.gameObject.SetActive(true);
			State = STATE.SWIM;
		}
		else
		{
			anim.gameObject.SetActive(true);
			waterBody.gameObject.SetActive(false);
			State = STATE.MOVE;
		}
    }

    protected override void OnChangeState()
    {
        base.OnChangeState();
        shadow.SetActive(State != STATE.DEATH && State != STATE.SWIM && State != STATE.DIVIDE);
        if (State == STATE.DEATH)
        {
			anim.gameObject.SetActive(false);
			waterBody.SetActive(false);
            MyPool.SpawnObj("World2", "DivideDie", transform.position, Quaternion.identity);
        }

        if (State == STATE.SWIM)
        {
            unitBody.armor = 0.2f;
        }
        else
        {
            unitBody.armor = originalArmor;
        }
    }

    public override void DoUpdate()
    { 
        switch (State)
        {
            case STATE.MOVE: OnMoveUpdate();
                break;
            case STATE.ATTACK: OnAttackUpdate();
                break;
            case STATE.STUN: OnStunUpdate();
                break;
            case STATE.SWIM: OnSwimUpdate();
                break;
        }

        // Runs its own state switch and health check. DIVIDE and DEATH are excluded, so a split
        // body at zero health is not killed again while its pieces are out.
        if (unitBody.Health <= 0 && State != STATE.DIVIDE && State != STATE.DEATH)
        {
            Death(null);
        }
    }

    public override void Death(UnitBody aBody = null)
    {
        // timeRevive values 0 and 1 lead to a split, so the third death is final.
        if (timeRevive < 2)
        {
			timeRevive++;
            State = STATE.DIVIDE;
            OnDivide(); 
        }
        else
        {
            base.Death(aBody);
         }
    }

    void OnDivide()
    {
		anim.gameObject.SetActive(false);
		waterBody.gameObject.SetActive(false);
        GetComponent<Collider2D>().enabled = false; 
        for (int i = 0; i < waterSlem.Length; i++)
        { 
            waterSlem[i] = MyPool.SpawnObj("Enemy", EnemyData.ENEMY_TYPE.WATER_SLEM.ToString(), centerPoint.position, Quaternion.identity).GetComponent<WaterSlem>();
            Vector3 moveP = transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
            // The first Init sets the path progress with no coin. The second sets the start point,
            // health and landing spot. Example: lastHealth 500 gives each piece 100.
            waterSlem[i].Init(pathName, null, path.CurrentIndex, false);
            waterSlem[i].Init(transform.position, lastHealth / 5, moveP);
        } 
        StartCoroutine(MergeSlem());
    }

    IEnumerator MergeSlem()
    {
        yield return new WaitForSeconds(6f);
        int count = 0;
        for (int i = 0; i < waterSlem.Length; i++)
        {
            if (waterSlem[i].IsDeath() == false && waterSlem[i].gameObject.activeInHierarchy)
            {
                WaveManager.Instance.listEnemies.Remove(waterSlem[i]);
                waterSlem[i].Deactive();
                count++;
            }
        }
        if (count > 0)
        {
            merge.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            merge.gameObject.SetActive(false);

            // Example: lastHealth 500 with 3 survivors gives 3 * 500 / 10 = 150, half of the 300
            // the survivors started with.
            int health = count * lastHealth / 10;
            SetDivide(health, timeRevive);
            GetComponent<Collider2D>().enabled = true;
        }
        else
        {
            // With no survivors, timeRevive 3 forces Death past the split branch.
            timeRevive = 3;
            Death();
        }
    } 
}
