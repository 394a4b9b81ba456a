/*
 * Drives the game through the plug-in host in frame-by-frame steps and checks what the pages show.
 * Each test starts a fresh plug-in from the title or from the frame before play, then clicks and
 * renders frames and reads element opacity, visibility and text. The tests cover the title fade,
 * scoring by fade step, lives, level speed, the game-over page, frame errors and effect removal.
 */
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using StrikeBeatrice.Model.Effect;
using Xunit;

namespace StrikeBeatrice.Tests
{
    public class GameTests
    {
        [Fact]
        public void StartShowsTheTitleInAPageSwitcher()
        {
            Plugin p = Play.Start();

            Assert.IsType<Title>(Assert.IsType<PageSwitcher>(p.App.RootVisual).Content);
        }

        [Fact]
        public void AClickOnTheTitleStartsAGameAfterStartFades()
        {
            Plugin p = Play.Start();
            // A click is two rendered frames, and it swaps the title for the game screen straight
            // away.
            p.Click();
            Assert.IsType<GameScreen>(p.Page);
            // Two frames of the click plus 28 more put the start text about halfway through its
            // fade.
            p.Frames(28);
            Assert.InRange(p.Find("StartTextBlock").Opacity, 0.4, 0.6);

            p.Frames(30);
            // With the start text gone and nothing to hit yet, this click counts as a miss and
            // shows the blocking canvas.
            p.Click();
            Assert.Equal(0, p.Find("StartTextBlock").Opacity);
            Assert.True(p.Shown("CanvasBlocking"));
        }

        [Fact]
        public void ClicksScoreByTheFadeAndCostLivesWhenNothingShows()
        {
            Plugin p = Play.StartGame();
            // Wait for the balloon's first fade step, opacity 0.1; a hit at this step is worth
            // 1,000.
            p.Until(() => p.Balloon() > 0);
            Assert.Equal(0.1, p.Balloon());
            p.Click();
            Assert.Equal("+1000", p.Text("AddScoreText"));
            Assert.Equal("1,000", p.Text("ScoreText"));
            Assert.True(p.Shown("CanvasHit"));
            Assert.Equal(0, p.Balloon());

            p.Until(() => !p.Shown("CanvasHit"));
            // With the hit overlay gone and no balloon showing, this click is a miss and takes the
            // third life image away.
            p.Click();
            Assert.True(p.Shown("CanvasBlocking"));
            Assert.False(p.Shown("imageLife3"));
            Assert.True(p.Shown("imageLife2"));
            // The next miss is only clicked once the blocking canvas clears, and it takes the
            // second life image.
            p.Until(() => !p.Shown("CanvasBlocking"));
            p.Click();
            Assert.False(p.Shown("imageLife2"));
            Assert.True(p.Shown("imageLife1"));
        }

        [Fact]
        public void EveryFourthAppearanceRaisesTheLevel()
        {
            Plugin p = Play.StartGame();
            List<int> stepFrames = new List<int>();
            for (int appearance = 1; appearance <= 12; appearance++)
            {
                p.Until(() => p.Balloon() == 0.1);
                int frames = 0;
                // The number of frames the balloon stays at 0.1 is the length of one fade step at
                // the current level.
                for (; p.Balloon() == 0.1; frames++) p.RenderFrame();
                stepFrames.Add(frames);
                // Waiting for opacity 0 skips the rest of this appearance, so the next wait for
                // 0.1 finds the next appearance.
                p.Until(() => p.Balloon() == 0);
            }

            // Levels 0 to 2 step every 8 frames, level 3 every 7.
            Assert.Equal(Enumerable.Repeat(8, 11).Append(7), stepFrames);
        }

        [Fact]
        public void GameOverShowsTheScoreAndLeadsBackToTheTitle()
        {
            Plugin p = Play.Start();
            List<Exception> errors = new List<Exception>();
            // A failure raised on the way to game over would otherwise be lost, so it is collected
            // and checked to be empty.
            p.App.UnhandledException += (sender, e) => errors.Add(e.ExceptionObject);
            p.NewGame();
            p.HitEarly();
            p.LoseAllLives();
            Assert.Empty(errors);
            Assert.IsType<GameOver>(p.Page);
            Assert.Equal("1,000", p.Text("ScoreText"));
            // The same 1,000 points made from late hits show the other picture.
            Assert.True(p.Shown("GameOver01Image"));
            Assert.False(p.Shown("GameOver02Image"));
            p.Click();
            Assert.IsType<Title>(p.Page);

            p.NewGame();
            p.LoseAllLives();
            // Press is true here, and the button leads back to the title.
            Assert.True(p.Press("BtnToTitle"));
            Assert.IsType<Title>(p.Page);
        }

        [Fact]
        public void AHundredLateHitsScoreTenEachAndShowTheSecondPicture()
        {
            Plugin p = Play.StartGame();
            for (int i = 0; i < 100; i++)
            {
                // Opacity 1 is the last fade step, and a hit there is worth 10, so a hundred of
                // them make 1,000.
                p.Until(() => p.Balloon() == 1);
                p.Click();
                Assert.Equal(0, p.Balloon());
                p.Until(() => !p.Shown("CanvasHit"));
            }
            p.LoseAllLives();

            Assert.Equal("1,000", p.Text("ScoreText"));
            Assert.True(p.Shown("GameOver02Image"));
            Assert.False(p.Shown("GameOver01Image"));
        }

        [Fact]
        public void AnErrorInAFrameIsHandledAndReportedToThePage()
        {
            Plugin p = Play.Start();
            // This handler stays on the shared static event and throws on every frame from now on.
            CompositionTarget.Rendering += (sender, e) => throw new InvalidOperationException("broken \"frame\"");
            TextWriter stderr = Console.Error;
            StringWriter page = new StringWriter();
            Console.SetError(page);
            try
            {
                p.RenderFrame();
            }
            finally
            {
                Console.SetError(stderr);
            }

            // The host reports the error as a JavaScript throw statement, with the message's
            // double quotes turned into single quotes.
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight 2 Application broken 'frame'", page.ToString());
        }

        [Fact]
        public void AnEffectIsRemovedAfterItsUpdates()
        {
            Plugin p = Play.StartGame();
            Effect effect = new Effect { usercontrol = new UserControl() };
            GameScreen.Instance.AddEffect(effect.usercontrol);
            GameScreen.Instance.InstancesEffect.Add(effect);

            // The effect survives 41 updates, and the 42nd frame takes it out of the list and off
            // the screen.
            p.Frames(41);
            Assert.Contains(effect, GameScreen.Instance.InstancesEffect);
            Assert.NotNull(effect.usercontrol.Parent);
            p.RenderFrame();
            Assert.DoesNotContain(effect, GameScreen.Instance.InstancesEffect);
            Assert.Null(effect.usercontrol.Parent);
        }
    }
}
