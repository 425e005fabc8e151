/*
 * Abstract base for ILoop implementations that keeps the IsRunning and LoopInFixed flags in plain
 * backing fields and supplies an empty loop() for subclasses to override.
 */
namespace FrameWork
{
    public abstract class BaseLoop:ILoop
    {
        private bool _isRunning;
        private bool _loopInFixed;

        protected BaseLoop()
        {
        }

        public virtual bool LoopInFixed
        {
            get { return _loopInFixed; }
            set { _loopInFixed = value; }
        }

        public virtual bool IsRunning
        {
            get { return _isRunning; }
            set { _isRunning = value; }
        }

        public virtual void loop()
        {
        }
    }
}
