/*
 * Commands passed to sendCommand by entities and models; execute takes untyped arguments.
 */
namespace FrameWork
{
    public interface ICommand
    {
        void execute(params object[] paramList);
    }
}
