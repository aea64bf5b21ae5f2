/*
 * Runs an oil-and-fried-rice cooking step. The cooker slides in, and repeated DisplayYou calls
 * fade in the oil and fill a four-star progress bar; then the bottles leave and the first rice
 * portion becomes draggable. Dropping rice on the cooker (FiredRice) rocks it in a looping tween
 * tagged "yao" while ChangeRicePictrue swaps its image through the frying stages and then hands it
 * back for dragging. PushPlate seats each portion on the plate in turn: rice1 unlocks rice2, and
 * rice2 brings up the next-step button. The ding flags, Once and isplayMuiceoil keep sounds from
 * repeating while these handlers fire again and again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CookRice : StepBase
{
	public Transform cooker;

	public Transform cooker3;

	public Transform bottle;

	public Transform bottle1;

	public Transform bottle2;

	public Transform proBar;

	public Transform start1;

	public Transform start2;

	public Transform start3;

	public Transform start4;

	public Transform modle1;

	public Transform modle2;

	public Transform rice1;

	public Transform rice2;

	public Transform plate;

	public Transform stepnext;

	public SpriteRenderer you;

	public ParticleSystem YouP;

	public ParticleSystem YouOver;

	public ParticleSystem cookP;

	public GameUIController UI;

	/// <summary>
	/// Alpha units added to color on each DisplayYou call. Because color is read out of 255, a
	/// speed of 1 makes the oil fully opaque after 255 calls.
	/// </summary>
	private float YouSpeed = 1f;

	public static string sushi1URL;

	/// <summary>
	/// Each ding flag lets its star's sound play once, even though the threshold check keeps
	/// passing on every later call.
	/// </summary>
	private bool ding1 = true;

	private bool ding2 = true;

	private bool ding3 = true;

	private bool ding4 = true;

	private bool Once = true;

	/// <summary>
	/// Cleared while the pouring sound plays, and set again 1.06 s later by playoil.
	/// </summary>
	private bool isplayMuiceoil = true;

	private Transform lastP;

	public Transform tip4;

	public Transform tip5;

	public Transform tip6;

	/// <summary>
	/// Accumulated oil alpha on a 0 to 255 scale, never reset in this class. DisplayYou compares
	/// color / 255 against the star thresholds.
	/// </summary>
	private float color;

	private void Start()
	{
		// The cooker slides to local x 0 over one second, and the first tip appears only once it
		// arrives.
		cooker.DOLocalMoveX(0f, 1f).OnComplete(delegate
		{
			tip4.gameObject.SetActive(true);
		});
	}

	private void Update()
	{
	}

	public void test()
	{
		print("11111111");
	}

	public void closeYao()
	{
		// Stops the looping rock started in FiredRice. ChangeRicePictrue kills the same id when
		// frying ends.
		DOTween.Kill("yao");
	}

	public void FiredRice(GameObject tool, GameObject target)
	{
		if (target.name == "cooker3")
		{
			cookP.Play();
			// Rice already showing its last frying image stays draggable. Any other portion is
			// locked until ChangeRicePictrue re-enables dragging.
			if (tool.transform.GetComponent<SpriteRenderer>().sprite.name != "fry_rice3.png")
			{
				tool.transform.GetComponent<SpriteDrag>().enabled = false;
			}
			// Snaps the rice onto the pan in 0.1 s before frying starts.
			tool.transform.DOLocalMove(new Vector3(2.14f, -3.43f, 0f), 0.1f).OnComplete(delegate
			{
				StartCoroutine(ChangeRicePictrue(tool.transform.GetComponent<DynamicAsset>()));
				Sequence sequence = DOTween.Sequence();
				sequence.Append(tool.transform.DOLocalRotate(new Vector3(0f, 0f, 3f), 0.1f).SetRelative());
				sequence.Append(tool.transform.DOLocalRotate(new Vector3(0f, 0f, -3f), 0.1f).SetRelative());
				// Two relative 3 degree turns, looped as Yoyo, rock the rice back and forth with
				// no end, so killing the "yao" id is the only way it stops.
				sequence.SetLoops(-1, LoopType.Yoyo);
				sequence.SetId("yao");
			});
		}
	}

	public void PushPlate(GameObject tool, GameObject target)
	{
		if (target.name == "plate")
		{
			AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());
			tool.transform.SetParent(target.transform);
			// Once the first portion is seated, modle2 comes in and rice2 is unlocked, while
			// modle1 leaves at the same time.
			if (tool.name == "rice1")
			{
				tool.transform.DOLocalMove(new Vector3(0f, 0.3f, 0f), 0.5f).OnComplete(delegate
				{
					modle2.DOLocalMove(new Vector3(-1.54f, 1.63f, 0f), 1f);
					rice2.GetComponent<SpriteDrag>().enabled = true;
					rice2.GetComponent<BoxCollider2D>().enabled = true;
				});
				// Turned back on so the next portion can be dropped on the pan; ChangeRicePictrue
				// switched it off after frying.
				cooker3.GetComponent<BoxCollider2D>().enabled = true;
				tool.transform.GetComponent<BoxCollider2D>().enabled = false;
				tool.transform.GetComponent<SpriteDrag>().enabled = false;
				modle1.DOLocalMove(new Vector3(-5f, 1.63f, 0f), 1f);
			}
			if (tool.name == "rice2")
			{
				tool.transform.DOLocalMove(new Vector3(0f, 0.66f, 0f), 0.5f);
				cooker3.GetComponent<BoxCollider2D>().enabled = true;
				tool.transform.GetComponent<BoxCollider2D>().enabled = false;
				tool.transform.GetComponent<SpriteDrag>().enabled = false;
				modle2.DOLocalMove(new Vector3(-5f, 1.63f, 0f), 1f).OnComplete(delegate
				{
					UI.ShowNextBtn();
					// The handler is added after modle2 finishes leaving. It stores the finished
					// image path in the static sushi1URL, activates stepnext and hides this step.
					_nextButtonClick += delegate
					{
						sushi1URL = "BurgerScene/step3-sushi1/3-3/fry_rice3.png";
						stepnext.gameObject.SetActive(true);
						transform.gameObject.SetActive(false);
					};
				});
			}
		}
	}

	private IEnumerator ChangeRicePictrue(DynamicAsset target)
	{
		AudioManager.Instance.PlayMusic("Sounds/Frying food", 1f, loop: true, fadeInMusic: false);
		// Only raw rice (sprite rice1_5.png) goes through the three images, 2.5 s apart, so frying
		// takes 5 s before the plate slides in. Other sprites go straight to the wrap-up below.
		if (target.transform.GetComponent<SpriteRenderer>().sprite.name == "rice1_5.png")
		{
			target.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
			target.url = "BurgerScene/step3-sushi1/3-3/fry_rice1.png";
			yield return new WaitForSeconds(2.5f);
			target.url = "BurgerScene/step3-sushi1/3-3/fry_rice2.png";
			yield return new WaitForSeconds(2.5f);
			target.url = "BurgerScene/step3-sushi1/3-3/fry_rice3.png";
			plate.transform.DOLocalMoveX(1.53f, 0.5f);
		}
		target.transform.GetComponent<SpriteDrag>().enabled = true;
		DOTween.Kill("yao");
		cookP.Stop();
		cooker3.GetComponent<BoxCollider2D>().enabled = false;
		if (tip6 != null)
		{
			tip6.gameObject.SetActive(true);
		}
		AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
		AudioManager.Instance.StopMusicByPath("Sounds/Frying food");
	}

	public void DisplayYou()
	{
		PlayoilMuice();
		if (!YouP.isPlaying)
		{
			YouP.Play();
		}
		// Example with YouSpeed 1: the 64th call gives 64/255, about 0.251, which lights the first
		// star. The second star needs 128, the third 192 and the fourth 255.
		color += YouSpeed;
		you.color = new Color(1f, 1f, 1f, color / 255f);
		proBar.gameObject.SetActive(true);
		if (color / 255f >= 0.25f)
		{
			start1.DOScale(1f, 0.5f);
			if (ding1)
			{
				ding1 = false;
				AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
			}
		}
		if (color / 255f >= 0.5f)
		{
			start2.DOScale(1f, 0.5f);
			if (ding2)
			{
				ding2 = false;
				AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
			}
		}
		if (color / 255f >= 0.75f)
		{
			start3.DOScale(1f, 0.5f);
			if (ding3)
			{
				ding3 = false;
				AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
			}
		}
		// The code past this point runs once: only at full opacity while ding4 is still set, and
		// ding4 is cleared just below.
		if (!(color / 255f >= 1f) || !ding4)
		{
			return;
		}
		if (ding4)
		{
			ding4 = false;
			AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
		}
		// After the last star grows, the bottle is locked and moved off and the progress bar is
		// hidden. Once bottle2 has left, rice1 becomes draggable and is drawn under rice2.
		start4.DOScale(1f, 0.5f).OnComplete(delegate
		{
			bottle.GetComponent<SpriteDrag>().enabled = false;
			bottle.DOLocalMoveX(6f, 1f);
			downOil();
			bottle1.DOLocalMoveX(6f, 1f);
			bottle2.DOLocalMoveX(6f, 1f).OnComplete(delegate
			{
				modle1.DOLocalMove(new Vector3(-1.54f, 1.63f, 0f), 1f);
				rice1.GetComponent<BoxCollider2D>().enabled = true;
				rice1.GetComponent<SpriteDrag>().enabled = true;
				rice1.GetComponent<SpriteRenderer>().sortingOrder = 4;
				rice2.GetComponent<SpriteRenderer>().sortingOrder = 5;
				tip5.gameObject.SetActive(true);
			});
			YouOver.Play();
			AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
			if (Once)
			{
				Once = false;
				AudioManager.Instance.PlaySoundEffect("VO/Well done");
			}
		});
	}

	public void UpOil()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Soda cup");
		// Sends both side bottles to local x 6; downOil brings them back to x 2.
		bottle1.DOLocalMoveX(6f, 1f);
		bottle2.DOLocalMoveX(6f, 1f);
	}

	public void downOil()
	{
		// Hides the progress bar, returns the side bottles and stops the oil particles.
		proBar.gameObject.SetActive(false);
		bottle1.DOLocalMoveX(2f, 1f);
		bottle2.DOLocalMoveX(2f, 1f);
		if (YouP.isPlaying)
		{
			YouP.Stop();
		}
	}

	public bool IsMove(Transform pos)
	{
		lastP = pos;
		if (lastP != pos)
		{
			print(pos.position.x);
			return true;
		}
		return false;
	}

	public void PlayoilMuice()
	{
		StartCoroutine(playoil());
	}

	private IEnumerator playoil()
	{
		// Calls made while the flag is cleared do nothing, so repeated DisplayYou calls start the
		// pouring sound at most once every 1.06 s.
		if (isplayMuiceoil)
		{
			isplayMuiceoil = false;
			AudioManager.Instance.PlaySoundEffect("Sounds/Pouring sauce");
			yield return new WaitForSeconds(1.06f);
			isplayMuiceoil = true;
		}
	}
}
