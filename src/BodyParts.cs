/*
 * Replaces a character's face with a given texture by hiding the listed parts, handing the texture
 * to the face material and switching off a mesh renderer near the face.
 */
using UnityEngine;

public class BodyParts : MonoBehaviour {
	public Transform[] HideParts;
	public SpriteRenderer Face;
	public Transform Hand;

	const int standardWidth = 706;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ChangeFace(Texture2D tex)
	{
		// A null texture leaves every part untouched.
		if (tex == null) {
			return;
		}

		for (int i = 0; i < HideParts.Length; i++)
		{
			HideParts [i].gameObject.SetActive (false);
		}
			
		Debug.Log (tex.width + " * " + tex.height);
		Face.material.SetTexture ("_FaceTex", tex);
		// Takes the first MeshRenderer found under the face's parent, including the parent itself.
		Face.transform.parent.GetComponentInChildren<MeshRenderer> ().enabled = false;
	}
}
