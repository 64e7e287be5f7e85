/*
 * Lazily created shared logger that either appends messages to an in-memory string or forwards
 * them to Unity's Debug.Log, depending on isUseConsole.
 */
using UnityEngine;

class DebugLogger
{
    readonly static object syncRoot = new object();

    static DebugLogger sharedInstance;

    public static DebugLogger GetInstance()
    {
        lock (syncRoot)
        {
            if (sharedInstance==null)
            {
                sharedInstance = new DebugLogger();
            }
            return sharedInstance;
        }
    }

    /// <summary>
    /// Returns the shared instance without creating it, so it is null until GetInstance has run.
    /// </summary>
    public static DebugLogger instance
    {
        get
        {
            return sharedInstance;
        }
    }

    private DebugLogger() { }

    private string logStr;

    public string consoleInfo
    {
        get
        {
            return logStr;
        }
    }

    private bool useConsole;

    public bool isUseConsole {
        get
        {
            return useConsole;
        }
        set
        {
            useConsole = value;
        }
    }

    public void Log(object message)
    {
        if (isUseConsole)
        {
            // Each message gets its own line; logStr starts null, and string concatenation treats
            // that as empty.
            logStr += (message.ToString()+"\n");
        }
        else
        {
            Debug.Log(message);
        }
    }
}
