/*
 * Runs one dough-mixing step as a chain of drag-and-drop stages: flour, olive oil, yeast, water,
 * blending, then covering with a towel while an hourglass runs. Each public handler receives the
 * dragged tool and the object it was dropped on, updates sprites and tweens, and on success shows
 * the next button and appends a handler to _nextButtonClick that slides in the next tool and its
 * tip. The stages therefore run in a fixed order, with each tool appearing only after the previous
 * stage completes. The last handler deactivates this step's GameObject and activates nextStep.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class StepMix : StepBase {

  public GameUIController UI;  //底部按钮
  public Transform NextStep;  

  public Transform flour;  //面粉

  public Transform olive;  //橄榄油
  public Transform fall1;
  public Transform fall2;
  public Transform olive_B;

  public Transform Yeast;  //酵母

  public Transform Kettle;
  public Transform FallingWater;
  public Transform B_water;

  public Transform blender;
  public Transform starbar;
  public Transform star1;
  public Transform star2;
  public Transform star3;
  public Transform star4;
  public Transform B_mix;
  public Transform B_Yeast;
  public Transform B_flour;

  public Transform towel;
  public Transform B_towel; 

  public Transform Glassfalling;
  public Transform hourglassUp;
  public Transform hourglassDown;
  public Transform hourglass;

  public Transform nextStep;
  public Transform tip1;
  public Transform tip2; 
  public Transform tip3; 
  public Transform tip4;
  public Transform tip5;
  public Transform tip6;

  /// <summary>
  /// Number of completed flour pours into the bowl; the third pour ends the flour stage.
  /// </summary>
  private int flourCount = 0;
  /// <summary>
  /// Seconds of mixing added up across Blender calls; stars grow in 2-second windows from 2 to 10.
  /// </summary>
  private float Progress = 0.0f; 
  /// <summary>
  /// Bowl rotation angle in degrees, increased by 0.5 on every Blender call.
  /// </summary>
  private float Rotate_C=0f ;

  /// <summary>
  /// Lets PlayMixSounds start the mixing loop only once until UpBlender sets it back to true.
  /// </summary>
  private bool IsMixSounds = true;
  /// <summary>
  /// Each star flag stays true until its star first reaches scale 0.9, so the magic sound plays
  /// once per star.
  /// </summary>
  private bool star1_P = true;
  private bool star2_P = true;
  private bool star3_P = true;
  private bool star4_P = true;

	// Use this for initialization
	void Start () {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
            // The flour bag slides in over 1 second, and the first tip appears only after it
            // arrives.
            flour.DOLocalMoveX(0.11f, 1f).OnComplete(delegate() { tip1.gameObject.SetActive(true); });
	}

	// Update is called once per frame
	void Update () {
	}
  
  /// <summary>
  /// Hides the given tip object and does nothing when it is null.
  /// </summary>
  public void TipBug(Transform targettip)
  {
    if(targettip!=null)
    {
      targettip.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// The drop target's name decides the action. Dropping on "flour" fills the scoop by showing
  /// child 0. Dropping on "bowl" pours only if the scoop is full, then empties it.
  /// </summary>
  public void ScoopFlour (GameObject tool , GameObject target)
  {

      if (target.name == "flour")
      {
        tool.transform.GetChild(0).gameObject.SetActive(true);
      }

      if (target.name == "bowl" && tool.transform.GetChild(0).gameObject.activeSelf)
      {
        AudioManager.Instance.PlaySoundEffect("Sounds/Pour flour");
        target.transform.GetChild(0).gameObject.SetActive(true);
        tool.transform.GetChild(0).gameObject.SetActive(false);
        flourCount += 1;

        // The bowl's flour sprite grows with each pour: scale 0.5 after one, 0.8 after two and 1
        // after three.
        if (flourCount == 1)
        {
          target.transform.GetChild(0).localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        if (flourCount == 2)
        {
          target.transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

        if (flourCount == 3)
        {
          target.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
          // Disabling the drag component after the third pour stops further scooping.
          tool.transform.GetComponent<SpriteDrag>().enabled = false;

          flour.DOLocalMoveX(6f, 1f); 

            UI.ShowNextBtn();
            AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
            _nextButtonClick+=()=>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
                olive.DOLocalMoveX(2.02f, 1f).OnComplete(delegate () { tip2.gameObject.SetActive(true); });
            };
        }
      }
  }

  /// <summary>
  /// Dragging is disabled at once, so the pour runs only once. The bottle tilts 120 degrees while
  /// moving to the pour position. A drop then falls 0.5 seconds before the oil shows in the bowl.
  /// </summary>
  public void FallOil(GameObject tool,GameObject target)
  {
    tool.transform.GetComponent<SpriteDrag>().enabled = false;
    tool.transform.DOLocalRotate(new Vector3(0f, 0f, 120f), 0.5f);
    tool.transform.DOLocalMove(new Vector3(1.2f, 2.5f, 0f), 0.5f).OnComplete(delegate () {
      AudioManager.Instance.PlaySoundEffect("Sounds/Water drop");
      fall1.gameObject.SetActive(true);
      fall1.DOLocalMoveY(-0.7f, 0.5f).OnComplete(delegate () {
        AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
      fall1.gameObject.SetActive(false);
      olive_B.gameObject.SetActive(true);
      olive.DOLocalMoveX(6f, 1f);

        UI.ShowNextBtn();
        olive.DOLocalMoveX(6f, 1f);
            _nextButtonClick+=()=>
            {
              AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
                AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
                Yeast.DOLocalMoveX(0.13f, 1f).OnComplete(delegate () { tip3.gameObject.SetActive(true); });
            };
      });
    });
  }


  /// <summary>
  /// Works like ScoopFlour with a single pour: "Yeast" fills the spoon, and "bowl" shows the bowl's
  /// child 3 and disables dragging.
  /// </summary>
  public void FailYeast(GameObject tool,GameObject target)
  {
    if (target.name == "Yeast")
    {
      tool.transform.GetChild(0).gameObject.SetActive(true);
    }
    if (target.name == "bowl" && tool.transform.GetChild(0).gameObject.activeSelf)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Pour flour");
      AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
      tool.transform.GetComponent<SpriteDrag>().enabled = false;
      target.transform.GetChild(3).gameObject.SetActive(true);
      tool.transform.GetChild(0).gameObject.SetActive(false);

      Yeast.transform.DOLocalMoveX(6f,1f);

      UI.ShowNextBtn();
      _nextButtonClick+=()=>
      {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        Kettle.DOLocalMoveX(1.3f, 1f).OnComplete(delegate () { tip4.gameObject.SetActive(true); });
      };
    }
  }

  /// <summary>
  /// The kettle moves over the bowl, and the looping drip animation starts. B_water scales to 1
  /// over 2 seconds. When that finishes, the drip is hidden and the kettle leaves.
  /// </summary>
  public void WaterFall(GameObject tool,GameObject target)
  {
    tool.transform.GetComponent<SpriteDrag>().enabled = false;
    tool.transform.DOLocalMove(new Vector3(1.27f, 1.83f, 0f), 0.5f).OnComplete(delegate () {
        AudioManager.Instance.PlaySoundEffect("Sounds/Pouring juice");
      FallingWater.gameObject.SetActive(true);
       StartCoroutine(Waterfall());
      B_water.gameObject.SetActive(true);
      B_water.DOScale(1f, 2f).OnComplete(delegate () {
        FallingWater.gameObject.SetActive(false);
        tool.transform.DOLocalMoveX(10f, 1f);

        UI.ShowNextBtn();
        AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
            _nextButtonClick+=()=>
            {

                // In this handler the sounds and tip5 wait until the blender has arrived, because
                // they sit in OnComplete.
                blender.DOLocalMoveX(1.3f, 1f).OnComplete(delegate () {
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
                  AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
                  tip5.gameObject.SetActive(true);
                });
            };
      });
    });
  }

  /// <summary>
  /// Starts the mixing sound only on the first call after a reset. This keeps the music from
  /// restarting on every Blender call.
  /// </summary>
  IEnumerator PlayMixSounds()
  {
    if (IsMixSounds)
    {
      IsMixSounds = false;
      AudioManager.Instance.PlayMusic("Sounds/Liquid mixing", 1.0f);
    }
    yield return null;
  }
  /// <summary>
  /// Ends a blending pass: it re-arms the mixing sound, sets the mask height to -2 (it is -1.2
  /// while mixing), stops the music and hides the star bar. Progress is kept, so mixing resumes
  /// where it stopped.
  /// </summary>
  public void UpBlender()
  {
    
    IsMixSounds = true;
    blender.GetComponent<SpriteMask>().maskSize.y = -2f;
    AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
    starbar.gameObject.SetActive(false);
  }

  /// <summary>
  /// Adds Time.deltaTime to Progress on every call, so calling it each frame while the blender is
  /// held measures mixing time. The separate ingredient sprites are swapped for the single spinning
  /// mix sprite.
  /// </summary>
  public void Blender (GameObject tool,GameObject target)
  {
    StartCoroutine(PlayMixSounds());

    Progress += Time.deltaTime;

    B_mix.gameObject.SetActive(true);
    B_flour.gameObject.SetActive(false);
    B_water.gameObject.SetActive(false);
    B_Yeast.gameObject.SetActive(false);
    olive_B.gameObject.SetActive(false);

    Rotate_C += 0.5f;

    blender.GetComponent<SpriteMask>().maskSize.y = -1.2f;
    B_mix.localRotation = Quaternion.Euler(0f, 0f, Rotate_C);
    starbar.gameObject.SetActive(true);

     // Each 2-second window swaps the bowl sprite and scales one star from 0 to 1. For example, at
     // Progress 3.8 star1 is (3.8-2)/2 = 0.9, which plays its sound. At exactly 4, both the star1
     // and star2 windows match.
     if (Progress >= 2f && Progress <= 4f)
    {
      B_mix.GetComponent<DynamicAsset>().url = "pizzacone/1-3/bowl_mix1.png";
      star1.localScale = new Vector3((Progress-2)/2, (Progress - 2) / 2, (Progress - 2) / 2);
      if (star1_P)
      {
        if (star1.localScale.x >= 0.9f)
        {
          AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
          star1_P = false;
        }
      }
    }
    if (Progress >= 4f && Progress <= 6f)
    {
      B_mix.GetComponent<DynamicAsset>().url = "pizzacone/1-3/bowl_mix2.png";
      star2.localScale = new Vector3((Progress - 4) / 2, (Progress - 4) / 2, (Progress - 4) / 2);
      if (star2_P)
      {
        if (star2.localScale.x >= 0.9f)
        {
          AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
          star2_P = false;
        }
      }
    }

    if (Progress >= 6f && Progress <= 8f)
    {
      B_mix.GetComponent<DynamicAsset>().url = "pizzacone/1-3/bowl_mix3.png";
      star3.localScale = new Vector3((Progress - 6) / 2, (Progress - 6) / 2, (Progress - 6) / 2);
      if (star3_P)
      {
        if (star3.localScale.x >= 0.9f)
        {
          AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
          star3_P = false;
        }
      }
    }

    if (Progress >= 8f && Progress <= 10f)
    {
      B_mix.GetComponent<DynamicAsset>().url = "pizzacone/1-3/bowl_mix4.png";
      star4.localScale = new Vector3((Progress - 8) / 2, (Progress - 8) / 2, (Progress - 8) / 2);
      if (star4_P)
      {
        if (star4.localScale.x >= 0.9f)
        {
          AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
          star4_P = false;
        }
      }
    }


    // Once Progress reaches 10, the mix sprite is reset to upright. The final bowl image is shown,
    // and the blender is locked and moved away.
    if (Progress >= 10f)
    {
      starbar.gameObject.SetActive(false);
      B_mix.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.1f);
      B_mix.GetComponent<DynamicAsset>().url = "pizzacone/1-3/bowl_mix5.png";
      tool.transform.GetComponent<SpriteDrag>().enabled = false;
      tool.transform.DOLocalMoveX(6f, 1f);

      UI.ShowNextBtn();
      AudioManager.Instance.StopMusicByPath("Sounds/Liquid mixing");
      AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
            _nextButtonClick+=()=>
            {
               AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
              AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
              towel.DOLocalMoveX(1.3f, 1f).OnComplete(delegate () { tip6.gameObject.SetActive(true); });
            };
    }
  }

  /// <summary>
  /// Covers the bowl with the towel and hides the dragged towel. Once the hourglass slides in, it
  /// starts the timed rise.
  /// </summary>
  public void Towel (GameObject tool,GameObject target)
  {
    AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
    AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
    B_towel.gameObject.SetActive(true);
    tool.transform.GetComponent<SpriteDrag>().enabled = false;
    tool.SetActive(false);

    hourglass.DOLocalMoveX(0f,1f).OnComplete(delegate () {  StartCoroutine(hourglassTime());  });
  }

  /// <summary>
  /// Starts the sand-flicker loop and both hourglass mask tweens. After 8 seconds it hides the
  /// falling sand, resets the dough's position, rotation and scale, and plays its DOTween
  /// animation.
  /// </summary>
  IEnumerator hourglassTime()
  {
    StartCoroutine(Glassfall());

    hourglassUp.GetComponent<SpriteMaskTweener>().play();
    hourglassDown.GetComponent<SpriteMaskTweener>().play();
    yield return new WaitForSeconds(8f);
    
    Glassfalling.gameObject.SetActive(false);

    B_mix.DOLocalMove(new Vector3(0f, 0f, 0f), 0.2f);
    B_mix.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f);
    B_mix.localScale = new Vector3(1f, 1f, 1f);
    B_mix.GetComponent<DG.Tweening.DOTweenAnimation>().DOPlay();

    hourglass.DOLocalMoveX(6f, 1f);
    B_towel.DOLocalMoveX(10f, 1f);
    AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
    UI.ShowNextBtn();
        _nextButtonClick+=()=>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
            // The last stage hands control over by deactivating this step's object and activating
            // nextStep.
            transform.gameObject.SetActive(false);
            nextStep.gameObject.SetActive(true);
        };
  }

  /// <summary>
  /// Alternates two drip sprites every 0.1 seconds and starts itself again, so it keeps running for
  /// as long as this component can run coroutines.
  /// </summary>
  IEnumerator Waterfall()
  {
    FallingWater.GetComponent<DynamicAsset>().url = "pizzacone/1-3/kettle_drip1.png";
    yield return new WaitForSeconds(0.1f);
    FallingWater.GetComponent<DynamicAsset>().url = "pizzacone/1-3/kettle_drip2.png";
    yield return new WaitForSeconds(0.1f);
    StartCoroutine(Waterfall());
  }

  /// <summary>
  /// Flickers the hourglass sand the same way as Waterfall, switching between two frames every 0.1
  /// seconds.
  /// </summary>
  IEnumerator Glassfall()
  {
    Glassfalling.GetComponent<DynamicAsset>().url = "pizzacone/1-3/hourglass/hourglass_s0.png";
    yield return new WaitForSeconds(0.1f);
    Glassfalling.GetComponent<DynamicAsset>().url = "pizzacone/1-3/hourglass/hourglass_s1.png";
    yield return new WaitForSeconds(0.1f);
    StartCoroutine(Glassfall());
  }


  /// <summary>
  /// DisplayKettle and HideKettle switch the kettle between its dripping and plain sprites.
  /// </summary>
  public void DisplayKettle()
  {
    Kettle.GetComponent<DynamicAsset>().url = "pizzacone/1-3/kettle_drip.png";
  }
  public void HideKettle()
  {
    Kettle.GetComponent<DynamicAsset>().url = "pizzacone/1-3/kettle.png";
  }
  

}
