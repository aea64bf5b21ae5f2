using UnityEngine;

public class DecorationContainer : MonoBehaviour
{
	private void Start()
	{
	}

	public void RefreshChildZPosition()
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Transform child = base.transform.GetChild(i);
			Vector3 position = child.position;
			position.z = base.transform.position.z - (float)i * 0.001f;
			child.position = position;
		}
	}
}
