/*
 * Restacks a container's children in depth, each sibling 0.001 lower in z than the previous one.
 */
using UnityEngine;

public class DecorationContainer : MonoBehaviour
{
	private void Start()
	{
	}

	public void RefreshChildZPosition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			Vector3 position = child.position;
			position.z = transform.position.z - i * 0.001f;
			child.position = position;
		}
	}
}
