/*
 * Runs a two-stage food-prep step: the player first strikes the chicken three times with a hammer
 * tool, then cuts it with a knife along one horizontal and four vertical guide lines. HitChikens
 * and CutChinke respond to a dragged tool reaching a named target, and each plays a tween chain
 * that disables dragging until the motion ends. hitCount advances the hammer stage from one strike
 * to the next, and the third strike swaps in the cutting scene when the next button is pressed.
 * Each vertical cut raises cutcount, and Update shows the next button once four cuts are done.
 */
using UnityEngine;
using DG.Tweening;

public class HitChiken : StepBase {

	/// <summary>
	/// Hammer whose DynamicAsset sprite is swapped between the c1 and c2 images by the hit
	/// callbacks, DropShow and StayShow.
	/// </summary>
	public Transform humer;
	/// <summary>
	/// chikenhit1 to chikenhit3 are enabled after the first, second and third strikes, so the
	/// chicken's look advances with each strike.
	/// </summary>
	public Transform chikenhit1;
	public Transform chikenhit2;
	public Transform chikenhit3;
	public Transform chikenhit;
	public Transform chikencut;
	public Transform knife;
	public Transform line_H;
	public Transform line_V1;
	public Transform line_V2;
	public Transform line_V3;
	public Transform line_V4;
	public Transform cut1_down;
	public Transform cut2_down;
	public Transform cut3_down;
	public Transform cut4_down;
	public Transform cut5_down;
	public Transform cut6_up;
	public Transform cut7_up;
	public Transform cut8_up;
	public Transform cut9_up;
	public Transform cut10_up;

	public Transform nextStep;

	public GameUIController UI;
	
	public Transform tip1;
	/// <summary>
	/// Raised once by each vertical-line cut when its knife sweep finishes; Update compares it
	/// against 4.
	/// </summary>
	private int cutcount;
	/// <summary>
	/// Which strike comes next, from 1 to 3. It changes only in sequence callbacks, so one
	/// HitChikens call runs just the branch matching its value at call time.
	/// </summary>
	private int hitCount = 1;
	/// <summary>
	/// Stays true until the finish handling in Update runs, so the button, voice line and handler
	/// are added only once.
	/// </summary>
	bool cutover = true;

