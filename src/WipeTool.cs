/*
 * Drives a sprite-drag wiping tool that paints onto one or more RenderTexturePainter surfaces and
 * tracks how much of each has been wiped. Start wires the SpriteDrag callbacks and pairs each
 * painter, by index, with the PaintCompleteChecker on its object. Every drag frame sends the same
 * screen point to each painter and its checker, then averages their progress. Once every checker
 * reaches the threshold, the drag component and its collider are destroyed, so no further
 * callbacks arrive, and onProgress(1) and onComplete fire.
 */
using UnityEngine;

public class WipeTool : MonoBehaviour
{	
	public Sprite usedSprite1;
	public Sprite usedSprite2;
	public RenderTexturePainter[] painters;
	public System.Action onComplete;
	public System.Action<float> onProgress;
	public int CompleteProgress;

	[Header ("Particle")]
	public ParticleSystem DragParticle;

	public GameObject tip;

	[Header ("Sound AudioClip")]
	public AudioClip clickToolSound;
	public AudioClip startDragSound;
	public AudioClip dragingToolSound;
	public AudioClip endDragSound;

	public string startDragSoundTipPath;
	string dragingSoundGUID;


	public GameObject draggingTip;

	private SpriteDrag m_drag;
	private Collider2D m_colliderSelf;
	private SpriteRenderer m_render;
	private Sprite m_defaultSprite;
	private PaintCompleteChecker[] m_checkers;
	private float _completeProgress;

	public bool isDeletePainters;
	public ParticleSystem[] particles;
	private bool[] isPlayParticleSystem;

	void Start ()
	{
		m_colliderSelf = GetComponent<Collider2D> ();
		m_drag = GetComponent<SpriteDrag> ();
		m_drag.OnBeginDragAction += OnBeginDragAction;
		m_drag.OnEndDragAction += OnEndDragAction;
		m_drag.OnDragAction += OnDragingAction;
		m_render = m_drag.GetComponent<SpriteRenderer> ();
		m_defaultSprite = m_render.sprite;
		m_checkers = new PaintCompleteChecker[painters.Length];
		for (int i = 0; i < painters.Length; i++) {
			m_checkers [i] = painters [i].GetComponent<PaintCompleteChecker> ();
		}

		// CompleteProgress is a percentage. A value of 0 means the default of 90%, and 75 gives a
		// threshold of 0.75.
		if (CompleteProgress == 0) {
			_completeProgress = 0.9f;
		} else {
			_completeProgress = CompleteProgress * 1.0f / 100;
		}

		if (particles != null && particles.Length > 0)
			isPlayParticleSystem = new bool[particles.Length];
	}

	public void EnableDrag (bool value)
	{
		m_colliderSelf.enabled = value;
		m_drag.canDrag = value;
	}

	void OnBeginDragAction (SpriteDrag drag)
	{
		if (tip) {
			Destroy (tip);
		}

		if (draggingTip) {
			draggingTip.SetActive (true);
		}

		if (startDragSound) {
			AudioManager.Instance.PlaySoundEffect(startDragSound);
		} 
		if (dragingToolSound) {	
			dragingSoundGUID = AudioManager.Instance.PlayMusic(dragingToolSound);
		}
	}

	void OnDragingAction (SpriteDrag drag)
	{
		if (DragParticle != null && !DragParticle.isPlaying) {
			DragParticle.Play ();
		}

		// Painting uses triggerPos when it is set, otherwise the dragged object's own position,
		// projected through Camera.main into screen space.
		Transform paintPoint = drag.triggerPos ? drag.triggerPos : drag.dragTarget;
		Vector2 screenPosition = Camera.main.WorldToScreenPoint (paintPoint.position);
		bool complete = true;

		float progreess = 0;
		for (int i = 0; i < painters.Length; i++) {
			painters [i].Drawing (screenPosition);
			m_checkers [i].Drawing (screenPosition);
			// One checker below the threshold keeps the whole tool incomplete. With a threshold of
			// 0.9 and checkers at 0.95 and 0.5, nothing completes and onProgress gets (0.95 + 0.5)
			// / 2 = 0.725.
			if (m_checkers [i].Progress < _completeProgress) {
				complete = false;
			}
			progreess += m_checkers [i].Progress;

			if (particles != null && isPlayParticleSystem != null && particles.Length > 0 && i >= 0 && i < particles.Length) {
				// particles[i] belongs to painters[i] and plays once, when that checker reaches
				// full coverage. The flag stops it from replaying on later frames.
				if (m_checkers [i].Progress >= 1 && isPlayParticleSystem [i] == false) {
					particles [i].Play ();
					AudioManager.Instance.PlaySoundEffect ("Tools/particle");
					isPlayParticleSystem [i] = true;
				}
			}
		}
		if (complete) {
			//停音樂
			if(dragingToolSound != null)
				AudioManager.Instance.StopMusicByGUID(dragingSoundGUID);
			m_drag.canDrag = false;
			Destroy (m_drag.GetComponent<Collider2D> ());
			Destroy (m_drag);
			
			if(isDeletePainters) {
				for(int i=0;i<painters.Length;i++) {
					Destroy(painters[i].gameObject);
				}
			}
			

			if (draggingTip) {
				draggingTip.SetActive (false);
			}
			if (onProgress != null) {
				onProgress (1);
			}
			if (onComplete != null) {
				onComplete ();
			}
		} else {
			if (onProgress != null) {
				onProgress (progreess / painters.Length);
			}
			float progressValue = progreess / painters.Length;
			if (CompleteProgress != 0) {
				progressValue = progressValue * 100 / CompleteProgress;
			}
		}
	}

	void OnEndDragAction (SpriteDrag drag)
	{
		if (DragParticle != null) {
			DragParticle.Stop ();
		}

		if (dragingToolSound != null)
			AudioManager.Instance.StopMusicByGUID(dragingSoundGUID);
		if (endDragSound) {
			AudioManager.Instance.PlaySoundEffect (endDragSound);
		}
		// Restores the idle sprite, which Update swaps out while dragging.
		m_render.sprite = m_defaultSprite;
		for (int i = 0; i < painters.Length; i++) {
			painters [i].EndDraw ();
			m_checkers [i].EndDraw ();
		}

		if (draggingTip) {
			draggingTip.SetActive (false);
		}
	}

	int m_tick;

	void Update ()
	{
		// While dragging, alternates the two used sprites by frame count: usedSprite1 at tick 1,
		// usedSprite2 at tick 10, and the counter resets after tick 20, giving a 21-frame cycle.
		if (m_drag && m_drag.isDragging && usedSprite2) {
			m_tick++;
			if (m_tick == 1) {
				m_render.sprite = usedSprite1;
			} else if (m_tick == 10) {
				m_render.sprite = usedSprite2;
			} else if (m_tick > 20) {
				m_tick = 0;
			}
		}
	}
}
