/*
 * Shows one wave slot: the atlas sprite named after the slot's enemy type, and the slot's count as
 * text.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class EnemyWaveInfo : MonoBehaviour 
{
    public Image imageEnemy;
    public Text textNumber;
    public SpriteAtlas atlasEnemy;
	// Use this for initialization
	public void Init (EnemySlot aSlot) 
    {
        imageEnemy.sprite = atlasEnemy.GetSprite(aSlot.type.ToString());
        textNumber.text = aSlot.number.ToString();
	}
}
