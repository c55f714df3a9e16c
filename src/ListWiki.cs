using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Wiki list singleton: keeps the selected tower and enemy buttons and the wiki sprite atlas,
/// and fills the buttons placed under it. listItems[0] is the tower detail panel and
/// listItems[1] the enemy detail panel.
/// </summary>
public class ListWiki : MonoBehaviour
{
	public static ListWiki instance;

	public GameObject[] listItems;
	public SpriteAtlas wikiImage;

	public ButtonWikiTower selected;
	public ButtonWikiEnemy selectedEnemy;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Each button keeps the type and level set on it in the scene; Init loads its sprite and lock
	/// state.
	/// </summary>
	void Start()
	{
		ButtonWikiTower[] towers = GetComponentsInChildren<ButtonWikiTower>(true);
		for (int i = 0; i < towers.Length; i++)
		{
			towers[i].Init(towers[i].type, towers[i].towerLevel);
		}
		ButtonWikiEnemy[] enemies = GetComponentsInChildren<ButtonWikiEnemy>(true);
		for (int i = 0; i < enemies.Length; i++)
		{
			enemies[i].Init(enemies[i].type);
		}
	}
}
