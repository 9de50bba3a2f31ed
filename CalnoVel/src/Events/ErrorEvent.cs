using RenveDex.Events;

namespace CalnoVel.Events
{
    /// <summary>
    /// Carries an error text meant for the user.
    /// </summary>
    public class ErrorEvent : EvmevoBaseEvent
    {
        public string Message { get; set; }
    }
}
