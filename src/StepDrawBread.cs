/*
 * Runs the jam-spreading step of the sandwich: the plate and a jam choice bar slide in, the player
 * picks a jam, taps the lid to open it, and drags the knife into the jam to load a jam texture
 * into the painting tool. ChoseJam stores JamIndex, which the knife methods and the texture loader
 * use to build asset paths. Update watches KnifeTool.Progress every frame, fills four stars in
 * turn, and once progress reaches 1.2 ends the step and shows the next button. Several bool fields
 * act as one-shot guards, so each of those effects fires only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class StepDrawBread : StepBase {

	public Transform Plate;
	public Transform Bread_P;
	public Transform Jam;
	public Transform Lid;
    public Transform BUG;
	public Transform NextStep;
	public RectTransform JamChooseBar;
	public RectTransform Knife;
	public RenderTexturePainter JamPainter;

	public MakeupTool KnifeTool;

    /// <summary>
    /// Holds the part of the chosen jam's object name after its first three characters; it must be
    /// set by ChoseJam before the knife methods run, or their asset paths lack the index.
    /// </summary>
    string JamIndex;

    /// <summary>
    /// Makes sure the paint canvas is cleared only once, on the first frame the knife's jam child
    /// is visible.
    /// </summary>
    bool IsClear = true;

    public ParticleSystem Over;

    public GameUIController UI;

    /// <summary>
    /// Keeps the completion block in Update from running more than once.
    /// </summary>
    bool IsShown = true;

    public Transform Jamprogressstar1;

    public Transform Jamprogressstar2;

    public Transform Jamprogressstar3;

    public Transform Jamprogressstar4;

    public Transform Jamprogressbar;

    /// <summary>
    /// This flag is re-armed every frame the knife image is a raycast target and cleared when the
    /// pouring loop starts, so that loop is not restarted on every call.
    /// </summary>
    bool IsKnife = true;

    public Transform finger;

    /// <summary>
    /// Limits the jam texture load in KnifeEnterJam_U to the first call.
    /// </summary>
    bool Ischange = true;

    void Start ()
    {
		Init ();
	}

    void Update()
    {
        // While the knife image takes raycasts, the pouring loop is stopped and IsKnife is
        // re-armed.
        if (Knife.GetComponent<Image>().raycastTarget)
        {

            IsKnife = true;
            AudioManager.Instance.StopMusicByPath("Sounds/Pouring sauce");
        }
        if (Knife.GetChild(1).gameObject.activeSelf && IsClear)
        {
            JamPainter.ClearCanvas();
            print("CCCCCCCCCCCCCCC");

            IsClear = false;

        }

        // Each star covers a 0.3 range of Progress and scales by (Progress - start) * 10 / 3,
        // growing from 0 to 1; for example, a progress of 0.45 gives star 2 a scale of 0.15 * 10 /
        // 3 = 0.5. A star is updated only while progress is inside its range, so a jump past a
        // range leaves that star at its last scale.
        if (KnifeTool.Progress <= 0.3f)
        {
            
            Jamprogressstar1.localScale = new Vector3(KnifeTool.Progress * 10 / 3, KnifeTool.Progress * 10 / 3, KnifeTool.Progress * 10 / 3);
        }
        if (KnifeTool.Progress >= 0.3f && KnifeTool.Progress <= 0.6f)
        {
            Jamprogressstar2.localScale = new Vector3((KnifeTool.Progress - 0.3f) * 10 / 3, (KnifeTool.Progress - 0.3f) * 10 / 3, (KnifeTool.Progress - 0.3f) * 10 / 3);
        }
        if (KnifeTool.Progress >= 0.6f && KnifeTool.Progress <= 0.9f)
        {
            Jamprogressstar3.localScale = new Vector3((KnifeTool.Progress - 0.6f) * 10 / 3, (KnifeTool.Progress - 0.6f) * 10 / 3, (KnifeTool.Progress - 0.6f) * 10 / 3);
        }

        if (KnifeTool.Progress >= 0.9f && KnifeTool.Progress <= 1.2f)
        {
            Jamprogressstar4.localScale = new Vector3((KnifeTool.Progress - 0.9f) * 10 / 3, (KnifeTool.Progress - 0.9f) * 10 / 3, (KnifeTool.Progress - 0.9f) * 10 / 3);
        }

        // The 1.2 threshold is where the fourth star reaches full size.
        if (KnifeTool.Progress >= 1.2f && IsShown)
        {
            Jamprogressbar.gameObject.SetActive(false);
            IsShown = false;
            // Dragging is switched off before the knife slides out, so the player cannot pull it
            // back.
            Knife.GetComponent<UGUIDrag>().enabled = false;
            Knife.DOLocalMoveX(800, 1f);
            Jam.DOLocalMoveX(-10, 1f);
            Over.Play();
            UI.ShowNextBtn();


            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
            AudioManager.Instance.StopMusicByPath("Sounds/Pouring sauce");
            AudioManager.Instance.PlaySoundEffect("VO/Good job");




            // Because IsShown guards this block, the handler is added only once; the next button
            // then moves the plate and reveals NextStep.
            _nextButtonClick += delegate () {
                Plate.DOLocalMoveX(6f, 1f);
                NextStep.gameObject.SetActive(true);
                
            };
        }
    }

	void Init(){
	
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 1f);
        AudioManager.Instance.PlaySoundEffect("VO/There are 3 sandwich sauces we can try", 1f, 1.2f);

        Plate.DOLocalMoveX(-0.8f, 1f);
        JamChooseBar.DOLocalMoveX(95f, 1f);
        // If no meat was chosen earlier, "1" is used so the bread path stays valid.
        if(StepChooseToast.MeatName==null)
        {
            StepChooseToast.MeatName = "1";
        }
        Bread_P.GetComponent<DynamicAsset>().url = "sanwich/4-5/toast4_" + StepChooseToast.MeatName + ".png";
	}
    public void ChoseJam(GameObject obj)
    {
        // Substring(3) throws if the object name is shorter than three characters; with a
        // hypothetical name "jam2" the jam and lid use jam2_1.png and jam2_2.png.
        Jam.GetComponent<DynamicAsset>().url = "sanwich/4-5/jam"+ obj.name.Substring(3) + "_1.png";
        Lid.GetComponent<DynamicAsset>().url = "sanwich/4-5/jam" + obj.name.Substring(3) + "_2.png";

        JamIndex = obj.name.Substring(3);

        Jam.DOLocalMoveX(-4f, 1f);
		JamChooseBar.DOLocalMoveX(-300f, 1f);

    }
	/// <summary>
	/// Only a press on the object named "Lid" does anything: the lid lifts and flips 180 degrees,
	/// and when the flip finishes it slides away and the knife slides in.
	/// </summary>
	private void OnClick(SpriteLayerInputManager.TouchEvent evt){
	
		if(evt.pressObject.name == "Lid"){
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
            Lid.DOLocalMoveY (3f, 1f);
            Lid.DOLocalMoveX(-1f, 1f);
            finger.gameObject.SetActive(false);
			Lid.DOLocalRotate(new Vector3(0,0,180), 1f).OnComplete(delegate(){
                Lid.DOLocalMoveX(-5f, 1f);
                Knife.DOLocalMoveX(-460f, 1f);
                AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());
            });
            
		}
	
	}

    /// <summary>
    /// Shows the jam-coated image on child 0 of the tool and reloads the texture on every call.
    /// </summary>
    public void KnifeEnterJam(GameObject tool ,GameObject target)
    {
        tool.transform.GetChild(0).GetComponent<DynamicAsset>().url = "sanwich/4-5/knife1_jam" + JamIndex + ".png";

        tool.transform.GetChild(0).gameObject.SetActive(true);

        StartCoroutine(ChangeToolSourceTex("sanwich/4-5/toast_jam" + JamIndex + ".png", KnifeTool));

        AudioManager.Instance.PlaySoundEffect("Sounds/Spoon");

    }
    public void KnifeEnterJam_U()
    {
        if(Ischange)
        {
            Ischange = false;
            StartCoroutine(ChangeToolSourceTex("sanwich/4-5/toast_jam" + JamIndex + ".png", KnifeTool));
        }      

        Knife.GetComponent<MakeupTool>().enabled = true;
        Knife.GetChild(1).GetComponent<DynamicAsset>().url = "sanwich/4-5/knife1_jam" + JamIndex + ".png";
        BUG.gameObject.SetActive(true);


        // BackPosition runs only when penScale is 0; the line after it sets penScale to 0.1, so
        // later calls skip this step unless something resets it.
        if (KnifeTool.penScale == 0)
        {
            Knife.GetComponent<UGUIDrag>().BackPosition();
        }

        KnifeTool.enabled = true;
        KnifeTool.penScale = 0.1f;

        if (IsKnife && Knife.GetChild(1).gameObject.activeSelf)
        {
            IsKnife = false;
            AudioManager.Instance.PlayMusic("Sounds/Pouring sauce");

        }

        Knife.GetChild(1).gameObject.SetActive(true);

    }
    /// <summary>
    /// Loads an image from streaming assets into the tool's sourceTex (index 0) or sourceTex2
    /// (index 1), destroying the previous texture first; other index values load the texture but
    /// assign it nowhere. The callback runs only after the assignment.
    /// </summary>
    IEnumerator ChangeToolSourceTex(string url, MakeupTool tool, int index = 0, System.Action callBack = null)
    {

        WWW www = new WWW(ResManager.streamingAssetPath + url);

        yield return www;

        if (www.isDone)
        {
            if (index == 0 && tool.sourceTex)
            {
                // Passing true as the second argument lets DestroyImmediate remove the texture
                // even when it is an asset.
                DestroyImmediate(tool.sourceTex, true);
            }
            else if (index == 1 && tool.sourceTex2)
            {
                DestroyImmediate(tool.sourceTex2, true);
            }

            Texture2D tex = www.textureNonReadable;
            // Clamp keeps the edge pixels from wrapping around when the tool samples near the
            // texture border.
            tex.wrapMode = TextureWrapMode.Clamp;

            if (index == 0)
            {
                tool.sourceTex = tex;
            }
            else if (index == 1)
            {
                tool.sourceTex2 = tex;
            }
            if (callBack != null)
                callBack();

        }
        if (www.error != null && www.error.Length > 0)
            print(www.error);
        www.Dispose();
    }
}
