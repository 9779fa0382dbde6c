using System;

namespace Core.Event
{
    /// <summary>
    /// Named event object; carries an optional value and a flag that stops it from reaching
    /// lower-priority listeners.
    /// </summary>
    public class AppEvent
    {
        /// <summary>
        /// 事件类型
        /// </summary>
        public string Type { get; private set; }

        private object value;

        public AppEvent(string type)
        {
            Type = type;
        }

        /// <summary>
        /// 创建事件实例
        /// </summary>
        /// <typeparam name="T">携带的数据的类型</typeparam>
        /// <param name="type">事件类型名称</param>
        /// <param name="value">携带的数据</param>
        /// <returns>事件实例</returns>
        public static AppEvent Create<T>(string type, T value = default(T))
        {
            AppEvent appEvent = new AppEvent(type);
            appEvent.value = value;
            return appEvent;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        public virtual AppEvent Clone()
        {
            // The clone copies only Type; the carried value and the cancel flag are not copied.
            AppEvent appEvent = new AppEvent(Type);
            return appEvent;
        }

        /// <summary>
        /// 取消事件继续传播
        /// </summary>
        public void StopPropagation()
        {
            IsCancelNow = true;
        }

        /// <summary>
        /// 获取携带的数据
        /// </summary>
        /// <typeparam name="T">数据的泛型</typeparam>
        /// <returns>携带的数据</returns>
        public T GetValue<T>()
        {
            // Throws InvalidCastException when T does not match the stored type; for a reference T
            // with no value stored, the result is null.
            return (T)value;
        }

        internal bool IsCancelNow;
        internal IEventDispatcher Target;
    }

}

/* 事件基类*/
