using System;
using System.Collections.Generic;
using RenveDex.Events;

namespace RenveDex.Managers
{
    /// <summary>
    /// Process-wide event hub. Send delivers an event to every handler registered for its type,
    /// on the sending thread, in registration order.
    /// </summary>
    public class EventManager
    {
        private static EventManager _instance;

        private readonly Dictionary<Type, List<Action<EvmevoBaseEvent>>> _handlers = new Dictionary<Type, List<Action<EvmevoBaseEvent>>>();

        public static EventManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EventManager();
                }
                return _instance;
            }
        }

        public void Register<T>(object owner, Action<T> handler) where T : EvmevoBaseEvent
        {
            lock (_handlers)
            {
                List<Action<EvmevoBaseEvent>> handlers;
                if (!_handlers.TryGetValue(typeof(T), out handlers))
                {
                    handlers = new List<Action<EvmevoBaseEvent>>();
                    _handlers[typeof(T)] = handlers;
                }
                handlers.Add(evt => handler((T)evt));
            }
        }

        public void Send(EvmevoBaseEvent evt)
        {
            List<Action<EvmevoBaseEvent>> handlers;
            lock (_handlers)
            {
                // Copied so a handler may register another without breaking this loop.
                if (!_handlers.TryGetValue(evt.GetType(), out handlers))
                {
                    return;
                }
                handlers = new List<Action<EvmevoBaseEvent>>(handlers);
            }

            foreach (var handler in handlers)
            {
                handler(evt);
            }
        }
    }
}
