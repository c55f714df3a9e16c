/*
 * Shows an egg that idles and plays its break animation after 1.5 s. SpawnEnemy then creates a
 * fast sand enemy on the stored path and index, passes false for includeCoin, and adds it to the
 * wave list.
 */
using UnityEngine;

public class SandEgg : MonoBehaviour {

	public Animator anim;
	string path;
	int index;


	public void Init(string pPath, int pIndex)
	{
		path = pPath;
		index = pIndex;
		anim.Play ("idle");
		Invoke ("Break", 1.5f);
	}

	void Break()
	{
		anim.Play ("break");
	}

	void SpawnEnemy()
	{
		var spawn = MyPool.SpawnObj ("Enemy", EnemyData.ENEMY_TYPE.SAND_FAST.ToString(), transform.position, Quaternion.identity);
		spawn.GetComponent<EnemyBase> ().Init (path, null, index, false);
		spawn.position = transform.position;
		WaveManager.Instance.listEnemies.Add(spawn.GetComponent<EnemyBase>());
	}
}
