using RenveDex.Events;

namespace CalnoVel.Events
{
    /// <summary>
    /// Sent when a sign-in, a restore or a log out ends; IsSuccess tells whether a session exists.
    /// </summary>
    public class LoginCompletedEvent : EvmevoBaseEvent
    {
        public bool IsSuccess { get; set; }
    }
}
