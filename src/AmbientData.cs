/*
 * Declares an empty class marked serializable for Unity serialization.
 */
using UnityEngine;

[System.Serializable]
public class AmbientData
{
	
}
