using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    /// <summary>
    /// Who holds a territory: the players or the side that holds the rest.
    /// </summary>
    public enum MapState
    {
        Enemy,
        Player
    }

    /// <summary>
    /// One batch of terrain circles for Terrain.CreateMap: Count circles with heights, centres and
    /// radii drawn between the minimum and maximum. An unset MinLoc or MaxLoc keeps the one
    /// before it.
    /// </summary>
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

    /// <summary>
    /// A territory of the campaign: its place and colour on the war room map, and the terrain its
    /// battle is fought on.
    /// </summary>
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

        /// <summary>
        /// Reads the territories that ship in Content/Territories.json, numbered in file order.
        /// </summary>
        public static List<Map> LoadMaps()
        {
            using (Stream stream = TitleContainer.OpenStream("Content/Territories.json"))
            {
                List<Map> maps = JsonSerializer.Deserialize<List<Map>>(stream, new JsonSerializerOptions
                {
                    IncludeFields = true,
                    ReadCommentHandling = JsonCommentHandling.Skip
                });
                for (int i = 0; i < maps.Count; i++)
                    maps[i].index = i;
                return maps;
            }
        }
    }
}
