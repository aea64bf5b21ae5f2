/*
 * Home page manager: on Init it shows the moregame object and, unless ads were removed by
 * purchase, shows an ad; after loading it enters the home module.
 */
using UnityEngine;

public class HomeController : GamePageManager {
	public GameObject moregame;
	#region implemented abstract members of GamePageManager

	protected override void Init ()
	{

		moregame.SetActive (true);
		if(!PluginManager.Instance.IsAdRemovedByIAP)
		{
			PluginManager.Instance.adsPlugin.ShowAd(2722);
		}

	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule("food1.0_home", false);
	}

	protected override void OnUnlockContents ()
	{

	}

	protected override void OnUnlockLevels ()
	{
	}

	#endregion
}
