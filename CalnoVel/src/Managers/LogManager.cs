/*
 * Writes timestamped info, warning and error lines to a named TraceSource. Each entry is prefixed
 * with the managed thread id and the UTC time, and the object and params overloads concatenate
 * their arguments and defer to the string versions. On first construction every
 * FileLogTraceListener attached to the source is pointed at a logs folder under the user's roaming
 * application data, and any setup problem is written as an info line instead of thrown. Instance
 * is a double-checked lazy singleton that SetMock and ResetMock can replace or clear.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.VisualBasic.Logging;
using System.IO;
using System.Text;
using Environment = System.Environment;

namespace CalnoVel.Managers
{
    public class LogManager : ILogManager
    {
        private static readonly TraceSource ts = new TraceSource("ChimePluginSource");

        /// <summary>
        /// For thread 7 a line reads [7] followed by the date, then a time such as 9:05:03.123456
        /// and the text; H gives a 24-hour hour without a leading zero and ffffff six
        /// fractional-second digits.
        /// </summary>
        private static readonly string LOG_FORMAT = "[{0}] {1:MM/dd/yyyy H:mm:ss.ffffff}: {2}";
        private static object lockObject = new object();
        private static ILogManager instance;

        public static ILogManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        // The second null check inside the lock stops two threads that both saw
                        // null from each creating a manager.
                        if (instance == null)
                        {
                            instance = new LogManager();
                        }
                    }
                }
                return instance;
            }
        }

        private LogManager()
        {
            var sb = new StringBuilder();
            try
            {
                if (ts.Listeners == null)
                {
                    sb.AppendLine("No trace listeners");
                }
                else
                {
                    bool hasFileLogTraceListener = false;
                    foreach (var tsListener in ts.Listeners)
                    {
                        if (tsListener is FileLogTraceListener logTraceListener)
                        {
                            logTraceListener.CustomLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Chime\\logs");
                            hasFileLogTraceListener = true;
                        }
                    }
                    if (!hasFileLogTraceListener)
                    {
                        sb.AppendLine("No FileLogTraceListener");
                    }
                }
            }
            catch (Exception e)
            {
                sb.AppendLine(e.Message);
            }

            if (sb.Length > 0)
            {
                // Diagnostics are written only when something was noted, and go through the normal
                // info path to the same listeners.
                LogInfo(sb.ToString(), false);
            }
        }

        public static void SetMock(ILogManager mock)
        {
            instance = mock;
        }

        public static void ResetMock()
        {
            instance = null;
        }

        public void LogInfo(string message, bool inDebugOnly = false)
        {
            // With inDebugOnly set to true the message is dropped entirely.
            if (!inDebugOnly)
            {
                // Event ids are 0 for info, 1 for warning and 2 for error.
                ts.TraceEvent(TraceEventType.Information, 0, ConstructMessage(message));
            }
        }

        public void LogInfo(object arg0, object arg1, bool inDebugOnly = false)
        {
            // Arguments are joined with no separator; a null argument contributes nothing, so
            // LogInfo("a", null) logs a.
            LogInfo(arg0 + "" + arg1, inDebugOnly);
        }

        public void LogInfo(object arg0, object arg1, object arg2, bool inDebugOnly = false)
        {
            LogInfo(arg0 + "" + arg1 + "" + arg2, inDebugOnly);
        }

        public void LogInfo(params object[] args)
        {
            LogInfo(string.Concat(args));
        }

        public void LogWarning(string message)
        {
            ts.TraceEvent(TraceEventType.Warning, 1, ConstructMessage(message));
        }

        public void LogWarning(object arg0, object arg1)
        {
            LogWarning(arg0 + "" + arg1);
        }

        public void LogWarning(object arg0, object arg1, object arg2)
        {
            LogWarning(arg0 + "" + arg1 + "" + arg2);
        }

        public void LogWarning(params object[] args)
        {
            LogWarning(string.Concat(args));
        }

        public void LogError(string message)
        {
            ts.TraceEvent(TraceEventType.Error, 2, ConstructMessage(message));
        }

        public void LogError(object arg0, object arg1)
        {
            LogError(arg0 + "" + arg1);
        }

        public void LogError(object arg0, object arg1, object arg2)
        {
            LogError(arg0 + "" + arg1 + "" + arg2);
        }

        public void LogError(params object[] args)
        {
            LogError(string.Concat(args));
        }

        public void Assert(bool condition)
        {
            // do nothing: don't get TraceSource asserting
        }

        public void Flush()
        {
            ts.Flush();
        }

        public TraceListenerCollection GetListeners()
        {
            return ts.Listeners;
        }

        private string ConstructMessage(string message)
        {
            // An empty trim set makes TrimEnd remove trailing whitespace, including a final
            // newline.
            var trimmedMessage = message.TrimEnd(new char[] { });
            return string.Format(LOG_FORMAT, Thread.CurrentThread.ManagedThreadId, DateTime.UtcNow, trimmedMessage);
        }

    }
}
