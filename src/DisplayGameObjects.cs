/*
 * Shows one child of this object by index, and finds an object's index among its siblings by name.
 */
using UnityEngine;

public class DisplayGameObjects : MonoBehaviour
{
	public void ChangeDisplayWithIndex(int index)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			// Only the child at index stays active; an out-of-range index hides every child.
			child.gameObject.SetActive(index == i);
		}
	}

	public static int GetIndexInParent(GameObject go)
	{
		// Matches on name, so duplicate names resolve to the earliest sibling. With no match the
		// result stays 0, the same as for the first child.
		int result = 0;
		for (int i = 0; i < go.transform.parent.childCount; i++)
		{
			if (go.name == go.transform.parent.GetChild(i).name)
			{
				result = i;
				break;
			}
		}
		return result;
	}
}
