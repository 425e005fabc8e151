using FrameWork;

namespace Game
{
    /// <summary>
    /// Registered at start for the test events; it handles none.
    /// </summary>
    public class TestController : BaseController
    {
    }
}
