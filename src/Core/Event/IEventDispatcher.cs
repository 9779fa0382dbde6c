namespace Core.Event
{
    /// <summary>
    /// Listener signature for IEventDispatcher: it takes one AppEvent and returns nothing. Event
    /// types are plain strings, such as the AppEventName values, so registration and dispatch must
    /// use exactly the same string. A misspelt type still compiles without error.
    /// </summary>
    public delegate void EventListener(AppEvent evt);

    /// <summary>  
    /// Interface for objects that dispatch events.  
    /// </summary>  
    public interface IEventDispatcher
    {
        /// <summary>  
        /// Registers an event listener for a specific event type.  
        /// </summary>  
        /// <param name="type">The type of event.</param>  
        /// <param name="listener">The listener function that processes the event. This function must accept  
        /// an AppEvent object as its only parameter and must return no value.</param>  
        /// <param name="priority">The priority level of the event listener, default 0.</param>  
        void AddEventListener(string type, EventListener listener, int priority = 0);

        /// <summary>  
        /// Removes a listener from the EventDispatcher object.  
        /// </summary>  
        /// <param name="type">The type of event that is issued.</param>  
        /// <param name="listener">The listener object to remove.</param>  
        void RemoveEventListener(string type, EventListener listener = null);

        /// <summary>  
        /// Removes all listeners from the EventDispatcher object.  
        /// </summary>  
        void RemoveAllEventListeners();

        /// <summary>  
        /// Dispatches an event into the event flow.  
        /// </summary>  
        /// <param name="evt">The event object that is dispatched into the event flow.</param>  
        void DispatchEvent(AppEvent evt);

        /// <summary>  
        /// Checks whether the EventDispatcher object has any listeners registered for a specified type of event.  
        /// </summary>  
        /// <param name="type">The type of event that is issued.</param>  
        /// <returns>A value of true if a listener of the specified type is registered; false otherwise.</returns>  
        bool HasListener(string type);
    }
}
