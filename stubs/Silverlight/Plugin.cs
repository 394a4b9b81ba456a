// Stand-in for the Silverlight browser plug-in, its host side: starts an App, renders frames and
// passes on the player's mouse, button and text input. Used by stubs/SilverlightHost and the tests.
// An exception from any of these goes to Application.UnhandledException, rethrown unless Handled.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace System.Windows.Interop
{
    public class Plugin
    {
        private Plugin(Application app) { App = app; }

        public Application App { get; private set; }
        public long FrameNumber { get; private set; }

        // The current page: the innermost UserControl down RootVisual's Content.
        public UserControl Page
        {
            get
            {
                UserControl page = App.RootVisual as UserControl;
                while (page.Content is UserControl) page = (UserControl)page.Content;
                return page;
            }
        }

        // A new plug-in starts with nothing left of the last one's frames, animations and queue.
        public static Plugin Start<T>(Uri source) where T : Application, new()
        {
            CompositionTarget.Reset();
            Storyboard.Reset();
            Deployment.Current = new Deployment();
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
            Plugin plugin = new Plugin(new T());
            plugin.App.Host.Source = source;
            plugin.Guard(plugin.App.OnStartup);
            return plugin;
        }

        public void RenderFrame()
        {
            FrameNumber++;
            Guard(Storyboard.Tick);
            Guard(CompositionTarget.Render);
            Guard(Deployment.Current.Dispatcher.RunQueued);
        }

        public void MouseDown() { Guard(() => Page.RaiseMouseButton(true)); }
        public void MouseUp() { Guard(() => Page.RaiseMouseButton(false)); }
        public void Exit() { Guard(App.OnExit); }

        public bool Press(string buttonName)
        {
            ButtonBase button = Find(buttonName) as ButtonBase;
            if (button != null) Guard(button.RaiseClick);
            return button != null;
        }

        public bool SetText(string textBoxName, string text)
        {
            TextBox box = Find(textBoxName) as TextBox;
            if (box != null) Guard(() => box.Text = text);
            return box != null;
        }

        public FrameworkElement Find(string name)
        {
            return Walk((FrameworkElement)App.RootVisual, false).FirstOrDefault(e => e.Name == name);
        }

        // The named elements of the current page that can be seen: visible, opacity above 0.
        public IEnumerable<FrameworkElement> VisibleNamed()
        {
            return Walk(Page, true).Where(e => e.Name != null);
        }

        private static IEnumerable<FrameworkElement> Walk(FrameworkElement element, bool visibleOnly)
        {
            if (visibleOnly && (element.Visibility != Visibility.Visible || element.Opacity <= 0)) return Enumerable.Empty<FrameworkElement>();
            return new[] { element }.Concat(element.VisualChildren().SelectMany(child => Walk(child, visibleOnly)));
        }

        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex, false);
                App.OnUnhandledException(e);
                if (!e.Handled) throw;
            }
        }
    }
}
