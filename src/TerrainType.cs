using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    /// <summary>
    /// A region of the terrain that is drawn one way: its triangles, their index buffer, the
    /// texture and how creatures move on it.
    /// </summary>
    public class TerrainType
    {
        // Themes, with Terrain's values.
        public const int Forest = 1;
        public const int RockyDesert = 2;
        public const int SnowField = 3;

        public bool Visible;
        public List<Triangle> Triangles = new List<Triangle>();
        public int triangleCount = 0;
        public IndexBuffer indexBuffer;
        public Texture2D texture;
        public MovementType movementType;

        public TerrainType(bool visible, Texture2D texture, MovementType movementType)
        {
            Visible = visible;
            this.texture = texture;
            this.movementType = movementType;
        }
    }

    /// <summary>
    /// One triangle of a terrain cell and the region it belongs to.
    /// </summary>
    public class TerrainIndice
    {
        public Triangle triangle;
        public TerrainType TerrainType;
    }

    /// <summary>
    /// A cone that raises (or, with a negative Y, lowers) the ground around Position.
    /// </summary>
    public class Circle
    {
        public Microsoft.Xna.Framework.Vector3 Position;
        public float Radius;

        public Circle(Microsoft.Xna.Framework.Vector3 position, float radius)
        {
            Position = position;
            Radius = radius;
        }
    }
}
