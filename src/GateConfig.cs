/*
 * Inspector-editable pairing of a gate type with a priority from 1 to 10.
 */
using UnityEngine;

[System.Serializable]
public struct GateConfig  {
	public TypeGate typeGate;

	[Range(1,10)]
	public int priority;
}
