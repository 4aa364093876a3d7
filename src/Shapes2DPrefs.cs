/*
 * ScriptableObject asset holding one float, pixelsPerUnit, which starts at 100.
 */
using UnityEngine;
using Shapes2D;

public class Shapes2DPrefs : ScriptableObject
{
	public float pixelsPerUnit = 100f;
}
