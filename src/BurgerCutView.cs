/*
 * Runs the burger-slicing step: Init picks the burger images, Start slides the knife in, Update
 * detects the cut, OnCutFinished sends the knife away and reveals the next button, and
 * ShownextStep swaps to the cooking step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BurgerCutView : MonoBehaviour
{
	public ParticleSystem cutover;

	private Animation _anim;
	public UGUIDrag drag;
	public BoxCollider2D col;
	public Transform btnNext;

	public Transform Stepcookmeat;
	public DynamicAsset bugerDown;
	public DynamicAsset bugerUp;

	private int _burgerId;

	public static string BugerURL;
	public static string BugerURL_U;

	public void Show ()
	{
		gameObject.SetActive (true);
	}
	public void Hide ()
	{
		gameObject.SetActive(false);

		CommonDef.Instance.HideObjByScale (btnNext);
	}

	public void OnCutFinished ()
	{
		drag.transform.DOMoveX (10, 1).OnComplete (()=>{ 
			CommonDef.Instance.ShowObjByScale (btnNext);

			cutover.Play();

			AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect",1f, 0);
		});
	}

	public void Init (int bugerId)
	{
		_burgerId = bugerId;
		bugerDown.url = "BurgerScene/cutbuger/burger" + bugerId + "_1.png";
		bugerUp.url = "BurgerScene/cutbuger/burger" + bugerId + "_2.png";

		// Static copies keep the chosen image paths reachable from other code without a reference
		// to this view.
		BugerURL = bugerDown.url;
		BugerURL_U = bugerUp.url;
	}

	public void ShownextStep()
	{
		Stepcookmeat.gameObject.SetActive (true);
		transform.gameObject.SetActive (false);
		btnNext.gameObject.SetActive (false);
	}
		
	void Start()
	{
		_anim = gameObject.GetComponent<Animation> ();

		drag.transform.GetComponent<RectTransform>().DOAnchorPosX(129, 1);
	}

	void Update()
	{
		// Fires only while the button is held, the knife is being dragged, and its trigger point
		// lies inside the collider; ending and disabling the drag keeps it from firing again next
		// frame.
		if (Input.GetMouseButton (0) && drag.isDragging && col.OverlapPoint(drag.triggerPos.position))
		{
			drag.OnEndDrag (null);
			drag.enabled = false;
			drag.transform.SetSiblingIndex (2);
			_anim.Play ();

			AudioManager.Instance.PlaySoundEffect ("Sounds/Rubbing",1f, 0);
		}
	}

}
