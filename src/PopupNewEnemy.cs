/*
 * Popup that introduces a newly met enemy type. Init pauses the game by setting the time scale to
 * 0, scales and fades the panel in, and fills the icon and texts from the type name. OnClose
 * restores the time scale that Init saved and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNewEnemy : MonoBehaviour
{
    public CanvasGroup popup;
    public Image icon;
    public Text title;
    public Text des1;
    public Text des2;
    public EnemyData.ENEMY_TYPE type;

    private int step = 0;
    private float lastTimeScale;

    public void Init(EnemyData.ENEMY_TYPE aType)
    {
        gameObject.SetActive(true);
        lastTimeScale = Time.timeScale;
        Time.timeScale = 0;
        type = aType;
        gameObject.SetActive(true);
        // These tweens ignore the time scale, so they still play while the game is paused.
        LeanTween.scale(popup.GetComponent<RectTransform>(), new Vector3(1, 1, 1), 0.3f).setIgnoreTimeScale(true);
        LeanTween.value(0, 1, 0.3f).setOnUpdate(delegate (float value) {
            popup.alpha = value;
        }).setIgnoreTimeScale(true);
        icon.sprite = Resources.Load<UnityEngine.U2D.SpriteAtlas>("WikiImages").GetSprite(type.ToString());
        // The localization keys are the type name plus _title, _des and _des1.
        title.text = "New enemy: " + CustomLocalization.Get(type.ToString() + "_title");
        des1.text = CustomLocalization.Get(type.ToString() + "_des");
        des2.text = " " + CustomLocalization.Get(type.ToString() + "_des1");
    }

    public void OnClose()
    {
        Time.timeScale = lastTimeScale;
        gameObject.SetActive(false);
        popup.alpha = 0;
    }
}
