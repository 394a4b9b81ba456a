/*
 * Runs one game on a per-frame loop hooked to CompositionTarget.Rendering. The screen moves
 * through three phases: Start plays the opening storyboard for 60 frames, Gaming runs Update,
 * Check and RemoveObjects each frame, and GameOver waits 60 frames before unhooking the loop,
 * updating the stored high score and navigating to the GameOver page. Inside Gaming, Update drives
 * a state machine in which a balloon waits, fades in step by step, then stays shown briefly. A
 * click while it fades or shows scores points, while a click when nothing is shown costs a life.
 * The static Instance lets effects reach this screen.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Windows.Browser;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using GameHelper;
using System.Windows.Controls.Primitives;
using StrikeBeatrice.Model;
using GameHelper.Collisions;

namespace StrikeBeatrice
{
    public partial class GameScreen : UserControl
    {
        /// <summary>
        /// Range of the random part of the wait before each balloon, in frames.
        /// </summary>
        private const int VALUE_graze = 30;
        private const int VALUE_die = 180;
        /// <summary>
        /// Number of balloon appearances between level rises.
        /// </summary>
        private const int nextLevelCountValue = 4;

        private enum Status
        {
            Start,
            Gaming,
            GameOver
        }

        public enum SETYPE
        {
            Graze,
            Uaa,
            Fire,
            Pityun,
            Oh,
            Hit,
            Blocking,
            Miss
        }


        private enum GameStatus
        {
            Non,
            Fading,
            Done,
            Miss,
            Hit,
            CleanHit,
            MissHit
        }
        

        private ulong frame;

        //死んだ理由
        private DieReason dieReason;

        /// <summary>
        /// Set by the constructor; the most recently created screen is the one that Effect objects
        /// reach.
        /// </summary>
        private static GameScreen instance;
        private Status status;
        private GameStatus gameStatus;

        /// <summary>
        /// Frame counter of the current phase or GameStatus state; each handler does its entry work
        /// when it is 0 and times itself from it, such as the 30-frame banners and the 60-frame
        /// Start and GameOver waits.
        /// </summary>
        public ulong substatus;

        public Point ClickPoint;
        /// <summary>
        /// Held true between mouse down and mouse up; Update compares it with LastClicked so that
        /// only the frame of the press counts as a click.
        /// </summary>
        public bool Clicked;
        public bool LastClicked;
        public uint score;

        private int NumForKill;

        public static GameHelper.KeyHandler keyHandler;
        public List<StrikeBeatrice.Model.Effect.Effect> InstancesEffect = new List<StrikeBeatrice.Model.Effect.Effect>();
        public List<StrikeBeatrice.Model.Effect.Effect> InstancesEffect2Del = new List<StrikeBeatrice.Model.Effect.Effect>();
        Random random = new Random();
        private int numofballs = 3;
        /// <summary>
        /// Difficulty from 0 to 9; it indexes StepNum and shortens the wait in the Non state.
        /// </summary>
        private int Level;
        /// <summary>
        /// Counts down the wait in the Non state, then is reused to count frames within one fade
        /// step.
        /// </summary>
        private int FadingCount;
        /// <summary>
        /// Balloon opacity in tenths, and the ScoreTable index when the balloon is clicked.
        /// </summary>
        private int FadingLevel;
        /// <summary>
        /// Counts clicks made while the balloon was fully shown; 100 or more changes the reason
        /// shown on the GameOver page.
        /// </summary>
        private uint HitNum;
        private int Stage = 4;
        /// <summary>
        /// Lives left; the three life images are hidden in turn as this falls from 3 to 0.
        /// </summary>
        private int lifenum = 3;

        /// <summary>
        /// Frames per opacity step for each Level; a full fade takes 10 steps, so 80 frames at
        /// Level 0 and 30 at Level 9.
        /// </summary>
        private int[] StepNum = new int[]{
            8,//1
            8,//2
            8,//3
            7,//4
            7,//5

            6,//6
            6,//7
            5,//8
            4,//9
            3//10

        };

        //点数
        private uint[] ScoreTable = new uint[]{
            5000,//1
            1000,//2
            100,//3
            50,//4
            40,//5

            30,//6
            30,//7
            20,//8
            20,//9
            20//10

        };

        /// <summary>
        /// Appearances left before the next level rise; reloaded from nextLevelCountValue.
        /// </summary>
        private int NextLevelCount = nextLevelCountValue;

        System.IO.Stream SoundGraze;
        System.IO.Stream SoundUaa;
        System.IO.Stream SoundFire;
        System.IO.Stream SoundPityun;
        System.IO.Stream SoundOh;
        System.IO.Stream SoundHit;
        System.IO.Stream SoundBlocking;
        System.IO.Stream SoundMiss;

        public static GameScreen Instance
        {
            get { return instance; }
        }

        public GameScreen(FrameworkElement parent)
        {

            InitializeComponent();

            // keyHandler is static, so each new screen replaces the one before.
            keyHandler = new KeyHandler(parent);

            // GameLoop is called each frame until it removes this handler at the end of the
            // GameOver wait.
            CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);

            instance = this;

            StartStage();

            //プレイヤーの初期化
            substatus = 0;

        }

        private void InitializeBall()
        {
            StartStoryBoard.Begin();
        }

        private void UnInitializeBall()
        {
        }

        private void StartStage()
        {
            //表示されるゲームステータスを初めの状態に
            ToBeStart();
        }

        private void ToBeStart()
        {
            substatus = 0;
            status = Status.Start;
        }

        private void ToBeGaming()
        {
            substatus = 0;
            status = Status.Gaming;
        }

        private void ToBeGameOver()
        {
            substatus = 0;
            status = Status.GameOver;
        }

        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            GameLoop();
        }

        private void Update()
        {
            //クリックしてるかしてないか
            bool isClick = false;
            // A click is the frame on which the button has gone down since the last Update;
            // holding it down does not repeat the click.
            if (!LastClicked && Clicked)
            {
                isClick = true;
            }

            GameStatus crntStatus = gameStatus;

            switch (crntStatus)
            {
                    //通常ステータス
                case GameStatus.Non:

                    // A click while no balloon is shown counts as a mistake and costs a life in
                    // MissHit.
                    if (isClick)
                    {

                        gameStatus = GameStatus.MissHit;
                    }

                    if (substatus == 0)
                    {
                        // On entry, the wait before the next balloon is drawn: random 0..29 plus
                        // (11 - Level) * 5, so 55 to 84 frames at Level 0 and 10 to 39 at Level 9.
                        // The lowest value is 10, so the countdown below always reaches 0.
                        FadingCount = random.Next(VALUE_graze) + (11 - Level) * 5;

                    }

                    FadingCount--;
                    if (FadingCount == 0)
                    {
                        gameStatus = GameStatus.Fading;
                    }
                    break;

                case GameStatus.MissHit:
                    if (substatus == 0)
                    {
                        // The life is taken once, on the entry frame; the blocking image then
                        // stays for 30 frames before the state returns to Non.
                        lifenum--;
                        if (lifenum == 0)
                        {
                            // Check runs after Update in the same frame, sees lifenum at 0 and
                            // calls ToBeGameOver, which resets substatus for the 60-frame wait.
                            status = Status.GameOver;

                        }
                        if (lifenum == 2)
                        {
                            imageLife3.Visibility = Visibility.Collapsed;
                        }

                        if (lifenum == 1)
                        {
                            imageLife2.Visibility = Visibility.Collapsed;
                        }

                        if (lifenum == 0)
                        {
                            imageLife1.Visibility = Visibility.Collapsed;
                        }

                        Play(SETYPE.Blocking);



                        //ブロック画像に切り替ええ
                        CanvasBlocking.Visibility = Visibility.Visible;


                    }
                    else if (substatus == 30)
                    {
                        CanvasBlocking.Visibility = Visibility.Collapsed;
                        gameStatus = GameStatus.Non;
                    }
                    break;

                case GameStatus.Miss:
                    if (substatus == 0)
                    {
                        // Same steps as MissHit, with the miss sound and the miss image.
                        lifenum--;
                        if (lifenum == 0)
                        {
                            status = Status.GameOver;

                        }
                        if (lifenum == 2)
                        {
                            imageLife3.Visibility = Visibility.Collapsed;
                        }

                        if (lifenum == 1)
                        {
                            imageLife2.Visibility = Visibility.Collapsed;
                        }

                        if (lifenum == 0)
                        {
                            imageLife1.Visibility = Visibility.Collapsed;
                        }

                        Play(SETYPE.Miss);



                        //ミス画像に切り替ええ
                        CanvasMiss.Visibility = Visibility.Visible;


                    }
                    else if (substatus == 30)
                    {
                        CanvasMiss.Visibility = Visibility.Collapsed;
                        gameStatus = GameStatus.Non;
                    }
                    break;

                case GameStatus.Hit:
                    if (substatus == 0)
                    {
                        CanvasHit.Visibility = Visibility.Visible;
                        // Counted once per Hit entry, so HitNum is the number of clicks on a fully
                        // shown balloon.
                        HitNum++;
                    }
                    else if (substatus == 30)
                    {
                        CanvasHit.Visibility = Visibility.Collapsed;
                        gameStatus = GameStatus.Non;
                    }
                    break;
                    //ゆっくり登場
                case GameStatus.Fading:

                    if (substatus == 0)
                    {
                        // Every nextLevelCountValue-th appearance raises Level by one, so with the
                        // value 4, the 4th, 8th and 12th appearances each start at a new level.
                        NextLevelCount--;
                        if (NextLevelCount == 0)
                        {
                            Level++;
                            NextLevelCount = nextLevelCountValue;
                            // Capped at 9, the last index of StepNum.
                            if (Level >= 9)
                            {
                                Level = 9;
                            }

                        }

                        // From here, FadingCount counts frames within a step instead of the wait.
                        FadingCount = 0;
                        FadingLevel = 0;
                    }

                    FadingCount++;
                    // After StepNum[Level] frames, the opacity rises by a tenth; at Level 0 this
                    // happens every 8 frames, so FadingLevel reaches 1 on frame 7 of the fade and
                    // 2 on frame 15.
                    if (FadingCount == StepNum[Level])
                    {
                        FadingLevel++;
                        FadingCount = 0;
                    }

                    CanvasBaloon.Opacity = (FadingLevel / 10d);

                    // At full opacity FadingLevel is pulled back to 9, so a click on this same
                    // frame indexes ScoreTable[9] and not past its end.
                    if (FadingLevel == 10)
                    {
                        gameStatus = GameStatus.Done;
                        this.FadingLevel = 9;
                    }

                    if (isClick)
                    {
                        gameStatus = GameStatus.CleanHit;

                        // Earlier clicks score more: FadingLevel indexes ScoreTable, which runs
                        // from 5000 at index 0 down to 20. Example: at Level 0, a click on frame
                        // 20 of the fade finds FadingLevel 2 and adds 100.
                        score += ScoreTable[this.FadingLevel];
                        AddScoreText.Text = string.Format("+{0}", ScoreTable[this.FadingLevel]);

                        CanvasBaloon.Opacity = 0;
                    }

                    break;

                case GameStatus.CleanHit:

                    if (substatus == 0)
                    {
                        Play(SETYPE.Hit);


                        CanvasHit.Visibility = Visibility.Visible;

                    }
                    else if (substatus == 30)
                    {
                        CanvasHit.Visibility = Visibility.Collapsed;
                        gameStatus = GameStatus.Non;
                    }
                    break;

                case GameStatus.Done:
                
                    if (substatus == 0)
                    {

                        // FadingLevel goes back to 0 here, while the balloon keeps the full
                        // opacity set at the end of the fade.
                        FadingCount = 0;
                        FadingLevel = 0;
                    }

                    FadingCount++;
                    // The fully shown balloon stays for StepNum[Level] frames, then hides, and the
                    // wait starts again.
                    if (FadingCount == StepNum[Level])
                    {
                        CanvasBaloon.Opacity = 0;
                        gameStatus = GameStatus.Non;
                    }



                    if (isClick)
                    {
                        gameStatus = GameStatus.Hit;

                        // A click on the fully shown balloon earns a flat 10 points.
                        score += 10;
                        CanvasBaloon.Opacity = 0;

                    }

                    break;
            }

            // An unchanged state advances the frame count; a change resets it to 0 so that the new
            // state's entry branch runs on the next frame.
            if (crntStatus == gameStatus)
            {
                substatus++;
            }
            else
            {
                substatus = 0;
            }


            // Effects queue themselves for deletion instead of leaving this list during the loop,
            // because a List cannot be changed while a foreach walks it; RemoveObjects takes them
            // out after Update.
            foreach (var item in InstancesEffect)
            {
                item.Update();
            }


            // Kept for the next frame's press detection.
            LastClicked = Clicked;
        }

        private void Check()
        {
            //残機がなくなったとき

            if (this.lifenum == 0)
            {
                // ToBeGameOver changes status, so this runs on one frame only.
                Play(SETYPE.Pityun);
                
                ToBeGameOver();
            }
        }

        private void GameLoop()
        {
            if (status == Status.Gaming)
            {
                Update();
                Check();
                RemoveObjects();
            }
            else
            {
                if (status == Status.GameOver)
                {
                    substatus++;
                    
                    if (substatus == 60)
                    {
                        // A new delegate with the same target and method removes the handler added
                        // in the constructor, since delegate equality compares both.
                        CompositionTarget.Rendering -= new EventHandler(CompositionTarget_Rendering);

                        PageSwitcher switcher = this.Parent as PageSwitcher;
                        GameOver gameOver = new GameOver(switcher);
                        // dieReason keeps its default, Hit, unless 100 or more hits were made.
                        if (HitNum >= 100)
                        {
                             dieReason = DieReason.over100;
                        }
                        gameOver.dieReason = this.dieReason;
                        
                        gameOver.Score = this.score;

                        // The stored high score is text with thousands separators, such as
                        // "2,000", so it is parsed with AllowThousands in the invariant culture it
                        // is written in.
                        uint highestScore = uint.Parse(HighScore._highestScore, System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture);
                        if (score > highestScore)
                        {
                            // Stored in the same separated format that the parse above reads back.
                            HighScore._highestScore = score.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
                            HighScore.WriteOutHighScore();

                            // Set before navigating, since GameOver reads the flag when it loads.
                            gameOver.IsNewHighScore = true;
                        }


                        switcher.Navigate(gameOver);
                    }
                }
                else
                {
                    if (status == Status.Start)
                    {
                        // The opening storyboard starts on the first Start frame; 60 frames later,
                        // about one second at the frame cap set in App, play begins.
                        if (substatus == 0)
                        {
                            this.InitializeBall();
                        }
                        substatus++;
                        if (substatus == 60)
                        {
                            ToBeGaming();
                        }
                    }
                }
            }
            // The score display is refreshed in every phase.
            ScoreText.Text = score.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
        }

        public void AddForeground(UserControl usercontrol)
        {
            ForegroundCanvas.Children.Add(usercontrol);
        }

        public void AddCharacter(UserControl usercontrol)
        {
        }

        public void RemoveCharacter(UserControl usercontrol)
        {
        }

        public void AddEffect(UserControl usercontrol)
        {
            EffectCanvas.Children.Add(usercontrol);
        }

        public void RemoveEffect(UserControl usercontrol)
        {
            EffectCanvas.Children.Remove(usercontrol);
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Clicked = true;
        }

        private void RemoveObjects()
        {
            foreach (var item in InstancesEffect2Del)
            {
                Instance.RemoveEffect(item.usercontrol);
                InstancesEffect.Remove(item);
            }
        }

        #region サウンド
        /// <summary>
        /// Sound streams are opened once when the control loads; Play copies the same stream each
        /// time.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Assembly asm = this.GetType().Assembly;

            this.SoundGraze = asm.GetManifestResourceStream("StrikeBeatrice.SE.grazing.mp3");
            this.SoundUaa = asm.GetManifestResourceStream("StrikeBeatrice.SE.uaa.mp3");
            this.SoundFire = asm.GetManifestResourceStream("StrikeBeatrice.SE.fm015_a.mp3");
            this.SoundPityun = asm.GetManifestResourceStream("StrikeBeatrice.SE.papyun.mp3");
            this.SoundOh = asm.GetManifestResourceStream("StrikeBeatrice.SE.ohSaikyoRobot.mp3");
            this.SoundHit = asm.GetManifestResourceStream("StrikeBeatrice.SE.bosu32.mp3");
            this.SoundBlocking = asm.GetManifestResourceStream("StrikeBeatrice.SE.metal40_a.mp3");
            this.SoundMiss = asm.GetManifestResourceStream("StrikeBeatrice.SE.beep14.mp3");

        }

        /// <summary>
        /// The streams are set in UserControl_Loaded, so sounds can play only after the control has
        /// loaded. Each call makes a new MediaElement at volume 0.3 and adds it to LayoutRoot, and
        /// me_MediaEnded removes it again.
        /// </summary>
        public void Play(SETYPE type)
        {
            System.IO.Stream se = null;


            switch (type)
            {
                case SETYPE.Graze:
                    se = this.SoundGraze;
                    break;
                case SETYPE.Uaa:
                    se = this.SoundUaa;
                    break;
                case SETYPE.Fire:
                    se = this.SoundFire;
                    break;

                case SETYPE.Pityun:
                    se = this.SoundPityun;
                    break;
                case SETYPE.Oh:
                    se = this.SoundOh;
                    break;
                case SETYPE.Hit:
                    se = this.SoundHit;
                    break;
                case SETYPE.Blocking:
                    se = this.SoundBlocking;
                    break;

                case SETYPE.Miss:
                    se = this.SoundMiss;
                    break;

            }

            MediaElement media = new MediaElement();
            media.Volume = 0.3;
            // Each play reads its own copy from the start, so a replay or an overlapping play of
            // the same sound is not left with the end of a stream another one has read.
            byte[] sound = new byte[se.Length];
            se.Position = 0;
            se.Read(sound, 0, sound.Length);
            media.SetSource(new MemoryStream(sound));
            media.MediaEnded += new RoutedEventHandler(me_MediaEnded);

            this.LayoutRoot.Children.Add(media);
            media.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(me_MediaFailed);
            media.Play();
        }


        void me_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }

        void me_MediaEnded(object sender, RoutedEventArgs e)
        {
            //ここで管理から削除
            MediaElement me = sender as MediaElement;
            // Removing each finished player keeps players from building up in LayoutRoot.
            this.LayoutRoot.Children.Remove(me);
        }

        #endregion

        #region おまじないマウスイベント
        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Releasing the button clears Clicked, so the next press counts as a new click.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Clicked = false;
        }
    }
        #endregion

}
