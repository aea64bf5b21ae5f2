/*
 * Runs one interactive cooking step in three phases: cracking three eggs, mixing them with one of
 * two blenders, and shaking the device. Eggs dropped through hitEgg tween into place and unlock a
 * tap in OnClick. Three taps make Update reveal the blenders behind the next button. Repeated
 * MixEgg calls add frame time to MixProgress, swapping bowl images and growing stars; after about
 * five seconds the next button leads on to the pouring in AddDownEgg. That coroutine sets
 * IsStartyaoEgg, after which Update calls yao every frame to turn accelerometer shaking into a
 * two-second progress fill, ending with a switch to nextStep.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StepEgg : StepBase
{
	#region 参数定义
	public GameUIController UI;

	public Transform BG;
    public Transform egg1;
    public Transform egg2;
    public Transform egg3;

    /// <summary>
    /// Shown in place of egg1 to egg3 as each is tapped, and all hidden again once MixEgg runs.
    /// </summary>
    public Transform F_egg1;
    public Transform F_egg2;
    public Transform F_egg3;

    /// <summary>
    /// blow_up slides out to local x 10 after the third egg; blow_down's first child holds the mix
    /// image that MixEgg swaps and AddDownEgg shrinks and regrows.
    /// </summary>
    public Transform blow_up;
    public Transform blow_down;
    public Transform blende1;
    public Transform blende2;
    public Transform bowl_down_C;
    public Transform nextStep;
    /// <summary>
    /// Accelerometer reading of this frame and of the previous yao call; their difference drives
    /// the hiding check at the end of yao.
    /// </summary>
    private Vector3 new_vec;
    private Vector3 old_vec;

    /// <summary>
    /// Each finger appears once its egg has settled in the bowl and hides when that egg is tapped.
    /// </summary>
    public Transform finger1;
    public Transform finger2;
    public Transform finger3;
    public Transform tip1;
    public Transform PushTip;

    /// <summary>
    /// Its second child carries the Image whose fillAmount tracks shaking, from 0 to 1 over two
    /// seconds.
    /// </summary>
    public Transform Progress;
    /// <summary>
    /// When true, Update calls yao every frame; set at the end of AddDownEgg and cleared once
    /// shaking completes.
    /// </summary>
    private bool IsStartyaoEgg = false;

    /// <summary>
    /// Set in the tween callback of hitEgg, so a tap in OnClick counts only after the 0.5 second
    /// move ends.
    /// </summary>
    private bool ishit1 = false;
    private bool ishit2 = false;
    private bool ishit3 = false;
    /// <summary>
    /// Eggs cracked so far; Update reacts once this reaches 3.
    /// </summary>
    private int Eggcount = 0;
    /// <summary>
    /// Seconds of mixing accumulated across MixEgg calls; its whole-number bands pick the image and
    /// star to grow.
    /// </summary>
    private float MixProgress = 0;


    public Transform starbar;
    public Transform star1;
    public Transform star2;
    public Transform star3;
    public Transform star4;

    public ParticleSystem Egg_d_c;
    public Transform X_egg;
    public Transform C_egg;
    /// <summary>
    /// Seconds of detected shaking; each half second fills one star and the whole bar is full at 2.
    /// </summary>
    private float yaocount = 0;
    public Transform EggAnim;
    public Transform tip2;

    public Transform starbar_Y;
    public Transform star1_Y;
    public Transform star2_Y;
    public Transform star3_Y;
    public Transform star4_Y;

    //control
    private bool EggOnce = true;
    /// <summary>
    /// Lets PlayMixEggMuice start the looping mixing sound only once; the downBlende methods set it
    /// back so the next mix restarts the sound.
    /// </summary>
    private bool ISmixEgg = true;
    /// <summary>
    /// star1_v to star4_v make each mixing star's magic sound play only once.
    /// </summary>
    private bool star1_v = true;
    private bool star2_v = true;
    private bool star3_v = true;
    private bool star4_v = true;
    /// <summary>
    /// Guards PlayMovePhoto so only one shake sound plays at a time, even though yao starts that
    /// coroutine on every shaking frame.
    /// </summary>
    private bool IsMovePhoto = true;
    private bool isMovePhotoOver = true;
    /// <summary>
    /// Makes the completion ding and voice in yao play only once.
    /// </summary>
    private bool overVo = true;

    //摇晃
    private bool star1_v_E = true;
    /// <summary>
    /// star1_v_E to star4_v_E make each shaking star's magic sound play only once.
    /// </summary>
    private bool star2_v_E = true;
    private bool star3_v_E = true;
    private bool star4_v_E = true;
    #endregion

    void Start()
    {
        BG.GetComponent<DynamicAsset>().url = "chiken_nuggets/bg3.png";
        tip1.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the given hint object; a null argument is ignored.
    /// </summary>
    public void TipBug(Transform targettip) {
        if (targettip != null) {
            targettip.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // EggOnce makes this block run once, on the first frame after the third egg is cracked, so
        // only one handler is added to _nextButtonClick here.
        if (Eggcount >= 3 && EggOnce)
        {
            EggOnce = false;
            blow_up.DOLocalMoveX(10, 1);
            UI.ShowNextBtn();
            // The handler brings both blenders into view; lifting one of them through pickBlende1
            // or pickBlende2 then slides the other back out.
            _nextButtonClick +=()=> {
                AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1, 0);
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1);
                AudioManager.Instance.PlaySoundEffect("VO/Try automatic mixer to mix your food even quicker", 1);
                blow_up.DOLocalMoveX(10,1);
                blende1.DOLocalMoveX(-2.26f,1);
                blende2.DOLocalMoveX(1.89f,1).OnComplete(() =>
                {
                    return;                  
                });
            };
        }
        if (IsStartyaoEgg) {
            yao();
        }
    }

    /// <summary>
    /// Drop handler for the eggs: the dropped egg is matched by its object name, locked against
    /// further dragging and tweened to its own fixed spot over 0.5 seconds. Any other tool name
    /// does nothing.
    /// </summary>
    public void hitEgg(GameObject tool,GameObject target) {
        if (tool.name=="egg1") {
            tool.transform.GetComponent<SpriteDrag>().enabled = false;
            tool.transform.DOLocalMove(new Vector3(0,-1.67f,0),0.5f).OnComplete(()=> {
                ishit1 = true;
                finger1.gameObject.SetActive(true);
            });
        }

        if (tool.name == "egg2")
        {
            tool.transform.GetComponent<SpriteDrag>().enabled = false;
            tool.transform.DOLocalMove(new Vector3(0.12f, -1.72f, 0), 0.5f).OnComplete(()=> {
                ishit2 = true;
                finger2.gameObject.SetActive(true);
            });
        }

        if (tool.name == "egg3")
        {
            tool.transform.GetComponent<SpriteDrag>().enabled = false;
            tool.transform.DOLocalMove(new Vector3(1.03f, -2.15f, 0), 0.5f).OnComplete(() =>
            {
                ishit3 = true;
                finger3.gameObject.SetActive(true);
            });
        }
    }

    /// <summary>
    /// A tap counts only for an egg whose ishit flag is set. It hides that egg, shows its cracked
    /// version and raises Eggcount toward the 3 that Update waits for.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject.name == "egg1")
        {

            if (ishit1)
            {
                egg1.gameObject.SetActive(false);
                F_egg1.gameObject.SetActive(true);
                Eggcount++;
                finger1.gameObject.SetActive(false);
                AudioManager.Instance.PlaySoundEffect("Sounds/Egg break");
                AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());

            }
        }
        if (evt.pressObject.name == "egg2")
        {

            if (ishit2)
            {
                egg2.gameObject.SetActive(false);
                F_egg2.gameObject.SetActive(true);
                Eggcount++;
                finger2.gameObject.SetActive(false);
                AudioManager.Instance.PlaySoundEffect("Sounds/Egg break");
                AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());
            }
        }
        if (evt.pressObject.name == "egg3")
        {
            
            if (ishit3)
            {
                egg3.gameObject.SetActive(false);
                F_egg3.gameObject.SetActive(true);
                Eggcount++;
                finger3.gameObject.SetActive(false);
                AudioManager.Instance.PlaySoundEffect("Sounds/Egg break");
                AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());
            }
        }
    }
    /// <summary>
    /// Lifting blende1 sends the other blender off screen to local x 10.
    /// </summary>
    public void pickBlende1() {
        blende2.DOLocalMoveX(10,1);
    }
    /// <summary>
    /// Putting the blender down pauses mixing: the star bar hides, the mask height is set and the
    /// loop stops. ISmixEgg is set again so the sound can restart. MixProgress is kept, so mixing
    /// resumes where it left off.
    /// </summary>
    public void downBlende1()
    {
        ISmixEgg = true;
        starbar.gameObject.SetActive(false);
        blende1.GetComponent<SpriteMask>().maskSize.y = -2f;
        AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
    }
    /// <summary>
    /// Sends blende1 away and starts the rotation loop by name; downBlende2 and the mixing finish
    /// stop it by the same name.
    /// </summary>
    public void pickBlende2()
    {
        blende1.DOLocalMoveX(10, 1);
        StartCoroutine("Blende2_rotate");
    }
    public void downBlende2() {
        ISmixEgg = true;
        starbar.gameObject.SetActive(false);
        blende2.GetChild(0).GetComponent<SpriteMask>().maskSize.y = -1f;
        AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
        StopCoroutine("Blende2_rotate");
    }

    /// <summary>
    /// Cycles three images about 0.01 seconds apart, then starts a fresh copy of itself by name, so
    /// it keeps running until StopCoroutine is called with that name.
    /// </summary>
    IEnumerator Blende2_rotate() {
        yield return new WaitForSeconds(0.01f);
        blende2.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step4/blende1_3.png";
        yield return new WaitForSeconds(0.01f);
        blende2.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step4/blende1_2.png";
        yield return new WaitForSeconds(0.01f);
        blende2.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step4/blende1_1.png";
        StartCoroutine("Blende2_rotate");
    }
    public void PlayMixEggMuice() {
        if (ISmixEgg) {
            ISmixEgg = false;
            AudioManager.Instance.PlayMusic("Sounds/Liquid mixing", 1,loop:true);
        }
    }
    /// <summary>
    /// Mixing handler that advances once per call with the blender over the bowl, so progress
    /// depends on how many calls arrive and on the frame time of each.
    /// </summary>
    public void MixEgg(GameObject tool, GameObject target) {
        F_egg1.gameObject.SetActive(false);
        F_egg2.gameObject.SetActive(false);
        F_egg3.gameObject.SetActive(false);
        starbar.gameObject.SetActive(true);
        if (!blow_down.GetChild(0).gameObject.activeSelf) {
            blow_down.GetChild(0).gameObject.SetActive(true);
        }
        blende1.GetComponent<SpriteMask>().maskSize.y = -1.2f;
        blende2.GetChild(0).GetComponent<SpriteMask>().maskSize.y = 0;
        // Example: at 60 frames per second each call adds about 0.0167, so the first star is full
        // after about 60 calls.
        MixProgress += Time.deltaTime ;
        PlayMixEggMuice();
        // Each star's scale is MixProgress minus the start of its band, so it grows from 0 toward
        // 1. Its sound plays once the scale reaches 0.9.
        if (MixProgress < 1)
        {
            star1.localScale = new Vector3(MixProgress, MixProgress, MixProgress);
            if (star1_v && MixProgress >= 0.9f)
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                star1_v = false;
            }
        }
        // Bands use strict bounds, so a value of exactly 1, 2, 4 or 5 changes nothing. Example:
        // MixProgress 1.5 gives star2 a scale of 0.5.
        if (MixProgress > 1 && MixProgress < 2 ) {
            blow_down.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step4/mix2.png";
            star2.localScale = new Vector3(MixProgress -1, MixProgress - 1, MixProgress - 1);
            if (star2_v ) {
                if (star2.localScale.x >= 0.9f)
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                    star2_v = false;
                }
            }

        }
        if (MixProgress > 2 && MixProgress < 3 ) {
            blow_down.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step4/mix3.png";
            star3.localScale = new Vector3(MixProgress - 2, MixProgress - 2, MixProgress - 2);
            if (star3_v)
            {
                if (star3.localScale.x >= 0.9f)
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                    star3_v = false;
                }
            }
        }
        // Nothing happens between 3 and 4, so the fourth star starts only after a further second
        // of mixing.
        if (MixProgress > 4 && MixProgress < 5) {
            blow_down.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step4/mix4.png";
            star4.localScale = new Vector3(MixProgress - 4, MixProgress - 4, MixProgress - 4);
            if (star4_v)
            {
                if (star4.localScale.x >= 0.9f)
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                    star4_v = false;
                }
            }
        }
        // After more than 5 seconds the mix is finished: the blender is locked and sent away and
        // the rotation and loop stop. The added next-button handler brings bowl_down_C in and lets
        // blow_down be dragged.
        if (MixProgress > 5 && MixProgress < 6)
        {
            starbar.gameObject.SetActive(false);
            blow_down.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step4/mix5.png";
            UI.ShowNextBtn();
            tool.transform.GetComponent<SpriteDrag>().enabled = false;
            tool.transform.DOLocalMoveX(10, 1);
            StopCoroutine("Blende2_rotate");
            AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
            AudioManager.Instance.PlaySoundEffect("VO/Well done");
            _nextButtonClick += () => {
                AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1, 0);
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1);

                bowl_down_C.DOLocalMoveX(0, 1);
                blow_down.GetComponent<SpriteDrag>().enabled = true;
                tip2.gameObject.SetActive(true);
                blow_down.DOLocalMoveY(6.5f,1).OnComplete(() =>
                {
                    return;
                });
            };
        }
    }
    
    public void DownEgg() {
        StartCoroutine(AddDownEgg());
    }
    /// <summary>
    /// Pouring takes about 2.5 seconds over three waits. The bowl first goes back to its drag
    /// start, then the mix image regrows from scale 0 to 0.6 while moving down.
    /// </summary>
    IEnumerator AddDownEgg() {
        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
        blow_down.GetComponent<SpriteDrag>().BackPosition();
        yield return new WaitForSeconds(0.5f);
        X_egg.gameObject.SetActive(true);
        AudioManager.Instance.PlayMusic("Sounds/Pouring sauce", 1,loop:true);
        Egg_d_c.gameObject.SetActive(true);
        Egg_d_c.Play();
        X_egg.GetComponent<DOTweenAnimation>().DOPlay();
        // C_egg is made fully transparent before its tween is played half a second later.
        C_egg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        blow_down.GetChild(0).localScale = new Vector3(0, 0, 0);
        blow_down.GetChild(0).DOScale(0.6f, 0.5f);
        blow_down.GetChild(0).DOLocalMoveY(-4.7f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        C_egg.GetComponent<DOTweenAnimation>().DOPlay();
        yield return new WaitForSeconds(1.5f);
        Egg_d_c.gameObject.SetActive(false);
        blow_down.GetComponent<SpriteDrag>().enabled = false;
        blow_down.GetComponent<SpriteRenderer>().enabled = false;
        // The shaking bar is reset to empty before it is shown, and setting IsStartyaoEgg hands
        // control to yao through Update.
        Progress.GetChild(1).GetComponent<Image>().fillAmount = 0f;
        PushTip.gameObject.SetActive(true);
        Progress.gameObject.SetActive(true);
        IsStartyaoEgg = true;
        AudioManager.Instance.StopMusicByPath("Sounds/Pouring sauce");
        yield return null;
    }

    /// <summary>
    /// Plays the shaking loop for 0.64 seconds; while it runs IsMovePhoto is false, so further
    /// starts end at once.
    /// </summary>
    IEnumerator PlayMovePhoto() {
        if (IsMovePhoto) {
            IsMovePhoto = false;
            AudioManager.Instance.PlayMusic("Sounds/Shake water bottle", 1,loop:true);
            yield return new WaitForSeconds(0.64f);
            AudioManager.Instance.StopMusicByPath("Sounds/Shake water bottle");
            IsMovePhoto = true;
        }
    }
    /// <summary>
    /// Runs each frame during the shaking phase. Input.acceleration is in units of gravity, so a
    /// device at rest reads about 1, and only readings above 1.1 count as shaking.
    /// </summary>
    public void yao() {
        new_vec = Input.acceleration;
        if (Vector3.Distance(new_vec, Vector3.zero) >1.1f)
        {
            print("摇晃"+ Vector3.Distance(new_vec, Vector3.zero)+new_vec);
            starbar_Y.gameObject.SetActive(true);
            EggAnim.gameObject.SetActive(true);
            StartCoroutine(PlayMovePhoto());
            // Only shaking frames add time, so pauses keep the progress made so far.
            yaocount += Time.deltaTime;
            // Each star takes half a second, with scale 2 × (yaocount − band start), running from
            // 0 to 1.
            if (yaocount <= 0.5f) {
                
                star1_Y.localScale = new Vector3(2 * yaocount,2 * yaocount,2 * yaocount);
                if (star1_v_E) {
                    //星星显示
                    if (star1_Y.localScale.x >= 0.9f)
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                        star1_v_E = false;
                    }            
                }

            }
            // Bounds are inclusive, so at exactly 0.5 star1 is set to 1 and star2 to 0 in the same
            // frame.
            if (0.5f <= yaocount && yaocount <= 1) {
                // Example: yaocount 0.75 gives star2 a scale of 0.5 and the bar a fill of 0.375.
                star2_Y.localScale = new Vector3(2 * (yaocount - 0.5f), 2 * (yaocount -  0.5f), 2 * (yaocount - 0.5f));
                if (star2_v_E)
                {
                    //星星显示
                    if (star2_Y.localScale.x >= 0.9f)
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                        star2_v_E =false;
                    }
                }
            }

            if (1 <= yaocount && yaocount <= 1.5f)
            {
                star3_Y.localScale = new Vector3(2 * (yaocount - 1), 2 * (yaocount - 1), 2 * (yaocount - 1));
                if (star3_v_E)
                {
                    //星星显示
                    if (star3_Y.localScale.x >= 0.9f)
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                        star3_v_E =false;
                    }
                }
            }
            if (1.5f <= yaocount && yaocount <= 2)
            {
                star4_Y.localScale = new Vector3(2 * (yaocount - 1.5f),2 * (yaocount - 1.5f),2 * (yaocount - 1.5f));
                if (star4_v_E)
                {
                    //星星显示
                    if (star4_Y.localScale.x >= 0.9f)
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                        star4_v_E = false;
                    }
                }
            }
            // fillAmount = yaocount / 2, which reaches 1 after 2 seconds of shaking.
            Progress.GetChild(1).GetComponent<Image>().fillAmount = yaocount / 2;
            // Clearing IsStartyaoEgg stops Update from calling yao again, so this block runs once.
            // The bowl image is swapped, and the handler added to the next button deactivates this
            // step and activates nextStep.
            if (yaocount >= 2)
            {
                starbar_Y.gameObject.SetActive(false);
                isMovePhotoOver = false;
                Progress.gameObject.SetActive(false);
                PushTip.gameObject.SetActive(false);
                bowl_down_C.GetChild(0).GetComponent<DynamicAsset>().url = "chiken_nuggets/step5/chicken_chunk2.png";
                UI.ShowNextBtn();
                IsStartyaoEgg = false;
                EggAnim.gameObject.SetActive(false);
                if (overVo) {
                    overVo = false;
                    blow_down.GetChild(0).gameObject.SetActive(false);
                    AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
                    AudioManager.Instance.PlaySoundEffect("VO/Wow you are very talented");
                }
                _nextButtonClick += () => {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1, 0);
                    transform.gameObject.SetActive(false);
                    nextStep.gameObject.SetActive(true);
                    IsStartyaoEgg = false;
                };
            }
        }
        // A change between two readings of more than 0.1 but less than 0.2 hides the shaking
        // animation and star bar. old_vec starts at zero, so the first call compares against zero.
        if (Vector3.Distance(new_vec,old_vec) < 0.2f && Vector3.Distance(new_vec, old_vec) > 0.1f)
        {
            EggAnim.gameObject.SetActive(false);
            starbar_Y.gameObject.SetActive(false);
        }
        // The next call compares its reading against this value.
        old_vec = Input.acceleration;
    }


}
