// Stand-in for the Silverlight 2 runtime: frames and animation (System.Windows.Media), mouse
// events, the dispatcher, the page's script bridge, and one small type for each namespace that
// the game names in a using but uses nothing from. Not Silverlight itself.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Media
{
    public static class CompositionTarget
    {
        public static event EventHandler Rendering;

        internal static void Render() { Rendering?.Invoke(null, EventArgs.Empty); }
        internal static void Reset() { Rendering = null; }
    }
}

namespace System.Windows.Media.Animation
{
    // Animates its DoubleAnimations across the frames that follow Begin.
    public class Storyboard
    {
        private static readonly List<Storyboard> running = new List<Storyboard>();
        private int frames;
        internal FrameworkElement NameScope;

        public List<DoubleAnimation> Children { get; } = new List<DoubleAnimation>();

        public static void SetTargetName(DoubleAnimation element, string name) { element.targetName = name; }
        public static void SetTargetProperty(DoubleAnimation element, string path) { element.targetProperty = path; }

        public void Begin()
        {
            frames = 0;
            if (!running.Contains(this)) running.Add(this);
            Apply();
        }

        internal static void Tick()
        {
            foreach (Storyboard storyboard in running.ToArray())
            {
                storyboard.frames++;
                if (!storyboard.Apply()) running.Remove(storyboard);
            }
        }

        internal static void Reset() { running.Clear(); }

        private bool Apply()
        {
            bool goesOn = false;
            foreach (DoubleAnimation animation in Children)
            {
                double progress = Math.Min(1, frames / (animation.Duration.TotalSeconds * Application.Current.Host.Settings.MaxFrameRate));
                object target = NameScope.FindName(animation.targetName);
                target.GetType().GetProperty(animation.targetProperty).SetValue(target, animation.From + (animation.To - animation.From) * progress);
                goesOn |= progress < 1;
            }
            return goesOn;
        }
    }

    public class DoubleAnimation
    {
        internal string targetName;
        internal string targetProperty;
        public double From { get; set; }
        public double To { get; set; }
        public TimeSpan Duration { get; set; }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs { }
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class MouseButtonEventArgs : MouseEventArgs { }
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Threading
{
    // Work queued here runs on the frame thread, at the end of the next frame.
    public class Dispatcher
    {
        private readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

        public void BeginInvoke(Action a) { queue.Enqueue(a); }

        internal void RunQueued()
        {
            Action a;
            while (queue.TryDequeue(out a)) a();
        }
    }

    // Hands completions of asynchronous calls (WebClient) back to the frame thread.
    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() => d(state));
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    // The page has no script engine: a script passed to Eval is written to standard error.
    public class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}

namespace System.Windows.Ink
{
    public class Stroke { }
}

namespace System.Windows.Documents
{
    public class Run { }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo { }
}
