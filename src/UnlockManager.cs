/*
 * Keeps purchase and reward unlock state in PlayerPrefs behind a lazily created singleton.
 * Purchase flags are stored as the int 1 under the static key names, and full_version overrides
 * every other check. Video and ad rewards instead store the unlock moment as a DateTime.Ticks
 * string under the item's own id, and stay unlocked for 24 hours. Map scenes, side icons and tools
 * all use their id directly as the key, so equal ids share one timestamp.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;


public class UnlockManager{
	public static String full_version = "full_version";
	public static String all_decoration = "all_content";
	public static String all_level = "all_level";
	public static String no_ads = "no_ads";
	public static string downloadLink = "http://";
	public static int sixrateus;
	static UnlockManager m_instance;
	public static int currentLv = 1;
	public static UnlockManager instance{
		get{ 
			if(m_instance == null)
				m_instance = new UnlockManager();
			return m_instance;
		}
	}

	public int GetUnlockMapLevel(){
		// Defaults to level 1 when nothing has been saved.
		return PlayerPrefs.GetInt ("UnlockMapLevel", 1);
	}

	public void SetMapLevel(int value){
		// Only ever raises the stored level, so saving 3 after 5 leaves 5.
		if(GetUnlockMapLevel()<value){
			PlayerPrefs.SetInt("UnlockMapLevel",value);
			PlayerPrefs.Save ();
		}
	}

	public void ResetMapLevel(){
		// Also clears the MapInited flag and the static current level, so the map starts over.
		PlayerPrefs.SetInt("MapInited",0);
		PlayerPrefs.SetInt("UnlockMapLevel",1);
		PlayerPrefs.Save ();
		UnlockManager.currentLv = 1;
	}

	public bool GetUnlockFullVersion(){
		// Besides the full_version flag, owning both content packs plus the ad-removal purchase
		// reported by PluginManager also counts as the full version.
		if (PlayerPrefs.GetInt(UnlockManager.full_version,0) == 1)
			return true;
		else if(PlayerPrefs.GetInt(UnlockManager.all_decoration,0) == 1 && PlayerPrefs.GetInt(UnlockManager.all_level,0) == 1
		        && PluginManager.Instance.IsAdRemovedByIAP)
			return true;
		return false;
	}

	public void SaveUnlockFullVersion(){
		PlayerPrefs.SetInt (UnlockManager.full_version, 1);
		PlayerPrefs.Save ();
	}

	public bool GetUnlockAllContent(){
		if (PlayerPrefs.GetInt (UnlockManager.full_version, 0) == 1)
			return true;
		else if(PlayerPrefs.GetInt(UnlockManager.all_decoration,0) == 1 )
			return true;
		return false;
	}

	public void SaveUnlockAllContent(){
		PlayerPrefs.SetInt (UnlockManager.all_decoration, 1);
		PlayerPrefs.Save ();
	}
	public bool GetUnlockAllLevel(){
		if (PlayerPrefs.GetInt (UnlockManager.full_version, 0) == 1)
			return true;
		else if (PlayerPrefs.GetInt (UnlockManager.all_level, 0) == 1)
			return true;
		return false;
	}

	public void SaveUnlockAllLevel(){
		PlayerPrefs.SetInt (UnlockManager.all_level, 1);
		PlayerPrefs.Save ();
	}

    public bool GetMapSceneUnlockStatus(string id)
    {

        if (GetUnlockAllLevel()) 
            return true;

        if (PlayerPrefs.HasKey(id) && (PlayerPrefs.GetString(id) != null))
        {
            // long.Parse throws if the stored string is not a number. Ticks are 100-nanosecond
            // units, so multiplying by 1e-7 gives seconds and dividing by 3600 gives hours. A save
            // made 30 hours ago gives 30, which is not under 24, so the scene locks again.
            long lastTime = long.Parse(PlayerPrefs.GetString(id));

            if ((System.DateTime.Now.Ticks - lastTime) * 0.0000001f / 3600 < 24)
                return true;
        }

        return false;
    }

    public void SaveMapSceneUnlocked(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            PlayerPrefs.SetString(id, System.DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }


	public bool GetSideIconUnlockStatus( ToolIconButton icon)
	{

		// The decoration and level packs unlock only icons tagged with the matching shop type.
		// Video and Ads icons both follow the same 24-hour timestamp rule.
		if (PlayerPrefs.GetInt (UnlockManager.full_version, 0) == 1)
			return true;
		else if(icon.iapShopType == IapPopUp.IapShopType.Full_Decora && PlayerPrefs.GetInt(UnlockManager.all_decoration,0) == 1 )
			return true;
		else if(icon.iapShopType == IapPopUp.IapShopType.Full_Level && PlayerPrefs.GetInt(UnlockManager.all_level,0) == 1)
			return true;
		else if(icon.lockType == ToolIconButton.LockType.Video && !string.IsNullOrEmpty (icon.id)
             && PlayerPrefs.HasKey (icon.id) && (PlayerPrefs.GetString (icon.id) != null)) {

			long lastTime = long.Parse (PlayerPrefs.GetString (icon.id));
			if ((System.DateTime.Now.Ticks - lastTime) * 0.0000001f / 3600 < 24)
				return true;
		}


        else if (icon.lockType == ToolIconButton.LockType.Ads && !string.IsNullOrEmpty (icon.id)
            && PlayerPrefs.HasKey (icon.id) && (PlayerPrefs.GetString (icon.id) != null)) {

            long lastTime = long.Parse (PlayerPrefs.GetString (icon.id));
            if ((System.DateTime.Now.Ticks - lastTime) * 0.0000001f / 3600 < 24)
                return true;
        }


        return false;
	}

	public void SaveSideIconUnlock( ToolIconButton icon)
	{
		if(!string.IsNullOrEmpty (icon.id)) {
			PlayerPrefs.SetString(icon.id,System.DateTime.Now.Ticks.ToString());
			PlayerPrefs.Save();
		}
	}

	public void SaveRateused(){
		PlayerPrefs.SetInt("rate_us",1);
		PlayerPrefs.Save ();
	}

	public bool GetRateused(){

		return PlayerPrefs.GetInt ("rate_us", 0)==1;
	}

	public bool GetToolUnlockStatus( BaseTool icon)
	{
		
		if (PlayerPrefs.GetInt (UnlockManager.full_version, 0) == 1)
			return true;
		else if(PlayerPrefs.GetInt(UnlockManager.all_level,0) == 1 )
			return true;
		else if(icon.lockType == BaseTool.LockType.Video && !string.IsNullOrEmpty (icon.id) 
		        && PlayerPrefs.HasKey (icon.id) ) {
			long lastTime = long.Parse (PlayerPrefs.GetString (icon.id));
			if ((System.DateTime.Now.Ticks - lastTime) * 0.0000001f / 3600 < 24)
				return true;
		}
		return false;
	}
	
	public void SaveToolUnlock( BaseTool icon)
	{
		if(!string.IsNullOrEmpty (icon.id)) {
			PlayerPrefs.SetString(icon.id,System.DateTime.Now.Ticks.ToString());
			PlayerPrefs.Save();
		}
	}
}
