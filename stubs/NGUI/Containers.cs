// Stand-in for NGUI's widget containers (UIGrid, UIButton; NGUI not rebuilt): buttons only exist as types; an enabled UIGrid lays its active children out in one row on its next Update and switches itself off.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	void Update()
	{
		Reposition();
		enabled = false;
	}

	/// <summary>
	/// Places the active children left to right, cellWidth apart, in child order.
	/// </summary>
	private void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			child.localPosition = new Vector3(index * cellWidth, 0f, child.localPosition.z);
			index++;
		}
	}
}
