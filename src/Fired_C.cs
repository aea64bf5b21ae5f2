/*
 * Runs a frying step in which food from a pot is poured into a cooker, fried through three sprite
 * stages, then moved to a plate in three scoops. Start calls Init, which slides the pot in and
 * then shows the first tip. Pushdown_C runs a chain of tweens that reveals the eleven pieces and
 * starts Cook_C. When frying ends, Cook_C brings in the spatula and the plate. PotToPlate then
 * alternates between pot and plate, using PushCount and the tool's child 0 as shared state. After
 * the third plate drop it shows the next button and adds a handler that clears the scene and
 * activates nextStep.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;



public class Fired_C : StepBase
{
    public GameUIController UI;
    public Transform plate_A, plate_one, plate_two, plate_three;
    public Transform pot1_p;
    public Transform spatula, oilAnim, cooker, cooker_pot;
    /// <summary>
    /// Number of the next batch to take from the pot: 1 before any scoop, and 2, 3 or 4 after one,
    /// two or three scoops. The plate branch of PotToPlate reads the already-advanced value to
    /// choose which plate stage to show.
    /// </summary>
    int PushCount = 1;
    public Transform nextStep;
    /// <summary>
    /// The eleven pieces stay hidden until Pushdown_C shows them. They are removed in batches of
    /// P_C1–4, P_C5–8 and P_C9–11.
    /// </summary>
    public Transform P_C1, P_C2, P_C3, P_C4, P_C5, P_C6, P_C7, P_C8, P_C9, P_C10, P_C11;

    public Transform tip1, tip2;
    public Transform smokehot;
    // Use this for initialization
    void Start()
    {
        Init();
    }
    void Update()
    {
    }
    /// <summary>
    /// Hides the given tip, and does nothing when it is null.
    /// </summary>
    public void TipBug(Transform targettip)
    {
        if (targettip != null)
            targettip.gameObject.SetActive(false);
    }
    private void Init()
    {

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);

        // tip1 appears only after the one-second slide to x 1.72 finishes.
        pot1_p.DOLocalMoveX(1.72f, 1).OnComplete(() =>
        {
            tip1.gameObject.SetActive(true);
        });
    }
    public void Pushdown_C(GameObject tool, GameObject target)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1f, 0f);

        // Drag and collider are switched off before the animation and never switched back on here;
        // the tool finally slides away to x 10.
        tool.transform.GetComponent<SpriteDrag>().enabled = false;
        tool.transform.GetComponent<BoxCollider2D>().enabled = false;
        tool.transform.DOLocalMove(new Vector3(1.72f, 7.03f, 0), 0.5f);
        // The 0.5s move runs alongside the 1s rotation; child 1 slides only after the rotation, so
        // the pieces appear about 1.5s after this call.
        tool.transform.DOLocalRotate(new Vector3(0, 0, 60), 1).OnComplete(() =>
        {
            tool.transform.GetChild(1).DOLocalMove(new Vector3(-3.31f, 0, 0), 0.5f).OnComplete(() =>
            {
                tool.transform.GetChild(1).gameObject.SetActive(false);

                P_C1.gameObject.SetActive(true);
                P_C2.gameObject.SetActive(true);
                P_C3.gameObject.SetActive(true);
                P_C4.gameObject.SetActive(true);
                P_C5.gameObject.SetActive(true);
                P_C6.gameObject.SetActive(true);
                P_C7.gameObject.SetActive(true);
                P_C8.gameObject.SetActive(true);
                P_C9.gameObject.SetActive(true);
                P_C10.gameObject.SetActive(true);
                P_C11.gameObject.SetActive(true);

                tool.transform.DOLocalMoveX(10, 1);
                oilAnim.gameObject.SetActive(true);
                // Cook_C starts only after the pieces are active, so its sprite swaps apply to
                // visible pieces.
                StartCoroutine(Cook_C());
            });
        });

    }
    public void PotToPlate(GameObject tool, GameObject target)
    {
        // Child 0 marks a loaded scoop, so a second pot drop before emptying onto the plate does
        // nothing.
        if (target.name == "pot2" && !tool.transform.GetChild(0).gameObject.activeSelf)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit", 1f, 0f);
            tool.transform.GetChild(0).gameObject.SetActive(true);
            // The checks run from 3 down to 1 so that only one branch fires per call. With
            // PushCount 1, the tests for 3 and 2 fail, batch 1 is hidden, and the count becomes 2
            // after those tests have already passed. In ascending order a single call would clear
            // all three batches. At 4 no branch matches, so the scoop still loads but nothing is
            // hidden.
            if (PushCount == 3)
            {
                P_C9.gameObject.SetActive(false);
                P_C10.gameObject.SetActive(false);
                P_C11.gameObject.SetActive(false);
                PushCount++;
            }
            if (PushCount == 2)
            {
                P_C5.gameObject.SetActive(false);
                P_C6.gameObject.SetActive(false);
                P_C7.gameObject.SetActive(false);
                P_C8.gameObject.SetActive(false);
                PushCount++;
            }
            if (PushCount == 1)
            {
                P_C1.gameObject.SetActive(false);
                P_C2.gameObject.SetActive(false);
                P_C3.gameObject.SetActive(false);
                P_C4.gameObject.SetActive(false);
                PushCount++;
            }
        }
        // Only a loaded scoop can be emptied. Because the count was advanced at the pot, 2 here
        // means the first batch is being delivered.
        if (target.name == "plate0" && tool.transform.GetChild(0).gameObject.activeSelf)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1f, 0f);
            tool.transform.GetChild(0).gameObject.SetActive(false);
            if (PushCount == 2)
            {
                plate_one.gameObject.SetActive(true);
            }
            if (PushCount == 3)
            {
                plate_two.gameObject.SetActive(true);
            }
            // The last batch hides the smoke, completes the plate, locks the tool and shows the
            // next button.
            if (PushCount == 4)
            {
                smokehot.gameObject.SetActive(false);
                plate_three.gameObject.SetActive(true);
                tool.transform.GetComponent<SpriteDrag>().enabled = false;
                tool.transform.GetComponent<BoxCollider2D>().enabled = false;
                UI.ShowNextBtn();

                AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate(), 1f, 0f);

                tool.transform.DOLocalMoveX(10, 1);
                // When the next button is pressed, this handler slides the cooker, pot and plate
                // off to x 10 and activates nextStep.
                _nextButtonClick += () =>
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0f);

                    cooker.DOLocalMoveX(10, 1);
                    cooker_pot.DOLocalMoveX(10, 1);
                    plate_A.DOLocalMoveX(10, 1);
                    nextStep.gameObject.SetActive(true);
                };
            }
        }
    }
    IEnumerator Cook_C()
    {
        smokehot.gameObject.SetActive(true);
        AudioManager.Instance.PlayMusic("Sounds/Frying food", 1f, true, false);
        // Timeline: chicken1 after 2s, chicken2 after 4s, chicken3 after 6s, and frying ends at
        // 7s.
        yield return new WaitForSeconds(2f);
        // Each stage sets the DynamicAsset url on all eleven pieces at once, hidden or not.
        P_C1.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        P_C2.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        P_C3.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        P_C4.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        P_C5.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        P_C6.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        P_C7.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        P_C8.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        P_C9.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        P_C10.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        P_C11.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken1.png";
        yield return new WaitForSeconds(2f);
        P_C1.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        P_C2.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        P_C3.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        P_C4.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        P_C5.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        P_C6.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        P_C7.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        P_C8.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        P_C9.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        P_C10.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        P_C11.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken2.png";
        yield return new WaitForSeconds(2f);
        P_C1.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        P_C2.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        P_C3.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        P_C4.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        P_C5.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        P_C6.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        P_C7.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        P_C8.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        P_C9.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        P_C10.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        P_C11.GetComponent<DynamicAsset>().url = "chiken_nuggets/step8/chicken3.png";
        yield return new WaitForSeconds(1f);

        // The looping frying music is stopped by the same path it was started with.
        AudioManager.Instance.StopMusicByPath("Sounds/Frying food");
        AudioManager.Instance.PlaySoundEffect("Sounds/Ding", 1f, 0f);

        tip2.gameObject.SetActive(true);

        // The spatula and plate arrive only after frying, ready for PotToPlate.
        spatula.DOLocalMoveX(1.72f, 1);
        plate_A.DOLocalMoveX(0, 1);
    }
}
