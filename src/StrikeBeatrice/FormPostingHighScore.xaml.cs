/*
 * Shows a final score and, on its post button, sends the typed name and that score to the page's
 * site as a URL-encoded form POST. It then shows the server's answer text, or the error's message.
 * Score has to be set before posting, because the form body is built from the stored string and
 * Uri.EscapeDataString throws on null.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace StrikeBeatrice
{
    public partial class FormPostingHighScore : UserControl
    {
        string score;
        public string Score
        {
            set
            {
                score = value;
                HighScoreText.Text = value;
            }
        }

        public FormPostingHighScore()
        {
            InitializeComponent();
        }

        //ハイスコアを読み込み元のサイトのランキングに送る
        private void BtnPost_Click(object sender, RoutedEventArgs e)
        {
            if (NameTextBox.Text.Length == 0)
            {
                AnswerText.Text = "Enter your name.";
                return;
            }

            WebClient client = new WebClient();
            client.Headers["Content-Type"] = "application/x-www-form-urlencoded";
            client.UploadStringCompleted += new UploadStringCompletedEventHandler(client_UploadStringCompleted);
            client.UploadStringAsync(new Uri(Application.Current.Host.Source, "ranking"), "POST",
                "name=" + Uri.EscapeDataString(NameTextBox.Text) + "&score=" + Uri.EscapeDataString(score));
        }

        void client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            AnswerText.Text = (e.Error == null) ? e.Result : e.Error.Message;
        }
    }
}
