/*
 * A loop body with two settable flags, IsRunning and LoopInFixed.
 */
namespace FrameWork
{
    public interface ILoop
    {
        bool LoopInFixed { get; set; }

        bool IsRunning { get; set; }

        void loop();
    }
}
