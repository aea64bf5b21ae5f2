/*
 * Runs the bacon-frying step. The player uses tongs to lift three raw strips off the plate one at
 * a time, drops each into the fryer, waits for it to cook, then carries each cooked strip back to
 * the plate. Clipmeat handles every tong contact, branching on the target's name and on whether
 * the tongs' held piece (child 1 of tong) is visible. baconOver times the cooking of one strip in
 * the pan. The flags meat1-3 and pushmeat1-3 and the count counts are shared between them, and
 * Update watches counts to close the step once three strips are back on the plate.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class StepCookBacon: StepBase {
    public Transform Plate;
    /// <summary>
    /// Plate copies of the strips. Hiding one means it has been lifted, and showing it again with
    /// the cooked sprite means a cooked strip has been returned to that slot.
    /// </summary>
    public Transform bacon1_P;
    public Transform bacon2_P;
    public Transform bacon3_P;
    /// <summary>
    /// Child 1 of tong is the strip drawn in the tongs. Every branch of Clipmeat reads its active
    /// state to tell whether the tongs are holding something.
    /// </summary>
    public Transform tong;
    /// <summary>
    /// Pan copies of the strips. One is shown when a strip is dropped into the fryer, and baconOver
    /// then cooks it.
    /// </summary>
    public Transform bacon1_G;
    public Transform bacon2_G;
    public Transform bacon3_G;
    public Transform Pot;
    public Transform NextStep;
    private DynamicAsset[] bacon;
    public GameUIController UI;
    /// <summary>
    /// Guards Update so the completion effects run and the next-button handler is added only once.
    /// </summary>
    private bool IsShownNext = true;
    public ParticleSystem Over;
    public Transform tip1;
    public Transform tip2;
    public Transform hot_P;

    /// <summary>
    /// Each stays true until its strip has been dropped into the fryer, so a strip is fried only
    /// once.
    /// </summary>
    private bool meat1 = true;
    private bool meat2 = true;
    private bool meat3 = true;

    /// <summary>
    /// Cooked strips placed back on the plate; Update ends the step when this reaches 3.
    /// </summary>
    private int counts;
    private int firecount;

    /// <summary>
    /// Set when a strip goes into the fryer and cleared when a cooked strip fills a plate slot.
    /// </summary>
    private bool pushmeat1;
    private bool pushmeat2;
    private bool pushmeat3;
    // Use this for initialization
    void Start() {
        // Only the first hint shows at start; tip2 is switched on in baconOver once a strip has
        // cooked.
        tip1.gameObject.SetActive(true);
    }
    // Update is called once per frame
    void Update() {
        // This passes on the first frame counts reaches 3. Clearing IsShownNext keeps later frames
        // from adding another handler to _nextButtonClick.
        if(counts >= 3 && IsShownNext){
            IsShownNext = false;
            hot_P.gameObject.SetActive(false);
            UI.ShowNextBtn();
            Over.Play();
            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect", 1, 0);
            // On the next button, the pot, plate and tongs slide to local x 10 over one second,
            // and the next step's object is switched on.
            _nextButtonClick += delegate {
                Pot.DOLocalMoveX(10, 1,false);
                Plate.DOLocalMoveX(10, 1, false);
                tong.DOLocalMoveX(10, 1, false);
                NextStep.gameObject.SetActive(true);
            };
        }
    }
    void Init() {
        // Loads the sprite of every DynamicAsset found under Plate.
        bacon = Plate.GetComponentsInChildren<DynamicAsset>();
        foreach(var item in bacon) {
            item.LoadSprite();
        }
    }
    /// <summary>
    /// Hides the given hint object; a null argument is ignored.
    /// </summary>
    public void TipBug(Transform targettip) {
        if(targettip != null) {
            targettip.gameObject.SetActive(false);
        }
    }
    public void Clipmeat(GameObject tool, GameObject target) {
        // Drops a held strip into the fryer. Each block needs its strip missing from the plate and
        // not yet fried. After lifting bacon1, only bacon1_P is hidden, so only the last block
        // runs and bacon1_G starts cooking.
        if(target.name == "fryer" && tong.GetChild(1).gameObject.activeSelf) {
            if(meat3 && !bacon3_P.gameObject.activeSelf) {
                meat3 = false;
                hot_P.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1, 0);
                tong.GetChild(1).gameObject.SetActive(false);
                bacon3_G.gameObject.SetActive(true);
                // Only the third strip turns off the fryer's collider.
                target.transform.GetComponent<BoxCollider2D>().enabled = false;
                StartCoroutine(baconOver(bacon3_G));
                firecount++;
                pushmeat3 = true;
            }
            if(meat2 && !bacon2_P.gameObject.activeSelf) {
                meat2 = false;
                hot_P.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1, 0);
                tong.GetChild(1).gameObject.SetActive(false);
                bacon2_G.gameObject.SetActive(true);
                StartCoroutine(baconOver(bacon2_G));
                firecount++;
                pushmeat2 = true;
            }
            if(meat1 && !bacon1_P.gameObject.activeSelf) {
                meat1 = false;
                hot_P.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1, 0);
                tong.GetChild(1).gameObject.SetActive(false);
                bacon1_G.gameObject.SetActive(true);
                StartCoroutine(baconOver(bacon1_G));
                firecount++;
                pushmeat1 = true;
            }
        }
        // Lifts a raw strip with empty tongs. Each block enables the next strip's collider,
        // chaining the order bacon1, bacon2, bacon3.
        if(target.name == "bacon1" && !tong.GetChild(1).gameObject.activeSelf) {
            bacon1_P.gameObject.SetActive(false);
            bacon2_P.GetComponent<BoxCollider2D>().enabled = true;
            tong.GetChild(1).gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1, 0);
        }
        if(target.name == "bacon2" && !tong.GetChild(1).gameObject.activeSelf) {
            bacon2_P.gameObject.SetActive(false);
            bacon3_P.GetComponent<BoxCollider2D>().enabled = true;
            tong.GetChild(1).gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1, 0);
        }
        if(target.name == "bacon3" && !tong.GetChild(1).gameObject.activeSelf) {
            bacon3_P.gameObject.SetActive(false);
            tong.GetChild(1).gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1, 0);
        }
        // Lifts a strip out of the pan with empty tongs. The held sprite switches to the cooked
        // image, which the Plate branch checks for.
        if(target.name == "bacon3_G" && !tong.GetChild(1).gameObject.activeSelf) {
            tong.GetChild(1).GetComponent<DynamicAsset>().url = "sanwich/6/bacon3.png";
            tong.GetChild(1).gameObject.SetActive(true);
            bacon3_G.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1, 0);
        }
        if(target.name == "bacon2_G" && !tong.GetChild(1).gameObject.activeSelf) {
            tong.GetChild(1).GetComponent<DynamicAsset>().url = "sanwich/6/bacon3.png";
            tong.GetChild(1).gameObject.SetActive(true);
            bacon2_G.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1, 0);
        }
        if(target.name == "bacon1_G" && !tong.GetChild(1).gameObject.activeSelf) {
            meat1 = false;
            tong.GetChild(1).GetComponent<DynamicAsset>().url = "sanwich/6/bacon3.png";
            tong.GetChild(1).gameObject.SetActive(true);
            bacon1_G.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1, 0);
        }
        // A cooked strip fills the lowest empty slot. Slot 1 needs bacon1_P hidden, slot 2 needs
        // bacon1_P shown, and slot 3 needs bacon2_P shown. Each branch resets the held sprite to
        // bacon1.png, so the later branches in the same call fail their url check and one drop
        // fills one slot.
        if(target.name == "Plate" && tong.GetChild(1).gameObject.activeSelf) {
            Debug.Log(pushmeat1);
            Debug.Log(pushmeat2);
            Debug.Log(pushmeat3);
            if(bacon2_P.gameObject.activeSelf && pushmeat3 && tong.GetChild(1).GetComponent<DynamicAsset>().url == "sanwich/6/bacon3.png") {
                pushmeat3 = false;
                AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1, 0);
                tong.GetChild(1).gameObject.SetActive(false);
                bacon3_P.GetComponent<BoxCollider2D>().enabled = false;
                bacon3_P.gameObject.SetActive(true);
                bacon3_P.GetComponent<DynamicAsset>().url = "sanwich/6/bacon3.png";
                counts++;
                tong.GetChild(1).GetComponent<DynamicAsset>().url = "sanwich/6/bacon1.png";
            }
            if(bacon1_P.gameObject.activeSelf && pushmeat2 && tong.GetChild(1).GetComponent<DynamicAsset>().url == "sanwich/6/bacon3.png") {
                pushmeat2 = false;
                AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1, 0);
                tong.GetChild(1).gameObject.SetActive(false);
                bacon2_P.GetComponent<BoxCollider2D>().enabled = false;
                bacon2_P.gameObject.SetActive(true);
                bacon2_P.GetComponent<DynamicAsset>().url = "sanwich/6/bacon3.png";
                counts++;
                tong.GetChild(1).GetComponent<DynamicAsset>().url = "sanwich/6/bacon1.png";
            }
            if(!bacon1_P.gameObject.activeSelf && pushmeat1 && tong.GetChild(1).GetComponent<DynamicAsset>().url == "sanwich/6/bacon3.png") {
                pushmeat1 = false;
                AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1, 0);
                tong.GetChild(1).gameObject.SetActive(false);
                bacon1_P.GetComponent<BoxCollider2D>().enabled = false;
                bacon1_P.gameObject.SetActive(true);
                bacon1_P.GetComponent<DynamicAsset>().url = "sanwich/6/bacon3.png";
                counts++;
                tong.GetChild(1).GetComponent<DynamicAsset>().url = "sanwich/6/bacon1.png";
            }
        }
    }
    /// <summary>
    /// Cooks one pan strip over ten seconds: five seconds to the middle sprite, then five more to
    /// the cooked one. The strip then starts wobbling and becomes pickable.
    /// </summary>
    IEnumerator baconOver(Transform tr) {
        AudioManager.Instance.PlayMusic("Sounds/Frying food", 1.0f, true);
        yield return new WaitForSeconds(5);
        tr.GetComponent<DynamicAsset>().url = "sanwich/6/bacon2.png";
        yield return new WaitForSeconds(5);
        tr.GetComponent<DynamicAsset>().url = "sanwich/6/bacon3.png";
        // Loops endlessly as a yoyo of relative 3-degree turns every 0.1 s. The id is the object's
        // name, so DOTween calls that take an id can address this tween.
        Sequence seq = DOTween.Sequence();
        seq.Append(tr.transform.DOLocalRotate(new Vector3(0, 0, 3), 0.1f).SetRelative());
        seq.Append(tr.transform.DOLocalRotate(new Vector3(0, 0, -3), 0.1f).SetRelative());
        seq.SetLoops(-1, LoopType.Yoyo);
        seq.SetId(tr.gameObject.name);
        // Enabling these colliders is what lets the cooked strip be lifted and the plate accept
        // it.
        tr.GetComponent<BoxCollider2D>().enabled = true;
        Plate.GetComponent<BoxCollider2D>().enabled = true;
        if(tip2 != null) {
            tip2.gameObject.SetActive(true);
        }
        AudioManager.Instance.StopMusicByPath("Sounds/Frying food");
        AudioManager.Instance.PlaySoundEffect("Sounds/Ding", 1, 0);
    }
    IEnumerator delay(bool cookmeat) {
        yield return new WaitForSeconds(10);
        cookmeat = true;
        print("改变");
    }
}
