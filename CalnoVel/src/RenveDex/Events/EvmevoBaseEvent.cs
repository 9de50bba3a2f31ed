namespace RenveDex.Events
{
    /// <summary>
    /// Base of every event sent through EventManager; handlers are chosen by the event's type.
    /// </summary>
    public class EvmevoBaseEvent
    {
    }
}
