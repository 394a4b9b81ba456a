/*
 * Title page whose left-button handler starts a game by navigating its parent PageSwitcher to a
 * new GameScreen. The control must sit directly inside a PageSwitcher, or the cast gives null and
 * the call fails.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace StrikeBeatrice
{
    public partial class Title : UserControl
    {
        public Title()
        {
            InitializeComponent();
        }

        //ゲーム開始
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PageSwitcher switcher = this.Parent as PageSwitcher;
            switcher.Navigate(new GameScreen(switcher));
        }
    }
}
