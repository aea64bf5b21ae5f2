/*
 * Runs a wrap-covering step for two targets in a click-driven cycle. A drop on a target parks hezi
 * over it and sets mo1; pressing hezi then plays the mo tweener, and one second later mo becomes
 * clickable. The first mo press reloads its sprite and sets Isoverhitmo. A later press on the
 * cling_wrap4_2 sprite reveals the target's cover, resets hezi and counts the target, and after
 * two targets the next button opens the rice step.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class stepTiemo : StepBase
{
    public SpriteDrag hezi;
    public SpriteMaskTweener mo;
    GameObject modle;

    public GameUIController UI;
    public ParticleSystem Tw;
    public Transform RiceStep;
    public Transform rice1;
    public Transform rice2;
    public Transform tip1;
    public Transform finger;
    /// <summary>
    /// Set when hezi is parked over a target and cleared once hezi is pressed, so hezi plays the
    /// wrap animation once per target.
    /// </summary>
    bool mo1;
    int mocount = 0;

    /// <summary>
    /// Cleared by Waitmo and set by the first mo press. It keeps the sprite that the finishing
    /// press sets to null from being reloaded by the last check in the same click.
    /// </summary>
    bool Isoverhitmo;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Diaplay()
    {
        tip1.gameObject.SetActive(true);
    }
    //添加模的素材
    public void OnConllsion(GameObject tool, GameObject target)
    {
        hezi.enabled = false;
        target.transform.GetComponent<BoxCollider2D>().enabled = false;
        // The target is kept in modle so the finishing mo press can enable its child 0 renderer.
        modle = target;
        hezi.transform.DOLocalMove(new Vector3(modle.transform.position.x, -1.09f, 0), 0.5f);
        hezi.enabled = false;
        mo1 = true;
        finger.gameObject.SetActive(true);
    }
    IEnumerator Waitmo()
    {
        // mo and its child collider stay off until one second after the wrap animation starts.
        yield return new WaitForSeconds(1f);
        mo.enabled = true;
        mo.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
        Isoverhitmo = false;
    }
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject.name == "hezi" && mo1)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Pull plastic wrap", 1f);
            mo.play();
            mo1 = false;
            StartCoroutine(Waitmo());
        }
        else if (evt.pressObject.name == "mo" && evt.pressObject.transform.GetComponent<SpriteRenderer>().sprite != null && evt.pressObject.transform.GetComponent<SpriteRenderer>().sprite.name == "cling_wrap4_2.png" && modle != null)
        {
            print("@@@@@@@@@@@@@");
            modle.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
            evt.pressObject.transform.GetComponent<SpriteRenderer>().sprite = null;

            hezi.enabled = true;
            hezi.BackPosition();
            hezi.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
            mo1 = false;
            mocount++;
            // The second finished target shows the next button, whose handler activates RiceStep,
            // rice1 and rice2.
            if (mocount >= 2)
            {
                hezi.transform.DOLocalMoveX(10, 1);
                UI.ShowNextBtn();
                Tw.Play();
                AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect", 1f);
                AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect", 1f);
                AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate(), 1f);
                _nextButtonClick += () =>
                {
                    RiceStep.gameObject.SetActive(true);
                    rice1.gameObject.SetActive(true);
                    rice2.gameObject.SetActive(true);
                };
            }
            // hezi goes back to its cling_wrap2 look, with a 2.4 mask height and its tweener off,
            // ready for the next target.
            hezi.transform.GetComponent<SpriteMask>().maskSize.y = 2.4f;
            hezi.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step3-sushi1/3-1/cling_wrap2.png";
            hezi.transform.GetComponent<SpriteMaskTweener>().enabled = false;
            evt.pressObject.transform.GetComponent<DynamicAsset>().enabled = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/Paper tear", 1f);
        }
        //恢复状态，展开模
        if (evt.pressObject.name == "mo" && evt.pressObject.transform.GetComponent<SpriteRenderer>().sprite == null && !Isoverhitmo)
        {
            evt.pressObject.transform.GetComponent<SpriteRenderer>().enabled = true;
            evt.pressObject.transform.GetComponent<DynamicAsset>().LoadSprite();
            hezi.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step3-sushi1/3-1/cling_wrap4_1.png";
            print("!!!!!!!!!!!!!!!!!!!");
            AudioManager.Instance.PlaySoundEffect("Sounds/Paper tear", 1f);
            finger.gameObject.SetActive(false);
            Isoverhitmo = true;
        }
    }
}
