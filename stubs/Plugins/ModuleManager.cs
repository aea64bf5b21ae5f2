// Stand-in for the analytics/ads SDK's module tracking (ModuleManager): entering a module only logs.
using UnityEngine;

public class ModuleManager
{
    static ModuleManager instance;
    public static ModuleManager Instance => instance ?? (instance = new ModuleManager());

    public void EnterModule(string moduleName, bool showAd = false)
        => Debug.Log("ModuleManager: enter " + moduleName + (showAd ? " (ad)" : ""));
}
