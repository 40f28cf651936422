#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// These are static and the constructor overwrites them, so every ScreenManager shares one
        /// set and the last one constructed wins.
        /// </summary>
        static IGraphicsDeviceService graphicsDeviceService;
        static ContentManager content;
        static Texture2D blankTexture;
        static Rectangle titleSafeArea;

        bool traceEnabled;
        string consoleText;

        #endregion

        #region Properties

        /// <summary>
        /// Only Initialize assigns this; the instance that callers reach through
        /// ScreenManagerInstance is the one the constructor stored.
        /// </summary>
        static ScreenManager screenManager = null;
        static ScreenManager screenManagerInstance;

        public static ScreenManager ScreenManagerInstance
        {
            get { return screenManagerInstance; }
            set { screenManagerInstance = value; }
        }


        /// <summary>
        /// The list runs from bottom to top. The last screen added is the top one: it gets input
        /// first and is drawn last.
        /// </summary>
        static List<GameScreen> screens = new List<GameScreen>();
        static List<GameScreen> screensToUpdate = new List<GameScreen>();
        static List<GameScreen> screensToDraw = new List<GameScreen>();

        /// <summary>
        /// The current screen being updated / drawn
        /// </summary>
        static GameScreen currentScreen;
        public static GameScreen CurrentScreen
        {
            get { return currentScreen; }
            set { currentScreen = value; }
        }

        /// <summary>
        /// The SpriteBatch to be used thru out the game
        /// </summary>
        static SpriteBatch spriteBatch;
        public static SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
            set { spriteBatch = value; }
        }


        /// <summary>
        /// The Hud Font
        /// </summary>
        static SpriteFont hudFont;
        public static SpriteFont HUDFont
        {
            get { return hudFont; }
            set { hudFont = value; }
        }

        /// <summary>
        /// The Arial Font
        /// </summary>
        static SpriteFont arialFont;
        public static SpriteFont ArialFont
        {
            get { return arialFont; }
            set { arialFont = value; }
        }
        
        /// <summary>
        /// Needed for singleton operation
        /// </summary>
        private static GraphicsDevice GraphicsDevice = Phibian.Graphics.GraphicsDevice;

        /// <summary>
        /// Expose reference to game class.
        /// </summary>
        public Game Game
        {
            get { return base.Game; }
        }

        /// <summary>
        /// ScreenWidth
        /// </summary>
        public static int ScreenWidth
        {
            get { return Phibian.Graphics.GraphicsDevice.Viewport.Width; }
        }

        /// <summary>
        /// ScreenHeight
        /// </summary>
        public static int ScreenHeight
        {
            get { return Phibian.Graphics.GraphicsDevice.Viewport.Height; }
        }

        public static ContentManager Content
        {
            get { return content; }
        }

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        /// <summary>
        /// Gets a rectangle which bounds the TV safe area on the
        /// currently selected display device.
        /// </summary>
        public Rectangle TitleSafeArea
        {
            get { return titleSafeArea; }
        }
        #endregion

        #region Initialization

        public ScreenManager(Game game)
            : base(game)
        {
            // The content manager is shared with Phibian, so UnloadContent below unloads
            // everything loaded through it, not just this manager's assets.
            content = Phibian.Content;

            // Fetch the graphics service.
            graphicsDeviceService = (IGraphicsDeviceService)Game.Services.
                GetService(typeof(IGraphicsDeviceService));

            // Validate the service.
            if (graphicsDeviceService == null)
                throw new InvalidOperationException("No graphics device service.");

            // Components with a lower DrawOrder, such as the default 0, draw first, so the screens
            // end up on top of them.
            DrawOrder = 1;

            //Initialise the ScreenManagerInstance
            ScreenManagerInstance = this;

            // Called here so the SpriteBatch, fonts and blank texture exist as soon as the
            // constructor returns. The base Initialize calls LoadContent again once the component
            // is added to a game.
            LoadContent();
        }

        public static void Initialize(Game game)
        {
            screenManager = new ScreenManager(game);

            // Ensures that the game is drawn first so that 
            // the pause screen is on top of it later.
            if (game != null)
                game.Components.Add(screenManager);
        }

        #endregion

        #region Content

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a SpriteBatch insatnce for the screen manager to share with all Screens,
            // releasing the one an earlier call made
            if (SpriteBatch != null) SpriteBatch.Dispose();
            SpriteBatch = new SpriteBatch(Phibian.Graphics.GraphicsDevice);

            // Load the Hud font
            HUDFont = content.Load<SpriteFont>("Fonts/HUDFont");

            // Load the Arial font
            ArialFont = content.Load<SpriteFont>("Fonts/Arial");

            // Create a white texture
            blankTexture = content.Load<Texture2D>("Textures/blank");

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                // These are screens added before the graphics device existed, since AddScreen
                // skips loading for them.
                screen.LoadContent();
            }

            // Title Safe Area
            titleSafeArea = new Rectangle(
            (int)Math.Floor(GraphicsDevice.Viewport.X + GraphicsDevice.Viewport.Width * 0.05f),
            (int)Math.Floor(GraphicsDevice.Viewport.Y + GraphicsDevice.Viewport.Height * 0.05f),
            (int)Math.Floor(GraphicsDevice.Viewport.Width * 0.9f),
            (int)Math.Floor(GraphicsDevice.Viewport.Height * 0.9f));
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            content.Unload();

            // content.Unload has already run by this point, so screen UnloadContent code should
            // not rely on assets from that content manager.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Input

        /// <summary>
        /// Update the screens
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // update each of the screens, using a copy of the current screen
            // list in case the update causes more screens to be added
            screensToUpdate.Clear();
            // This works on a copy so that screens added or removed during Update do not change
            // the loop. RemoveScreen also removes from this copy, so a screen removed this frame
            // is not updated later in it.
            foreach (GameScreen screen in screens)
            {
                GameScreen updateScreen = screen;
                screensToUpdate.Add(updateScreen);
            }

            // are we allowed to update the screens?
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Screens are taken from the top down, which is why the first eligible screen reached
            // is the topmost one.
            while (screensToUpdate.Count > 0)
            {
                // pop the top
                GameScreen screen = screensToUpdate[screensToUpdate.Count-1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Every screen is updated, including covered ones. The two flags tell it whether
                // to transition off.
                screen.Update(gameTime, otherScreenHasFocus,
                    coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.Active ||
                    screen.ScreenState == ScreenState.TransitionOn)
                {
                    // Only the first active or transitioning-on screen reached gets input. Setting
                    // the flag keeps screens below it from also handling input this frame.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(gameTime);
                        otherScreenHasFocus = true;
                    }

                    // A popup leaves the screens beneath it uncovered, so they keep drawing behind
                    // it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // print debug trace?
            if (traceEnabled)
                TraceScreens();
        }

        private void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Tell each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Screens draw bottom to top, so later screens paint over earlier ones. Hidden screens
            // are skipped.
            screensToDraw.Clear();
            foreach (GameScreen screen in screens)
            {
                GameScreen drawScreen = screen;
                screensToDraw.Add(drawScreen);
            }

            // Draw the screens that are not hidden
            foreach (GameScreen screen in screensToDraw)
            {
                GameScreen drawScreen = screen;
                if (drawScreen.ScreenState == ScreenState.Hidden)
                    continue;

                drawScreen.Draw(gameTime);
            }
        }

        void DrawConsoleOverlay()
        {
            DrawRectangle(
                    new Rectangle(0, 0, ScreenWidth, 200),
                    new Color(1.0f, 1.0f, 1.0f, 0.50f));

            // Set up the text
            spriteBatch.Begin();

            // End it
            spriteBatch.End();

        }

        /// <summary>
        /// consoleText starts out null, and string concatenation treats null as empty, so the first
        /// append needs no setup.
        /// </summary>
        public void appendConsole(string text)
        {
            consoleText += text;
        }

        /// <summary>
        /// Helps draw a Rectangle
        /// </summary>
        public void DrawRectangle(Rectangle rectangle, Color color)
        {
            // This opens its own Begin/End pair, so it must not be called while the shared
            // SpriteBatch is already inside a Begin.
            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture, rectangle, color);

            spriteBatch.End();

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public static void AddScreen(GameScreen screen)
        {
            // Loading is deferred when there is no device yet. Those screens are loaded later by
            // this manager's LoadContent.
            if (graphicsDeviceService != null &&
                graphicsDeviceService.GraphicsDevice != null)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
            // The newest screen becomes current, matching its position at the top of the stack.
            CurrentScreen = screen;
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public static void RemoveScreen(GameScreen screen)
        {
            if (graphicsDeviceService != null &&
                graphicsDeviceService.GraphicsDevice != null)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // This is cleared to null and not set back to the screen now on top.
            currentScreen = null;
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public static void  FadeBackBufferToBlack(int alpha)
        {

            // The int is cast to byte without a check, so values outside 0–255 wrap around: 300
            // becomes 44 and 256 becomes 0. This opens its own Begin/End as well.
            Viewport viewport = Phibian.Graphics.GraphicsDevice.Viewport;

            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color((byte)0, (byte)0, (byte)0, (byte)alpha));

            spriteBatch.End();
        }
        #endregion
    }
}
