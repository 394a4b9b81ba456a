using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Xunit;

// CompositionTarget, GameScreen.Instance and HighScore are shared statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StrikeBeatrice.Tests
{
    // Plays the game through the plug-in's host side, as stubs/SilverlightHost does.
    static class Play
    {
        public static Plugin Start(string site = "http://localhost/") => Plugin.Start<App>(new Uri(new Uri(site), "StrikeBeatrice.xap"));

        // From the title to the frame before play begins.
        public static Plugin StartGame(string site = "http://localhost/")
        {
            Plugin p = Start(site);
            p.NewGame();
            return p;
        }

        public static void NewGame(this Plugin p)
        {
            p.Click();
            p.Frames(58);
        }

        public static void Frames(this Plugin p, int count)
        {
            for (int i = 0; i < count; i++) p.RenderFrame();
        }

        public static void Until(this Plugin p, Func<bool> done)
        {
            for (int i = 0; !done(); i++)
            {
                Assert.True(i < 1000, "not reached in 1000 frames");
                p.RenderFrame();
            }
        }

        // The button is down for one frame.
        public static void Click(this Plugin p)
        {
            p.MouseDown();
            p.RenderFrame();
            p.MouseUp();
            p.RenderFrame();
        }

        public static bool Shown(this Plugin p, string name) => p.Find(name).Visibility == Visibility.Visible;
        public static double Balloon(this Plugin p) => p.Find("CanvasBaloon").Opacity;
        public static string Text(this Plugin p, string name) => ((TextBlock)p.Find(name)).Text;

        // A click at the balloon's first fade step: 1,000 points.
        public static void HitEarly(this Plugin p)
        {
            p.Until(() => p.Balloon() > 0);
            p.Click();
            p.Until(() => !p.Shown("CanvasHit"));
        }

        // Three clicks while nothing shows, then the 60 frames before the GameOver page.
        public static void LoseAllLives(this Plugin p)
        {
            for (int i = 0; i < 2; i++)
            {
                p.Click();
                p.Until(() => !p.Shown("CanvasBlocking"));
            }
            p.Click();
            p.Frames(60);
        }

        public static void ClearStoredHighScore()
        {
            using IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (store.FileExists(HighScore._fileName)) store.DeleteFile(HighScore._fileName);
        }
    }
}
