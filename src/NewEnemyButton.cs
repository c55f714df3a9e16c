/*
 * A button that plays its open animation on Init. On click it plays the close animation, hides
 * itself half a second later and opens the game's new-enemy popup for the stored type. Init must
 * run first, because it fetches the Animator.
 */
using UnityEngine;

public class NewEnemyButton : MonoBehaviour
{
    Animator anim;
    EnemyData.ENEMY_TYPE enemyType;
    public void Init(EnemyData.ENEMY_TYPE aType) {
        anim = GetComponent<Animator>();
        anim.Play("IndicatorOpen");
        enemyType = aType;
    }

    public void OnClick() {
        anim.Play("IndicatorClose");
        Invoke("Hide", 0.5f);
        GameManager.instance.newEnemyPopup.Init(enemyType);
    }

    void Hide() {
        gameObject.SetActive(false);
    }
}
