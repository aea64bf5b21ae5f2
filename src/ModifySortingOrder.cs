/*
 * Copies the configured sorting layer and order onto this object's renderer once at start, in the
 * editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ModifySortingOrder : MonoBehaviour 
{
	public int sortingOrder;
	public string sortingLayerName="Default";

	// Use this for initialization
	void Start () 
	{
		Renderer renderer=GetComponent<Renderer>();
		if(renderer!=null)
		{
			renderer.sortingLayerName=sortingLayerName;
			renderer.sortingOrder=sortingOrder;
		}
	}
}