	// Use this for initialization
	void Start () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
		// Four vertical cuts are needed; the horizontal cut does not raise cutcount.
		if (cutcount >= 4&&cutover) {
			cutover = false;
			UI.ShowNextBtn ();
			AudioManager.Instance.PlaySoundEffect("VO/Good",1,0);
			// Adds a handler to _nextButtonClick that slides this step off to x=10 and activates
			// nextStep.
			_nextButtonClick+=()=>{
				AudioManager.Instance.PlaySoundEffect("Sounds/Click button",1,0);
				transform.DOLocalMoveX(10,1);
				nextStep.gameObject.SetActive(true);
			};
		}
	}


	/// <summary>
	/// Hides the given tip object and ignores a null argument.
	/// </summary>
	public void TipBug(Transform targettip){
		if (targettip != null) {
			targettip.gameObject.SetActive (false);
		}
	}
	void Init(){
	    AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out",1,0);
		// The hammer slides in to x=2.5 over one second, and only then is the first tip shown.
		humer.DOLocalMoveX (2.5f, 1f).OnComplete(()=>{
			tip1.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// Only a target named "chiken" reacts. The third strike's branch is checked first, so one call
	/// runs at most one branch. For example, with hitCount 1 the tool moves to (2.09,4); after the
	/// loops hitCount becomes 2 and chikenhit1 shows.
	/// </summary>
	public void HitChikens(GameObject tool,GameObject target){
		if (target.name == "chiken") {
			if(hitCount==3){
				// Dragging and collision stay off during the animation and are turned back on in
				// the completion callback.
				tool.transform.GetComponent<SpriteDrag> ().enabled=false;
				tool.transform.GetComponent<BoxCollider2D> ().enabled=false;
				tool.transform.DOLocalMove (new Vector3(0,4,0), 0.5f).OnComplete(()=>{
				Sequence squence = DOTween.Sequence();  
				// These three punch calls differ only in their last argument, 0.5, 1.5 and 2.5,
				// spaced one second apart. That is the length of one down-and-up loop below.
				AudioManager.Instance.PlaySoundEffect("Sounds/Punch",1,0.5f);
						AudioManager.Instance.PlaySoundEffect("Sounds/Punch",1,1.5f);
						AudioManager.Instance.PlaySoundEffect("Sounds/Punch",1,2.5f);
				// Relative down 1.5 then up 1.5, each 0.5 s, looped 3 times: 3 s in total, and the
				// tool ends where it started.
				squence.Append(tool.transform.DOLocalMoveY(-1.5f,0.5f).SetRelative ()); 
				squence.Append(tool.transform.DOLocalMoveY(1.5f,0.5f).SetRelative ()); 
				squence.SetLoops(3); 
				squence.OnComplete(()=>{
					hitCount = 3;
						humer.transform.GetComponent<DynamicAsset>().url = "chiken_nuggets/step1/c1.png";
						tool.transform.DOLocalMove (new Vector3(2.5f,4,0), 0.5f);
						chikenhit3.gameObject.SetActive(true);
						tool.transform.GetComponent<SpriteDrag> ().enabled=true;
						tool.transform.GetComponent<BoxCollider2D> ().enabled=true;

						// The tool leaves to x=10 right after being re-enabled, and the strikes
						// end here.
						tool.transform.DOLocalMoveX (10,1f);
						UI.ShowNextBtn ();
						AudioManager.Instance.PlaySoundEffect("VO/Good job",1,0);
						// Pressing next swaps the hit chicken for chikencut and slides the knife
						// in to x=1.77, starting the cutting stage.
						_nextButtonClick+=()=>{
							AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out",1,0);
							AudioManager.Instance.PlaySoundEffect("Sounds/Click button",1,0);
							chikenhit.DOLocalMoveX(10,1);
							chikencut.DOLocalMoveX(0,1);
							knife.DOLocalMoveX(1.77f,1);
						};
					});
				});

			}
			if(hitCount==2){
				tool.transform.GetComponent<SpriteDrag> ().enabled=false;
				tool.transform.GetComponent<BoxCollider2D> ().enabled=false;
				tool.transform.DOLocalMove (new Vector3(1,4,0), 0.5f).OnComplete(()=>{
					Sequence squence = DOTween.Sequence();  
					AudioManager.Instance.PlaySoundEffect("Sounds/Punch",1,0.5f);
					AudioManager.Instance.PlaySoundEffect("Sounds/Punch",1,1.5f);
					AudioManager.Instance.PlaySoundEffect("Sounds/Punch",1,2.5f);
					squence.Append(tool.transform.DOLocalMoveY(-1.5f,0.5f).SetRelative ()); 
					squence.Append(tool.transform.DOLocalMoveY(1.5f,0.5f).SetRelative ()); 
					squence.SetLoops(3); 
					squence.OnComplete(()=>{
						hitCount = 3;
						humer.transform.GetComponent<DynamicAsset>().url = "chiken_nuggets/step1/c1.png";
						tool.transform.DOLocalMove (new Vector3(2.5f,4,0), 0.5f);
						chikenhit2.gameObject.SetActive(true);
						tool.transform.GetComponent<SpriteDrag> ().enabled=true;
						tool.transform.GetComponent<BoxCollider2D> ().enabled=true;
						
					});
				});

			}
			if(hitCount==1){
				tool.transform.GetComponent<SpriteDrag> ().enabled=false;
				tool.transform.GetComponent<BoxCollider2D> ().enabled=false;
				tool.transform.DOLocalMove (new Vector3(2.09f,4,0), 0.5f).OnComplete(()=>{
					Sequence squence = DOTween.Sequence();  
					AudioManager.Instance.PlaySoundEffect("Sounds/Punch",1,0.5f);
					AudioManager.Instance.PlaySoundEffect("Sounds/Punch",1,1.5f);
					AudioManager.Instance.PlaySoundEffect("Sounds/Punch",1,2.5f);
					squence.Append(tool.transform.DOLocalMoveY(-1.5f,0.5f).SetRelative ()); 
					squence.Append(tool.transform.DOLocalMoveY(1.5f,0.5f).SetRelative ()); 
					squence.SetLoops(3); 
					squence.OnComplete(()=>{
						hitCount = 2;
						humer.transform.GetComponent<DynamicAsset>().url = "chiken_nuggets/step1/c1.png";
						tool.transform.DOLocalMove (new Vector3(2.5f,4,0), 0.5f);
						chikenhit1.gameObject.SetActive(true);
						tool.transform.GetComponent<SpriteDrag> ().enabled=true;
						tool.transform.GetComponent<BoxCollider2D> ().enabled=true;
					});
				});
			}
            
		}
        
	}
   

	/// <summary>
	/// Each guide line sends the knife to its start point, sweeps it while looping the cut sound,
	/// and then returns the knife to (0,6) with dragging on again. Pieces move with SetRelative, so
	/// shifts from several cuts add up. For example, after the V1, V2 and V3 cuts, cut1_down has
	/// moved 0.6 right.
	/// </summary>
	public void CutChinke(GameObject tool,GameObject target){
		if (target.name == "line_H") {
			knife.GetComponent<SpriteDrag> ().enabled=false;
			line_H.gameObject.SetActive(false);
			// The horizontal cut sweeps from x=-1.35 to x=3.56 at y=3.11.
			knife.DOLocalMove (new Vector3(-1.35f,3.11f,0), 0.5f).OnComplete(()=>{
				AudioManager.Instance.PlayMusic("Sounds/Cut food",1,true);
				knife.DOLocalMove (new Vector3(3.56f,3.11f,0), 1f).OnComplete(()=>{
					AudioManager.Instance.StopMusicByPath("Sounds/Cut food");
				line_V1.parent.gameObject.SetActive (false);
				
				// The vertical guide lines appear only after the horizontal cut has finished.
				line_V1.gameObject.SetActive (true);
				line_V2.gameObject.SetActive (true);
				line_V3.gameObject.SetActive (true);
				line_V4.gameObject.SetActive (true);
				knife.DOLocalMove (new Vector3 (0, 6, 0), 0.5f);
				// Changes the knife sprite for the vertical cuts.
				knife.GetComponent<DynamicAsset> ().url = "chiken_nuggets/step1/kmnife2.png";
				knife.GetComponent<SpriteDrag> ().enabled=true;
				// Lowers the five lower pieces to y=2.06 in local space.
				cut1_down.DOLocalMoveY (2.06f, 0.5f);
				cut2_down.DOLocalMoveY (2.06f, 0.5f);
				cut3_down.DOLocalMoveY (2.06f, 0.5f);
				cut4_down.DOLocalMoveY (2.06f, 0.5f);
				cut5_down.DOLocalMoveY (2.06f, 0.5f);
			});
			});
		}
		if (target.name == "line_V1") {
			print ("2222");
			knife.GetComponent<SpriteDrag> ().enabled=false;
			target.gameObject.SetActive(false);
			knife.DOLocalMove (new Vector3(1.55f,3.06f,0), 0.5f).OnComplete(()=>{
				AudioManager.Instance.PlayMusic("Sounds/Cut food",1,true);
				knife.DOLocalMove (new Vector3(1.55f,0.05f,0), 1f).OnComplete(()=>{
				AudioManager.Instance.StopMusicByPath("Sounds/Cut food");
				line_V1.parent.gameObject.SetActive (false);
				knife.DOLocalMove (new Vector3(0,6,0), 0.5f);
				knife.GetComponent<SpriteDrag> ().enabled=true;
				// V1 moves the first lower and upper pieces 0.2 right. V2 and V3 each move the
				// next pair too, so the gaps grow from the left.
				cut1_down.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				cut6_up.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				    cutcount++;
			});
			});
		}
		if (target.name == "line_V2") {
			print ("2222");
			knife.GetComponent<SpriteDrag> ().enabled=false;
			target.gameObject.SetActive(false);
			knife.DOLocalMove (new Vector3(0.72f,2.7f,0), 0.5f).OnComplete(()=>{
				AudioManager.Instance.PlayMusic("Sounds/Cut food",1,true);
				knife.DOLocalMove (new Vector3(0.72f,-0.06f,0), 1f).OnComplete(()=>{
				AudioManager.Instance.StopMusicByPath("Sounds/Cut food");
				line_V2.parent.gameObject.SetActive (false);
				knife.DOLocalMove (new Vector3(0,6,0), 0.5f);
				knife.GetComponent<SpriteDrag> ().enabled=true;
				cut1_down.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				cut6_up.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				cut2_down.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				cut7_up.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				    cutcount++;
			});
			});
		}
		if (target.name == "line_V3") {
			print ("2222");
			knife.GetComponent<SpriteDrag> ().enabled=false;
			target.gameObject.SetActive(false);
			knife.DOLocalMove (new Vector3(-0.17f,2.68f,0), 0.5f).OnComplete(()=>{
				AudioManager.Instance.PlayMusic("Sounds/Cut food",1,true);
				knife.DOLocalMove (new Vector3(-0.17f,0.13f,0), 1f).OnComplete(()=>{
				AudioManager.Instance.StopMusicByPath("Sounds/Cut food");
				line_V1.parent.gameObject.SetActive (false);
				knife.DOLocalMove (new Vector3(0,6,0), 0.5f);
				knife.GetComponent<SpriteDrag> ().enabled=true;
				cut1_down.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				cut6_up.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				cut2_down.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				cut7_up.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				cut3_down.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				cut8_up.DOLocalMoveX (0.2f, 0.5f).SetRelative();
				    cutcount++;
			});
			});
		}
		if (target.name == "line_V4") {
			print ("2222");
			knife.GetComponent<SpriteDrag> ().enabled=false;
			target.gameObject.SetActive(false);
			knife.DOLocalMove (new Vector3(-1.14f,2.41f,0), 0.5f).OnComplete(()=>{
				AudioManager.Instance.PlayMusic("Sounds/Cut food",1,true);
				knife.DOLocalMove (new Vector3(-1.14f,0.15f,0), 1f).OnComplete(()=>{
				AudioManager.Instance.StopMusicByPath("Sounds/Cut food");
				line_V1.parent.gameObject.SetActive (false);
				knife.DOLocalMove (new Vector3(0,6,0), 0.5f);
				knife.GetComponent<SpriteDrag> ().enabled=true;
				// The last cut moves the fifth lower and tenth upper pieces 0.2 left instead,
				// opening the gap from the other side.
				cut5_down.DOLocalMoveX (-0.2f, 0.5f).SetRelative();
				cut10_up.DOLocalMoveX (-0.2f, 0.5f).SetRelative();
				    cutcount++;
			});
			});
		}
	}


	/// <summary>
	/// Shows the c2 hammer sprite; StayShow sets it back to c1.
	/// </summary>
	public void DropShow(	){
		print ("chiken_nuggets/step1/c2.png");
		humer.transform.GetComponent<DynamicAsset>().url = "chiken_nuggets/step1/c2.png";
	}
	public void StayShow(){
		humer.transform.GetComponent<DynamicAsset>().url = "chiken_nuggets/step1/c1.png";
	}

	/// <summary>
	/// DisPlayTip and HideTip turn any passed object on or off.
	/// </summary>
	public void DisPlayTip(GameObject obj)
	{
		obj.SetActive (true);
	}
	public void HideTip(GameObject obj)
	{
		obj.SetActive (false);
	}
}
