/*
 * The game's own log: passes messages on to Unity's Debug log, so they follow its on/off switch.
 */
using UnityEngine;

public static class SNKDebuger
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }
}
