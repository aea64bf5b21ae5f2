/*
 * Plays a short scale bounce on a target when it is pressed and raises onTouchDown. Both happen
 * only if the target's Button or Toggle, when present, is enabled and interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour ,IPointerDownHandler
{
	//缩放的比例
	public float changeScale = 0.07f;
	//缩放过程的时间
	public float during = 0.4f;

	public bool onlyScale = true;
	public Transform target;

	public Vector3 baseScale = Vector3.one;

	public UnityEvent  onTouchDown;
	private Button m_btn;
	private Toggle m_Toggle;

	private void Start ()
	{
		if (!target) {
			target = transform;
		}
		// The Button and Toggle are looked up on target rather than on this object, so the checks
		// follow whatever target is set.
		m_btn = target.GetComponent<Button> ();
		m_Toggle = target.GetComponent<Toggle> ();
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		if (CheckEnable ()) {
			onTouchDown.Invoke ();
			Anim ();
		}
	}

	private bool CheckEnable ()
	{
		if (!this.enabled) {
			return false;
		}
		if (m_Toggle != null) {
			if (!m_Toggle.IsInteractable () || !m_Toggle.enabled) {
				return false;
			}
		}
		if (m_btn != null) {
			if ((!m_btn.IsInteractable () || !m_btn.enabled)) {
				return false;
			}
		}
		return true;
	}

	public void Anim ()
	{
		if (onlyScale) {
			Sequence tween = DOTween.Sequence ();
			// Grows uniformly and returns over two halves of during. With the defaults, scale is
			// 1.07 after 0.2 seconds and back to baseScale at 0.4, with z set to 1.
			tween.Append (target.DOScale (baseScale * (1 + changeScale), during / 2));
			tween.Append (target.DOScale (new Vector3 (baseScale.x, baseScale.y, 1), during / 2));
			tween.Play ();
		} else {
			Sequence tween = DOTween.Sequence ();
			// When x and y have the same sign, the squash goes one way and then the other. If one
			// axis is negative, both axes shift together instead. The final settle takes during/3,
			// so the whole sequence lasts about 0.33 seconds with the defaults.
			if (baseScale.x * baseScale.y > 0) {
				tween.Append (target.DOScale (new Vector3 (baseScale.x + changeScale, baseScale.y - changeScale, 1), during / 4));
				tween.Append (target.DOScale (new Vector3 (baseScale.x - changeScale, baseScale.y + changeScale, 1), during / 4));
			} else {
				tween.Append (target.DOScale (new Vector3 (baseScale.x - changeScale, baseScale.y - changeScale, 1), during / 4));
				tween.Append (target.DOScale (new Vector3 (baseScale.x + changeScale, baseScale.y + changeScale, 1), during / 4));
			}
			tween.Append (target.DOScale (new Vector3 (baseScale.x, baseScale.y, 1), during / 3));
			tween.Play ();
		}

	}
}
