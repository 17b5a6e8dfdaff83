// Test helper, not WPF: Microsoft.NETCore.App ships a WindowsBase 4.0.0.0 of type forwards, so the
// runtime refuses the WindowsBase 10.0.0.0 that WPF code references and tests/WpfFacade.cs can't
// answer for it. This app-local WindowsBase 10.0.0.0 takes its place in the tests' output and holds,
// empty, the WindowsBase types the built assemblies name. Nothing here does anything.
namespace System.Windows
{
    public class DependencyObject { }
    public class DependencyProperty { }
    public class PropertyMetadata { }
    public class SplashScreen { }
    public struct Rect { }
    public struct Point { }
}

namespace System.Windows.Threading
{
    public class DispatcherObject { }
    public class Dispatcher { }
    public class DispatcherOperation { }
    public class DispatcherUnhandledExceptionEventArgs : EventArgs { }
    public delegate void DispatcherUnhandledExceptionEventHandler(object sender, DispatcherUnhandledExceptionEventArgs e);
}

namespace System.Windows.Interop
{
    public struct MSG { }
    public class ComponentDispatcher { }
}

namespace System.Windows.Input
{
    public enum Key { }
}

namespace System.Windows.Markup
{
    public abstract class InternalTypeHelper { }
}
