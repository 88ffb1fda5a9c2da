// Stand-in for StrangeIoC (strange.extensions.signal): signals with 0 to 4 parameters. Listeners are unique, AddOnce
// listeners are removed after one dispatch, and a dispatch calls the listeners present when it began.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public class BaseSignal
    {
        private readonly List<Delegate> m_Listeners = new List<Delegate>();
        private readonly List<Delegate> m_Once = new List<Delegate>();

        protected void Add(Delegate callback, bool once)
        {
            List<Delegate> list = once ? m_Once : m_Listeners;
            if (!list.Contains(callback))
            {
                list.Add(callback);
            }
        }

        protected void Remove(Delegate callback)
        {
            m_Listeners.Remove(callback);
            m_Once.Remove(callback);
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
            m_Once.Clear();
        }

        protected void DispatchTo(Action<Delegate> invoke)
        {
            Delegate[] listeners = m_Listeners.ToArray();
            Delegate[] once = m_Once.ToArray();
            m_Once.Clear();
            foreach (Delegate d in listeners)
            {
                invoke(d);
            }
            foreach (Delegate d in once)
            {
                invoke(d);
            }
        }
    }

    public class Signal : BaseSignal
    {
        public void AddListener(Action callback) { Add(callback, false); }
        public void AddOnce(Action callback) { Add(callback, true); }
        public void RemoveListener(Action callback) { Remove(callback); }
        public void Dispatch() { DispatchTo(d => ((Action)d)()); }
    }

    public class Signal<T> : BaseSignal
    {
        public void AddListener(Action<T> callback) { Add(callback, false); }
        public void AddOnce(Action<T> callback) { Add(callback, true); }
        public void RemoveListener(Action<T> callback) { Remove(callback); }
        public void Dispatch(T a) { DispatchTo(d => ((Action<T>)d)(a)); }
    }

    public class Signal<T, U> : BaseSignal
    {
        public void AddListener(Action<T, U> callback) { Add(callback, false); }
        public void AddOnce(Action<T, U> callback) { Add(callback, true); }
        public void RemoveListener(Action<T, U> callback) { Remove(callback); }
        public void Dispatch(T a, U b) { DispatchTo(d => ((Action<T, U>)d)(a, b)); }
    }

    public class Signal<T, U, V> : BaseSignal
    {
        public void AddListener(Action<T, U, V> callback) { Add(callback, false); }
        public void AddOnce(Action<T, U, V> callback) { Add(callback, true); }
        public void RemoveListener(Action<T, U, V> callback) { Remove(callback); }
        public void Dispatch(T a, U b, V c) { DispatchTo(d => ((Action<T, U, V>)d)(a, b, c)); }
    }

    public class Signal<T, U, V, W> : BaseSignal
    {
        public void AddListener(Action<T, U, V, W> callback) { Add(callback, false); }
        public void AddOnce(Action<T, U, V, W> callback) { Add(callback, true); }
        public void RemoveListener(Action<T, U, V, W> callback) { Remove(callback); }
        public void Dispatch(T a, U b, V c, W e) { DispatchTo(d => ((Action<T, U, V, W>)d)(a, b, c, e)); }
    }
}
