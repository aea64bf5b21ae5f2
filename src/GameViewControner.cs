/*
 * Runs a two-round wrapping step. OnConllsion locks the dragged tool and the target, slides hezi
 * under the target, sets mo1 and shows the finger hint. A tap on hezi while mo1 is set plays mo
 * and enables it one second later. Two successive taps on mo, first loading its sprite and then
 * finishing the wrap, reveal the target's first child sprite and reset hezi. After the second
 * finished wrap, hezi slides away and the next button and Tw effect appear.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class GameViewControner : MonoBehaviour {
    public SpriteDrag hezi;
	public SpriteMaskTweener mo;
	private GameObject modle;
	public GameUIController UI;
	public ParticleSystem Tw;
    public Transform tip1;
	
    public  Transform finger;
    private bool mo1;
    private int mocount;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public void DisplayTip(){
        this.tip1.gameObject.SetActive(true);
    }
    public void test() {
        print("!!!test");
    }
	/// <summary>
	/// Waits delay seconds and then runs action, skipping a null action. It must be started with
	/// StartCoroutine.
	/// </summary>
	IEnumerator delayCallFunction(float delay, System.Action action) {
		yield return new WaitForSeconds(delay);
		if (action != null) {
			action();
		}

	}
	public void OnConllsion(GameObject tool,GameObject target){
		tool.transform.GetComponent<SpriteDrag>().enabled = false;
		target.transform.GetComponent<BoxCollider2D>().enabled = false;
        modle = target;
        // Slides the box to the target's x at a fixed local y of -1.09 over half a second.
        this.hezi.transform.DOLocalMove(new Vector3(modle.transform.position.x, -1.09f, 0), 0.5f);
        this.hezi.enabled = false;
		// mo1 allows exactly one hezi tap per collision.
		mo1 = true;
		this.finger.gameObject.SetActive(true);
		
	}
    public void TipBug(Transform targettip) {
		if (targettip != null) {
			targettip.gameObject.SetActive(false);
		}
	}
    IEnumerator Waitmo(){
        yield return new WaitForSeconds(1);
        this.mo.enabled = true;
        this.mo.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
    }
	void OnClick(SpriteLayerInputManager.TouchEvent evt){
        // The hezi tap clears mo1, so further taps do nothing until OnConllsion sets it again.
        if (evt.pressObject.name == "hezi" && mo1) {
			mo.play();
            StartCoroutine(Waitmo());
            mo1 = false;
			AudioManager.Instance.PlaySoundEffect ("Sounds/Pull plastic wrap", 1, 0);
		}
		// The two mo branches differ by sprite state. An empty sprite is the first tap and loads
		// the sprite, while a sprite named cling_wrap4_2.png finishes one wrap.
		if (evt.pressObject.name =="mo" && evt.pressObject.transform.GetComponent<SpriteRenderer>().sprite == null) {
			evt.pressObject.transform.GetComponent<SpriteRenderer>().enabled = true;
			evt.pressObject.transform.GetComponent<DynamicAsset>().LoadSprite();
			hezi.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step3-sushi1/3-1/cling_wrap4_1.png";
		    print("!!!!!!!!!!!!!!!!!!!");
		    AudioManager.Instance.PlaySoundEffect("Sounds/Paper tear", 1, 0);
			this.finger.gameObject.SetActive(false);
		} else if(evt.pressObject.name =="mo" && evt.pressObject.transform.GetComponent<SpriteRenderer>().sprite!=null && evt.pressObject.transform.GetComponent<SpriteRenderer>().sprite.name== "cling_wrap4_2.png" && modle!=null){
			modle.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
			// Clearing the sprite returns mo to the empty state, so the next round starts at the
			// first branch again.
			evt.pressObject.transform.GetComponent<SpriteRenderer>().sprite = null;
			hezi.enabled = true;
			hezi.BackPosition();
			hezi.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
            mo1 = false;
            // Example: the second finished wrap makes mocount 2, which slides hezi to local x 10,
            // shows the next button and plays Tw.
            mocount++;
            if (mocount >= 2)
            {
                AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate(), 1, 0);
                this.hezi.transform.DOLocalMoveX(10,1);
            	UI.ShowNextBtn();
            	this.Tw.Play();
            	AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect", 1, 0);
            }
            hezi.transform.GetComponent<SpriteMask>().maskSize.y = 2.4f;
			this.hezi.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step3-sushi1/3-1/cling_wrap2.png";
			this.hezi.transform.GetComponent<SpriteMaskTweener>().enabled = false;
			evt.pressObject.transform.GetComponent<DynamicAsset>().enabled = false;
			AudioManager.Instance.PlaySoundEffect ("Sounds/Paper tear", 1, 0);
		}
	}
}
