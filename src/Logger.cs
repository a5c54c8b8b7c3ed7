using System;
using UnityEngine;

/// <summary>
/// The game's log. Lines go to the engine log only with LOG_TO_UI; messages and warnings also need
/// DEBUG.
/// </summary>
public static class Logger
{
    public static void LogMsg(object msg)
    {
        if (SysConf.DEBUG && SysConf.LOG_TO_UI)
            Debug.Log(msg);
    }

    public static void LogWarning(object msg)
    {
        if (SysConf.DEBUG && SysConf.LOG_TO_UI)
            Debug.LogWarning(msg);
    }

    public static void LogError(object msg)
    {
        if (SysConf.LOG_TO_UI)
            Debug.LogError(msg);
    }

    public static void LogException(Exception e)
    {
        if (SysConf.LOG_TO_UI)
            Debug.LogException(e);
    }
}
