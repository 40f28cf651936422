using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    public class Player : Creature
    {
        public PlayerIndex PlayerIndex;
        public SlotNumber SlotNumber;
        public ReadyState ReadyState;
        public Color Color;
        public int Score;
        public int DisplayScore;
        public int DamageDelt;
        public int Kills;
        public int FriendsKilled;
        public int JumpCount;
        public LillyPad LillyPad;
        public DragonFly DragonFly;
        public Tortoise Tortoise;
        public HumaniodBody HumaniodBody;
        public FrogArms Arms;
        public FrogLegs Legs;

        public Player(PlayerIndex playerIndex, SlotNumber slotNumber)
        {
            PlayerIndex = playerIndex;
            SlotNumber = slotNumber;
            Team = 1;
        }

        public string Initials
        {
            get { return "P" + ((int)SlotNumber + 1); }
        }

        public void SetColor(Color color)
        {
            Color = color;
        }

        public void SetState(PlayerState state)
        {
        }

        public void MoveToPad(LillyPad pad)
        {
        }
    }
}
