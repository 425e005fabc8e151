using System.Collections.Generic;

namespace FrameWork
{
    /// <summary>
    /// Reuses objects: get hands back a stored one, or a new T when none is left.
    /// </summary>
    public class Pool<T> where T : new()
    {
        private Stack<T> _items = new Stack<T>();

        public T get()
        {
            if (_items.Count > 0)
            {
                return _items.Pop();
            }
            return new T();
        }

        public void set(T item)
        {
            _items.Push(item);
        }
    }
}
