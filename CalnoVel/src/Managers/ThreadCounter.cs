using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CalnoVel.Managers
{
    /// <summary>
    /// Sequential layout keeps the property backing fields in declaration order. State is
    /// System.Diagnostics.ThreadState, not the System.Threading enum.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ThreadCounter
    {
        internal uint ProcessID { get; set; }     // ID of the process the thread belongs to.
        internal uint ThreadID { get; set; }      // ID of the thread.
        internal string Description { get; set; } // description of the thread.
        internal uint ContextSwitchRate { get; set; } // CPU context switch usage of the thread.
        internal ulong CPU { get; set; }          // CPU usage of the thread.
        internal ThreadState State { get; set; }  // current thread state.
    }
}
