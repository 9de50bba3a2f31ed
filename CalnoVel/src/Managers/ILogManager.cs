/*
 * Contract for logging at info, warning and error levels, each with a single-string form, two- and
 * three-argument dynamic forms and a params form, plus assertion, flushing and access to the trace
 * listeners.
 */
using System.Collections.Concurrent;
using System.Diagnostics;

namespace CalnoVel.Managers
{
    public interface ILogManager
    {
        /// <summary>
        /// Only the info overloads take inDebugOnly, and its params form lacks it.
        /// </summary>
        void LogInfo(string message, bool inDebugOnly = false);
        void LogInfo(dynamic arg0, dynamic arg1, bool inDebugOnly = false);
        void LogInfo(dynamic arg0, dynamic arg1, dynamic arg2, bool inDebugOnly = false);
        void LogInfo(params dynamic[] args);
        void LogWarning(string message);
        void LogWarning(dynamic arg0, dynamic arg1);
        void LogWarning(dynamic arg0, dynamic arg1, dynamic arg2);
        void LogWarning(params dynamic[] args);
        void LogError(string message);
        void LogError(dynamic arg0, dynamic arg1);
        void LogError(dynamic arg0, dynamic arg1, dynamic arg2);
        void LogError(params dynamic[] args);
        void Assert(bool condition);
        void Flush();
        /// <summary>
        /// A TraceListenerCollection supports Add and Remove, so callers can change where output
        /// goes.
        /// </summary>
        TraceListenerCollection GetListeners();
    }
}
