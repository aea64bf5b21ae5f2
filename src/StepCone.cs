/*
 * Drives a cone-building step in two phases. Start slides tool1 and the cone model into place.
 * PushCone is called with the dragged tool; it hides that tool, shows the cone on tool1 and, once
 * the cone model slides away, shows the next button and queues a handler that brings in the sauce
 * chooser and spoon. YaoJam then handles spoon drops. Dropping on a sauce loads it onto the spoon
 * and records its number. Dropping on tool1_down paints the next of three cone sauce layers, and
 * after the third the step queues activation of nextStep.
 */
using UnityEngine;
using DG.Tweening;
using DG;
using UnityEngine.UI;

public class StepCone : StepBase
{
    public GameUIController UI;
    public Transform tool1;
    public Transform coneModle;
    public Transform tool1_cone;
    public Transform JamSpoon;
    public Transform coneJam1;
    public Transform coneJam2;
    public Transform coneJam3;
    public Transform nextStep;
    public RectTransform JamChosse;
    public ParticleSystem jamOver;

    /// <summary>
    /// Number of the sauce on the spoon, "1" to "6", used to build the cone sauce image path; null
    /// means the spoon is empty.
    /// </summary>
    string Jamindex;
    /// <summary>
    /// Which cone sauce layer the next drop fills, from 1 to 3; it stays at 3 after the last layer.
    /// </summary>
    int JamCount = 1;

    void Start()
    {
        Init();
    }
    void Update()
    {
        
    }
    void Init()
    {
        // Both slides take one second and run together.
        tool1.DOLocalMoveX(-1.81f, 1f);
        coneModle.DOLocalMoveX(1.77f, 1f);
    }
    public void PushCone(GameObject tool, GameObject target)
    {
        tool.SetActive(false);
        tool1_cone.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
        AudioManager.Instance.PlaySoundEffect("VO/Well done");

        // The next-button handler is added only after the cone model finishes leaving, so the
        // sauce tools cannot appear before that.
        coneModle.DOLocalMoveX(6f, 1f).OnComplete(() =>
        {
            UI.ShowNextBtn();
            _nextButtonClick += () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
                tool1.DOScale(1.3f, 1f);

                tool1.DOLocalMove(new Vector3(0, -2.5f, 0f), 1f);
                JamChosse.gameObject.SetActive(true);
                // The chooser eases to 500 over four seconds, then settles back at 300 over one
                // second.
                JamChosse.DOAnchorPosX(500f, 4f).OnComplete(() =>
                {
                    JamChosse.DOAnchorPosX(300f, 1f);
                });
                JamSpoon.DOLocalMoveX(2.1f, 1f);

            };
        });

    }

    public void YaoJam(GameObject tool, GameObject target)
    {
        // Each sauce branch swaps the image on the spoon's first child to that sauce, shows it and
        // records the sauce number; an unmatched target name leaves the state unchanged.
        if(target.name == "sauce1")
        {
            tool.transform.GetChild(0).GetComponent<DynamicAsset>().url =
                "pizzacone/10/spoon1_sauce1.png";
            tool.transform.GetChild(0).gameObject.SetActive(true);
            Jamindex = "1";
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit");
        }
        if (target.name == "sauce2")
        {
            tool.transform.GetChild(0).GetComponent<DynamicAsset>().url =
                "pizzacone/10/spoon1_sauce2.png";
            tool.transform.GetChild(0).gameObject.SetActive(true);
            Jamindex = "2";
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit");
        }
        if (target.name == "sauce3")
        {
            tool.transform.GetChild(0).GetComponent<DynamicAsset>().url =
                "pizzacone/10/spoon1_sauce3.png";
            tool.transform.GetChild(0).gameObject.SetActive(true);
            Jamindex = "3";
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit");
        }
        if (target.name == "sauce4")
        {
            tool.transform.GetChild(0).GetComponent<DynamicAsset>().url =
                "pizzacone/10/spoon1_sauce4.png";
            tool.transform.GetChild(0).gameObject.SetActive(true);
            Jamindex = "4";
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit");
        }
        if (target.name == "sauce5")
        {
            tool.transform.GetChild(0).GetComponent<DynamicAsset>().url =
                "pizzacone/10/spoon1_sauce5.png";
            tool.transform.GetChild(0).gameObject.SetActive(true);
            Jamindex = "5";
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit");
        }
        if (target.name == "sauce6")
        {
            tool.transform.GetChild(0).GetComponent<DynamicAsset>().url =
                "pizzacone/10/spoon1_sauce6.png";
            tool.transform.GetChild(0).gameObject.SetActive(true);
            Jamindex = "6";
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit");
        }

        // Dropping on the cone needs a loaded spoon; with Jamindex null the drop does nothing, so
        // a sauce must be picked first.
        if(target.name == "tool1_down" && Jamindex != null)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit");
            AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate());
            tool.transform.GetChild(0).gameObject.SetActive(false);
            
            // The layer checks run from 3 down to 1, so a count raised in one block is not handled
            // again in the same call. For example, with JamCount 1 only coneJam1 is filled and the
            // count becomes 2; the next drop then fills coneJam2.
            if (JamCount == 3)
            {
                coneJam3.GetComponent<DynamicAsset>().url = "pizzacone/10/cone_sauce" + Jamindex + ".png";
                coneJam3.gameObject.SetActive(true);
                Jamindex = null;
                // Disabling drag and moving the spoon off to x 10 ends sauce input after the third
                // layer.
                tool.transform.GetComponent<SpriteDrag>().enabled = false;
                tool.transform.DOLocalMoveX(10f, 1f);
                JamChosse.DOAnchorPosX(2000f, 1f);
                UI.ShowNextBtn();
                jamOver.Play();
                AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");


                _nextButtonClick += () =>
                {
                    nextStep.gameObject.SetActive(true);
                };
                
            }
            if (JamCount == 2)
            {
                coneJam2.GetComponent<DynamicAsset>().url = "pizzacone/10/cone_sauce" + Jamindex + ".png";
                coneJam2.gameObject.SetActive(true);
                Jamindex = null;
                JamCount = 3;
            }
            if (JamCount == 1)
            {
                coneJam1.GetComponent<DynamicAsset>().url = "pizzacone/10/cone_sauce" + Jamindex + ".png";
                coneJam1.gameObject.SetActive(true);
                Jamindex = null;
                JamCount = 2;
            }
        }

    }
}
