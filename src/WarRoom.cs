using System;
using Microsoft.Xna.Framework;

namespace MasterPiece
{
    public class WarRoom : GameScreen
    {
        public WarState WarState;
        public int AttackIdx;

        public WarRoom(ScreenManager screenManager, WarState warState)
            : base(screenManager)
        {
            WarState = warState;
        }

        public int GetNextAttackIndex(int step)
        {
            return -1;
        }

        public void ChangeWarState(WarState warState)
        {
            WarState = warState;
        }
    }
}
