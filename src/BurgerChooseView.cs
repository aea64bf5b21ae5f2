/*
 * Tracks which burger button is selected, moves a highlight between the buttons and reveals the
 * next button on any choice.
 */
using UnityEngine;

public class BurgerChooseView : MonoBehaviour {

    private int _burgerId;

    public Transform[] btnBurgers;

    public Transform btnNext;

    public int burgerID
    {
        get { return _burgerId; }
        set { _burgerId = value; }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        CommonDef.Instance.HideObjByScale(btnNext);
    }

    public void OnClick(int id) 
    {
        AudioManager.Instance.PlaySoundEffect ("Sounds/Click button",1);

        // Child 0 of each button acts as its highlight. burgerID starts at 0, so the first click
        // clears button 0's highlight.
        btnBurgers[burgerID].GetChild(0).gameObject.SetActive(false);
        burgerID = id;

        btnBurgers[id].GetChild(0).gameObject.SetActive(true);
        CommonDef.Instance.ShowObjByScale(btnNext);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
