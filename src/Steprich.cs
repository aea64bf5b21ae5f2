/*
 * Rice-making step in three stages. ShowRichBlow brings in the bowl and spoon. yaorich lets the
 * spoon scoop from the bowl and fill two molds, each in two drops. After both are filled, the next
 * button brings in the rice machine. RiceCachine presses each mold three times, moving its sprite
 * through rice1_2, rice1_3, rice1_4 and rice1_5. When both molds reach rice1_5, the next button
 * moves the molds away, activates cookerstep and hides this step.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class Steprich : StepBase {

	public Transform blowrich;
	public Transform	spoon;
	public Transform	ricemachine;
	public Transform modle1;
	public Transform modle2;
	public Transform cookerstep;
	public GameUIController UI;
	public ParticleSystem RiceOver;
	public Transform tip2;
	public Transform tip3;

	/// <summary>
	/// Number of molds filled with two scoops.
	/// </summary>
	int yaorirecount=0;
	/// <summary>
	/// Number of molds pressed to the final rice1_5 stage.
	/// </summary>
	int RiceMachineCount=0;
	/// <summary>
	/// Press stage, 0 to 2. It shifts the machine 0.7 units right per stage, so each press lands
	/// further along the mold.
	/// </summary>
	int MainchePosion=0;
	void Start () 
	{
		StartCoroutine (ShowRichBlow());
		// Both molds' colliders are enabled at start so they can take drops.
		modle1.GetComponent<BoxCollider2D>().enabled = true;
		modle2.GetComponent<BoxCollider2D>().enabled = true;

	}

	void Update () 
	{
	
	}

	/// <summary>
	/// Drop callback for the spoon. Dropping on "rich_bowl" loads it by showing its first child.
	/// Any other target reacts only if the spoon is loaded.
	/// </summary>
	public void yaorich(GameObject tool , GameObject target)
	{
		if(target.name == "rich_bowl")
		{
			tool.transform.GetChild(0).gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1, 0);
		}
		else{
				if(tool.transform.GetChild(0).gameObject.activeSelf)
				{   
                    AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1, 0);
                    // An empty sprite on the mold's second child means this is the first scoop.
                    // The second scoop sets rice1_2, turns off the mold's collider so it takes no
                    // more drops, and counts the mold.
                    if (target.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite == null) 
					{
                        target.transform.GetChild(1).GetComponent<DynamicAsset>().url = "BurgerScene/step3-sushi1/3-2/rice1_1.png";
						
					}
					else 
					{
						target.transform.GetChild(1).GetComponent<DynamicAsset>().url = "BurgerScene/step3-sushi1/3-2/rice1_2.png";
						target.transform.GetComponent<BoxCollider2D>().enabled = false;
					
						target.transform.GetChild(2).GetComponent<ParticleSystem>().Play();
						yaorirecount ++;

						// Once both molds are full, the spoon and bowl slide out to x 10.
						if(yaorirecount >= 2)
					    {
                            this.UI.ShowNextBtn();
                            tool.transform.DOLocalMoveX (10,1);
							blowrich.transform.DOLocalMoveX (10,1);
							_nextButtonClick +=() => {
                                AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
                                ricemachine.DOLocalMoveX (0,1);
                                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out",1,0.5f);
                                tip3.gameObject.SetActive(true);
							};
						}
					}

					// After any drop on a mold while loaded, the spoon goes back to its start and
					// is emptied.
					tool.transform.GetComponent<SpriteDrag> ().BackPosition ();
					tool.transform.GetChild(0).gameObject.SetActive(false);
				}

		}
	}

    public void RiceCachine(GameObject tool, GameObject target)
    {
        // Dragging is off until the press animation ends, so the machine can't be moved mid-press.
        tool.transform.GetComponent<SpriteDrag>().enabled = false;

        // Places the machine by the target's world x. For a target at x 2, stages 0, 1 and 2 give
        // x 1.3, 2.0 and 2.7.
        tool.transform.DOLocalMove(new Vector3(target.transform.position.x - 0.7f + MainchePosion * 0.7f, 0.6f, 0), 0.5f).OnComplete(() =>
        {
            var seq = DOTween.Sequence();
            AudioManager.Instance.PlaySoundEffect("Sounds/Punch", 1, 0.5f);
            AudioManager.Instance.PlaySoundEffect("Sounds/Punch", 1, 1.5f);
            AudioManager.Instance.PlaySoundEffect("Sounds/Punch", 1, 2.5f);
            seq.Append(
                       tool.transform.DOLocalMoveY(0.0f, 0.5f).SetRelative()
                        ).OnComplete(() =>
                        {
                            AudioManager.Instance.PlaySoundEffect("Sounds/Punch", 1, 0);
                            Debug.Log("Sounds/Punch");
                        }
            );
            seq.Append(
                            tool.transform.DOLocalMoveY(0.6f, 0.5f).SetRelative()
                        );

            // The hold-then-rise pair runs three times, one press per loop.
            seq.SetLoops(3);
            seq.OnComplete(() => {
                Debug.Log(target.name);
                AudioManager.Instance.StopMusicByPath("Sounds/Punch");

                // Stage offset goes back to 0 and is set again only if the mold moves to rice1_3
                // or rice1_4.
                MainchePosion = 0;
                // Stages are checked from rice1_4 down, so even if setting url swaps the sprite at
                // once, one press moves a mold by only one stage. At rice1_5 the mold's collider
                // goes off, so a finished mold takes no more presses.
                if (target.transform.GetComponent<SpriteRenderer>().sprite.name == "rice1_4.png")
                {
                    target.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step3-sushi1/3-2/rice1_5.png";
                    target.transform.GetComponent<BoxCollider2D>().enabled = false;
                    target.transform.parent.GetChild(2).GetComponent<ParticleSystem>().Play();
                    RiceMachineCount++;
                    AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());
                    if (RiceMachineCount >= 2)
                    {
                        RiceOver.Play();
                        AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");

                        this.UI.ShowNextBtn();
                        tool.transform.DOLocalMoveX(10, 0.5f);
                        _nextButtonClick += () => {
                            modle1.DOLocalMoveX(10, 0.5f);
                            modle2.DOLocalMoveX(10, 0.5f);
                            modle1.DOLocalMoveY(1.63f, 0.5f);
                            modle2.DOLocalMoveY(1.63f, 0.5f);

                            cookerstep.gameObject.SetActive(true);
                            gameObject.SetActive(false);


                        };
                    }
                }
                if (target.transform.GetComponent<SpriteRenderer>().sprite.name == "rice1_3.png")
                {
                    target.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step3-sushi1/3-2/rice1_4.png";
                    MainchePosion = 2;
                }
                if (target.transform.GetComponent<SpriteRenderer>().sprite.name == "rice1_2.png")
                {
                    target.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step3-sushi1/3-2/rice1_3.png";
                    MainchePosion = 1;
                }

                // Before the second mold is finished, the machine goes back to its start. After
                // it, the machine has already slid out to x 10. Dragging is turned back on in both
                // cases.
                if (RiceMachineCount < 2)
                {
                    tool.transform.GetComponent<SpriteDrag>().BackPosition();
                }
                tool.transform.GetComponent<SpriteDrag>().enabled = true;
            });
        });
    }
    /// <summary>
    /// Slides the bowl in, waits one second, then slides the spoon in and shows the hint.
    /// </summary>
    IEnumerator ShowRichBlow()
	{
		blowrich.DOLocalMoveX (-1.17f, 1f);
		yield return new WaitForSeconds(1f);
		spoon.DOLocalMoveX (1.56f, 1f);
		tip2.gameObject.SetActive(true);
    }
}
