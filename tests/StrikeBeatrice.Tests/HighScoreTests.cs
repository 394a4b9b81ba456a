/*
 * Checks the stored high score, the high-score form on the game-over page and the form's post to
 * the site. Each test clears the stored score first, so the 2,000 default applies. The helper
 * reaches game over with 3,000 from three early hits.
 */
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.Sockets;
using System.Windows.Interop;
using Xunit;

namespace StrikeBeatrice.Tests
{
    public class HighScoreTests
    {
        // 3,000 points, above the 2,000 that stands when nothing is stored.
        static Plugin GameOverWithANewHighScore(string site = "http://localhost/")
        {
            Plugin p = Play.StartGame(site);
            // Each early hit scores 1,000.
            for (int i = 0; i < 3; i++) p.HitEarly();
            p.LoseAllLives();
            return p;
        }

        [Fact]
        public void AHighScoreIsWrittenAndReadBack()
        {
            Play.ClearStoredHighScore();
            Assert.Equal("2,000", HighScore.ReadHighScore());
            HighScore._highestScore = "3,000";
            HighScore.WriteOutHighScore();
            // The field is cleared so that the next read has to come from storage.
            HighScore._highestScore = null;

            Assert.Equal("3,000", HighScore.ReadHighScore());
            // Kept in isolated storage, not only in memory, so it lasts beyond this run.
            using IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            Assert.True(store.FileExists(HighScore._fileName));
        }

        [Fact]
        public void OnlyAScoreAboveTheStoredOneShowsTheForm()
        {
            Play.ClearStoredHighScore();
            Plugin p = GameOverWithANewHighScore();
            Assert.True(p.Shown("HighScoreControl"));
            // The form shows the score without a group separator.
            Assert.Equal("3000", p.Text("HighScoreText"));

            // The next run reads 3,000 back.
            p = GameOverWithANewHighScore();
            Assert.IsType<GameOver>(p.Page);
            Assert.False(p.Shown("HighScoreControl"));
        }

        [Fact]
        public void GameOverWorksUnderAGermanCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The German culture groups digits with a period, and game over must still be reached
            // under it.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Plugin p = Play.StartGame();
                p.LoseAllLives();
                Assert.IsType<GameOver>(p.Page);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TheFormPostsANamedScoreToTheSiteAndShowsItsAnswer()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped again so the
            // HTTP listener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string site = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            using HttpListener listener = new HttpListener();
            listener.Prefixes.Add(site);
            listener.Start();
            // The wait for a request starts before the game can post.
            Task<HttpListenerContext> firstPost = listener.GetContextAsync();

            Play.ClearStoredHighScore();
            Plugin p = GameOverWithANewHighScore(site);
            // Without a name nothing is posted, and a prompt is shown.
            p.Press("BtnPost");
            Assert.Equal("Enter your name.", p.Text("AnswerText"));
            p.SetText("NameTextBox", "Ann Lee");
            p.Press("BtnPost");

            Assert.True(firstPost.Wait(10000));
            HttpListenerRequest request = firstPost.Result.Request;
            Assert.Equal("POST /ranking", request.HttpMethod + " " + request.Url.AbsolutePath);
            Assert.Equal("application/x-www-form-urlencoded", request.ContentType);
            // The space in the name is encoded as %20.
            Assert.Equal("name=Ann%20Lee&score=3000", new StreamReader(request.InputStream).ReadToEnd());
            // Closing the writer ends the response, and the body becomes the answer shown on the
            // page.
            using (StreamWriter answer = new StreamWriter(firstPost.Result.Response.OutputStream)) answer.Write("rank 1 of 1");
            // Frames are rendered between short sleeps, for up to about ten seconds, until the
            // answer shows.
            for (int i = 0; i < 1000 && p.Text("AnswerText") != "rank 1 of 1"; i++)
            {
                Thread.Sleep(10);
                p.RenderFrame();
            }
            Assert.Equal("rank 1 of 1", p.Text("AnswerText"));
        }
    }
}
