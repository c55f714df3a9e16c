/*
 * Animates a pooled drone that carries a health or oil item toward the matching HUD icon. Init
 * sets the icon, a half scale and the type. Update then grows the drone to full scale and eases it
 * toward that icon, and Disappear plays the exit animation and grants the reward. Deactive hands
 * it back to the "Effects" pool.
 */
using UnityEngine;

public class Drone : MonoBehaviour {
    public Sprite[] iconItem;
	public SpriteRenderer sprItem;

	bool isDone;
    ShopItem.ITEM_TYPE itemType;

	public void Init(ShopItem.ITEM_TYPE pType) {
		GetComponent<Animator>().Play("fly");
		isDone = false;
        // iconItem[0] is the health icon and iconItem[1] the oil icon; other types keep whatever
        // sprite was set before.
        switch (pType)
        {
            case ShopItem.ITEM_TYPE.HEALTH:
                sprItem.sprite = iconItem[0];
                break;
            case ShopItem.ITEM_TYPE.OIL:
                sprItem.sprite = iconItem[1];
                break;
        }
		transform.localScale = new Vector3(.5f, .5f, 1);
		itemType = pType;
	}

	void Update() {
		// Disappear sets isDone, so Update stops here and cannot call Disappear again and grant a
		// second reward.
		if (isDone) {
			return;
		}
		switch (itemType) {
			case ShopItem.ITEM_TYPE.HEALTH:
				transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1, 1, 1), Time.deltaTime);
				// Moves 2*deltaTime of the remaining distance per frame, about 3% at 60 fps, so
				// arrival within 0.1 units takes a couple of seconds.
				transform.position = Vector3.Lerp(transform.position, GameManager.instance.heartIcon.transform.position, 2 * Time.deltaTime);
				
				if(Vector2.Distance(transform.position, GameManager.instance.heartIcon.transform.position) < 0.1f) {
					Disappear();
				}
				break;
			case ShopItem.ITEM_TYPE.OIL:
				transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1, 1, 1), Time.deltaTime);
				transform.position = Vector3.Lerp(transform.position, GameManager.instance.oilIcon.transform.position, 2 * Time.deltaTime);
				
				if(Vector2.Distance(transform.position, GameManager.instance.oilIcon.transform.position) < 0.1f) {
					Disappear();
				}
				break;
			default:
				break;
		}
	}

    public void Disappear() {
		isDone = true;
		GetComponent<Animator>().Play("disappear");
		switch (itemType) {
			case ShopItem.ITEM_TYPE.HEALTH:
				// Passes -5 to DecreaseHeart, while oil adds 500 coins.
				GameManager.instance.DecreaseHeart(-5);
				break;
			case ShopItem.ITEM_TYPE.OIL:
				CoinManager.GetInstance().Coin += 500;
				break;
			default:
				break;
		}
	}

	public void Deactive() {
		MyPool.DespawnObj("Effects", transform);
	}
}
