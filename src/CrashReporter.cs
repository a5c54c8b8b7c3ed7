using System;

/// <summary>
/// Logs any exception that escapes to the runtime. Nothing is posted to CRASHREPORT_URL.
/// </summary>
class CrashReporter
{
    public static void Init()
    {
        AppDomain.CurrentDomain.UnhandledException -= OnCrash;
        AppDomain.CurrentDomain.UnhandledException += OnCrash;
    }

    private static void OnCrash(object sender, UnhandledExceptionEventArgs e)
    {
        Logger.LogError("crash: " + e.ExceptionObject);
    }
}
