/*
 * Destroys its own GameObject as soon as Awake runs.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	public void Awake()
	{
		Destroy (gameObject);
	}
}
