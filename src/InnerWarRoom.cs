/*
 * Runs the war room map screen shown between battles: it displays the territory map and the
 * high-score table, animates territories changing colour, and lets players pick a territory to
 * attack, quit, or retry after a defeat. At the end of a turn the constructor converts the
 * fought-over map on a player victory, decides whether the campaign is over, merges player scores
 * into Level.HighScores and starts saving them. Update drives the colour fades and HandleInput
 * picks the next WarState. ExitScreen hands that state to the WarRoom once the transition off
 * finishes, so nextWarState must be set before TransitionOff is called.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// War room map screen.
    /// </summary>
    public class InnerWarRoom : GameScreen
    {
        #region Fields

        /// <summary>
        /// These textures are static and shared by every instance; LoadContent fills them once,
        /// guarded by contentLoaded.
        /// </summary>
        static Texture2D fullMap;
        static Texture2D attackIcon;
        static Texture2D changeToAttack;
        static Texture2D congrats;
        static Texture2D trialOver;
        static Texture2D startBattle;
        static Texture2D victory;
        static Texture2D defeat;
        static Texture2D defeatControls;
        static Texture2D hsBG;

        Vector2 mapPos;
        Vector2 hsPos;

        /// <summary>
        /// Half the attack icon's size; Draw subtracts it from a territory's text point so the icon
        /// is centred on that point.
        /// </summary>
        static Vector2 half;

        public WarRoom WarRoom;
        /// <summary>
        /// Set in Update or HandleInput just before TransitionOff, and applied to the WarRoom by
        /// ExitScreen.
        /// </summary>
        WarState nextWarState;

        float elapsed;
        float loadTime;
        public float elapsedTime
        {
            get { return elapsed; }
            set { elapsed = value; }
        }

        public float LoadTime
        {
            get { return loadTime; }
            set { loadTime = value; }
        }

        /// <summary>
        /// The territory currently being recoloured; while it is non-null, HandleInput ignores
        /// every button.
        /// </summary>
        public Map MapToConvert = null;
        /// <summary>
        /// When false, the map and high-score panel stay in place during that transition instead of
        /// sliding; only a defeat retry clears TransMapOff.
        /// </summary>
        public bool TransMapOn = true;
        public bool TransMapOff = true;

        /// <summary>
        /// Set in the constructor on a victory that ends the campaign; it stops Update from
        /// returning automatically to player select.
        /// </summary>
        bool gameOver = false;

        #endregion


        #region Initialization

        public InnerWarRoom(ScreenManager screenManager, WarRoom aWarRoom) : base(screenManager)
        {
            this.WarRoom = aWarRoom;
            LoadTime = 2f;

            this.ScreenManager = screenManager;
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
            this.IsPopup = false;
            // Content is loaded before the end-turn logic runs, so the shared textures exist by
            // the first Draw.
            LoadContent();
            //If we're at the end point, then get results
            if (this.WarRoom.WarState == WarState.EndTurn)
            {
                // On a win, the map of the level just played joins the player's team with a blue
                // target colour, and Update then fades it to that colour.
                if (Level.PlayerVictory) //Convert a map if players earned it
                {
                    MapToConvert = Level.Maps[Level.CurrentLevel];
                    MapToConvert.Team = MapState.Player;
                    MapToConvert.targetColor = Color.Blue;

                    // Player-owned maps are counted to decide whether the campaign ends. In trial
                    // mode three owned maps end it; otherwise every map must be owned, so 4 of 5
                    // continues and 5 of 5 ends.
                    int count = 0;
                    foreach (Map m in Level.Maps)
                    {
                        if (m.Team == MapState.Player) { count++; }
                    }
                    if (Guide.IsTrialMode && count >= 3)
                    {
                        gameOver = true;
                    }
                    else
                    {
                        gameOver = (count == Level.Maps.Count);
                    }
                }

                // Every player starts in a to-add list. A player who already has a linked entry is
                // removed from it below, so that entry is updated in place rather than added
                // again.
                List<Player> playerList = new List<Player>();
                playerList.AddRange(Level.Players);

                foreach (HighScore hs in Level.HighScores)
                {
                    if (hs.player != null)
                    {
                        // Only entries whose player is still in Level.Players take the current
                        // score; other linked entries keep the score they already hold.
                        if (Level.Players.IndexOf(hs.player) >= 0)
                        {
                            hs.Score = hs.player.Score;
                            playerList.Remove(hs.player);
                        }
                    }
                    else
                    {
                        hs.player = null;
                    }
                }

                // Players left without an entry get a new one, linked to them so DrawHighScores
                // can use their colour.
                foreach (Player player in playerList)
                {
                    HighScore hs = new HighScore(player.Initials, player.Score);
                    hs.player = player;
                    Level.HighScores.Add(hs);
                }

                // The table is ordered by HighScore's own comparison before it is trimmed.
                Level.HighScores.Sort();

                // The sorted table is trimmed to at most 19 entries, so the lowest scores drop off.
                int count1 = 20 - 1;
                // RemoveRange drops everything from index 19 onward; a table of 23 entries, for
                // example, loses 4.
                if (Level.HighScores.Count > count1) Level.HighScores.RemoveRange(count1, Level.HighScores.Count - count1);

                //Save high scores
                if (Phibian.StorageDevice != null && Phibian.StorageDevice.IsConnected)
                {
                    // Saving is asynchronous and starts only when a storage device is present and
                    // connected; StorageState.Save is passed as the async state for
                    // Phibian.OpenContainerCallback.
                    Phibian.StorageDevice.BeginOpenContainer("PhibianHighScores",
                            new AsyncCallback(Phibian.OpenContainerCallback),
                                StorageState.Save);
                }
            }
        }



        #endregion



        #region Loading Title Screen Screens.

        static bool contentLoaded = false;

        /// <summary>
        /// Initializes textures and objects.
        /// </summary>
        public override void LoadContent()
        {
            if (!contentLoaded)
            {
                fullMap = ScreenManager.Content.Load<Texture2D>(@"Textures/Map");
                attackIcon = ScreenManager.Content.Load<Texture2D>(@"Textures/AttackMarker");
                changeToAttack = ScreenManager.Content.Load<Texture2D>(@"Textures/ChangeToAttack");
                congrats = ScreenManager.Content.Load<Texture2D>(@"Textures/Congrats");
                trialOver = ScreenManager.Content.Load<Texture2D>(@"Textures/trialOver");
                startBattle = ScreenManager.Content.Load<Texture2D>(@"Textures/WarRoomControls");
                defeatControls = ScreenManager.Content.Load<Texture2D>(@"Textures/DefeatControls");
                victory = ScreenManager.Content.Load<Texture2D>(@"Textures/Victory");
                defeat = ScreenManager.Content.Load<Texture2D>(@"Textures/Defeat");
                hsBG = ScreenManager.Content.Load<Texture2D>(@"Textures/HighScoresBG");
                contentLoaded = true;
                half = new Vector2(attackIcon.Width / 2, attackIcon.Height / 2);
            }

            base.LoadContent();
        }

        /// <summary>
        /// Advances one territory's fade and returns true once it has finished. While the
        /// territory's RGB differs from targetColor, alpha is driven toward 0 at the given speed;
        /// at 0 the RGB jumps to the target, and later calls bring alpha back to 150. It returns
        /// true only when the colours match and alpha is exactly 150, so a map that already matches
        /// simply fades to 150.
        /// </summary>
        public bool UpdateMapColor(GameTime gameTime, Map map, float speed)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (map.R != map.targetColor.R || map.B != map.targetColor.B || map.G != map.targetColor.G)
            {
                AIHelper.AdjustValueByTime(ref map.A, 0, time, speed);
                // The zero check reads MapToConvert, which is the map both callers in this class
                // pass in.
                if (MapToConvert.A == 0)
                {
                    map.R = map.targetColor.R;
                    map.G = map.targetColor.G;
                    map.B = map.targetColor.B;
                }
            }
            else
            {
                AIHelper.AdjustValueByTime(ref map.A, 150, time, speed);
                if (map.A == 150)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Updates map conversion and screen transitions.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // In map assignment, every territory is faded in turn, walking the list by index. After
            // the last one the screen moves on to player select.
            if (this.WarRoom.WarState == WarState.AssignMaps && this.ScreenState == ScreenState.Active)
            {
                if (MapToConvert != null)
                {
                    bool done = UpdateMapColor(gameTime, MapToConvert, 400);

                    if (done)
                    {
                        // Moving on by index + 1 depends on each Map.index matching that map's
                        // position in Level.Maps.
                        int nextIndex = MapToConvert.index + 1;
                        if (nextIndex < Level.Maps.Count)
                        {
                            MapToConvert = Level.Maps[nextIndex];
                        }
                        else MapToConvert = null;
                    }
                }
                else
                {
                    // With no territory left, the screen leaves for player select, and ExitScreen
                    // applies that state.
                    nextWarState = WarState.PlayerSelect;
                    TransitionOff();
                }
            }
            else if (this.ScreenState == ScreenState.Active && this.WarRoom.WarState == WarState.EndTurn)
            {
                // With nothing to convert, as after a defeat, done stays true from the start.
                bool done = true;

                if (MapToConvert != null)
                    done = UpdateMapColor(gameTime, MapToConvert, 200);

                if (done)
                {
                    MapToConvert = null;

                    // Only a victory that does not end the campaign moves on by itself; a defeat
                    // or game over waits in HandleInput for a button.
                    if (Level.PlayerVictory && gameOver == false)
                    {
                        nextWarState = WarState.PlayerSelect;
                        TransitionOff();
                    }
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        public override void HandleInput(GameTime gameTime)
        {
            // No input is taken while a territory is still fading, so a choice cannot cut the
            // animation short.
            if (MapToConvert != null) return;

            PlayerIndex playerIndex;
            WarState warState = this.WarRoom.WarState;

            // The branches are tried in the order X, B, then select, and only the first match is
            // handled each frame.
            if (InputManager.IsNewButtonPress(Buttons.X, null, out playerIndex))
            {
                if (warState == WarState.PlayerSelect)
                {
                    // X cycles the chosen attack target by passing 1 to GetNextAttackIndex.
                    this.WarRoom.AttackIdx = this.WarRoom.GetNextAttackIndex(1);
                }
            }
            else if (InputManager.IsNewButtonPress(Buttons.B, null, out playerIndex))
            {
                // B quits from player select, or from the end-turn screen after a defeat; after a
                // victory it does nothing.
                if (warState == WarState.PlayerSelect || (warState == WarState.EndTurn && Level.PlayerVictory == false))
                {
                    nextWarState = WarState.Quit;
                    TransitionOff();
                }
            }
            else if (InputManager.IsMenuSelect())
            {
                if (warState == WarState.PlayerSelect)
                {
                    // Select starts a battle only when a territory is chosen; a negative AttackIdx
                    // means none is.
                    if (this.WarRoom.AttackIdx >= 0)
                    {
                        nextWarState = WarState.AtWar;
                        TransitionOff();
                    }
                }
                else if (warState == WarState.EndTurn)
                {
                    if (Level.PlayerVictory == false)
                    {
                        // A defeat retries through WarState.Reset, and the map stays still while
                        // this screen leaves.
                        TransMapOff = false;
                        nextWarState = WarState.Reset;
                        TransitionOff();
                    }
                    else if (gameOver)
                    {
                        // At campaign end, select quits with the map sliding out; a victory that
                        // does not end the campaign ignores select, because Update already moves
                        // on.
                        TransMapOff = true;
                        nextWarState = WarState.Quit;
                        TransitionOff();
                    }
                }
            }
            base.HandleInput(gameTime);
        }

        public override void SetActive()
        {
            base.SetActive();
        }

        /// <summary>
        /// Called after an items movement off screen.
        /// Sets the next war state.
        /// </summary>
        public override void ExitScreen()
        {
            // This runs after the transition off, so the WarRoom changes state only once this
            // screen has gone.
            this.WarRoom.ChangeWarState(nextWarState);
            base.ExitScreen();
        }
        #endregion
        #region Draw

        public override void Draw(GameTime gameTime)
        {
            // transVal rises from 0 to 1 as the screen transitions on and is 1 when fully shown;
            // it drives both the fading and the sliding.
            float transVal = 1f - TransitionPosition;
            Color color = new Color(1f, 1f, 1f, transVal);

            // At rest the map sits 150 pixels in from the right edge, and the high-score panel is
            // centred vertically at X 100.
            mapPos.X = ScreenManager.ScreenWidth - (fullMap.Width + 150);
            mapPos.Y = 100;
            hsPos = new Vector2(100, ScreenManager.ScreenHeight / 2 - hsBG.Height / 2);

            if (this.ScreenState == ScreenState.TransitionOn)
            {
                if (TransMapOn)
                {
                    // During a slide the map enters from the right edge: with a 1280-wide screen
                    // and an 800-wide map, rest X is 330, and transVal 0.5 gives 1280 - 475 = 805.
                    // The panel moves from -350 to 100.
                    mapPos.X = ScreenManager.ScreenWidth - (transVal * (fullMap.Width + 150));
                    hsPos.X = -350 + transVal * 450;
                }
            }
            else if (this.ScreenState == ScreenState.TransitionOff)
            {
                if (TransMapOff)
                {
                    mapPos.X = ScreenManager.ScreenWidth - (transVal * (fullMap.Width + 150));
                    hsPos.X = -350 + transVal * 450;
                }
            }

            // The base map is drawn in its own default batch; the territories use
            // NonPremultiplied, so each tint's separate alpha is blended as straight alpha.
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(fullMap, mapPos, Color.White);
            ScreenManager.SpriteBatch.End();
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (Map map in Level.Maps)
            {
                // Each territory image is tinted with its current RGBA, which UpdateMapColor
                // animates.
                Color col = new Color();
                col.R = (byte)map.R;
                col.G = (byte)map.G;
                col.B = (byte)map.B;
                col.A = (byte)map.A;
                ScreenManager.SpriteBatch.Draw(map.Image, mapPos + map.ImageXY, col);
            }
            if (this.WarRoom.WarState == WarState.PlayerSelect)
            {
                if (this.WarRoom.AttackIdx >= 0)
                {
                    ScreenManager.SpriteBatch.Draw(attackIcon,
                        mapPos + Level.Maps[this.WarRoom.AttackIdx].TextXY - half,
                        color);
                }

                // A Y of ScreenHeight - transVal * 120 raises the control hints from below the
                // screen to 120 pixels above its bottom edge.
                ScreenManager.SpriteBatch.Draw(startBattle,
                    new Vector2(400, ScreenManager.ScreenHeight - transVal * 120), color);
            }
            else if (this.WarRoom.WarState == WarState.EndTurn)
            {

                // Result banners are centred on the map. When the campaign ends, trial over or
                // congratulations is shown; other victories show victory, and a loss shows defeat
                // with its control hints.
                if (Level.PlayerVictory)
                {
                    if (gameOver)
                    {
                        if (Guide.IsTrialMode)
                        {
                            ScreenManager.SpriteBatch.Draw(trialOver, 
                                new Vector2(mapPos.X + fullMap.Width / 2 - trialOver.Width / 2,
                                            mapPos.Y + fullMap.Height / 2 - trialOver.Height / 2), color);
                        }
                        else
                        {
                            ScreenManager.SpriteBatch.Draw(congrats,
                                new Vector2(mapPos.X + fullMap.Width / 2 - congrats.Width / 2,
                                            mapPos.Y + fullMap.Height / 2 - congrats.Height / 2), color);
                        }
                    }
                    else
                    {
                        ScreenManager.SpriteBatch.Draw(victory,
                            new Vector2(mapPos.X + fullMap.Width / 2 - victory.Width / 2,
                                        mapPos.Y + fullMap.Height / 2 - victory.Height / 2), color);
                    }
                }
                else
                {
                    ScreenManager.SpriteBatch.Draw(defeat,
                            new Vector2(mapPos.X + fullMap.Width / 2 - defeat.Width / 2,
                                        mapPos.Y + fullMap.Height / 2 - defeat.Height / 2), color);
                    // The defeat controls are drawn in White, so unlike the other overlays they do
                    // not fade with the transition.
                    ScreenManager.SpriteBatch.Draw(defeatControls,
                    new Vector2(450, ScreenManager.ScreenHeight - transVal * 120), Color.White);
                }
            }

            // The high scores are drawn inside the NonPremultiplied batch begun above, so this
            // call must come before End.
            DrawHighScores();

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Must be called between SpriteBatch Begin and End. Rows start 50 pixels below the panel
        /// top and are 28 pixels apart, so row 3 sits at hsPos.Y + 134. Initials go at X + 20 and
        /// the score at X + 200, in the linked player's colour, or white when there is none.
        /// </summary>
        public void DrawHighScores()
        {
            ScreenManager.SpriteBatch.Draw(hsBG, hsPos, Color.White);
            HighScore hs = null;
            Color col = Color.White;
            for (int i = 0; i < Level.HighScores.Count; i++)
            {
                hs = Level.HighScores[i];
                if (hs.player != null)
                {
                    col = hs.player.Color;
                }
                else
                    col = Color.White;

                float y = hsPos.Y + 50 + 28 * i;

                ScreenManager.SpriteBatch.DrawString(ScreenManager.ArialFont, hs.Initials, new Vector2(hsPos.X + 20, y), col);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.ArialFont, hs.Score.ToString(), new Vector2(hsPos.X + 200, y), col);
            }
        }




        #endregion
    }
}
