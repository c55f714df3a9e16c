/*
 * Holds test settings and an enemy data list, with a price lookup by enemy type and a
 * Resources-and-XML loader matching the endless generator's.
 */
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class WaveTest : MonoBehaviour
{

	public bool test;
	public int testWave;
	public int healthTest = 20;

	private List<EnemyData> enemyList = new List<EnemyData> ();

	private void Awake()
	{
	}

	/// <summary>
	/// Returns the price of the first entry of that type, or 0 after logging when the list has
	/// none.
	/// </summary>
	private int GetBountyValueMonster (EnemyData.ENEMY_TYPE typeEnemy) 
	{
		foreach (var monster in enemyList) 
		{
			if (monster.type == typeEnemy) 
			{
				return monster.price;
			}
		}

		Debug.Log ("Don't find data enemy!");
		return 0;
	}

	/// <summary>
	/// Loads towerdata, enemydata or herodata from Resources according to T and deserializes the
	/// text as List&lt;T&gt;; any other T leaves the text empty.
	/// </summary>
	private List<T> LoadData<T>() {
		string xml = string.Empty;
		string pathTowers = "Datas/towerdata";
		string pathEnemy = "Datas/enemydata";
		string pathHero = "Datas/herodata";
		if (xml == string.Empty)
		{
			TextAsset textAsset = null;
			if (typeof(T) == typeof(TowerData))
			{
				textAsset = (TextAsset)Resources.Load(pathTowers, typeof(TextAsset));
			}
			else if (typeof(T) == typeof(EnemyData))
			{
				textAsset = (TextAsset)Resources.Load(pathEnemy, typeof(TextAsset));
			}
			else if (typeof(T) == typeof(HeroData))
			{
				textAsset = (TextAsset)Resources.Load(pathHero, typeof(TextAsset));
			}

			if (textAsset != null)
			{
				xml = textAsset.text;
			}
		}
		List<T> listData = new List<T>();
		var serializer = new XmlSerializer(typeof(List<T>));
		using (var reader = new StringReader(xml))
		{
			listData = (List<T>)serializer.Deserialize(reader);
		}
		return listData;
	}
}
