// Stand-in for the native SDK bridge (PluginManager): ads and dialogs only log, purchases answer unpaid,
// the network check and the permission request answer on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginManager
{
    static PluginManager instance;
    public static PluginManager Instance => instance ?? (instance = new PluginManager());

    // Set by tests alone: the purchase answers as paid (ads removed). Cleared by Player.Reset().
    public static bool TestPurchased;
    // Set by tests alone: the camera permission request answers refused. Cleared by Player.Reset().
    public static bool TestPermissionRefused;

    static readonly List<Action> nextFrame = new List<Action>();

    static PluginManager()
    {
        Player.BeforeUpdate += () =>
        {
            var due = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (var a in due) a();
        };
        Player.OnReset += () => { instance = null; TestPurchased = false; TestPermissionRefused = false; nextFrame.Clear(); };
    }

    public bool IsAdRemovedByIAP => TestPurchased;
    public Action<bool> OnPermissionAction;
    public readonly AdsPlugin adsPlugin = new AdsPlugin();
    public readonly InternalSDK internalSDk = new InternalSDK();
    public readonly PermissionPlugin permissiom = new PermissionPlugin();

    public void AddNetworkCheckCallBack(Action<string> callBack) => nextFrame.Add(() => callBack("connected"));
    // A purchase answers on the next frame: unpaid, unless a test set TestPurchased.
    public void Purchase(string productId, Action<bool> onResult) => nextFrame.Add(() => onResult(TestPurchased));

    public class AdsPlugin
    {
        public void ShowAd(int placement) => Debug.Log("PluginManager: ad " + placement);
        // A rewarded video never rewards.
        public void ShowRewardedVideo(Action<bool> onDone) => nextFrame.Add(() => onDone(false));
    }

    public class InternalSDK
    {
        public void popAlertDialog(string message) => Debug.Log("PluginManager: alert \"" + message + "\"");
    }

    // Every permission is granted, unless a test refuses it.
    public class PermissionPlugin
    {
        public void requestRuntimePermissions(int requestCode, long permissions)
            => nextFrame.Add(() => Instance.OnPermissionAction?.Invoke(!TestPermissionRefused));
    }
}
