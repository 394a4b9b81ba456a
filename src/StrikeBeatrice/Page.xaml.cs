/*
 * Page control that only builds its XAML content and has no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace StrikeBeatrice
{
    public partial class Page : UserControl
    {
        public Page()
        {
            InitializeComponent();
        }

    }
}
