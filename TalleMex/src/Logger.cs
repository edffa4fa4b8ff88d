using System;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// Appends one timestamped line a call to folder\name.log. The host and the gadgets compile this
/// same file, so each assembly keeps its own log. Nothing is written before init, after close or
/// while the level is 0, and no call throws into its caller.
/// </summary>
internal static class Logger
{
    private static readonly object m_lock = new object();
    private static string m_logFilePath = null;
    private static int m_level = 0;

    public static void init(string name, string folder)
    {
        try
        {
            Directory.CreateDirectory(folder);
            lock (m_lock)
            {
                m_logFilePath = Path.Combine(folder, name + ".log");
            }
        }
        catch (Exception)
        {
        }
    }

    public static void enable(int level)
    {
        m_level = level;
    }

    public static void close()
    {
        lock (m_lock)
        {
            m_logFilePath = null;
        }
    }

    public static void log_info(string msg, string className, string methodName)
    {
        write("INFO", className + "." + methodName + ": " + msg);
    }

    public static void log_error(string msg, int code, string className, string methodName)
    {
        write("ERROR", className + "." + methodName + ": " + msg + " (" + code.ToString() + ")");
    }

    /// <summary>
    /// Records that the calling method failed; the compiler fills in its name.
    /// </summary>
    public static void log_error([CallerMemberName] string methodName = "")
    {
        write("ERROR", methodName + ": failed...");
    }

    private static void write(string kind, string text)
    {
        try
        {
            lock (m_lock)
            {
                if (null == m_logFilePath || 0 == m_level)
                {
                    return;
                }
                File.AppendAllText(m_logFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + kind + "] " + text + Environment.NewLine);
            }
        }
        catch (Exception)
        {
        }
    }
}
