/*
 * Runs a dropped bomb. Drop stores the damage and tweens the object down to local y -0.3. If it
 * lands inside a collider tagged Water, it spawns a splash, swaps to the floating sprite and
 * follows path6 each frame; otherwise it explodes at once. The trigger callbacks keep isWater
 * current, and OnExplosion resets position, sprite and scale.
 */
using UnityEngine;

public class FloatBoom : MonoBehaviour 
{
    public Vector3 currentPosition;

    public Sprite[] boomSprite;
    private SpriteRenderer image;
    private FollowingPath aPath;
    private bool isWater;
    private bool isDroped;
    private int damage;
	// Use this for initialization
	void Start () 
    {
        image = GetComponent<SpriteRenderer>();
        image.sprite = boomSprite[0];
        currentPosition = transform.position;
        aPath = GetComponent<FollowingPath>();
	}
	
    public void Drop(int pdamage)
    {
        damage = pdamage;
        LeanTween.moveLocalY(gameObject, -0.3f, 0.3f).setOnComplete(OnDropCompleted);
    }

    void OnDropCompleted()
    {
        if(isWater)
        {
            isDroped = true;
            MyPool.SpawnObj("World2", "WaterExplode", transform.position + Vector3.up * -0.4f, Quaternion.identity);
            // The landing position is saved and put back after aPath.Init, so the float starts
            // where it landed.
            Vector3 landedPosition = transform.position;
            image.sprite = boomSprite[1];
            aPath.Init("path6", 30);
            transform.position = landedPosition;
        }
        else
        {
            OnExplosion();
        }
    }
	// Update is called once per frame
	void Update () 
    {
	    if(isDroped)
        {
            if(isWater)
            {
                aPath.Move(0.3f);
            }
            else
            {
                // A floating bomb that leaves the water explodes on the next frame.
                OnExplosion();
            }
        }
	}

    void OnExplosion()
    {
        Transform explosion = MyPool.SpawnObj("Bullets", "CanonBoomExplosion");
        explosion.position = transform.position + Vector3.up * -0.2f;
        explosion.GetComponent<Explosion>().Init(damage, false, 1f);
        isDroped = false;
        transform.position = currentPosition;
        image.sprite = boomSprite[0];
        // Zero scale makes the bomb invisible; position and sprite are reset so the same object
        // can be dropped again.
        transform.localScale = Vector3.zero;
    }

    void OnInWater()
    {
        isWater = true;
    }

    void OnOutWater()
    {
        isWater = false;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "Water")
        {
            OnInWater();
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "Water")
        {
            OnOutWater();
        }
    }
}
