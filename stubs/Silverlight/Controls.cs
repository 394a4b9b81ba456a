// Stand-in for the Silverlight 2 runtime, namespace System.Windows.Controls: the controls that the
// game's pages and XAML use, holding their values with no rendering. Not Silverlight itself.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set { Orphan(content); content = value; Adopt(value); }
        }

        internal override IEnumerable<FrameworkElement> VisualChildren()
        {
            return Enumerable.Repeat(content as FrameworkElement, content is FrameworkElement ? 1 : 0);
        }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }

        protected override void RemoveItem(int index)
        {
            FrameworkElement.Orphan(this[index]);
            base.RemoveItem(index);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<FrameworkElement> VisualChildren() { return Children.OfType<FrameworkElement>(); }
    }

    public class Canvas : Panel { }

    public class Grid : Panel { }

    /// <summary>
    /// Image has no Source in this stub, so a Source set in XAML is dropped and no picture loads,
    /// unlike Silverlight's Image.
    /// </summary>
    public class Image : FrameworkElement { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Button : ButtonBase { }

    // Plays nothing: there is no sound device. A sound ends as soon as it is played.
    public class MediaElement : FrameworkElement
    {
        public double Volume { get; set; }
        public event RoutedEventHandler MediaEnded;
        public event EventHandler<ExceptionRoutedEventArgs> MediaFailed;

        /// <summary>
        /// The stream is only checked for null and never read, and MediaFailed is never raised,
        /// unlike Silverlight's MediaElement, which decodes the media.
        /// </summary>
        public void SetSource(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");
        }

        public void Play()
        {
            MediaEnded?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : FrameworkElement
    {
        public object Content { get; set; }
        public event RoutedEventHandler Click;

        internal void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }
}
