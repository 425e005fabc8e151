using System;
using System.Collections.Generic;

namespace FrameWork
{
    /// <summary>
    /// A state of an FSM, known by its path.
    /// </summary>
    public class StatePath
    {
        public readonly string path;

        public StatePath(string path)
        {
            this.path = path;
        }
    }

    /// <summary>
    /// Finite state machine: SetState exits the current state and enters the new one, and
    /// UpdateState runs the current state's update.
    /// </summary>
    public class FSM
    {
        private class State
        {
            public Action enter;
            public Action<float> update;
            public Action exit;
        }

        private Dictionary<string, State> _states = new Dictionary<string, State>();
        private State _current;

        public void AddState(StatePath path, Action enter, Action<float> update, Action exit)
        {
            _states[path.path] = new State { enter = enter, update = update, exit = exit };
        }

        public void SetState(StatePath path)
        {
            if (_current != null && _current.exit != null)
            {
                _current.exit();
            }
            _current = _states[path.path];
            if (_current.enter != null)
            {
                _current.enter();
            }
        }

        public void UpdateState(float deltaTime)
        {
            if (_current != null && _current.update != null)
            {
                _current.update(deltaTime);
            }
        }
    }
}
