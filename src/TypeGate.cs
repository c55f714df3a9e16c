/*
 * Five gate labels, A to E, with explicit values 0 to 4.
 */
using UnityEngine;

public enum TypeGate
{
	A = 0,
	B = 1,
	C = 2,
	D = 3,
	E = 4
}
