// Stand-in for the SDK's Android helper (AndroidHelper): the purchase manager's Java object, which answers defaults.
using UnityEngine;

public static class AndroidHelper
{
    public static AndroidJavaObject getIapManagerAndroidObject() => new AndroidJavaObject("IapManager");
}
