/*
 * Message box styles and results, where OK aliases Ok, and the callback type that receives a
 * result.
 */
namespace UIFrameWork
{
    public class MessageBoxEnum
    {
        public enum Style
        {
            Ok,
            OkAndCancel
        }

        public enum Result
        {
            Ok,
            OK = Ok,
            Cancel
        }

        public delegate void OnReceiveMessageBoxResult(Result result);
    }
}
