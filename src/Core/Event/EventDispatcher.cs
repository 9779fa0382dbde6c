/*
 * Keeps a list of listeners for each event type string, ordered by priority, and calls them in
 * turn when an event of that type is dispatched. It stops early if a listener calls
 * StopPropagation. Listeners may add or remove listeners, or dispatch again, while a dispatch is
 * running, because each running dispatch walks the list through a DispatchIterator. The two
 * dictionaries are kept in step, so each registered type has both a listener list and at least one
 * iterator. Adding during a dispatch gives running iterators a private copy of the list, and
 * removing shifts their cursor, so the running pass neither sees the newcomer nor skips the
 * listener after a removed one.
 */
using System.Collections.Generic;

namespace Core.Event
{
    public class EventDispatcher : IEventDispatcher
    {
        Dictionary<string, List<Listener>> eventMap;
        /// <summary>
        /// For each type, entry 0 is a reusable iterator; extra entries exist only while a nested
        /// dispatch of the same type is running.
        /// </summary>
        Dictionary<string, List<DispatchIterator>> iterators;
        /// <summary>
        /// When set, dispatched events report this object as their Target instead of the dispatcher
        /// itself.
        /// </summary>
        IEventDispatcher targetDispatcher;

        public EventDispatcher(IEventDispatcher target = null)
        {
            if (target != null)
            {
                targetDispatcher = target;
            }
        }

        public void AddEventListener(string type, EventListener listener, int priority = 0)
        {
            if (string.IsNullOrEmpty(type) || listener == null)
            {
                return;
            }
            if (eventMap == null)
            {
                eventMap = new Dictionary<string, List<Listener>>();
                iterators = new Dictionary<string, List<DispatchIterator>>();
            }
            if (eventMap.ContainsKey(type))
            {
                List<Listener> list = eventMap[type];
                int len = list.Count;
                // Delegate equality makes a second registration of the same method on the same
                // target a no-op, even with a different priority.
                for (int i = 0; i < len; i++)
                {
                    if (list[i].Match(listener))
                    {
                        return;
                    }
                }
                // Running dispatches switch to a snapshot before the insert, so the new listener
                // is not called until the next dispatch and their cursors still point at the right
                // entries.
                List<DispatchIterator> itList = iterators[type];
                foreach (var it in itList)
                {
                    if (it.Active)
                    {
                        it.Copy();
                    }
                }
                AddEventListenerByPriority(list, new Listener(listener, priority));
            }
            else
            {
                List<Listener> list = new List<Listener>();
                list.Add(new Listener(listener, priority));
                eventMap.Add(type, list);
                DispatchIterator it = new DispatchIterator(list);
                iterators.Add(type, new List<DispatchIterator>() { it });
            }
        }
        public virtual bool HasListener(string type)
        {
            // True only while the type has at least one listener, because empty lists are removed.
            return eventMap == null ? false : eventMap.ContainsKey(type);
        }
        public virtual void RemoveAllEventListeners()
        {
            // A dispatch already running keeps its own references to the old list and iterators
            // and finishes normally.
            eventMap = null;
            iterators = null;
        }
        public virtual void RemoveEventListener(string type, EventListener listener = null)
        {
            if (string.IsNullOrEmpty(type))
            {
                return;
            }
            if (eventMap == null || !eventMap.ContainsKey(type))
            {
                return;
            }
            List<Listener> list = eventMap[type];
            if (list == null)
            {
                return;
            }
            List<DispatchIterator> itList = iterators[type];
            int len = list.Count;
            if (listener != null)
            {
                for (int i = 0; i < len; i++)
                {
                    if (list[i].Match(listener))
                    {
                        foreach (var it in itList)
                        {
                            // Fixes each running iterator's cursor before the entry moves, for
                            // example cursor 3 with index 1 removed becomes 2, so the listener
                            // that was at 3 (now 2) is still called next.
                            it.Remove(list[i], i);
                        }
                        list.RemoveAt(i);
                        break;
                    }
                }
                if (list.Count == 0)
                {
                    eventMap.Remove(type);
                    iterators.Remove(type);
                }
            }
            else
            {
                // Removes from the end so each index passed to the iterators is still valid in the
                // live list at that moment.
                for (int i = len - 1; i >= 0; i--)
                {
                    foreach (var it in itList)
                    {
                        it.Remove(list[i], i);
                    }
                    list.RemoveAt(i);
                }
                eventMap.Remove(type);
                iterators.Remove(type);
            }
            // Dropping both dictionaries once empty makes the next AddEventListener start fresh.
            if (eventMap.Count == 0) { eventMap = null; iterators = null; }
        }
        public void DispatchEvent<T>(string type, T value = default(T))
        {
            DispatchEvent(AppEvent.Create<T>(type, value));
        }

