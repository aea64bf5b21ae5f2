/*
 * Waits 1.5 seconds, sets the box image from StepChoose's choice, then runs a DOTween chain in
 * which each stage starts from the previous tween's OnComplete, ending by playing a sound, sending
 * the plate off and activating nextstep.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class StepFall_Over : StepBase
{
    public Transform box,box_C, Plate_C,Plate_one,Plate_two,Plate_three;
    public Transform nextstep;

    void Start()
    {
        StartCoroutine(Init());
    }


    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(1.5f);
        // With no choice the url ends in box1.png rather than box.png.
        if (StepChoose.ChooseName == null)
        {
            StepChoose.ChooseName = "1";
        }
        box.GetComponent<DynamicAsset>().url = "chiken_nuggets/step9/box" +
            StepChoose.ChooseName + ".png";
        box.DOLocalMoveX(0,1);
        // Only this tween's callback drives the chain; the box tween runs alongside for the same
        // second.
        Plate_C.DOLocalMoveX(0,1).OnComplete(() =>
        {
            Plate_C.DOLocalMove(new Vector3(1.45f, 7.08f,0), 0.5f);
            Plate_C.DOLocalRotate(new Vector3(0,0,51), 0.5f).OnComplete(() =>
            {
                Plate_one.DOLocalMove(new Vector3(-3.3f,-0.76f,0), 0.5f);
                Plate_two.DOLocalMove(new Vector3(-3.3f,-0.76f,0), 0.5f);
                Plate_three.DOLocalMove(new Vector3(-3.3f,-0.76f,0), 0.5f);
                Plate_one.DOScale(0,0.5f);
                Plate_two.DOScale(0,0.5f);
                Plate_three.DOScale(0,0.5f);
                // All these 0.5-second tweens start together, so box_C finishing also marks the
                // items finishing.
                box_C.DOScale(1, 0.5f).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1f, 0f);
                    Plate_C.DOLocalMoveX(10, 1);
                    // Runs as the plate starts leaving, not after.
                    nextstep.gameObject.SetActive(true);
                });
            });
        });
    }
}
