/*
 * Animates the title screen and moves on to the Character scene: Start drops the logo in and
 * reveals the play button, and OnClick leads, after two delays, to the loading view.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class HomeScene : MonoBehaviour 
{
	public loading loadingView;
	public Transform logo;
	public ParticleSystem ToSceen;
	public ButtonJumpAction btnAction;
    public AudioClip bgMusic;
    bool IsPlayDown;
    void Start () 
	{
        IsPlayDown = true;

        if (bgMusic != null)
        {
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
        }

        logo.gameObject.SetActive(false);
		Transform btnPlay = btnAction.transform;

		btnPlay.gameObject.SetActive(false);
		
		Vector3 tartPos = logo.position;
		
		// The logo starts 10 units above its resting position and glides down to it over 2 s.
		Vector3 dis = new Vector3(0,10,0);

        logo.position += dis;

        logo.gameObject.SetActive(true);
		
		logo.DOMove(tartPos,2f).SetEase(Ease.InOutCirc);
		
		// The scale tween ends after 1 s, before the move, so the play button grows in from zero
		// while the logo is still settling.
		logo.DOScale(Vector3.one,1).SetEase(Ease.Linear).OnComplete( ()=>
			{
				btnPlay.localScale = new Vector3(0.0f,0.0f,1.0f);
				btnPlay.gameObject.SetActive(true);
				btnPlay.DOScale(Vector3.one,0.5f);

            PlayLoGo_C();
			});		
	}
	
	public void OnNextScene()
	{
        // IsPlayDown lets the transition start only once, however often the button is pressed.
        if (IsPlayDown)
        {
            IsPlayDown = false;
            StartCoroutine(delayToScene());
            ToSceen.Play();
            AudioManager.Instance.PlayMusic("Sounds/Magic zing", 1, true, false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        }
		
	}
    IEnumerator delayToScene()
    {
        // The 1 s wait lets the particles and sounds started in OnNextScene play before the
        // loading view takes over.
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.StopBgMusic();
        loadingView.gameObject.SetActive(true);
        loadingView.GoToScene("Character");
        AudioManager.Instance.StopMusicByPath("Sounds/Magic zing");
    }
    bool IsPlayMuiceLoo = true;
    IEnumerator PlayLoGo()
    {
        // The flag blocks overlapping plays; the clip is stopped after 1.6 s and the flag reset so
        // it can play again.
        if (IsPlayMuiceLoo)
        {
            
            AudioManager.Instance.PlayMusic("VO/Lunch Box Maker", 1, true, false);
            IsPlayMuiceLoo = false;
            yield return new WaitForSeconds(1.6f);
            AudioManager.Instance.StopMusicByPath("VO/Lunch Box Maker");
            IsPlayMuiceLoo = true;
        }
    }
    public void PlayLoGo_C()
    {
        StartCoroutine(PlayLoGo());
        
    }

	public void OnClick()
	{
        // Invoke finds the method by its name string, so renaming OnNextScene would stop this call
        // from reaching it.
        this.Invoke("OnNextScene", 1);
		
	}

    void Update()
    {

    }
}