        public void DispatchEvent(string type)
        {
            DispatchEvent(new AppEvent(type));
        }

        public virtual void DispatchEvent(AppEvent evt)
        {
            if (eventMap == null || evt == null)
            {
                return;
            }
            string type = evt.Type;
            if (!eventMap.ContainsKey(type))
            {
                return;
            }
            List<Listener> list = eventMap[type];
            if (evt.Target == null)
            {
                if (targetDispatcher != null) { evt.Target = targetDispatcher; } else { evt.Target = this; }
            }
            List<DispatchIterator> itList = iterators[type];
            // The reusable iterator is busy only when a listener re-dispatches this type, so the
            // nested pass gets its own iterator over the live list.
            DispatchIterator it = itList[0];
            if (it.Active)
            {
                it = new DispatchIterator(list);
                itList.Add(it);
            }
            it.Start();
            while (it.HasNext())
            {
                Listener l = it.Next();
                if (l != null)
                {
                    l.Callback(evt);
                    // Cancellation only stops this pass; the flag stays set on the event object.
                    if (evt.IsCancelNow)
                    {
                        break;
                    }
                }
            }
            it.Stop();
            if (it != itList[0])
            {
                itList.Remove(it);
            }
            else
            {
                // Drops any snapshot taken during the pass so the next dispatch reads the live
                // list again.
                it.Reset(list);
            }
        }

        /// <summary>
        /// Inserts before the first lower priority, so higher priorities run first and equal ones
        /// keep their registration order. For example, a new 3 into [5,3,3,1] lands at index 3,
        /// giving [5,3,3,3,1].
        /// </summary>
        void AddEventListenerByPriority(List<Listener> listeners, Listener listener)
        {
            int len = listeners.Count;
            int index = len;
            for (int i = 0; i < len; i++)
            {
                if (listeners[i].Priority < listener.Priority)
                {
                    index = i;
                    break;
                }
            }
            listeners.Insert(index, listener);
        }
    }


    class DispatchIterator
    {
        private List<Listener> list;
        private int index;
        /// <summary>
        /// True when list is a private snapshot rather than the dispatcher's live list.
        /// </summary>
        private bool isCopy;

        public DispatchIterator(List<Listener> list)
        {
            Active = false;
            Reset(list);
        }

        public bool Active { get; private set; }

        public void Reset(List<Listener> list)
        {
            this.list = list;
            isCopy = false;
            index = 0;
        }

        public void Copy()
        {
            // Only the first add in a pass copies; later adds are already invisible to this
            // iterator.
            if (!isCopy)
            {
                this.list = new List<Listener>(list);
                isCopy = true;
            }
        }

        public bool HasNext()
        {
            return index < list.Count;
        }

        public Listener Next()
        {
            return list[index++];
        }

        public void Remove(Listener listener, int listIndex)
        {
            // Idle iterators keep no cursor state worth fixing.
            if (!Active)
            {
                return;
            }
            if (isCopy)
            {
                int len = list.Count;
                for (int i = 0; i < len; i++)
                {
                    // Compares by reference, because the snapshot holds the same Listener objects
                    // as the live list.
                    if (list[i] == listener)
                    {
                        list.RemoveAt(i);
                        if (i < index) { index--; }
                        break;
                    }
                }
            }
            else if (listIndex < index)
            {
                index--;
            }
        }

        public void Start()
        {
            Active = true;
        }

        public void Stop()
        {
            Active = false;
        }

    }

    class Listener
    {
        public EventListener Callback;
        public int Priority;

        public Listener(EventListener callback, int priority)
        {
            Callback = callback;
            Priority = priority;
        }

        public bool Match(EventListener callback)
        {
            return Callback == callback;
        }

    }
}
