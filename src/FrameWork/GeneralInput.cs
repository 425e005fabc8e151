/*
 * Turns mouse button 0, or whether any touch is present, into Press, Drag and Swipe events; the
 * owner must call Update once per frame. In finger mode positions still come from
 * Input.mousePosition, and IsFingerClick turns touch count changes into down and up edges. While
 * held, a PositionRollback keeps about RollbackTime seconds of positions, and axis is the current
 * position minus the oldest kept one, scaled to screen size. When not held, a large enough axis
 * raises Swipe, and Update decays axis toward zero.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FrameWork
{
    // do not touch
    public class GeneralInput
    {
        /// <summary>
        /// Screen-relative swipe vector, where x = 1 is a full screen width.
        /// </summary>
        private Vector2 axis;

        #region
        public enum ControlType
        {
            Mouse,
            Finger
        }
        public ControlType Control { get; set; }
        public bool ProTremble { get; set; }
        public float MinTremble { get; set; }
        /// <summary>
        /// Forwards to the current window; InputDown builds its new window with this value, so the
        /// setting carries over.
        /// </summary>
        public float RollbackTime { get { return rollback.RollbackTime; } set { rollback.RollbackTime = value; } }

        public bool IgnoreTimeScale { get; set; }

        public GeneralInput()
        {
            ProTremble = true;
            MinTremble = 0.12f;
            IsFingerClick = false;
            IgnoreTimeScale = false;
            clickArgs = new ClickArgs();
            pressArgs = new PressArgs();
            dragArgs = new DragArgs();
            swipeArgs = new SwipeArgs();
            rollback = new PositionRollback(0.09f);
        }
        #endregion

        #region public void function

        public void Update()
        {
            switch (Control)
            {
                case ControlType.Mouse:
                    MouseInput();
                    break;
                case ControlType.Finger:
                    TouchInput();
                    break;
                default:
                    break;
            }
            // Input is handled first, so the decay acts on the axis just computed.
            var time = IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            // t = 0.5*dt, so at 60 fps (dt about 0.0167) axis shrinks by about 0.8% per frame.
            axis = Vector2.Lerp(axis, Vector2.zero, 0.5f * time);

        }

        public void ClearSwipe()
        {
            axis = Vector2.zero;
        }
        #endregion

        #region private variable
        private bool IsFingerClick;

        private PositionRollback rollback;
        private Vector3 firstPressPos;
        private Vector3 lastPos;
        private Vector3 lastDelta;

        #endregion

        #region Input Function
        private void MouseInput()
        {
            if (Input.GetMouseButtonDown(0))
            {
                InputDown();
            }

            if (Input.GetMouseButtonUp(0))
            {
                InputUp();
            }

            if (Input.GetMouseButton(0))
            {
                InputPress(true);
            }
            else
            {
                // Runs on every frame the button is up, so the swipe check in InputPress runs on
                // each of those frames, not only on release.
                InputPress(false);
            }
        }

        private void TouchInput()
        {

            // Only whether any touch exists matters; the count and touch positions are not used.
            if (Input.touchCount > 0)
            {
                if (!IsFingerClick)
                {
                    IsFingerClick = true;
                    InputDown();
                }
                InputPress(true);
            }
            else
            {
                if (IsFingerClick)
                {
                    IsFingerClick = false;
                    InputUp();
                }
                InputPress(false);
            }
        }

        private void InputPress(bool isPress)
        {
            if (isPress)
            {
                rollback.Push(Input.mousePosition, IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
                // Example: on a 1920-wide screen, 384 px of movement since the oldest kept sample
                // gives axis.x = 0.2.
                axis = (Vector2)(Input.mousePosition-rollback.Rollback);
                axis.x /= Screen.width;
                axis.y /= Screen.height;
                // In finger mode, an axis of at most MinTremble (0.12 of the screen by default) is
                // zeroed, so jitter doesn't count as a swipe.
                if (Control == ControlType.Finger && ProTremble && axis.magnitude <= MinTremble) {
                    axis = Vector3.zero; 
                }
                lastDelta = Input.mousePosition - lastPos;
                // Frames without movement return early, so lastPos changes only when Drag is
                // raised.
                if (lastDelta == Vector3.zero)
                    return;
                OnDrag(Input.mousePosition, lastDelta, Input.mousePosition - firstPressPos);
                lastPos = Input.mousePosition;
            }
            else
            {
                // Compares lengths, and lessSwipe's length is about 0.113. Direction is the pixel
                // delta of the last frame that moved.
                if(axis.magnitude>=lessSwipe.magnitude)
                OnSwipe(axis,lastDelta);
            }
        }

        void InputDown()
        {
            // Clearing axis and the rollback window keeps an earlier swipe from carrying into this
            // press.
            firstPressPos = lastPos = Input.mousePosition;
            axis = Vector2.zero;
            rollback = new PositionRollback(rollback.RollbackTime);
            OnPress(true, firstPressPos);
        }

        void InputUp()
        {
            OnPress(false, Input.mousePosition);
        }
        #endregion

        public void OnGUI()
        {

            // Shows the touch count; the owner has to call this from its own OnGUI.
            GUILayout.Label(Input.touchCount.ToString());

        }

        #region Arg
        public class ClickArgs : System.EventArgs
        {

            public Vector2 ClickPosition { get; set; }
             
        }

        public class PressArgs : System.EventArgs
        {
            public bool IsPress { get; set; }
            public Vector2 PressPosition { get; set; }
        }

        public class DragArgs : System.EventArgs
        {
            public Vector2 Delta { get; set; }
            public Vector2 TotalDelta { get; set; }
            public Vector2 CurrentPosition { get; set; }
        }

        public class SwipeArgs : System.EventArgs
        {

            public Vector2 Axis { get; set; }
            public Vector2 Direction { get; set; }
        }

        #endregion
        #region Event function

        /// <summary>
        /// Each args object is created once and overwritten on every raise, so handlers must copy
        /// any values they keep.
        /// </summary>
        private ClickArgs clickArgs;

        protected void OnClick(Vector2 position)
        {
            if (Click != null)
            {
                clickArgs.ClickPosition = position;
                Click(this,clickArgs);
            }
        }
        public event System.EventHandler<ClickArgs> Click;

        private PressArgs pressArgs;

        protected void OnPress(bool press, Vector2 position)
        {
            if (Press != null)
            {
                pressArgs.IsPress = press;
                pressArgs.PressPosition = position;
                Press(this,pressArgs);
            }
        }
        public event System.EventHandler<PressArgs> Press;

        private DragArgs dragArgs;

        protected void OnDrag(Vector2 currentPos, Vector2 delta, Vector2 totalDelta)
        {
            if (Drag != null)
            {
                dragArgs.CurrentPosition = currentPos;
                dragArgs.Delta = delta;
                dragArgs.TotalDelta = totalDelta;
                Drag(this,dragArgs);
            }
        }
        public event System.EventHandler<DragArgs> Drag;

        private SwipeArgs swipeArgs;
        /// <summary>
        /// Swipe threshold in screen fractions, compared by magnitude only.
        /// </summary>
        static readonly Vector2 lessSwipe=new Vector2(0.08f,0.08f);
        protected void OnSwipe(Vector2 axis, Vector2 direction)
        {
            if (Swipe != null)
            {
                swipeArgs.Axis = axis;
                swipeArgs.Direction = direction;
                Swipe(this,swipeArgs);

            }
        }
        public event System.EventHandler<SwipeArgs> Swipe;
        #endregion

        //do not touch
        public class PositionRollback
        {
            private float rollbackTime;
            public float RollbackTime { get { return rollbackTime; } set { rollbackTime = value; } }
            private float time;
            private struct Record {
                public Vector3 Pos { get; set; }
                public float Delta { get; set; }
            }

            private LinkedList<Record> list;


            public PositionRollback(float time)
            {
                RollbackTime = time; time = 0;
                list = new LinkedList<Record>();
            }

            /// <summary>
            /// Trims only while the total already exceeds the window, then adds, so the window can
            /// span a bit more than RollbackTime. With a 0.09 window and 0.02 frames, the fifth
            /// push brings the total to 0.10. The sixth push drops the oldest record (0.08) and
            /// adds one (0.10), keeping five records.
            /// </summary>
            public void Push(Vector3 pos, float delta)
            {
                while (time > RollbackTime)
                {
                    time -= list.First.Value.Delta;
                    list.RemoveFirst();
                }
                time += delta;
                list.AddLast(new Record() { Pos = pos,Delta= delta});
            }
            public Vector3 Rollback {
                get {
                    // Oldest kept position; at least one Push must come first, which InputPress
                    // does just before reading it.
                    return list.First.Value.Pos;
                }
            }
        }
    }
}
