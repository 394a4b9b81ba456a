/*
 * Holds the current page as its Content. It starts on the title page unless the XAML set a page,
 * and Navigate swaps pages, which reach the switcher through their Parent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace StrikeBeatrice
{
    public partial class PageSwitcher : UserControl
    {
        public PageSwitcher()
        {
            InitializeComponent();
            if (this.Content == null)
            {
                this.Content = new Title();
            }
        }

        public void Navigate(UserControl next)
        {
            this.Content = next;
        }
    }
}
