/*
 * Runs a two-bowl rice step in two phases driven by drag-drop callbacks. yaorich fills each bowl
 * through three loaded-spoon drops, and once two bowls are full the next button slides in the rice
 * machine. RiceCachine then presses each target three times, and once two are done the next button
 * moves modle1 and modle2 out and hands rice1 and rice1_2 to cookerstep. Each target's current
 * sprite name is its progress state.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Steprich3 : StepBase
{
    public Transform blowrich;
    public Transform spoon;
    public Transform ricemachine;
    public Transform  modle1;
    public Transform modle2;
    public Transform  cookerstep;
    public Transform  rice1;
    public Transform rice1_2;

    public GameUIController UI;

    public ParticleSystem RiceOver;
    /// <summary>
    /// 搅拌米饭
    /// </summary>
    int yaorirecount = 0;
    int RiceMachineCount = 0;
    
    /// <summary>
    /// Horizontal offset for the next press, shared by both targets. It is reset to 0 when a press
    /// ends, then set to 1 after the sushi_top stage or to 2 after the sushibun3_1 stage.
    /// </summary>
    int MainchePosion = 0;
    // Start is called before the first frame update
    void Start()
    {
        // Also enables the modle colliders so they can take collisions from the start.
        StartCoroutine(ShowRichBlow());
        modle1.GetComponent<BoxCollider2D>().enabled = true;
        modle2.GetComponent<BoxCollider2D>().enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// 搅拌米饭
    /// </summary>
    public void yaorich(GameObject tool,GameObject target)
    {
        // A drop on rich_bowl only loads the spoon by showing its child 0. With no BackPosition
        // call, the spoon stays where it was dropped.
        if (target.name== "rich_bowl")
        {
            tool.transform.GetChild(0).gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1f);
            return;
        }
        if (tool.transform.GetChild(0).gameObject.activeSelf)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1f);
            // Stages run empty, then bowl3_rice1, then bowl2_rice1, then bowl1_rice1, one per
            // loaded drop. They are checked last stage first, so even a url change that swaps the
            // sprite at once cannot match a later check in the same drop. The final stage disables
            // the collider, so each bowl counts only once.
            if (target.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite!=null&&target.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.name== "bowl2_rice1.png")
            {
                
                target.transform.GetChild(1).GetComponent<DynamicAsset>().url = "BurgerScene/step5-sushi3/5-2/bowl1_rice1.png";
                target.transform.GetComponent<BoxCollider2D>().enabled = false;
                target.transform.GetChild(2).GetComponent<ParticleSystem>().Play();
                yaorirecount++;
                if (yaorirecount>=2)
                {
                    UI.ShowNextBtn();
                    tool.transform.DOLocalMoveX(10, 1);
                    blowrich.transform.DOLocalMoveX(10, 1);
                    // Added to the base step's next-button callback; the click slides the rice
                    // machine in.
                    _nextButtonClick += () =>
                    {
                        ricemachine.DOLocalMoveX(0, 1);
                        // 播放寿司转场动效
                        AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate(), 1f);
                        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out",1f, 0.5f);
                    };
                }
                
            }
            if (target.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite != null && target.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.name == "bowl3_rice1.png")
            {
                target.transform.GetChild(1).GetComponent<DynamicAsset>().url = "BurgerScene/step5-sushi3/5-2/bowl2_rice1.png";
                print("!!!!!!!!!"+ target.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.name);
            }
            if (target.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite == null)
            {
                target.transform.GetChild(1).GetComponent<DynamicAsset>().url = "BurgerScene/step5-sushi3/5-2/bowl3_rice1.png";
            }
            // The spoon is returned and emptied after each loaded drop, so every stage needs a
            // fresh scoop from rich_bowl.
            tool.transform.GetComponent<SpriteDrag>().BackPosition();
            tool.transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 捣碎米饭
    /// </summary>
    public void RiceCachine(GameObject tool,GameObject target)
    {
        // Dragging stays off for the whole press animation and is turned back on when it ends.
        tool.transform.GetComponent<SpriteDrag>().enabled = false;
        // The x target is the target's x plus (MainchePosion − 1) × 0.7. Offset 0 gives x − 0.7,
        // offset 1 gives x, and offset 2 gives x + 0.7.
        tool.transform.DOLocalMove(new Vector3(target.transform.position.x-0.7f+MainchePosion*0.7f,0.6f,0), 0.5f).OnComplete(()=> {
            Sequence mySequence = DOTween.Sequence();

            AudioManager.Instance.PlaySoundEffect("Sounds/Punch", 1f, 0.5f);
            AudioManager.Instance.PlaySoundEffect("Sounds/Punch", 1f,1.5f);
            AudioManager.Instance.PlaySoundEffect("Sounds/Punch",1f,2.5f);

            // 间歇播放触摸音效
            mySequence.Append(tool.transform.DOLocalMoveY(0, 0.5f).SetRelative()).OnComplete(()=>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Punch", 1f);
            });
            mySequence.Append(tool.transform.DOLocalMoveY(0.6f, 0.5f).SetRelative());
            // Each loop makes two 0.5 s relative y moves, so the three press loops take about 3 s.
            mySequence.SetLoops(3);
            mySequence.OnComplete(() =>
            {
                MainchePosion = 0;
                print(target.name);
                AudioManager.Instance.StopMusicByPath("Sounds/Punch");

                // Stages run bowl1_rice1, then sushi_top, then sushibun3_1, then sushibun3_2, one
                // per press, and are checked last stage first. The final stage disables the
                // collider so each target counts only once.
                if (target.transform.GetComponent<SpriteRenderer>().sprite.name == "sushibun3_1.png")
                {
                    target.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step5-sushi3/5-3/sushibun3_2.png";
                    target.transform.GetComponent<BoxCollider2D>().enabled = false;
                    target.transform.parent.GetChild(2).GetComponent<ParticleSystem>().Play();
                    RiceMachineCount++;
                    AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone(), 1f);
                    if (RiceMachineCount >= 2)
                    {
                        RiceOver.Play();
                        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect", 1f);

                        UI.ShowNextBtn();
                        tool.transform.DOLocalMoveX(10, 0.5f);
                        _nextButtonClick += () =>
                        {
                            modle1.DOLocalMoveX(10, 0.5f);
                            modle2.DOLocalMoveX(10, 0.5f);
                            modle1.DOLocalMoveY(1.63f, 0.5f);
                            // Only when modle2's tween ends are rice1 and rice1_2 reparented under
                            // cookerstep's first child at local x 1.4 and −1.6. Their child 2 is
                            // then shown, and each is flipped 180° in z.
                            modle2.DOLocalMoveY(1.63f, 0.5f).OnComplete(() => {
                                rice1.SetParent(cookerstep.GetChild(0));
                                rice1_2.SetParent(cookerstep.GetChild(0));
                                rice1.localPosition = new Vector3(1.4f, 0, 0);
                                rice1_2.localPosition = new Vector3(-1.6f, 0, 0);
                                rice1.GetChild(2).gameObject.SetActive(true);
                                rice1_2.GetChild(2).gameObject.SetActive(true);
                                cookerstep.gameObject.SetActive(true);
                                rice1.DOLocalRotate(new Vector3(0, 0, 180), 0.1f);
                                rice1_2.DOLocalRotate(new Vector3(0, 0, 180), 0.1f);
                            });
                            gameObject.SetActive(false);
                        };
                    }
                }
                if (target.transform.GetComponent<SpriteRenderer>().sprite.name == "sushi_top.png")
                {
                    target.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step5-sushi3/5-3/sushibun3_1.png";
                    MainchePosion = 2; 
                }
                if (target.transform.GetComponent<SpriteRenderer>().sprite.name == "bowl1_rice1.png")
                {
                    target.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step5-sushi3/5-3/sushi_top.png";
                    MainchePosion = 1;
                }
                // After the second target the tool keeps sliding off instead of returning, though
                // dragging is still re-enabled.
                if (RiceMachineCount < 2)
                {
                    tool.transform.GetComponent<SpriteDrag>().BackPosition();
                }
                tool.transform.GetComponent<SpriteDrag>().enabled = true;

            });
          
        });
    }
    /// <summary>
    /// The spoon slides in only after the one-second bowl slide has finished.
    /// </summary>
    IEnumerator ShowRichBlow()
    {
        blowrich.DOLocalMoveX(-1.17f, 1);
        yield return new WaitForSeconds(1);
        spoon.DOLocalMoveX(1.56f, 1);
    }
}
