/*
 * Sends debug text to Debug.Log, which prints it as a console line.
 */
using UnityEngine;

public static class Common
{
    public static void logDebug(string text)
    {
        Debug.Log(text);
    }
}
