/*
 * Runs delayed, optionally repeating callbacks. Timer keeps a static map from increasing IDs to
 * SubTimer instances: create registers a timer, and Timer.update must be called regularly to tick
 * every timer and then remove the finished ones. Each SubTimer measures against unscaled real time
 * or scaled game time. It fires its complete action once elapsed time reaches the delay, and
 * restarts while loops remain. Pausing and cancelling freeze the elapsed time in nullable fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace FrameWork
{
    public class SubTimer
    {
        private bool  _isCompleted = false;
        private bool  _useRealTime = false;
        private float _delay;
        private int _loopNum;
        /// <summary>
        /// Null means not paused or not cancelled; a value is the elapsed time frozen at that
        /// moment and doubles as the state flag.
        /// </summary>
        float? _elapseWhenPause = null;
        float? _elapseWhenCancel = null;
        private readonly Action _completeAction;
        private readonly Action<float> _updateAction;
        private float _startTime, _lastUpdateTime;
        
        public int TimerID { get; private set; }
        internal SubTimer( int id, float delay, Action complete, Action<float> update, int loopNum, bool useRealTime )
        {
            _delay = delay;
            _completeAction = complete;
            _updateAction = update;
            _loopNum = loopNum;
            _useRealTime = useRealTime;
            // The delay counts from construction, which is the moment create is called.
            _startTime = WorldTime;
            _lastUpdateTime = WorldTime;
            TimerID = id;
        }
        public void update()
        {
            if (IsDone || IsCancelled) 
                return;
            // The delta is taken and _lastUpdateTime advanced even while paused, so the first
            // update after resume does not report the paused span as one large delta.
            float deltaTime = DeltaTime;
            _lastUpdateTime = WorldTime;
            if(IsPaused)
                return;
            if (_updateAction != null)
                _updateAction(deltaTime);
            
            if ( WorldTime >= FireTime )
            {
                if (_completeAction != null)
                    _completeAction();
                // With delay 2 and loopNum 3 it fires at about 2, 4 and 6 seconds and then
                // completes; loopNum 1 or less completes after the first fire. Each new period
                // counts from the update that fired, not from the scheduled fire time.
                _loopNum--;
                if(_loopNum>0)
                    _startTime = WorldTime;
                else
                    _isCompleted = true;
            }
        }
        public void cancel()
        {
            if (IsCancelled || IsDone) 
                return;
            // Cancelling makes IsDone true, so Timer.update drops the timer on its next pass.
            _elapseWhenCancel = TimeElapsed;
            return;
        }
        public void pause()
        {
            if (IsPaused || IsDone)
                return;
            _elapseWhenPause = TimeElapsed;
            return;
        }
        public void resume()
        {
            if (!IsPaused|| IsDone)
                return;
            // The paused span does not count toward the delay.
            _startTime = WorldTime - _elapseWhenPause.Value;
            // Clearing the snapshot makes TimeElapsed measure live time again.
            _elapseWhenPause = null;
            return;
        }
        public bool IsPaused
        {
            get { return _elapseWhenPause != null; }
        }
        public bool IsCancelled
        {
            get { return _elapseWhenCancel != null; }
        }
        public bool IsDone
        {
            get { return _isCompleted || IsCancelled; }
        }
        private float WorldTime
        {
            get { return _useRealTime ? UnityEngine.Time.realtimeSinceStartup : UnityEngine.Time.time; }
        }
        private float FireTime
        {
            get { return _startTime + _delay; }
        }
        private float DeltaTime
        {
            get { return WorldTime - _lastUpdateTime; }
        }
        /// <summary>
        /// A completed timer reports the full delay; otherwise the cancel snapshot wins over the
        /// pause snapshot, which wins over live time. With delay 5 and a pause at 2 seconds, it
        /// reports 2 until resumed.
        /// </summary>
        public float TimeElapsed
        {
            get
            {
                // Once the fire time has passed, a running timer reports the full delay even before
                // update() has run.
                if (_isCompleted || (!IsPaused && !IsCancelled && WorldTime >= FireTime)) 
                    return _delay;
                return _elapseWhenCancel ?? 
                        _elapseWhenPause ?? 
                        ( WorldTime - _startTime );    
            }
        }
        public float TimeRemaining
        {
            get
            {
                return _delay - TimeElapsed;
            }
        }
        public float RatioComplete
        {
            get
            {
                // A zero or negative delay reports 1 instead of dividing by it.
                if (_delay <= 0)
                    return 1f;
                return TimeElapsed / _delay;
            }
        }

        public float RatioRemaining
        {
            get
            {
                if (_delay <= 0)
                    return 1f;
                return TimeRemaining / _delay;
            }
        }
    }

    public class Timer
    {
        /// <summary>
        /// IDs start at 1 and only increase, so an ID is never reused.
        /// </summary>
        private static int timerID = 0;
        private static Dictionary<int, SubTimer> timers = new Dictionary<int, SubTimer>();
        private static List<int> completeTimers = new List<int>();
        /// <summary>
        /// The return value is the handle for cancelTimer; each fire runs onComplete, and onUpdate
        /// receives the seconds since the previous tick.
        /// </summary>
        public static int create(Action onComplete, float delay, bool useRealTime = true, int loopNum = 1, Action<float> onUpdate = null)
        {
            timerID++;
            SubTimer timer = new SubTimer(timerID, delay, onComplete, onUpdate, loopNum, useRealTime);
            timers.Add(timerID, timer);
            
            return timerID;
        }

        public static void cancelAllTimers()
        {
            // Every timer is cancelled before the map is cleared, so references held elsewhere
            // also report done.
            foreach(SubTimer timer in timers.Values)
                timer.cancel();
            timers.Clear();
            completeTimers.Clear();
        }
        public static void cancelTimer(int timerID)
        {
            // An unknown or already removed ID is ignored.
            if (timers.ContainsKey(timerID))
            {
                SubTimer timer = timers[timerID];
                timer.cancel();
                timers.Remove(timerID);
            }
        }
        public static void update()
        {
            if (timers.Count > 0) 
            {
                // A snapshot is iterated so callbacks can create or cancel timers without changing
                // the collection being walked.
                List<SubTimer> values = new List<SubTimer>(timers.Values);
                for (int i = values.Count-1; i >= 0; i--)
                {
                    values[i].update();
                    if (values[i].IsDone)
                        completeTimers.Add(values[i].TimerID);
                    
                }
                // Removal waits until every timer has ticked; removing an ID that a callback
                // already cancelled does nothing.
                if (completeTimers.Count > 0)
                {
                    foreach (int id in completeTimers)
                        timers.Remove(id);
                    completeTimers.Clear(); 
                }
            }
        }
    }
}
