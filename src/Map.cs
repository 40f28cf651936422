using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    public enum MapState
    {
        Enemy,
        Player
    }

    public class CircleSet
    {
        public int Count;
        public float MinHeight;
        public float MaxHeight;
        public Vector2? MinLoc;
        public Vector2? MaxLoc;
        public float MinRadius;
        public float MaxRadius;
    }

    public class Map
    {
        public int index;
        public MapState Team;
        public Color targetColor;
        public float R, G, B, A;
        public Texture2D Image;
        public Vector2 ImageXY;
        public Vector2 TextXY;
        public int TerrainType;
        public List<CircleSet> CircleSets = new List<CircleSet>();
    }
}
