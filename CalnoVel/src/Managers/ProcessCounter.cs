using System.Runtime.InteropServices;

namespace CalnoVel.Managers
{
    /// <summary>
    /// Sequential layout keeps the property backing fields in declaration order, as for
    /// ThreadCounter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ProcessCounter
    {
        internal uint ProcessID { get; set; }       // ID of the process.
        internal string Name { get; set; }          // name of the process.
        internal ulong Usage { get; set; }          // Total CPU usage of the process.
        internal uint ThreadCount { get; set; }     // Thread count used to show how many threads are inside that process.
    }
}
