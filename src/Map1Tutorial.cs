using UnityEngine;

/// <summary>
/// Tutorial holder of Map1's intro (Intro1.tut); the intro's own steps carry the tutorial, so it
/// adds no behaviour.
/// </summary>
public class Map1Tutorial : MonoBehaviour
{
}
