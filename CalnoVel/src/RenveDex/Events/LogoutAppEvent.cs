namespace RenveDex.Events
{
    /// <summary>
    /// Asks the add-in to log out, e.g. when the session token can no longer be refreshed.
    /// </summary>
    public class LogoutAppEvent : EvmevoBaseEvent
    {
    }
}
