/*
 * Plays water_in and water_out as WaveManager's timer passes each threshold in timeIn and timeOut;
 * each list keeps its own index, so every threshold fires once, in array order, at most one per
 * frame.
 */
using UnityEngine;

public class WaterWave : MonoBehaviour {
	public Animator anim;

	public float[] timeIn;

	public float[] timeOut;

	private int indexIn;

	private int indexOut;

	private void Update() {
		if (WaveManager.Instance == null) {
			return;
		}
		if (indexIn < timeIn.Length) {
			if (WaveManager.Instance.TimeCount > timeIn[indexIn]) {
				anim.Play("water_in");
				indexIn++;
			}
		}
		if (indexOut < timeOut.Length && WaveManager.Instance.TimeCount > timeOut[indexOut]) {
			anim.Play("water_out");
			indexOut++;
		}
	}
}
