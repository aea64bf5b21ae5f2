/*
 * Runs a step in which chicken pieces drop into a pot, a scoop carries flour to the pot, and the
 * player shakes the device to finish. Start calls Init, whose tweens and physics lead to a first
 * next-button handler; that handler brings in flour and scoop and enables the pot's collider.
 * yaoflour then reacts to scoop drops and, once flour reaches the pot, sets IsStartYao. While that
 * flag is set, Update counts shaking time in yaocount, grows four stars and fills the progress
 * bar. At two seconds it swaps the pot image and registers the handler that leaves this step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonU3DSDK.Asset;
using DG.Tweening;
using UnityEngine.UI;
public class PushChiken : StepBase
{
    public GameUIController UI;
    public Transform chiken;
    public Transform pot;
    public Transform flour;
    public Transform scoop;
    public Transform flour_Anim;
    public Transform nextStep;
    Vector3 new_vec,old_vec;
    public Transform PushTip;
    public Transform Progress;
    /// <summary>
    /// Seconds of detected shaking, added only on frames that pass the shake test; 2 completes the
    /// step, and the progress bar shows yaocount / 2.
    /// </summary>
    float yaocount;
    public Transform starbar;
    public Transform star1;
    public Transform star2;
    public Transform star3;
    public Transform star4;
    bool IsStartYao;
    /// <summary>
    /// Each flag lets its star play the magic sound once, the first time that star's scale reaches
    /// 0.9.
    /// </summary>
    bool star1_V = true;
    bool star2_V = true;
    bool star3_V = true;
    bool star4_V = true;

    bool IsMovePhoto = true;
    bool PlayAnim = true;
    void Start()
    {
        Init();
    }

    void Update()
    {
        if (IsStartYao)
        {
            // Input.acceleration is in units of g, so a device at rest reads about 1; a magnitude
            // above 1.1 means motion beyond gravity and counts as shaking for this frame.
            new_vec = Input.acceleration;

            //判断是不是在摇
            if (Vector3.Distance(new_vec, Vector3.zero) > 1.1f)
            {
                print("摇晃");
                starbar.gameObject.SetActive(true);
                flour_Anim.gameObject.SetActive(true);
                pot.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step3/flour3.png";
                yaocount += Time.deltaTime;
                // Each star owns a half-second window of yaocount and scales from 0 to 1 across
                // it. star1 uses 2 * yaocount, so at yaocount 0.3 its scale is 0.6, and its sound
                // fires once yaocount reaches 0.45. star2 to star4 subtract their window start and
                // reach full size at 1, 1.5 and 2 seconds.
                if (yaocount <= 0.5f)
                {
                    star1.localScale = new Vector3(2 * yaocount, 2 * yaocount, 2 * yaocount);
                    if (star1_V)
                    {
                        if (star1.localScale.x>=0.9f)
                        {
                            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                            star1_V = false;
                        }
                    }
                }
                if (0.5f <= yaocount && yaocount <= 1)
                {
                    star2.localScale = new Vector3(2 * (yaocount - 0.5f), 2 * (yaocount - 0.5f), 2 * (yaocount - 0.5f));
                    if (star2_V)
                    {
                        if (star2.localScale.x >= 0.9f)
                        {
                            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                            star2_V = false;
                        }
                    }
                }
                if (1 <= yaocount && yaocount <= 1.5f)
                {
                    star3.localScale = new Vector3(2 * (yaocount - 1), 2 * (yaocount - 1), 2 * (yaocount - 1));
                    if (star3_V)
                    {
                        if (star3.localScale.x >= 0.9f)
                        {
                            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                            star3_V = false;
                        }
                    }
                }
                if (1.5f <= yaocount && yaocount <= 2)
                {
                    star4.localScale = new Vector3(2 * (yaocount - 1.5f), 2 * (yaocount - 1.5f), 2 * (yaocount - 1.5f));
                    if (star4_V)
                    {
                        if (star4.localScale.x >= 0.9f)
                        {
                            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                            star4_V = false;
                        }
                    }
                }
                // Both run on every shaking frame: PlayMovePhoto limits itself through
                // IsMovePhoto, and flourAnim is started by name so StopCoroutine("flourAnim")
                // below can find it.
                StartCoroutine(PlayMovePhoto());
                StartCoroutine("flourAnim");
                Progress.GetChild(1).GetComponent<Image>().fillAmount = yaocount / 2;
                // Clearing IsStartYao ends all shake work in Update after this frame.
                if (yaocount >= 2)
                {
                    IsStartYao = false;
                    starbar.gameObject.SetActive(false);
                    Progress.gameObject.SetActive(false);
                    PushTip.gameObject.SetActive(false);
                    pot.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step3/chicken_chunk2.png";
                    foreach (var item in chiken.GetComponentsInChildren<SpriteRenderer>())
                    {
                        item.enabled = false;
                    }
                    flour_Anim.gameObject.SetActive(false);
                    UI.ShowNextBtn();
                    AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
                    // Leaving the step hides this object, shows nextStep, slides the pot to x 10
                    // and disables this component so Update no longer runs.
                    _nextButtonClick += () => {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
                        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
                        transform.gameObject.SetActive(false);
                        nextStep.gameObject.SetActive(true);
                        pot.DOLocalMoveX(10, 1f);
                        transform.GetComponent<PushChiken>().enabled = false;

                    };
                }
            }
            // A change of 0.1 to 0.2 between consecutive readings is taken as the device settling:
            // the flour frames stop and the star bar hides. yaocount keeps its value, so later
            // shaking resumes the count.
            if (Vector3.Distance(new_vec, old_vec) < 0.2f && Vector3.Distance(new_vec, old_vec) >0.1f)
            {
                StopCoroutine("flourAnim");
                PlayAnim = true;
                print("停止");
                starbar.gameObject.SetActive(false);
            }
            old_vec = Input.acceleration;


        }
    }
    /// <summary>
    /// Plays the shaker sound and keeps IsMovePhoto false for 0.47 seconds; calls made during that
    /// time end at once without sound.
    /// </summary>
    IEnumerator PlayMovePhoto()
    {
        if (IsMovePhoto)
        {
            IsMovePhoto = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/Salt shaker");
            yield return new WaitForSeconds(0.47f);
            IsMovePhoto = true;
        }
    }
    /// <summary>
    /// Slides pot and chicken to x 0; when the chicken arrives, its Rigidbody2D bodies start
    /// simulating so the pieces fall, and RemoveRigidbody follows.
    /// </summary>
    void Init()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        pot.DOLocalMoveX(0, 0.8f);
        chiken.DOLocalMoveX(0, 1.5f).OnComplete(()=> {
            AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
            AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
            AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
            foreach (var item in chiken.GetComponentsInChildren<Rigidbody2D>())
            {
                item.simulated = true;
            }
            StartCoroutine(RemoveRigidbody());

        });
       
    }
    /// <summary>
    /// Gives the pieces 1.5 seconds to fall before offering the next button. Its handler destroys
    /// the Rigidbody2D components so the pieces stay where they landed, slides flour and scoop in,
    /// and enables the pot child's BoxCollider2D so the scoop can be dropped there.
    /// </summary>
    IEnumerator RemoveRigidbody()
    {
        yield return new WaitForSeconds(1.5f);
        UI.ShowNextBtn();
        _nextButtonClick += () => {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
            foreach (var item in chiken.GetComponentsInChildren<Rigidbody2D>())
            {
                Destroy(item);
                flour.DOLocalMoveX(-0.01f, 1);
                scoop.DOLocalMoveX(0.67f, 1);
            }

            pot.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;

        };
    }
    /// <summary>
    /// Drop callback for the scoop (tool) on a target. Dropping on "flour" shows the tool's first
    /// child as its load. Dropping on "potBox" acts only while that child is shown, so flour must
    /// be fetched first. It then empties the tool, locks dragging and shows the pot's sprite, and
    /// once the scoop has left it starts the shaking phase.
    /// </summary>
    public void yaoflour(GameObject tool,GameObject target)
    {
        if (target.name=="flour")
        {
            tool.transform.GetChild(0).gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
        }
        if (target.name == "potBox"&&tool.transform.GetChild(0).gameObject.activeSelf)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
            tool.transform.GetChild(0).gameObject.SetActive(false);
            tool.transform.GetComponent<SpriteDrag>().enabled = false;
            target.transform.GetComponent<SpriteRenderer>().enabled = true;
            flour.DOLocalMoveX(10, 1);
            scoop.DOLocalMoveX(10, 1).OnComplete(()=> {
                AudioManager.Instance.PlaySoundEffect("VO/Wow you are very talented");
                PushTip.gameObject.SetActive(true);
                Progress.gameObject.SetActive(true);
                IsStartYao = true;
            });
            
        }
    }
    /// <summary>
    /// Shows four frames 0.1 seconds apart, then starts itself again by name, so the loop runs
    /// until it is stopped by name.
    /// </summary>
    IEnumerator flourAnim()
    {
        yield return new WaitForSeconds(0.1f);
        flour_Anim.GetComponent<DynamicAsset>().url = "chiken_nuggets/step3/brown_floue1.png";
        yield return new WaitForSeconds(0.1f);
        flour_Anim.GetComponent<DynamicAsset>().url = "chiken_nuggets/step3/brown_floue2.png";
        yield return new WaitForSeconds(0.1f);
        flour_Anim.GetComponent<DynamicAsset>().url = "chiken_nuggets/step3/brown_floue3.png";
        yield return new WaitForSeconds(0.1f);
        flour_Anim.GetComponent<DynamicAsset>().url = "chiken_nuggets/step3/brown_floue4.png";
        StartCoroutine("flourAnim");
    }
}
