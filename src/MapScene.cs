/*
 * Runs the food selection map: after loading it plays intro voice lines, enters the select module
 * and may show a rate-us popup, and choosing a food plays its voice line and starts a loader for
 * the matching scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
public class MapScene : GamePageManager 
{
	public loading loadingView;
	public Transform mask;
	public ParticleSystem ps;
	public AudioClip bgMusic1;
    public RectTransform chosefood;
    IEnumerator PlayStartMuics()
	{
		AudioManager.Instance.PlaySoundEffect("VO/Sandwich, burger, chicken nuggets", 1, 0);
        // The second prompt starts 5.9 s after the first.
        yield return new WaitForSeconds(5.9f);
		AudioManager.Instance.PlaySoundEffect("VO/Which one do you want to try first", 1, 0);

    }
    public string getVOPathByIndex(int Index)
    {
        // Indices 0 to 4 map to voice clips; any other index falls through to an empty path.
        switch (Index)
        {
            case 0:
                return "VO/Burger";
            case 1:
                return "VO/Ice cream soda";
            case 2:
                return "VO/Sandwich";
            case 3:
                return "VO/Pizza cone";
            case 4:
                return "VO/Chicken nuggets";
        }

        return String.Empty;
    }

	public void OnChooseFood(int Index)
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/Soda cup", 1, 0);
        AudioManager.Instance.PlaySoundEffect(getVOPathByIndex(Index), 1, 0);
        // The same index picks both the voice clip and the scene, so both mappings have to list
        // the foods in the same order.
        string sceneName = CommonDef.Instance.getSceneNameByIndex(Index);

        ps.Play();
		ToScene(sceneName);
    }
	/// <summary>
	/// Static, so the count outlives scene reloads; OnLoadingRemoved resets it to 0 when it shows
	/// the rate-us popup.
	/// </summary>
	public static int BackTimes = 0;
	
	IEnumerator OnGoToScene(string sceneName)
	{
		yield return new WaitForSeconds(1.5f);
		
		loadingView.gameObject.SetActive(true);
		ps.gameObject.SetActive(false);
		loadingView.GoToScene(sceneName);
		
	}
	
	public void ToScene(string scene)
	{
		// Only one loader is created at a time, with a delay of 1.0.
		if (Loading.current == null)
		{
			Loading ld = Instantiate(Resources.Load<Loading>("Loading"));
			ld.delay = 1.0f;
			ld.nextScene = scene;
		}
	}


	#region implemented abstract members of GamePageManager

	protected override void Init ()
	{

		chosefood.DOAnchorPosX (1302, 3);

	}

	protected override void OnLoadingRemoved ()
	{
		StartCoroutine (PlayStartMuics ());

		print ("!!!!!!!!!!!!!!!!!!!!" + BackTimes + UnlockManager.instance.GetRateused());
		// GetInt returns 0 for a missing key, so that case takes the first branch; when the flag
		// is 1 it is cleared and the module is entered with false instead of whether ads are still
		// on.
		if(PlayerPrefs.GetInt("IsCharTomap")!=1)
		{
			ModuleManager.Instance.EnterModule("food1.0_select",!PluginManager.Instance.IsAdRemovedByIAP);
		}

		if(PlayerPrefs.GetInt("IsCharTomap")==1)
		{
			PlayerPrefs.SetInt("IsCharTomap",0);
			PlayerPrefs.Save();
			ModuleManager.Instance.EnterModule("food1.0_select",false);
		}

		if(BackTimes>=3 && !UnlockManager.instance.GetRateused())
		{
			BackTimes = 0;
			StartCoroutine(ShowRateUs());
		}
	}

	protected override void OnUnlockContents ()
	{

	}

	IEnumerator ShowRateUs()
	{
		// Waits for two frame ends before creating the popup.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		RateUsPopUp rateUs = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
		rateUs.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		rateUs.transform.localScale = Vector3.one;
		rateUs.transform.localPosition = Vector3.zero;
	}

	protected override void OnUnlockLevels ()
	{

	}
	#endregion
}
