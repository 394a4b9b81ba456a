// Stand-in for the Silverlight 2 runtime, namespace System.Windows: the application and the
// element tree that the game and its XAML use, each behaving plainly. Not Silverlight itself.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        private UIElement rootVisual;

        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; private set; }

        public UIElement RootVisual
        {
            get { return rootVisual; }
            // Every set here replaces the root and raises Loaded again, whereas Silverlight lets
            // RootVisual be set only once.
            set { rootVisual = value; (value as FrameworkElement)?.RaiseLoaded(); }
        }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlReader.Load(component, resourceLocator);
        }

        internal void OnStartup() { Startup?.Invoke(this, new StartupEventArgs()); }
        internal void OnExit() { Exit?.Invoke(this, EventArgs.Empty); }
        internal void OnUnhandledException(ApplicationUnhandledExceptionEventArgs e) { UnhandledException?.Invoke(this, e); }
    }

    public class Deployment
    {
        public static Deployment Current { get; internal set; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public enum Visibility { Visible, Collapsed }

    public struct Point
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseMove;

        /// <summary>
        /// The event goes to this element alone, with no hit test and no bubbling to parents,
        /// unlike Silverlight's routed mouse events.
        /// </summary>
        internal void RaiseMouseButton(bool down)
        {
            (down ? MouseLeftButtonDown : MouseLeftButtonUp)?.Invoke(this, new MouseButtonEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();
        public double Width { get; set; }
        public double Height { get; set; }
        public string Name { get; set; }
        public FrameworkElement Parent { get; private set; }
        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Only names that XamlReader registered on this element as a component's root are found,
        /// so an element inside the tree gives null here, whereas Silverlight searches the
        /// namescope it belongs to.
        /// </summary>
        public object FindName(string name)
        {
            object found;
            names.TryGetValue(name, out found);
            return found;
        }

        internal virtual IEnumerable<FrameworkElement> VisualChildren() { return Enumerable.Empty<FrameworkElement>(); }

        // Loaded is raised on a control, and all below it, when it joins the tree under RootVisual.
        internal void Adopt(UIElement child)
        {
            FrameworkElement element = child as FrameworkElement;
            if (element == null) return;
            element.Parent = this;
            FrameworkElement top = this;
            while (top.Parent != null) top = top.Parent;
            if (Application.Current != null && Application.Current.RootVisual == top) element.RaiseLoaded();
        }

        internal static void Orphan(UIElement child)
        {
            FrameworkElement element = child as FrameworkElement;
            if (element != null) element.Parent = null;
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
            foreach (FrameworkElement child in VisualChildren().ToList()) child.RaiseLoaded();
        }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ExceptionRoutedEventArgs : RoutedEventArgs { }

    public class StartupEventArgs : EventArgs { }
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
        public Uri Source { get; internal set; }
    }

    public class Settings
    {
        public int MaxFrameRate { get; set; } = 60;
    }
}
