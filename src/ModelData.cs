/*
 * Declares two value types: Polygon holds int x, float y, int z and a list of Triangle, and each
 * Triangle holds three ints.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace MasterPiece
{
    public struct Polygon
    {
        public int x;
        public float y;
        public int z;
        /// <summary>
        /// A default Polygon has a null list, and copying a Polygon copies only the reference, so
        /// both copies share one list.
        /// </summary>
        public List<Triangle> triangles;
    }

    public struct Triangle
    {
        public int v1;
        public int v2;
        public int v3;
    }
}
