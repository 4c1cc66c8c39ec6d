/*
 * Component that only holds a public list of PoolData entries and has no behavior of its own.
 */
using UnityEngine;

public class PoolVisualizer : MonoBehaviour
{
	public System.Collections.Generic.List<PoolData> allPoolData = new System.Collections.Generic.List<PoolData>();
	
	public PoolVisualizer()
	{
	}
}
