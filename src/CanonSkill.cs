/*
 * A component with empty Start and Update, so it adds no behaviour.
 */
using UnityEngine;

public class CanonSkill : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
