using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    /// <summary>
    /// The campaign between battles. AssignMaps, PlayerSelect and EndTurn are each shown by an
    /// InnerWarRoom, which hands the next state back through ChangeWarState; Reset starts the
    /// campaign over, AtWar leaves for the battle and Quit for the main menu.
    /// </summary>
    public class WarRoom : GameScreen
    {
        public WarState WarState;
        /// <summary>
        /// The territory chosen to attack; -1 when none is left.
        /// </summary>
        public int AttackIdx;

        InnerWarRoom innerWarRoom;

        public WarRoom(ScreenManager screenManager, WarState warState)
            : base(screenManager)
        {
            WarState = warState;
            AttackIdx = Level.CurrentLevel;
        }

        public override void LoadContent()
        {
            foreach (Map map in Level.Maps)
                map.Image = ScreenManager.Content.Load<Texture2D>("Textures/Territory" + (map.index + 1));
            base.LoadContent();
        }

        /// <summary>
        /// Once on the screen stack, opens the room of the state it was made with.
        /// </summary>
        public override void SetActive()
        {
            ChangeWarState(WarState);
            base.SetActive();
        }

        /// <summary>
        /// The next territory from AttackIdx, cycling by step, that the players don't hold; -1
        /// when they hold them all.
        /// </summary>
        public int GetNextAttackIndex(int step)
        {
            int count = Level.Maps.Count;
            for (int i = 1; i <= count; i++)
            {
                int idx = ((AttackIdx + step * i) % count + count) % count;
                if (Level.Maps[idx].Team != MapState.Player)
                    return idx;
            }
            return -1;
        }

        public void ChangeWarState(WarState warState)
        {
            if (warState == WarState.Reset)
            {
                Level.ResetGame();
                warState = WarState.AssignMaps;
            }
            WarState = warState;

            if (warState == WarState.AtWar)
            {
                Level.CurrentLevel = AttackIdx;
                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new StageStartScreen(ScreenManager));
                return;
            }
            if (warState == WarState.Quit)
            {
                Level.GoToIntro();
                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new MainMenuScreen(ScreenManager, MainMenuState.MainMenu));
                return;
            }

            InnerWarRoom room = new InnerWarRoom(ScreenManager, this);
            if (warState == WarState.AssignMaps)
            {
                // Every territory goes back to the other side, shown again one by one.
                foreach (Map map in Level.Maps)
                {
                    map.Team = MapState.Enemy;
                    map.targetColor = Color.Red;
                    map.A = 0;
                }
                room.MapToConvert = Level.Maps[0];
                AttackIdx = -1;
            }
            else if (warState == WarState.PlayerSelect)
            {
                AttackIdx = GetNextAttackIndex(1);
            }
            // The map stays put from one war room step to the next and slides only when the war
            // room is entered or left.
            room.TransMapOn = innerWarRoom == null || innerWarRoom.TransMapOff;
            room.TransMapOff = warState == WarState.PlayerSelect;
            innerWarRoom = room;
            ScreenManager.AddScreen(room);
        }
    }
}
