using UnityEngine;

public class MakeChiken : GameUIController {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
