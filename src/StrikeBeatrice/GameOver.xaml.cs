/*
 * End-of-game page. The game screen sets the score, the reason the game ended and the
 * new-high-score flag, then navigates here. On load, the page shows one of two images for that
 * reason and, for a new record, a high-score entry control holding the score. A click or the
 * button returns to the title page through the parent PageSwitcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Windows.Browser;

namespace StrikeBeatrice
{
    public enum DieReason
    {
        Hit,//ライフがなくなった
        over100//ヒット数が100を超えた
    }

    public partial class GameOver : UserControl
    {
        uint score;
        public uint Score
        {
            set
            {
                score = value;
                // Shown with thousands separators in the invariant culture, so 12345 displays as
                // "12,345".
                ScoreText.Text = score.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public bool IsAllClear;
        public bool IsNewHighScore = false;

        /// <summary>
        /// Read in UserControl_Loaded, so it must be set before the control is shown.
        /// </summary>
        public DieReason dieReason;
        
        /// <summary>
        /// The parent argument is not stored; navigation goes through this.Parent instead.
        /// </summary>
        public GameOver(FrameworkElement parent)
        {
            InitializeComponent();
        }
        
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PageSwitcher switcher = this.Parent as PageSwitcher;
            switcher.Navigate(new Title());

        }

        //タイトルに戻る
        private void BtnToTitle_Click(object sender, RoutedEventArgs e)
        {

            PageSwitcher switcher = this.Parent as PageSwitcher;
            switcher.Navigate(new Title());
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.dieReason == DieReason.Hit)
            {
                GameOver01Image.Visibility = Visibility.Visible;
                GameOver02Image.Visibility = Visibility.Collapsed;
                
            }
            else
            {
                GameOver01Image.Visibility = Visibility.Collapsed;
                GameOver02Image.Visibility = Visibility.Visible;
            }


            //ハイスコアがあればハイスコアを登録するように促す
            if (IsNewHighScore)
            {
                this.HighScoreControl.Visibility = Visibility.Visible;
                // The entry control gets plain digits, without the separators used in ScoreText.
                this.HighScoreControl.Score = this.score.ToString();
            }
        }





    }
}
