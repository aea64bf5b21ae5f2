/*
 * Runs a two-part step: first the player taps two wrap pieces away, then drops the Zm tool onto
 * two targets that grow. OnClick counts the removed wraps in clingCount, and PushZM plays the tool
 * animation and starts the target's scale tween. Update checks each frame for two states: two
 * removed wraps, and both ManyZm objects at x scale 1. When a state is first reached it shows the
 * next button and adds a handler to _nextButtonClick. The first handler brings in the tool, and
 * the second moves the finished objects under StepDec and hides this step.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class StepBreakCling : StepBase
{

	public Transform cling1;
	public Transform cling2;
	public Transform Zm;
	public Transform tri1;
	public Transform tri2;
	public Transform ManyZm1;
	public Transform ManyZm2;
	public Transform stepnext;
	public Transform StepDec;
	public GameUIController UI;
	public ParticleSystem Show;
	public ParticleSystem ZMshow;
	public Transform tip2;
	public Transform finger2;

	/// <summary>
	/// Number of wrap pieces removed. Each piece adds one, on its second tap.
	/// </summary>
	int clingCount = 0;
	/// <summary>
	/// One-shot guard. It is true until the wrap-finished branch in Update has run once.
	/// </summary>
	bool isclingOver=true;
	/// <summary>
	/// One-shot guard. It is true until the both-targets-grown branch in Update has run once.
	/// </summary>
	bool PushZMover=true;
	void Start ()
	{
		// Slides the step in to local x 0 over one second.
		transform.DOLocalMoveX (0, 1);
	}

	void Update ()
	{

		// Runs once, on the first frame after both wraps are gone.
		if (clingCount >= 2 && isclingOver) 
		{
			isclingOver=false;
			Show.Play ();
			AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
			this.UI.ShowNextBtn ();
			AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());
			_nextButtonClick += () => {
				Zm.DOLocalMoveX (0, 1);
				// The triggers' colliders stay off until the wrap part is done, so the tool can
				// only be used after the next button is pressed.
				tri1.GetComponent<BoxCollider2D> ().enabled = true;
				tri2.GetComponent<BoxCollider2D> ().enabled = true;
				tip2.gameObject.SetActive (true);
				AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");


			};
		}

		// Fires once both targets have been scaled up to x 1 by the tweens that PushZM starts.
		if (ManyZm1.localScale.x == 1) 
		{
			if (ManyZm2.localScale.x == 1 && PushZMover) 
			{
				PushZMover=false;
				this.UI.ShowNextBtn ();
				AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
				this.Show.Play ();
				AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());
				// Slides the tool out to local x 10 while the next button waits.
				this.Zm.DOLocalMoveX (10, 1);
				_nextButtonClick += () => {
					this.stepnext.gameObject.SetActive (true);
					// Sorting orders are reset to 0 before the object is moved under StepDec.
					var list = this.transform.GetChild (0).GetChild (0).GetComponentsInChildren<SpriteRenderer> ();
					for (var i = 0; i < list.Length; i++) {
						list [i].sortingOrder = 0;
					}
					this.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
					// SetParent takes this object out of this hierarchy. The same
					// GetChild(0).GetChild(0) path below therefore reaches the next sibling, so
					// the repeated block moves a second object.
					this.transform.GetChild (0).GetChild (0).SetParent (this.StepDec.GetChild (1));
					// Scale 1.5 and position zero are set on indices 2 and 3 of StepDec's second
					// child.
					this.StepDec.GetChild (1).GetChild (2).localScale = new Vector3 (1.5f, 1.5f, 1.5f);
					this.StepDec.GetChild (1).GetChild (2).localPosition = new Vector3 (0f, 0, 0);


					var list1 = this.transform.GetChild (0).GetChild (0).GetComponentsInChildren<SpriteRenderer> ();
					for (var i = 0; i < list1.Length; i++) {
						list1 [i].sortingOrder = 0;
					}
					this.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
					this.transform.GetChild (0).GetChild (0).SetParent (this.StepDec.GetChild (1));
					this.StepDec.GetChild (1).GetChild (3).localScale = new Vector3 (1.5f, 1.5f, 1.5f);
					this.transform.gameObject.SetActive (false);
					this.StepDec.GetChild (1).GetChild (0).gameObject.SetActive (false);


				};
			}
		}


	}

	void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
		// The first tap on a wrap swaps its sprite url to cling_wrap2. The second tap, seeing that
		// url, hides the wrap and counts it.
		if (evt.pressObject.name=="cling1")
		{
			if (this.cling1.GetComponent<DynamicAsset> ().url == "BurgerScene/step4-sushi2/4-3/cling_wrap2.png") 
			{
				this.cling1.gameObject.SetActive (false);
				clingCount++;
			}
			this.cling1.GetComponent<DynamicAsset> ().url = "BurgerScene/step4-sushi2/4-3/cling_wrap2.png";
			this.finger2.gameObject.SetActive (false);
			AudioManager.Instance.PlaySoundEffect("Sounds/Paper tear");

		}

		if (evt.pressObject.name=="cling2")
		{
			if (this.cling2.GetComponent<DynamicAsset> ().url == "BurgerScene/step4-sushi2/4-3/cling_wrap2.png") 
			{
				this.cling2.gameObject.SetActive (false);
				clingCount++;
			}
			this.cling2.GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-3/cling_wrap2.png";
			this.finger2.gameObject.SetActive (false);
			AudioManager.Instance.PlaySoundEffect("Sounds/Paper tear");

		}
	}

	/// <summary>
	/// Drag-drop callback with the dragged tool and the hit target. The tool turns 120° and moves
	/// above the target's parent. When it arrives, the parent's fifth child starts scaling to 1 and
	/// the effect plays. Dragging and colliders are switched off at once, so the tool can't be
	/// dropped again mid-animation. The target's collider stays off, so each target takes only one
	/// drop.
	/// </summary>
	public void PushZM(GameObject tool,GameObject taget)
	{
		
		Zm.DOLocalRotate (new Vector3 (0, 0, 120), 1f, RotateMode.Fast);
		Zm.DOLocalMove (new Vector3(taget.transform.parent.localPosition.x+0.6f,2.5f,0), 1).OnComplete (() => {
			taget.transform.parent.GetChild(4).DOScale(1,1.5f);
			ZMshow.gameObject.SetActive(true);
			ZMshow.Play();
			StartCoroutine(StopZM());
			AudioManager.Instance.PlayMusic("Sounds/Salt shaker", 1f, true, false);
		});



		Zm.GetComponent< SpriteDrag> ().enabled=false;
		Zm.GetComponent< BoxCollider2D> ().enabled=false;
		taget.GetComponent< BoxCollider2D> ().enabled=false;
	}
	/// <summary>
	/// Waits 1.5 s, the length of the scale tween, then gives the tool back to the player, returns
	/// it to its start position and stops the effect and the looping sound.
	/// </summary>
	IEnumerator StopZM()
	{
		yield return new WaitForSeconds (1.5f);
		Zm.GetComponent< SpriteDrag> ().enabled=true;
		Zm.GetComponent< BoxCollider2D> ().enabled=true;
		Zm.GetComponent<SpriteDrag>().BackPosition();
		ZMshow.gameObject.SetActive(false);
		AudioManager.Instance.StopMusicByPath("Sounds/Salt shaker");
	}
}
