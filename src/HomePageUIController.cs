/*
 * Drives the home page UI: Start records where the logo and buttons sit, ShowLogo later tweens
 * them back to those positions and starts idle loops, and the click handlers play a click sound
 * and open popups, the privacy page or the scene loader.
 */
using UnityEngine;
using DG.Tweening;

public class HomePageUIController : MonoBehaviour 
{
	public RectTransform logo;
	public RectTransform btnPlay;
	public RectTransform btnShop;
	public RectTransform btnSound;
	public RectTransform btnPrivacy;
	public RectTransform btnRateus;


	private Vector2 m_logoPos;
	private Vector2 m_shopPos;
	private Vector2 m_soundPos;
	private Vector2 m_privacyPos;
	private Vector2 m_rateUsPos;

	void Start () 
	{
		// Positions are read here once, so ShowLogo must run after Start; any offset applied to
		// these elements before ShowLogo is undone by tweening back to these values.
		m_logoPos = logo.anchoredPosition;
		m_shopPos = btnShop.anchoredPosition;
		m_privacyPos = btnPrivacy.anchoredPosition;
		m_rateUsPos = btnRateus.anchoredPosition;
	}

	public void OnClickShop()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button" );
		Transform iapPopUp = Instantiate(Resources.Load<Transform>("IapPopUp"));
		iapPopUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		iapPopUp.localScale = Vector3.one *0.8f;
		iapPopUp.localPosition = Vector3.zero;
	}


	private void OnAudioChange(bool mute)
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button" );
		// Stores 0 when muted and 1 otherwise under the audio key, then saves so the choice
		// persists between sessions.
		PlayerPrefs.SetInt("audio",mute == true ? 0 : 1);
		AudioListener.volume = mute == true ? 0f : 1f;
		PlayerPrefs.Save();
	}


	public void ShowLogo()
	{
		AudioManager.Instance.PlayMusic("UI/title",1,false,true);
        AudioManager.Instance.PlaySoundEffect("VO/Summer Cool Desserts Party");
		logo.DOAnchorPosY(m_logoPos.y,0.5f).OnComplete( ()=>
		{

			// Bobs the logo between its rest position and 10 units above it, 1.25 s each way, with
			// no end.
			logo.DOAnchorPosY(m_logoPos.y + 10,1.25f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear);

			btnPrivacy.DOAnchorPos(m_privacyPos,0.5f);
			btnShop.DOAnchorPos(m_shopPos,0.5f);
			btnRateus.DOAnchorPos(m_rateUsPos,0.5f);


			logo.GetComponentInChildren<ParticleSystem>().Play();
		}).SetEase(Ease.OutBack);
	}

	public void ShowPrivacy()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button" );

		Application.OpenURL("https://www.studio.example/privacy-policy");
	}
	
	public void ShowRateus()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Click button" );
		RateUsPopUp rateUsPopUp = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
		rateUsPopUp.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		rateUsPopUp.transform.localScale = Vector3.one;
		rateUsPopUp.transform.localPosition = Vector3.zero;
	}
	
	public void ShowPlayButton()
	{
		btnPlay.gameObject.SetActive(true);
		btnPlay.transform.DOScale(1,0.75f).SetEase(Ease.OutBack);
		
		// Spins one full turn while growing to full size, then pulses between scale 1 and 1.157
		// with no end.
		btnPlay.transform.DOLocalRotate(new Vector3(0,0,-360),0.75f,RotateMode.LocalAxisAdd).OnComplete( ()=>
		{
			
			btnPlay.transform.DOScale(Vector3.one * 1.157f,1.12f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.InOutSine);
		});
	}

	public void OnClickPlay()
	{
		// The guard keeps repeated taps from creating a second loader while one is already active.
		if(Loading.current == null)
		{
			Loading ld = Instantiate(Resources.Load<Loading>("Loading2"));
			ld.showLoadingAlways = false;
			ld.nextScene = "Comic1";
		}
	}
}
