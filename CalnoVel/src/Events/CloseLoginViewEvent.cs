/*
 * Carries no data of its own; it only adds a distinct EvmevoBaseEvent subtype that handlers can
 * tell apart from other events.
 */
using RenveDex.Events;

namespace CalnoVel.Events
{
    public class CloseLoginViewEvent : EvmevoBaseEvent
    {

    }
}
