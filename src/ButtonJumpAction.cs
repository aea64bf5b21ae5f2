/*
 * Gives a UI element a periodic squash-and-stretch bounce, and a larger pulse when its Button is
 * clicked, using DOTween scale tweens. Update fires OnJump every jumpInterval seconds. A click
 * runs Standby, which clears the Jump flag so that timed bounces are skipped until its final
 * settle tween finishes.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class ButtonJumpAction : MonoBehaviour {

	/// <summary>
	/// Seconds between bounces; zero turns the timer off.
	/// </summary>
	public float jumpInterval;

	private bool Jump = true;
	private float _timePassed;
	private UnityEngine.UI.Button _btn;

	public Sequence OnJump(){
		if (Jump) {
			
			Sequence mySequence = DOTween.Sequence ();

			// Every target is relative to the scale at call time, so the element ends back at that
			// scale.
			Vector3 vec = transform.localScale;

			// Stretches every segment by 1.5; for example, the first segment lasts 0.13 × 1.5 =
			// 0.195 s, and the last one ends about 0.86 s in.
			float jumptime = 1.5f;

			float time = 0;
			mySequence.Insert (time, transform.DOScaleX (vec.x * 1f, 0.13f * jumptime));
			mySequence.Insert (0, transform.DOScaleY (vec.y * 0.8f, 0.13f * jumptime));
			time += 0.13f * jumptime;

			mySequence.Insert (time, transform.DOScaleX (vec.x * 0.82f, 0.11f * jumptime));
			mySequence.Insert (time, transform.DOScaleY (vec.y * 1f, 0.11f * jumptime));
			time += 0.1f * jumptime;

			mySequence.Insert (time, transform.DOScaleX (vec.x * 1f, 0.1f * jumptime));
			mySequence.Insert (time, transform.DOScaleY (vec.y * 0.86f, 0.1f * jumptime));
			time += 0.1f * jumptime;

			mySequence.Insert (time, transform.DOScaleX (vec.x * 0.88f, 0.09f * jumptime));
			mySequence.Insert (time, transform.DOScaleY (vec.y * 1f, 0.09f * jumptime));
			time += 0.09f * jumptime;

			mySequence.Insert (time, transform.DOScaleX (vec.x * 1f, 0.08f * jumptime));
			mySequence.Insert (time, transform.DOScaleY (vec.y * 0.89f, 0.08f * jumptime));
			time += 0.08f * jumptime;

			mySequence.Insert (time, transform.DOScaleX (vec.x * 1f, 0.07f * jumptime));
			mySequence.Insert (time, transform.DOScaleY (vec.y * 1f, 0.07f * jumptime));
			return mySequence;
		}
		return null;
	}

	public void Standby(){
		Jump = false;
	

		// Both sequences tween the same transform at the same time. The second one's completion
		// starts a 0.5 s settle to scale 1, after which bounces resume.
		Sequence mySequence = DOTween.Sequence ();

		mySequence.Append (transform.DOScale(1.3f,0.2f));
		mySequence.Append (transform.DOScale(1.1f,0.2f));
		mySequence.Play ();

		Sequence mySequence2 = DOTween.Sequence ();
		mySequence2.Append (transform.DOScale(1.2f,0.2f));
		mySequence2.Append (transform.DOScale(1.3f,0.2f));
		mySequence2.Play ();

		mySequence2.OnComplete (delegate() {
			transform.DOScale(1f,0.5f).SetEase(Ease.OutCubic).OnComplete(delegate() {
				Jump=true;
			});
		});

	}

	void Start(){
		   _btn = gameObject.GetComponent<UnityEngine.UI.Button>();
            if (_btn != null)
            {
                _btn.onClick.AddListener(delegate() {
					Standby();
                });
            }
	}


	void Update () {
		if (jumpInterval != 0) {
			_timePassed += Time.deltaTime;
			if (_timePassed >= jumpInterval) {
				// The timer is reset to zero rather than reduced by the interval, so any overshoot
				// is dropped; while Standby runs, the timer still fires but OnJump returns null.
				_timePassed = 0;
				OnJump ();
			}
		}
	}
}
