/*
 * Sets up store-specific purchase identifiers and a download link when running on Android, then
 * applies the saved mute setting and the background music volume after a short delay. Start runs
 * this as a coroutine, so the audio settings are applied only after the 0.12 second wait. On other
 * platforms the UnlockManager values are left as they are.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LaunchSceneScript : MonoBehaviour
{

	private bool isSucceed;

	[Header ("Download link")]
	public string ios_link = string.Empty;
	public string gp_link = string.Empty;
	public string amazon_link = string.Empty;

	[Header("Other")]
	[Range(0.1f, 1f)]
	public float bgVolume = 1f;

	IEnumerator Start()
	{
		Application.targetFrameRate = 60;

		if (Application.platform == RuntimePlatform.Android)
		{
			// The integer platformCode is read from a static field of the Android IAP manager
			// object; a value of 32 selects the first set of product IDs and the Google Play link,
			// and any other value selects the second set and the Amazon link.
			var store = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
			if (store == 32)
			{
				UnlockManager.full_version = "com.fenlemex.backtoschool_lunch_box.unlockall".Trim();
				UnlockManager.all_decoration = "com.fenlemex.backtoschool_lunch_box.decorations".Trim();
				UnlockManager.all_level = "com.fenlemex.backtoschool_lunch_box.food".Trim();
				UnlockManager.no_ads = "com.fenlemex.backtoschool_lunch_box.noads".Trim();

				UnlockManager.downloadLink = gp_link.Trim();
			}
			else
			{
				UnlockManager.full_version = "com.fenlemex.backschool_lunchbox.unlockall".Trim();
				UnlockManager.all_decoration = "com.fenlemex.backschool_lunchbox.decorations".Trim();
				UnlockManager.all_level = "com.fenlemex.backschool_lunchbox.food".Trim();
				UnlockManager.no_ads = "com.fenlemex.backschool_lunchbox.noads".Trim();
				UnlockManager.downloadLink = amazon_link.Trim();
			}
		}

		yield return new WaitForSeconds(0.12f);

		// The stored "audio" flag defaults to 1, so with no saved value the game plays with sound;
		// a stored 0 silences all audio through the listener.
		AudioListener.volume = PlayerPrefs.GetInt("audio", 1);

		// The inspector Range limits bgVolume to between 0.1 and 1.
		AudioManager.Instance.bgMusicVolume = bgVolume;

	}

	IEnumerator LoadNext()
	{
		yield return new WaitForSeconds(5);
		Loading load = Instantiate(Resources.Load<Loading>("Loading2"));
		load.showLoadingAlways = false;
		load.nextScene = "Home";
	}
}
