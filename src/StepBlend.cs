/*
 * Runs a blender step: two tools are poured into Mainech, a button runs it, the mix is poured into
 * a bowl, and the player shakes the device to finish. PushToMainech counts finished pours in
 * PushCount. Update enables the button at two, and OnClick shakes Mainech, plays ChangeMix and
 * then lets Mainech_down be dragged. EnterToblow pours the mix and registers a next-button handler
 * whose tweens end in Bugfun, which sets IsStartyao. From then on, Update calls yao each frame
 * until two seconds of shaking have been counted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonU3DSDK.Asset;
using DG.Tweening;
using UnityEngine.UI;
public class StepBlend : StepBase
{
    public GameUIController UI;
    public Transform Plate1;
    public Transform Plate2;
    public Transform Mainech;
    public Transform Mainech_top;
    public Transform Mainech_button;
    public Transform Mix;
    public Transform corn;
    public Transform crisps;
    public Transform Mainech_down;
    public Transform bowl_shadow;
    public Transform bowl_down;
    public Transform bowl_C_down;
    public Transform NextStep;
    /// <summary>
    /// Lets the PushCount check in Update fire only once.
    /// </summary>
    bool PushOver = true;
    Vector3 new_vec, old_vec;
    public Transform tip1;
    public Transform tip2;
    public Transform finger1;
    public Transform PushTip;
    public Transform Progress;
    bool IsStartyao;
    /// <summary>
    /// Finished pours, raised only when a pour's last tween completes, so the button waits for the
    /// second pour animation to end rather than the second drop.
    /// </summary>
    int PushCount;
    public Transform starbar_Y;
    public Transform star1_Y;
    public Transform star2_Y;
    public Transform star3_Y;
    public Transform star4_Y;
    bool star1_D_V = true;
    bool star2_D_V = true;
    bool star3_D_V = true;
    bool star4_D_V = true;
    bool IsMovePhoto = true;
    bool isMovePhotoOver = true;
    public ParticleSystem Dust_D;
    float yaocount;
    public Transform DustAnim;
    /// <summary>
    /// Keeps the finishing ding and voice line to a single play.
    /// </summary>
    bool showVo = true;
    // Start is called before the first frame update
    void Start()
    {
        tip1.gameObject.SetActive(true);
    }
    /// <summary>
    /// Hides the given tip; a null argument does nothing.
    /// </summary>
    public void TipBug(Transform targettip)
    {
        
        if (targettip!=null)
        {
            targettip.gameObject.SetActive(false);
        }
        
        
    }
    // Update is called once per frame
    void Update()
    {
        // Two pours make the button usable: finger1 points at it and its collider is enabled.
        // Clearing PushOver stops this from repeating on later frames.
        if (PushCount>=2&&PushOver) 
        {
            finger1.gameObject.SetActive(true);

            PushOver = false;
            Mainech_button.GetComponent<BoxCollider2D>().enabled = true;
            AudioManager.Instance.PlaySoundEffect("VO/Well done");
        }

        if (IsStartyao)
        {
            yao();
        }
    }
    /// <summary>
    /// Drop callback for a tool over Mainech. Mainech_top swings aside while the tool moves and
    /// tilts to 50 degrees. Once tilted, the tool's first child slides and turns as the poured
    /// contents, and Mainech_top returns over one second. When the child's tween ends, the tool is
    /// hidden and made unclickable and PushCount rises.
    /// </summary>
    public void PushToMainech(GameObject tool, GameObject target)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Pour corn kernal", 1, 0.5f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Soda cup");
        Mainech_top.DOLocalMove(new Vector3(-0.92f,5.16f,0), 0.5f);
        Mainech_top.DOLocalRotate(new Vector3(0f, 0, 60), 0.5f);
        tool.transform.GetComponent<SpriteDrag>().enabled = false;
        tool.transform.DOLocalMove(new Vector3(-0.6f, 6.8f, 0), 0.5f);
        tool.transform.DOLocalRotate(new Vector3(0f, 0, 50), 0.5f).OnComplete(()=> 
        {
            tool.transform.GetChild(0).DOLocalMove(new Vector3(-2.4f, -0.56f, 0), 0.5f);
            tool.transform.GetChild(0).DOLocalRotate(new Vector3(0, 0, 40), 0.5f).OnComplete(()=> 
            {
                tool.transform.GetComponent<SpriteRenderer>().enabled = false;
                tool.transform.GetComponent<BoxCollider2D>().enabled = false;
                PushCount++;
            });
            Mainech_top.DOLocalMove(new Vector3(0, 4, 0), 1);
            Mainech_top.DOLocalRotate(new Vector3(0f, 0, 0), 1);
        });
    }
    /// <summary>
    /// Touch handler that acts only for the object named "mainech_button"; disabling its collider
    /// at once blocks a second press while the sequence runs.
    /// </summary>
    private void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject.name=="mainech_button")
        {
            finger1.gameObject.SetActive(false);
            Mainech_button.GetComponent<BoxCollider2D>().enabled = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
            Mainech_button.DOLocalRotate(new Vector3(0f, 0, -70), 0.5f).OnComplete(()=> 
            {
                // Moving the first child of each plate under Mainech makes it follow the shake
                // tween below.
                Plate1.GetChild(0).SetParent(Mainech);
                Plate2.GetChild(0).SetParent(Mainech);
                // Endless back-and-forth of 0.1 on x in 0.05-second steps; the "yao" id lets
                // ChangeMix stop it with DOTween.Kill.
                Sequence mysequene = DOTween.Sequence();
                mysequene.Append(Mainech.transform.DOLocalMoveX (0.1f, 0.05f).SetRelative());
                mysequene.Append(Mainech.transform.DOLocalMoveX(-0.1f, 0.05f).SetRelative());
                mysequene.SetLoops(-1, LoopType.Yoyo);
                mysequene.SetId("yao");
                StartCoroutine(ChangeMix());
                // The button takes 7.5 seconds to turn back, one second after ChangeMix stops the
                // shaking at 6.5 seconds; only then can Mainech_down be dragged and the bowl slide
                // in.
                Mainech_button.DOLocalRotate(new Vector3(0f, 0, 0), 7.5f).OnComplete(()=> 
                {
                    Mainech_down.GetComponent<SpriteDrag>().enabled = true;
                    bowl_down.DOLocalMoveX(0.87f, 1).OnComplete(() => 
                    {
                        tip2.gameObject.SetActive(true);
                    }); 
                    
                });
            });
        }
        
    }
    /// <summary>
    /// Swaps the mix image through seven frames one second apart while the blender sound loops. Six
    /// one-second waits plus 0.5 give 6.5 seconds before the sound stops and the "yao" tween is
    /// killed.
    /// </summary>
    IEnumerator ChangeMix()
    {
        AudioManager.Instance.PlayMusic("Sounds/Food blender running", 1, true, false);
        crisps.gameObject.SetActive(false);
        corn.gameObject.SetActive(false);
        Mix.gameObject.SetActive(true);
        Mix.GetComponent<DynamicAsset>().url = "chiken_nuggets/step6/blender_mix1.png";
        yield return new WaitForSeconds(1);
        Mix.GetComponent<DynamicAsset>().url = "chiken_nuggets/step6/blender_mix2.png";
        yield return new WaitForSeconds(1);
        Mix.GetComponent<DynamicAsset>().url = "chiken_nuggets/step6/blender_mix3.png";
        yield return new WaitForSeconds(1);
        Mix.GetComponent<DynamicAsset>().url = "chiken_nuggets/step6/blender_mix4.png";
        yield return new WaitForSeconds(1);
        Mix.GetComponent<DynamicAsset>().url = "chiken_nuggets/step6/blender_mix5.png";
        yield return new WaitForSeconds(1);
        Mix.GetComponent<DynamicAsset>().url = "chiken_nuggets/step6/blender_mix6.png";
        yield return new WaitForSeconds(1);
        Mix.GetComponent<DynamicAsset>().url = "chiken_nuggets/step6/blender_mix7.png";

        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.StopMusicByPath("Sounds/Food blender running");
        AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
        DOTween.Kill("yao");
    }
    /// <summary>
    /// Lifts Mainech_top to y 6 and moves it to x 20 over one second.
    /// </summary>
    public void PickMainech()
    {
        Mainech_top.DOLocalMoveY(6, 1);
        Mainech_top.DOLocalMoveX(20, 1);
    }
    /// <summary>
    /// Drop callback that locks the tool and tilts it to 120 degrees. After the tilt, the mix
    /// shrinks to 0 while moving toward the bowl, Mainech parts leave, and the next button is
    /// offered. Its handler raises bowl_down and brings bowl_C_down to x 0. It then tips bowl_down,
    /// plays the dust particles and two DOTweenAnimation components, and starts Bugfun.
    /// </summary>
    public void EnterToblow(GameObject tool,GameObject target)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
        tool.transform.GetComponent<SpriteDrag>().enabled = false;
        tool.transform.GetComponent<BoxCollider2D>().enabled = false;
        tool.transform.DOLocalMove(new Vector3(3.5f, 3.5f, 0), 0.5f);
        tool.transform.DOLocalRotate(new Vector3(0f, 0, 120), 0.5f).OnComplete(()=> 
        {
            bowl_shadow.DOScale(0.9f, 1);
            Mix.DOScale(0, 1);
            Mix.DOLocalMove(new Vector3(-2.29f, 3.05f, 0), 1).OnComplete(()=> 
            {
                Mainech_down.DOLocalMoveX(20, 1);
                Mainech.DOLocalMoveX(-10, 1);
                UI.ShowNextBtn();
                AudioManager.Instance.PlaySoundEffect("VO/Well done");
                _nextButtonClick += () => {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
                    bowl_down.DOLocalMoveY(6, 1);
                    bowl_C_down.DOLocalMoveX(0, 1).OnComplete(()=> 
                    {
                        bowl_down.DOLocalMove(new Vector3(1.83f, 5.8f, 0), 1);
                        bowl_down.DOLocalRotate(new Vector3(0, 0, 63), 1);
                        Dust_D.gameObject.SetActive(true);
                        Dust_D.Play();
                        bowl_shadow.GetComponent<DOTweenAnimation>().DOPlay();
                        bowl_C_down.GetChild(1).GetComponent<DOTweenAnimation>().DOPlay();
                        StartCoroutine(Bugfun());
                        
                    });
                    
                };
            });
            
        }); 
    }
    /// <summary>
    /// Waits 3 seconds for the dust and tween animations, then clears them and moves bowl_down
    /// away. It shows child 1 of bowl_C_down along with the progress UI and sets IsStartyao, so
    /// Update starts calling yao.
    /// </summary>
    IEnumerator Bugfun()
    {
        yield return new WaitForSeconds(3);
        Dust_D.gameObject.SetActive(false);
        bowl_shadow.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
        bowl_down.DOLocalMoveX(10,1);
        bowl_C_down.GetChild(1).gameObject.SetActive(true);
        Progress.gameObject.SetActive(true);
        PushTip.gameObject.SetActive(true);
        IsStartyao = true;
    }
    
    /// <summary>
    /// Plays the shaker sound at most once per 0.47 seconds; a call made while IsMovePhoto is false
    /// ends without sound.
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
    /// Reads one accelerometer sample per call. A magnitude above 1.1 g, beyond the about 1 g a
    /// resting device reports, counts as shaking. yaocount then gains this frame's deltaTime,
    /// DustAnim shows and bowl_C_down's child 1 hides.
    /// </summary>
    public void yao()
    {
        new_vec = Input.acceleration;

        //判断是不是在摇
        if (Vector3.Distance(new_vec, Vector3.zero) > 1.1f)
        {
            print("摇晃");
            starbar_Y.gameObject.SetActive(true);
            DustAnim.gameObject.SetActive(true);
            bowl_C_down.GetChild(1).gameObject.SetActive(false);
            yaocount += Time.deltaTime;
            // Stars fill in half-second windows: star1_Y scales as 2 * yaocount, so 0.45 seconds
            // gives 0.9 and its one-time sound. Later stars subtract 0.5, 1 and 1.5, so star3_Y at
            // yaocount 1.2 has scale 0.4.
            if (yaocount <= 0.5f)
            {
                star1_Y.localScale = new Vector3(2 * yaocount, 2 * yaocount, 2 * yaocount);
                if (star1_D_V)
                {
                    if (star1_Y.localScale.x >= 0.9f)
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                        star1_D_V = false;
                    }
                }
            }
            if (0.5f <= yaocount && yaocount <= 1)
            {
                star2_Y.localScale = new Vector3(2 * (yaocount - 0.5f), 2 * (yaocount - 0.5f), 2 * (yaocount - 0.5f));
                if (star2_D_V)
                {
                    if (star2_Y.localScale.x >= 0.9f)
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                        star2_D_V = false;
                    }
                }
            }
            if (1 <= yaocount && yaocount <= 1.5f)
            {
                star3_Y.localScale = new Vector3(2 * (yaocount - 1), 2 * (yaocount - 1), 2 * (yaocount - 1));
                if (star3_D_V)
                {
                    if (star3_Y.localScale.x >= 0.9f)
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                        star3_D_V = false;
                    }
                }
            }
            if (1.5f <= yaocount && yaocount <= 2)
            {
                star4_Y.localScale = new Vector3(2 * (yaocount - 1.5f), 2 * (yaocount - 1.5f), 2 * (yaocount - 1.5f));
                if (star4_D_V)
                {
                    if (star4_Y.localScale.x >= 0.9f)
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                        star4_D_V = false;
                    }
                }
            }
            // Started every shaking frame; PlayMovePhoto's own flag limits the sound.
            StartCoroutine(PlayMovePhoto());
           
            // Fill is the share of the two-second target, for example 0.5 after one second.
            Progress.GetChild(1).GetComponent<Image>().fillAmount = yaocount / 2;
            // Completion clears IsStartyao, so Update stops calling yao.
            if (yaocount >= 2)
            {
                starbar_Y.gameObject.SetActive(false);
                isMovePhotoOver = false;
                Progress.gameObject.SetActive(false);
                PushTip.gameObject.SetActive(false);
                bowl_C_down.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step7/chicken_chunk3.png";
                UI.ShowNextBtn();
                IsStartyao = false;
                if (showVo)
                {
                    showVo = false;
                    AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
                    AudioManager.Instance.PlaySoundEffect("VO/Good job");
                }
                
                // The handler below captures this local, so its click sound plays only on its
                // first invocation.
                bool showButtonVo = true;
                _nextButtonClick += () => {
                    if (showButtonVo)
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
                        showButtonVo = false;
                    }
                    // Sends the bowl away, hides this step and shows NextStep.
                    bowl_C_down.DOLocalMoveX(10, 1);
                    this.transform.gameObject.SetActive(false);
                    NextStep.gameObject.SetActive(true);
                    IsStartyao = false;
                };
            }
        }
        // A change of 0.1 to 0.2 between consecutive readings is taken as the device settling and
        // hides the dust and star bar; yaocount is kept, so later shaking resumes the count.
        if (Vector3.Distance(new_vec, old_vec) < 0.2f && Vector3.Distance(new_vec, old_vec) > 0.1f)
        {
            DustAnim.gameObject.SetActive(false);
            starbar_Y.gameObject.SetActive(false);
        }
        // The stored reading is the comparison point for the next call's settling check.
        old_vec = Input.acceleration;


    }
    
}
