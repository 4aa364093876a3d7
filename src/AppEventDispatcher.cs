/*
 * Routes events by name to listeners kept in the order they were added. Each listener is wrapped
 * so that it only receives events that can be cast to the type it was registered with. Adding
 * stores the handler next to its typed wrapper. Removing finds the handler again by delegate
 * equality. Dispatching runs the wrappers one after another on the caller's thread.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Synchronous dispatch of events by name. A listener is called when the event is of its event type.
/// </summary>
public class AppEventDispatcher
{
    private class Listener
    {
        public Delegate handler;
        public Action<AppEvent> invoke;
    }

    private readonly Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();

    public void AddEventListener<TE>(string name, Action<TE> handler) where TE : AppEvent
    {
        List<Listener> list;
        if (!listeners.TryGetValue(name, out list))
        {
            list = new List<Listener>();
            listeners[name] = list;
        }
        list.Add(new Listener
        {
            handler = handler,
            invoke = e =>
            {
                // A type mismatch is skipped silently: DispatchEvent(name) sends a plain AppEvent,
                // so a listener registered as AppEvent<string> under that name never runs.
                TE typed = e as TE;
                if (typed != null)
                {
                    handler(typed);
                }
            }
        });
    }

    public void RemoveEventListener<TE>(string name, Action<TE> handler) where TE : AppEvent
    {
        List<Listener> list;
        if (listeners.TryGetValue(name, out list))
        {
            // Only the first match is removed, so a handler added twice must be removed twice; a
            // new delegate for the same method and target still matches.
            int index = list.FindIndex(l => l.handler.Equals(handler));
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Calls the listeners registered when the dispatch starts, so a listener may remove itself.
    /// </summary>
    public void DispatchEvent(AppEvent e)
    {
        List<Listener> list;
        if (!listeners.TryGetValue(e.name, out list))
        {
            return;
        }
        foreach (Listener listener in list.ToArray())
        {
            listener.invoke(e);
        }
    }

    public void DispatchEvent(string name)
    {
        DispatchEvent(new AppEvent(name));
    }

    public void DispatchEventWith<T>(string name, T data)
    {
        DispatchEvent(new AppEvent<T>(name, data));
    }
}
