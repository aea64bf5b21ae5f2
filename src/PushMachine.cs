/*
 * Drives one soda dispenser. Pressing or dragging its handle shows a looping pour animation and
 * fills the cup; releasing hides the flow. The flavour is the object's name after its first four
 * characters, and it selects both the flow frames and the cup soda image. Children are addressed
 * by index: child 2 is the button image and child 4 is the flow.
 */
using UnityEngine;
using System.Collections;

public class PushMachine : MonoBehaviour {

    public TouchEvent handle;
   public Transform CupWater;
   bool IsUpWater = false;
   bool OnClickVO = true;
    void Awake()
    {

    // Drag reuses the press handler, so moving the held handle keeps the pour going.
    if (handle)
    {
        handle.touchDown += OnhandPressDown;
        handle.touchUp += OnhandPressUp;
        handle.touchdrag += OnhandPressDown;
            }
    }
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

    public void OnhandPressDown()
    {
        transform.GetChild(2).GetComponent<DynamicAsset>().url="soda/2/button1.png";
        transform.GetChild(4).gameObject.SetActive(true);
        // OnClickVO lets the click sound and the flow animation start once per press; OnhandPressUp
        // turns it back on and stops the animation.
        if (OnClickVO)
        {
            StartCoroutine(Waterfall(transform.gameObject.name.Substring(4)));
            OnClickVO = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");

        }
        AudioManager.Instance.PlayMusic("Sounds/Pouring soda");
        // The two conditions nest, so the cup fills only when the flow's x position is strictly
        // between -0.9 and 0.9.
        if (-0.9f < transform.GetChild(4).position.x)
        if (transform.GetChild(4).position.x < 0.9f)
        {   print("UPUPUPUPUPUPUPUPUPUPUPPUP");
        // Only the mask reset depends on this check. Switching to a different flavour restarts the
        // fill from height 0, while the same flavour continues from its current level.
        if(CupWater.GetComponent<SpriteRenderer>().sprite.name!=transform.gameObject.name.Substring(4)+".png")
                CupWater.GetComponent<SpriteMask>().maskSize.height = 0;
            CupWater.GetComponent<DynamicAsset>().url="soda/2/cup_soda/"+transform.gameObject.name.Substring(4)+".png";
     
                CupWater.GetComponent<SpriteMaskTweener>().play();
                }



    }
    public void OnhandPressUp()
    {  AudioManager.Instance. StopMusicByPath ("Sounds/Pouring soda");
        OnClickVO = true;
        StopAllCoroutines();
        // A fill that stopped at height 5 or below is halted and set to 0.01.
        if (CupWater.GetComponent<SpriteMask>().maskSize.height <= 5)
        {
            CupWater.GetComponent<SpriteMaskTweener>().stop();
            CupWater.GetComponent<SpriteMask>().maskSize.height = 0.01f;
            print("DownDownDownDownDownDown");
     
        }
        transform.GetChild(2).GetComponent<DynamicAsset>().url="soda/2/button0.png";
        transform.GetChild(4).gameObject.SetActive(false);
        
    }


    /// <summary>
    /// Shows the three flow frames for 0.1 s each, then starts itself again, so the animation
    /// repeats until the handle is released.
    /// </summary>
    IEnumerator Waterfall(string flavour)
    {
        transform.GetChild(4).GetComponent<DynamicAsset>().url="soda/2/flow_soda/flow"+flavour+"_1.png";
        yield return new WaitForSeconds(.1f);
        transform.GetChild(4).GetComponent<DynamicAsset>().url="soda/2/flow_soda/flow"+flavour+"_2.png";
        yield return new WaitForSeconds(.1f);
        transform.GetChild(4).GetComponent<DynamicAsset>().url="soda/2/flow_soda/flow"+flavour+"_3.png";
        yield return new WaitForSeconds(.1f);
        StartCoroutine(Waterfall(flavour));
    }
}
