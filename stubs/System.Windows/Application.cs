// Stand-in for the one piece of WPF that Drone calls, compiled only into the tests' build: WPF does
// not run off Windows. The dispatcher runs each action at once.
namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; } = new Application();

        public Threading.Dispatcher Dispatcher { get; } = new Threading.Dispatcher();
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        public void InvokeAsync(Action action) => action();
    }
}
