/*
 * Thin wrappers that write a message to Unity's console as a log or warning.
 */
using UnityEngine;

/// <summary>
/// Logging.
/// </summary>
public static class Log
{
    public static void d(string msg)
    {
        Debug.Log(msg);
    }

    public static void w(string msg)
    {
        Debug.LogWarning(msg);
    }
}
