/*
 * Builds and draws a grid heightmap terrain with a water quad, and answers ground-height and
 * bounds queries against it. CreateIntroMap and CreateMap set the shared static grid size, scatter
 * random height circles, and call GenerateTerrain and GenerateWater, which fill TerrainMap and
 * vertexArray and upload the GPU buffers. Heights come from summing cones over the circles;
 * SetTriangleBuffer, SetupTextures and SetVertexBuffer then derive normals, texture weights and
 * the vertex buffer, in that order. Movement code uses FindTriangle, FindGroundHeight and
 * FindGroundAfterMove to sample the surface by interpolating across the triangle under a point.
 * Polygon edits map corner indices onto one grid cell through PositionPolygon before heights or
 * cursors are changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MasterPiece
{
    public class Terrain : GameObject
    {
        /// <summary>
        /// Terrain style codes read by SetTerrainType to pick the four ground textures and the
        /// water texture; CreateMap passes Map.TerrainType through to it.
        /// </summary>
        public const int Forest = 1;
        public const int Desert = 2;
        public const int Swamp = 3;

        //Map variables accessable elsewhere
        public static int width = 40; //x dimension of the map
        public static int length = 300; //z dimension of the map
        /// <summary>
        /// MapWidth and MapLength count grid cells, one fewer than the vertex counts width and
        /// length. Every Create method resets all four together, and the bounds, triangle lookup
        /// and TerrainMap sizing all depend on them matching.
        /// </summary>
        public static int MapWidth =  width - 1;
        public static int MapLength = length - 1;
        /// <summary>
        /// Height of the water quad's vertices built in GenerateWater.
        /// </summary>
        public static float WaterHeight = 0.0f;
        public static int TerrainType = Forest; //forest, desert 

        /// <summary>
        /// One entry per grid cell, index x + z * MapWidth, each holding the cell's two triangles:
        /// [0] is the left triangle and [1] the right one. GenerateTerrain writes into it but does
        /// not allocate it, so the Create methods size it first.
        /// </summary>
        public static TerrainIndice[][] TerrainMap = null;
        
        //Terrain variables specific to this class                  
        Vector4 vLightPosition = new Vector4(0, 80, 0, 1);     
        Vector3 LightDirection = new Vector3(0, -1, -0.5f);
        /// <summary>
        /// Summed circle heights are clamped into this range in GenerateTerrain, so generated
        /// vertices stay between -5 and 5.
        /// </summary>
        float MinTerrainHeight = -5.0f;
        float MaxTerrainHeight = 5.0f;

        /// <summary>
        /// Each entry owns its own triangle list and index buffer; Draw issues one draw call per
        /// entry that has triangles.
        /// </summary>
        List<TerrainType> TerrainTypes = new List<TerrainType>();

        //circles to generate the terrain
        List<Circle> circles  = new List<Circle>();

        //circles to restrict the heights of circles
        List<Circle> restrictCircles = new List<Circle>();

        //Water variables
        VertexPositionNormalTexture[] waterVertexArray;
        /// <summary>
        /// Water geometry is a single quad of four vertices and two triangles built by
        /// GenerateWater and drawn after the terrain with alpha blending.
        /// </summary>
        VertexBuffer waterVertexBuffer = null;
        IndexBuffer waterIndexBuffer = null;
        int waterTriangleCount = 0;

        /// <summary>
        /// Vertex for grid point (x, z) is stored at x + z * width, so a row of constant z is
        /// contiguous.
        /// </summary>
        public VertexMultitextured[] vertexArray;
        VertexBuffer vertexBuffer; //holds the terrain vertex data

        /// <summary>
        /// Triangles of the polygon under the user's cursor and the index buffer rebuilt from them
        /// in UpdatePolygonCursor.
        /// </summary>
        List<Triangle> PolygonCursorTriangles = new List<Triangle>();
        IndexBuffer PolygonCursorIndexBuffer;
        
        Effect effect2; //holds the shaders for multitexturing
        Effect multiTextureEffect;
        Texture2D sandTexture;
        Texture2D mudTexture;
        Texture2D grassTexture;
        Texture2D rockTexture;
        Texture2D blueWater;
        Texture2D grass2Texture;
        Texture2D swampRockTexture;
        Texture2D swampWater;
        Texture2D swampMud;
        Texture2D redRockTexture;
        Texture2D purpleRockTexture;
        Texture2D desertWater;
        
        /// <summary>
        /// Chosen by SetTerrainType from the three loaded water textures and passed to
        /// DrawWithBasicEffect each frame.
        /// </summary>
        Texture2D waterTexture;

        /// <summary>
        /// World transform for both terrain and water, built from Position in LoadContent; Position
        /// is zero when the constructor calls it.
        /// </summary>
        Matrix aWorldMatrix;
        /// <summary>
        /// Static, so every Terrain instance shares the device fetched in the last constructor
        /// call.
        /// </summary>
        static GraphicsDevice device;

        /// <summary>
        /// Device must be assigned before LoadContent, since the BasicEffect and all buffers are
        /// created against it.
        /// </summary>
        public Terrain()
        {
            Position = new Vector3(0.0f, 0.0f, 0.0f);
            device = Phibian.Graphics.GraphicsDevice;
            LoadContent();
        }
        /// <summary>
        /// Only swaps the four ground textures on the effect and the water texture; geometry and
        /// weights are untouched. A value other than the three constants still updates TerrainType
        /// but leaves the effect textures as they were.
        /// </summary>
        public void SetTerrainType(int aType)
        {
            TerrainType = aType;
            switch(TerrainType)
            {
                case Forest:
                    multiTextureEffect.Parameters["xTexture0"].SetValue(sandTexture);
                    multiTextureEffect.Parameters["xTexture1"].SetValue(mudTexture);
                    multiTextureEffect.Parameters["xTexture2"].SetValue(grassTexture);
                    multiTextureEffect.Parameters["xTexture3"].SetValue(rockTexture);
                    waterTexture = blueWater;
                    break;
                case Desert:
                    multiTextureEffect.Parameters["xTexture0"].SetValue(sandTexture);
                    multiTextureEffect.Parameters["xTexture1"].SetValue(redRockTexture);
                    multiTextureEffect.Parameters["xTexture2"].SetValue(sandTexture);
                    multiTextureEffect.Parameters["xTexture3"].SetValue(purpleRockTexture);
                    waterTexture = desertWater;
                    break;
                case Swamp:
                    multiTextureEffect.Parameters["xTexture0"].SetValue(sandTexture);
                    multiTextureEffect.Parameters["xTexture1"].SetValue(swampMud);
                    multiTextureEffect.Parameters["xTexture2"].SetValue(grass2Texture);
                    multiTextureEffect.Parameters["xTexture3"].SetValue(swampRockTexture);
                    waterTexture = swampWater;
                    break;
            }
        }
        /// <summary>
        /// Loads every texture and both effects; the textures and multiTextureEffect must be loaded
        /// before SetTerrainType runs, which is why it comes after them.
        /// </summary>
        public void LoadContent()
        {
            basicEffect = new BasicEffect(device);        

            effect2 = Phibian.Content.Load<Effect>("Effect");
            vLightPosition = new Vector4(0,60, 0, 1);
           
            blueWater = Phibian.Content.Load<Texture2D>("Textures/Water");            
            sandTexture = Phibian.Content.Load<Texture2D>("Textures/PlainSand");
            mudTexture = Phibian.Content.Load<Texture2D>("Textures/PlainMud");
            grassTexture = Phibian.Content.Load<Texture2D>("Textures/PlainGrass");
            rockTexture = Phibian.Content.Load<Texture2D>("Textures/PlainRock");
            redRockTexture = Phibian.Content.Load<Texture2D>("Textures/RedRock2");
            purpleRockTexture = Phibian.Content.Load<Texture2D>("Textures/PurpleRock");
            
            desertWater = Phibian.Content.Load<Texture2D>("Textures/DesertWater");
            grass2Texture = Phibian.Content.Load<Texture2D>("Textures/PlainGrass2");
            swampWater = Phibian.Content.Load<Texture2D>("Textures/SwampWater");
            swampRockTexture = Phibian.Content.Load<Texture2D>("Textures/SwampRock");
            swampMud = Phibian.Content.Load<Texture2D>("Textures/SwampMud");
            
            multiTextureEffect = Phibian.Content.Load<Effect>("Series4Effects");
            multiTextureEffect.Parameters["xEnableLighting"].SetValue(true);
            multiTextureEffect.Parameters["xAmbient"].SetValue(0.0f);
            // Starts every terrain with the Swamp textures until a Create method chooses again.
            SetTerrainType(3);
            
            // Normalized on a copy so the stored LightDirection keeps its original length.
            Vector3 lightDir = LightDirection;
            lightDir.Normalize();
            multiTextureEffect.Parameters["xLightDirection"].SetValue(lightDir);
         
            aWorldMatrix = Matrix.CreateTranslation(Position);        
        }
        /// <summary>
        /// Generates the intro level
        /// </summary>
        public void CreateIntroMap()
        {
            // Builds an 80 by 90 vertex map. Restrict circles are added before GenerateCircles
            // because that method reads them to cap circle heights.
            SetTerrainType(Swamp);
            //set terrain dimensions
            width = 80;
            length = 90;
            MapWidth = width - 1;
            MapLength = length - 1;


            // Sized to 79 * 89 cells here, ahead of GenerateTerrain, which fills every cell.
            TerrainMap = new TerrainIndice[MapWidth * MapLength][]; //make a new terrainIndice array                       

            //set circles to the map break circles and map edges
            restrictCircles.Add(new Circle(new Vector3(width / 2, -1, 25), 10));

            //use a circle to make a height break                     
            Vector2 minLoc = Vector2.Zero;
            Vector2 maxLoc = new Vector2(width, length);
            // First call adds 120 circles with heights in [-4, 3] and radii in [4, 10]; any
            // landing within 10 units of (40, 25) on XZ has its top capped at -1 by the restrict
            // circle. The second adds 120 small dips, all at height -2 with radii 1 to 3.
            GenerateCircles(120, -4, 3, minLoc, maxLoc, 4, 10);
            GenerateCircles(120, -2, -2, minLoc, maxLoc, 1, 3);            

            //use a circle to make a height break
            circles.Add(new Circle(new Vector3(width / 2, -6, 25), 10));

            //generate a terrain            
            GenerateTerrain();
            // Water uses the MapWidth and MapLength just set, so it must follow the size changes
            // above.
            GenerateWater();
            
            // Both lists are cleared so the next map starts from none; heights already baked into
            // vertexArray are kept.
            circles.Clear();
            restrictCircles.Clear();
        }
        /// <summary>
        /// Builds a 60 by 320 vertex map from the map's circle sets, then applies the map's terrain
        /// type last.
        /// </summary>
        public void CreateMap(Map map)
        {
            //set terrain dimensions
            width = 60;
            length = 320;
            MapWidth = width - 1;
            MapLength = length - 1;

            // Any previous circles are dropped before the sets are turned into new ones.
            TerrainMap = new TerrainIndice[MapWidth * MapLength][]; //make a new terrainIndice array                         
            circles.Clear();                

            //set circles to the map break circles and map edges
            restrictCircles.Clear();
            restrictCircles.Add(new Circle(new Vector3(width / 2, -1, 10), 10));
            

            //use a circle to make a height break                     
            Vector2 minLoc = Vector2.Zero;
            Vector2 maxLoc = new Vector2(width, length);
            // minLoc and maxLoc carry over between sets: a set with no MinLoc or MaxLoc reuses the
            // previous set's value, starting from the whole map (0,0) to (60, 320).
            foreach(CircleSet set in map.CircleSets)
            {                
                if (set.MinLoc.HasValue) 
                    minLoc = set.MinLoc.Value;
                if (set.MaxLoc.HasValue) 
                    maxLoc = set.MaxLoc.Value;
                GenerateCircles(set.Count, set.MinHeight, set.MaxHeight, minLoc, maxLoc, set.MinRadius, set.MaxRadius );
            }

            //use a circle to make a height break
            circles.Add(new Circle(new Vector3(width / 2, -6, length - 25), 10));
            // Two negative circles near the far end of the map, centered 25 and 10 units from it,
            // pull the ground down there.
            circles.Add(new Circle(new Vector3(width / 2, -6, length - 10), 15));

            //generate a terrain            
            GenerateTerrain();
            GenerateWater();

            circles.Clear();
            restrictCircles.Clear();
            // Runs after generation, so the texture set follows map.TerrainType rather than
            // whatever type was active before.
            SetTerrainType(map.TerrainType);
        }





        /// <summary>
        /// Builds a 2 by 2 vertex water grid. Both loop bounds are 2, so zI &gt;= x - 2 holds on
        /// every row and the corners are (0, WaterHeight, 0), (MapWidth, WaterHeight, 0), (0,
        /// WaterHeight, MapLength) and (MapWidth, WaterHeight, MapLength).
        /// </summary>
        public void GenerateWater()
        {
               int x = 2, z = 2, zStart = 0, zBoundry = -10;
               // Vertex for (xI, zI) sits at xI + zI * 2; texture coordinates are the grid indices
               // 0 or 1, so the water texture stretches once across the whole quad.
               waterVertexArray = new VertexPositionNormalTexture[z * x];

               for (int zI = 0; zI < x; zI++)
               {
                   for (int xI = 0; xI < z; xI++)
                   {
                       Vector3 position = Vector3.Zero;
                       
                       if (zI >= x - 2)
                       {
                           // Z is (zI - 0) * MapLength, giving 0 or MapLength, and the clamp keeps
                           // it within [0, MapLength].
                           position = new Vector3(xI * MapWidth, WaterHeight, (zI - (x - 2)) * MapLength);
                           position.Z = MathHelper.Clamp(position.Z, (float)zStart, (float)MapLength);
                       }
                       else
                       {
                           position = new Vector3(xI * width, zBoundry, zI * length);
                       }
                       Vector3 normal = Vector3.Up;
                                            
                       waterVertexArray[xI + zI * z] = new VertexPositionNormalTexture();
                       waterVertexArray[xI + zI * z].Position = position;
                       waterVertexArray[xI + zI * z].Normal = normal;  
                       waterVertexArray[xI + zI * z].TextureCoordinate.X = xI;
                       waterVertexArray[xI + zI * z].TextureCoordinate.Y = zI;
                       
                   }
               }

               // Water buffers are created anew on each call.
               waterVertexBuffer = new VertexBuffer(device, typeof(VertexPositionNormalTexture), waterVertexArray.Length, BufferUsage.WriteOnly);
               waterVertexBuffer.SetData(waterVertexArray);

               // Six indices for two triangles. The loops run once with xI = zI = 0, filling 0, 3,
               // 2 and then 0, 1, 3, which split the quad along the diagonal from vertex 0 to
               // vertex 3.
               int[] indices = new int[6];
               //now create the veretx buffers for the points
               for (int zI = 0; zI < x - 1; zI++)
               {
                   for (int xI = 0; xI < z - 1; xI++)
                   {
                       //add triangle A                                             
                       indices[(xI) + zI * z] = (xI) + zI * z;
                       indices[(xI + 1) + zI * z] = ((xI + 1) + (zI + 1) * z);
                       indices[(xI + 2) + zI * z] = (xI + (zI + 1) * z);
                       indices[(xI + 3) + zI * z] = (xI) + zI * z;
                       indices[(xI + 4) + zI * z] = (xI + 1) + zI * z;
                       indices[(xI + 5) + zI * z] = ((xI + 1) + (zI + 1) * z);                                              
                   }
               }

               // Six indices make two triangles.
               waterTriangleCount = indices.Length / 3;
               waterIndexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
               waterIndexBuffer.SetData(indices);                

        }
        /// <summary>
        /// Takes paramaters and adds circles to the circle list
        /// 
        /// minLoc is the coord at which the randomly generated circle area starts,
        /// ie: circles will be generated starting at minLoc.X and minLoc.Y(which is Z)
        /// maxLoc will be where the circles end.
        /// </summary>
        /// <param name="circleCount"></param>
        /// <param name="minY"></param>
        /// <param name="maxY"></param>
        /// <param name="minLoc"></param>
        /// <param name="maxLoc"></param>
        private void GenerateCircles(int circleCount, float minY, float maxY, Vector2 minLoc, Vector2 maxLoc, float minRadius, float maxRadius)
        {
            // Each circle gets a random XZ center inside the rectangle from minLoc to maxLoc,
            // where minLoc.Y and maxLoc.Y bound Z, then a height and a radius.
            for (int i = 0; i < circleCount; i++)
            {
                //for each circleand the objects in same areaas the circle 
                //if that areais lower then the circle
                //use that location instead
                float curMaxY = maxY;
                Vector3 position = Vector3.Zero;
                position.X = MathHelper.Lerp(minLoc.X, maxLoc.X, (float)(Level.Random.NextDouble()));
                position.Z = MathHelper.Lerp(minLoc.Y, maxLoc.Y, (float)(Level.Random.NextDouble()));

                //find out which circle it is intersecting
                foreach (Circle c  in restrictCircles)
                {
                    //if that circle is higher then the area then set the maxHeight to that value
                    if (curMaxY > (float)c.Position.Y)
                    {
                        // Distance is taken on the XZ plane only, so a restrict circle caps every
                        // circle whose center falls inside its radius, at any height.
                        if ( Helper.DistanceVec3XZ(c.Position, position) <= c.Radius)
                        {
                            curMaxY = (float)c.Position.Y;                            
                        }
                    }
                }

                // Height is drawn between minY and the possibly lowered cap. Example: maxY 3
                // inside a restrict circle at Y = -1 gives curMaxY -1, so with minY -4 the height
                // lands in [-4, -1].
                position.Y = MathHelper.Lerp(minY, curMaxY, (float)(Level.Random.NextDouble()));
                float radius = MathHelper.Lerp(minRadius, maxRadius, (float)(Level.Random.NextDouble()));
                circles.Add(new Circle(position, radius));
            }
        }
        /// <summary>
        /// Takes a position and returns a height of the
        /// terrain at that position based on the circles.
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        private float CalcHeightFromCirles(Vector2 pos)
        {
            // Starts from a base of 1, so a point no circle covers gets height 1.
            float newHeight = 1;
            float tempHeight = 0;
            float distance = 0;            
            for (int i = 0; i < circles.Count; i++ )
            {
                //if our pos is in the circle then we set our height
                distance = Vector2.Distance(pos, new Vector2((float)circles[i].Position.X, (float)circles[i].Position.Z));
                if (distance <= circles[i].Radius)
                {
                    //make a cone                                                            
                    tempHeight = ((circles[i].Radius - distance) / circles[i].Radius) * (float)circles[i].Position.Y;
                    newHeight += tempHeight;
                }                
            }

            // Overlapping circles add, so the result can leave [-5, 5]; GenerateTerrain clamps it.
            return newHeight;
        }        

        /// <summary>
        /// Rebuilds every vertex height from the current circles and wires every cell's two
        /// triangles to a single land TerrainType with no texture. TerrainMap must already hold
        /// MapWidth * MapLength entries.
        /// </summary>
        public void GenerateTerrain()
        {
            TerrainTypes.Clear();
            TerrainType workingTerrainType = new TerrainType(true, null, MovementType.Land);
            
            TerrainTypes.Add(workingTerrainType);
            // One vertex per grid point; vertex (x, z) sits at world (x, height, z).
            vertexArray = new VertexMultitextured[length * width];

            Random random = new Random();                             

            Vector2 center = new Vector2(width / 2, length / 2);
            
            #region Primary Vertex Building Code
            for (int z = 0; z < length; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    Vector3 position = new Vector3(x, 0, z);
                                  
                    position.Y = this.CalcHeightFromCirles(new Vector2((float)x, (float)z));
                    // Clamped to [-5, 5].
                    position.Y = MathHelper.Clamp(position.Y, MinTerrainHeight, MaxTerrainHeight);

                    // Vertices on the two side columns are never below 0, so the map's X edges
                    // stay at or above the water level of 0.
                    if (position.X == 0 || position.X == width - 1 )
                    {
                        if (position.Y < 0)
                            position.Y = 0;
                    }

                    Vector3 normal = Vector3.Up;

                    Vector2 textureCoordinate = new Vector2();
                    
                    if (x % 2 == 0)
                        textureCoordinate.X = 0;
                    else
                        textureCoordinate.X = 1;
                    if (z % 2 == 0)
                        textureCoordinate.Y = 0;
                    else
                        textureCoordinate.Y = 1;

                    
                    // A fresh vertex is stored with only its position; normals and texture data
                    // are filled later by SetTriangleBuffer and SetupTextures.
                    vertexArray[x + z * width] = new VertexMultitextured();
                    vertexArray[x + z * width].Position = position;

                }                
            }
            #endregion

            // Each cell gets a two-slot array for its left and right triangles.
            for (int i = 0; i < (MapWidth * MapLength); i++)
            {
                TerrainMap[i] = new TerrainIndice[2];
            }

            // Cell (x, z) uses vertices (x, z), (x+1, z), (x, z+1) and (x+1, z+1), split along the
            // diagonal from (x, z) to (x+1, z+1).
            for (int z = 0; z < (MapLength); z++)
            {
                for (int x = 0; x < (MapWidth); x++)
                {
                    //the x,z plane.  left triangle
                    TerrainMap[x + z * MapWidth][0] = new TerrainIndice();
                    Triangle newTriangle = new Triangle();
                    // Left triangle: (x, z), (x+1, z+1), (x, z+1). Example: width 60, cell (2, 3)
                    // gives 182, 243, 242.
                    newTriangle.v1 = x + z * width;
                    newTriangle.v2 = (x + 1) + ((z + 1) * width);
                    newTriangle.v3 = x + ((z + 1) * width);
                    TerrainMap[x + z * MapWidth][0].triangle = newTriangle;
                    TerrainMap[x + z * MapWidth][0].TerrainType = workingTerrainType;



                    //right triangle
                    TerrainMap[x + z * MapWidth][1] = new TerrainIndice();
                    Triangle newTriangle2 = new Triangle();
                    // Right triangle: (x, z), (x+1, z), (x+1, z+1). Example: width 60, cell (2, 3)
                    // gives 182, 183, 243.
                    newTriangle2.v1 = (x) + ((z) * width);
                    newTriangle2.v2 = (x + 1) + z * width;
                    newTriangle2.v3 = (x + 1) + (z + 1) * width;
                    TerrainMap[x + z * MapWidth][1].triangle = newTriangle2;
                    TerrainMap[x + z * MapWidth][1].TerrainType = workingTerrainType;
                }                
            }
            // Order matters: normals and weights are written into vertexArray first, and
            // SetVertexBuffer must run last to upload them.
            SetTriangleBuffer();
            SetupTextures();
            SetVertexBuffer();
        }
        /// <summary>
        /// Disposes the old GPU buffer before creating a new one of the same size from vertexArray.
        /// </summary>
        public void SetVertexBuffer()
        {
            if (vertexBuffer != null) vertexBuffer.Dispose();
            vertexBuffer = new VertexBuffer(device, typeof(VertexMultitextured), vertexArray.Length, BufferUsage.WriteOnly);
            vertexBuffer.SetData(vertexArray);
        }
        /// <summary>
        /// Sets tiled texture coordinates and four blend weights per vertex from its height, then
        /// scales the weights to sum to 1.
        /// </summary>
        public void SetupTextures()
        {
            float vertexHeight;
            for (int x = 0; x < width; x++)
            {
                for (int z = 0; z < length; z++)
                {
                    vertexHeight = vertexArray[x + z * width].Position.Y;
                    // One texture repeat spans 5.5 grid units.
                    vertexArray[x + z * width].TextureCoordinate.X = (float)x / 5.5f;
                    vertexArray[x + z * width].TextureCoordinate.Y = (float)z / 5.5f;

                    if (vertexHeight > -5)
                    {
                        // Each weight is a tent peaking at a set height: X at -5 with half-width
                        // 5, Y at 0 with half-width 1, Z at 2 and W at 4 with half-width 2.
                        // Example: height 0.5 gives X 0, Y 0.5, Z 0.25, W 0.
                        vertexArray[x + z * width].TexWeights.X = MathHelper.Clamp(1.0f - Math.Abs(vertexHeight - -5) / 5, 0, 1);
                        vertexArray[x + z * width].TexWeights.Y = MathHelper.Clamp(1.0f - Math.Abs(vertexHeight - 0) / 1, 0, 1);
                        vertexArray[x + z * width].TexWeights.Z = MathHelper.Clamp(1.0f - Math.Abs(vertexHeight - 2) / 2, 0, 1);
                        vertexArray[x + z * width].TexWeights.W = MathHelper.Clamp(1.0f - Math.Abs(vertexHeight - 4) / 2, 0, 1);
                    }
                    else
                    {
                        // At -5 or below only the fourth texture shows; the other weights are
                        // cleared, so a vertex lowered since the last setup keeps none of its old
                        // ones.
                        vertexArray[x + z * width].TexWeights = new Vector4(0, 0, 0, 1);
                    }

                    // Generated heights lie in [-5, 5], where at least one tent is positive, so
                    // the total is above 0. Continuing the example, total 0.75 gives Y 0.667 and Z
                    // 0.333.
                    float total = vertexArray[x + z * width].TexWeights.X;
                    total += vertexArray[x + z * width].TexWeights.Y;
                    total += vertexArray[x + z * width].TexWeights.Z;
                    total += vertexArray[x + z * width].TexWeights.W;

                    vertexArray[x + z * width].TexWeights.X /= total;
                    vertexArray[x + z * width].TexWeights.Y /= total;
                    vertexArray[x + z * width].TexWeights.Z /= total;
                    vertexArray[x + z * width].TexWeights.W /= total;
                }
            }
        }
        /// <summary>
        /// Sets up the color and triangle buffer for each TerrainType
        /// </summary>
        public void SetTriangleBuffer()
        {
            // Empties each type's triangle list so the rebuild does not append to the previous
            // one.
            foreach (TerrainType t in TerrainTypes)
            {
                TerrainType workingTerrainType = t;
                workingTerrainType.Triangles.Clear();                
            }

            // Cells are visited row by row; each triangle goes both to its cell's type list and to
            // one combined list used for normals.
            List<Triangle> allTriangles = new List<Triangle>();
            //for each terrainIndice
            for (int i = 0; i < MapLength; i++)
            {
                for (int j = 0; j < MapWidth; j++)
                {
                    TerrainType workingTerrainType = TerrainMap[j + i * MapWidth][0].TerrainType;
                    workingTerrainType.Triangles.Add(TerrainMap[j + i * MapWidth][0].triangle);
                    workingTerrainType = TerrainMap[j + i * MapWidth][1].TerrainType;
                    workingTerrainType.Triangles.Add(TerrainMap[j + i * MapWidth][1].triangle);

                    allTriangles.Add(TerrainMap[j + i * MapWidth][0].triangle);
                    allTriangles.Add(TerrainMap[j + i * MapWidth][1].triangle);
                }
            }

            //for each terrainType
            foreach (TerrainType t in TerrainTypes)
            {
                TerrainType workingTerrainType = t;
                workingTerrainType.triangleCount = workingTerrainType.Triangles.Count;
                // Types left with no triangles get no new index buffer, and Draw skips them by
                // their zero count.
                if (workingTerrainType.triangleCount > 0)
                {
                    Triangle[] trigs = workingTerrainType.Triangles.ToArray();

                    // Sized for three 32-bit indices per triangle; the Triangle array is uploaded
                    // as those indices.
                    workingTerrainType.indexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, workingTerrainType.triangleCount * 3, BufferUsage.WriteOnly);
                    workingTerrainType.indexBuffer.SetData(trigs);
                }
            }

            // Normals are zeroed and then rebuilt by summing face normals, so earlier sums never
            // pile up.
            for (int i = 0; i < vertexArray.Length; i++)
            {
                vertexArray[i].Normal = Vector3.Zero;
            }

            for (int i = 0; i < allTriangles.Count; i++)
            {
                int i1 = allTriangles[i].v1;
                int i2 = allTriangles[i].v2;
                int i3 = allTriangles[i].v3;

                // Cross of (v1 - v3) and (v1 - v2) points up for this winding; on flat ground the
                // left triangle gives (0, 0, -1) x (-1, 0, -1) = (0, 1, 0). Face normals keep
                // their cross-product length, so larger faces weigh more in each vertex's sum.
                Vector3 side1 = vertexArray[i1].Position - vertexArray[i3].Position;
                Vector3 side2 = vertexArray[i1].Position - vertexArray[i2].Position;
                Vector3 normal = Vector3.Cross(side1, side2);

                vertexArray[i1].Normal += normal;
                vertexArray[i2].Normal += normal;
                vertexArray[i3].Normal += normal;
            }     
        }
        /// <summary>
        /// Draws the terrain with the MultiTextureEffect
        /// </summary>
        /// <param name="indexBuffer"></param>
        /// <param name="vertexBuffer"></param>
        /// <param name="triangleCount"></param>
        /// <param name="texture"></param>
        /// <param name="technique"></param>
        public void DrawMultiTextureTerrain(IndexBuffer indexBuffer, VertexBuffer vertexBuffer, int triangleCount, Texture texture, string technique)
        {
            // Rasterizer state is set on every call because other drawing may change it between
            // calls.
            device.RasterizerState = RasterizerState.CullCounterClockwise;

            multiTextureEffect.CurrentTechnique = multiTextureEffect.Techniques[technique];
            
            multiTextureEffect.Parameters["xTexture"].SetValue(texture);
            multiTextureEffect.Parameters["xView"].SetValue(Level.Camera.ViewMatrix);
            multiTextureEffect.Parameters["xProjection"].SetValue(Level.Camera.ProjectionMatrix);
            multiTextureEffect.Parameters["xWorld"].SetValue(aWorldMatrix);                       

            foreach (EffectPass pass in multiTextureEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.SetVertexBuffer(vertexBuffer);
                device.Indices = indexBuffer;
                // The primitive count is taken from the index buffer's own size, one triangle per
                // three indices.
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertexBuffer.VertexCount, 0, indexBuffer.IndexCount / 3);
            }
        }
        /// <summary>
        /// Draws the terrain with the regular BasicEffect
        /// 
        /// Used a lot for debugging features and cursors
        /// </summary>
        /// <param name="indexBuffer"></param>
        /// <param name="vertexBuffer"></param>
        /// <param name="texture"></param>
        /// <param name="alpha"></param>
        public void DrawWithBasicEffect (IndexBuffer indexBuffer, VertexBuffer vertexBuffer, Texture2D texture, float alpha)
        {            
            //need to set our offset matrix
            basicEffect.World = aWorldMatrix;
            // DrawWithBasicEffect reads the same camera and world matrices as the multi-texture
            // path, so water lines up with the terrain.
            basicEffect.View = Level.Camera.ViewMatrix;
            basicEffect.Projection = Level.Camera.ProjectionMatrix;
            // With no texture, per-vertex colors are used instead.
            if (texture != null)
            {
                basicEffect.Texture = texture;
                basicEffect.TextureEnabled = true;
                basicEffect.VertexColorEnabled = false;
            }
            else
            {
                basicEffect.TextureEnabled = false;
                basicEffect.VertexColorEnabled = true;
            }         

            // Alpha and specular are only written when alpha is below 1; a call with alpha of 1 or
            // more leaves the last set values on basicEffect.
            if (alpha < 1)
            {
                basicEffect.SpecularColor = new Vector3(0.5f, 0.5f, 0.5f);
                basicEffect.Alpha = alpha;
            }

            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                                
                pass.Apply();
                device.SetVertexBuffer(vertexBuffer);
                device.Indices = indexBuffer;
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertexBuffer.VertexCount, 0, indexBuffer.IndexCount / 3);
            }
        }
        /// <summary>
        /// Draws the terrain and the water
        /// </summary>
        /// <param name="gameTime"></param>
        public void Draw(GameTime gameTime)
        {
            //we use the region list just in case our terrains ever have their indice buffers or
            //triangle counts changed.
            foreach (TerrainType r in TerrainTypes)
            {
                // Types with no triangles have no index buffer to draw.
                if (r.triangleCount == 0)
                {
                    continue;
                }

                // Land types use the multi-texture technique with the blended weights; other
                // movement types draw with their own single texture.
                if(r.movementType != MovementType.Land)
                    DrawMultiTextureTerrain(r.indexBuffer, vertexBuffer, r.triangleCount, r.texture, "SingleTextured");
                else
                    DrawMultiTextureTerrain(r.indexBuffer, vertexBuffer, r.triangleCount, r.texture, "MultiTextured");
            }

            // Water is drawn after the terrain with alpha blending so the ground shows through it,
            // and the opaque blend state is restored for later drawing.
            Phibian.Graphics.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            DrawWithBasicEffect(waterIndexBuffer, waterVertexBuffer, waterTexture, 0.5f);
            Phibian.Graphics.GraphicsDevice.BlendState = BlendState.Opaque;
        }
        /// <summary>
        /// Raises or lowers all vertices of a polygon placed on one grid cell. With levelling on,
        /// it flattens them to the highest height when y &gt; 0 or the lowest when y &lt; 0;
        /// otherwise each vertex moves by y. The polygon must have at least one triangle.
        /// </summary>
        public void AdjustPolygonHeight(Polygon polygon, bool LevelPolyHeights)
        {
            Polygon workingPoly = PositionPolygon(polygon);            

            List<int> vertIndices = new List<int>();
            
            foreach(Triangle t in workingPoly.triangles)
            {
                if (!vertIndices.Contains(t.v1)) vertIndices.Add(t.v1);
                if (!vertIndices.Contains(t.v2)) vertIndices.Add(t.v2);
                if (!vertIndices.Contains(t.v3)) vertIndices.Add(t.v3);
            }

            bool touchedHeight = false;
            // Starts from the first triangle's first vertex and is replaced as levelling finds
            // higher or lower vertices.
            float LowestHeight = vertexArray[workingPoly.triangles[0].v1].Position.Y;

            int index;
            // Example with levelling: heights 2, 3, 2 and y = +1 set all three to 3; with y = -1
            // all become 2. If y is 0 and heights differ, all take the first vertex's height.
            if (LevelPolyHeights)
            {
                foreach (int i in vertIndices)
                {
		            index = i;
                    if (vertexArray[index].Position.Y != LowestHeight)
                    {
                        touchedHeight = true;
                        // The target only moves in the direction of y, so raising lifts every
                        // vertex to the highest one and lowering drops every vertex to the lowest.
                        if ((workingPoly.y > 0 && vertexArray[index].Position.Y > LowestHeight) ||
                            (workingPoly.y < 0 && vertexArray[index].Position.Y < LowestHeight))
                        {
                            LowestHeight = vertexArray[index].Position.Y;
                        }
                    }
                }
            }

            // If all vertices were already level, or levelling is off, each vertex shifts by y.
            // For example, vertices at 2 and 3 with y = +1 become 3 and 4.
            foreach (int i in vertIndices)
            {
                index = i;
                vertexArray[index].Position.Y = touchedHeight ? LowestHeight : vertexArray[index].Position.Y + workingPoly.y;
            }
            // Only the vertex buffer is refreshed here; normals and texture weights keep their
            // earlier values until RebuildTerrain runs.
            SetVertexBuffer();

        }
        /// <summary>
        /// Recomputes normals, texture weights and the GPU buffers from the current vertexArray and
        /// TerrainMap without touching heights.
        /// </summary>
        public void RebuildTerrain()
        {
            SetTriangleBuffer();
            SetupTextures();
            SetVertexBuffer();            
        }
        /// <summary>
        /// Determines what type of triangle it is
        /// Types are: TopRight, TopLeft, BotLeft, BotRight
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public int DetermineTriangleType(Triangle t)
        {
            // Returns 0 for a triangle laid out like GenerateTerrain's left triangle (v3 one row
            // above v1, v2 one row and one column on) and 1 for one like its right triangle (v2
            // one column on, v3 one row and one column on). 2 matches v1 one past v2 with v3 one
            // row and column past v2; everything else is 3.
            if (t.v1 == t.v3 - width && t.v1 == t.v2 - width - 1 )
                return 0;
            if (t.v1 == t.v3 - width - 1 && t.v1 == t.v2 - 1)
                return 1;
            if (t.v1 == t.v2 + 1 && t.v3 == t.v2 + width + 1 )
                return 2;
            return 3;
        }
        
        /// <summary>
        /// Recomputes normals by central differences across neighbouring vertices, two units apart
        /// in each axis, and writes each vertex back into the array.
        /// </summary>
        public void SetVertexNormals()
        {
            for (int z = 0; z < length; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    VertexMultitextured workingVertex = vertexArray[x + z * width];
                    // Border vertices lack a neighbour on one side and keep whatever normal they
                    // already had.
                    if (z > 0 && x > 0 && z < length - 1 && x < width - 1)
                    {
                        Vector3 side1 = vertexArray[x + (z + 1) * width].Position - vertexArray[x + (z - 1) * width].Position;
                        Vector3 side2 = vertexArray[x + 1 + z * width].Position - vertexArray[x - 1 + z * width].Position;
                        // +Z crossed with +X points up, as the normals SetTriangleBuffer sums do.
                        workingVertex.Normal = Vector3.Cross(side1, side2);
                        workingVertex.Normal.Normalize();
                    }
                    vertexArray[x + z * width] = workingVertex;
                }
            }
        }
        /// <summary>
        /// Find the triangle the position is in.
        /// Returns the triangle it is found in.
        /// </summary>
        /// <returns></returns>
        public Triangle FindTriangle(Vector3 position, out float xpercent, out float zpercent, out int index, out int triangleIndex, out int triangleType)
        {            
            //go to the spot it is in
            int column = (int)(position.X);
            // Truncation gives the cell; the percentages are the position's fraction across that
            // one-unit cell.
            int row = (int)(position.Z);
            // A point exactly on the far edge would fall one cell past the grid, so it is moved
            // into the last cell at 100 percent across.
            if (row == MapLength)
            {
                row = MapLength - 1;
                zpercent = 1;
            }
            else
            {
                zpercent = (position.Z - row) / 1;
            }

            if (column == MapWidth)
            {
                column = MapWidth - 1;
                xpercent = 1;
            }
            else
            {
                xpercent = (position.X - column) / 1;
            }
           
            // Example: position (3.25, y, 7.5) with MapWidth 59 gives column 3, row 7, index 416,
            // xpercent 0.25, zpercent 0.5.
            index = column + row * MapWidth;

            //clamp the index if out of bounds
            if (index < 0)
            {
                index = 0;
            }
            else if (index >= (MapLength * MapWidth))
            {
                index = (MapLength * MapWidth) - 1;
            }
            
            Triangle workingTriangle = new Triangle();
            // Below the cell's diagonal from (x, z) to (x+1, z+1) on the z side lies the left
            // triangle; in the example 0.25 < 0.5 picks triangle 0. triangleType always equals
            // triangleIndex here.
            if (xpercent < zpercent)
            {
                workingTriangle = TerrainMap[index][0].triangle;
                triangleIndex = 0;
                triangleType = 0;
            }
            else
            {
                workingTriangle = TerrainMap[index][1].triangle;
                triangleIndex = 1;
                triangleType = 1;
            }

            return workingTriangle;
        }
        /// <summary>
        /// Finds how far over a move should go and returns the ground height
        /// at the new position.  Also sets the move and position to what it will
        /// be after the move.
        /// </summary>
        /// <param name="currentSphere"></param>
        /// <param name="move"></param>
        /// <returns>returns Ground height after Move.</returns>
        public float FindGroundAfterMove(BoundingSphere currentSphere, ref Vector3 move, float slopePenatly, float xMargin, float zMargin) 
        {                        
            Vector3 workingMove = move;
            // Clamps the target position into bounds, slows the move when it runs uphill while on
            // the ground, and writes any change back through move. The returned height is the
            // ground under the final position.
            Vector3 newPosition = currentSphere.Center + workingMove;
            float height = 0;
            float xSlopePenatly = 0;
            float zSlopePenatly = 0;

            //test to see if its in bounds
            //
            //PlaceInBounds adjusts the newPosition if it is out of bounds
            if (PlaceInBounds(ref newPosition, xMargin, zMargin))
            {
                //adjust workingMove to the new Location.
                workingMove = newPosition - currentSphere.Center;
            }

            float xSlope = 0;
            float zSlope = 0;            
            height = FindGroundHeight(newPosition, ref xSlope, ref zSlope);
            
            // The slope penalty only applies when the sphere's bottom after the move is at or
            // below the ground.
            if (currentSphere.Center.Y - currentSphere.Radius + move.Y <= height)
            {
                if ((xSlope > 0 && workingMove.X > 0) || (xSlope < 0 && workingMove.X < 0))
                {
                    // Slope is height change per grid unit along X, so matching signs of slope and
                    // move mean moving uphill. Example: xSlope 1.5 gives 0.5; with slopePenatly
                    // 0.6 the factor is 0.3, and move.X 0.2 becomes 0.14. Slopes steeper than 3
                    // apply slopePenatly in full.
                    xSlopePenatly = Math.Abs(xSlope) / 3;
                    xSlopePenatly = xSlopePenatly > 1 ? slopePenatly : xSlopePenatly * slopePenatly;
                    workingMove.X = workingMove.X * (1 - xSlopePenatly);
                }
                if ((zSlope > 0 && workingMove.Z > 0) || (zSlope < 0 && workingMove.Z < 0))
                {
                    zSlopePenatly = Math.Abs(zSlope) / 3;
                    zSlopePenatly = zSlopePenatly > 1 ? slopePenatly : zSlopePenatly * slopePenatly;
                    workingMove.Z = workingMove.Z * (1 - zSlopePenatly);
                }
                    
            }
            
            //re find the height because the move changed 
            if (move != workingMove)
            {                
                // The ground is sampled again because the clamp or penalty moved the end position
                // away from the first sample.
                move = workingMove;
                newPosition = currentSphere.Center + workingMove;

                height = FindGroundHeight(newPosition);
                
            }   

            return height;
        }
        /// <summary>
        /// Tests to see if a position is in bounds
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public bool InBounds(Vector3 position, float xMargin, float zMargin)
        {
            // Margins shrink the allowed range on both sides; the edges themselves count as in
            // bounds.
            if (position.X >= 0 + xMargin && position.X <= MapWidth - xMargin &&
                position.Z >= 0 + zMargin && position.Z <= MapLength - zMargin)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tests if a position is in bounds and adjusts position if not.
        /// and returns true if position changed.
        /// </summary>
        /// <param name="position"></param>
        /// <returns>true if position changed</returns>
        public bool PlaceInBounds(ref Vector3 position, float xMargin, float zMargin)
        {            
            // Each axis is clamped into [margin, Map size - margin] on its own, so only the
            // offending coordinate changes.
            float tempX = position.X;
            float tempZ = position.Z;
            
            if (position.X < xMargin)
            {
                position.X = xMargin;                
            }
            else if (position.X > MapWidth - xMargin)
            {
                position.X = MapWidth - xMargin;
            }
            
            if (position.Z < zMargin)
            {
                position.Z = zMargin;
            }
            else if (position.Z > MapLength - zMargin)
            {
                position.Z = MapLength - zMargin;
            }

            if (tempX != position.X || tempZ != position.Z)            
                return true;
            return false;

        }
        /// <summary>
        /// Finds the height of the a position on the terrain
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public float FindGroundHeight(Vector3 position)
        {
            // Slope outputs are computed and discarded.
            float xSlope = 0;
            float zSlope = 0; 
            return FindGroundHeight(position, ref xSlope, ref zSlope);
        }
        /// <summary>
        /// Finds the height of the a position on the terrain and also 
        /// finds the xSlope and zSlope of that position
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public float FindGroundHeight(Vector3 position, ref float xSlope, ref float zSlope)
        {
            // Height comes from the plane of the triangle under the point: start at v1's height
            // and add slope times the fraction across the cell on each axis.
            float newHeight = 0;
            xSlope = 0;
            zSlope = 0;

            float xpercent = 0f;
            float zpercent = 0f;

            int index = 0;
            int triIndex = 0;
            int triType = 0;
            Triangle workingTriangle = new Triangle();           

            workingTriangle = FindTriangle(position, out xpercent, out zpercent, out index, out triIndex, out triType);
            
            float aY = vertexArray[workingTriangle.v1].Position.Y;
            float bY = vertexArray[workingTriangle.v2].Position.Y;
            float cY = vertexArray[workingTriangle.v3].Position.Y;

            // Left triangle: X slope runs along its top edge from v3 to v2 and Z slope up the left
            // edge from v1 to v3. Example: heights a 0, b 2, c 1 at 25 percent across X and 50
            // percent across Z give 0 + 1 * 0.25 + 1 * 0.5 = 0.75.
            if (triType == 0)
            {                
                xSlope = bY - cY;
                zSlope = cY - aY;
                newHeight = aY + (xSlope * xpercent) + (zSlope * zpercent); 
            }
            else if(triType == 1)
            {                
                // Right triangle: X slope along the bottom edge from v1 to v2 and Z slope up the
                // right edge from v2 to v3; at 100 percent on both axes the result is exactly v3's
                // height.
                xSlope = bY - aY;
                zSlope = cY - bY;
                newHeight = aY + (xSlope * xpercent) + (zSlope * zpercent);
            }            
            
            return newHeight;
        }
        /// <summary>
        /// Draws the polygon that the user is interacting with
        /// </summary>
        public void DrawPolygonCursor()
        {
        }
        /// <summary>
        /// Updates the polygon that the user is manipulating
        /// </summary>
        /// <param name="polygon"></param>
        public void UpdatePolygonCursor(Polygon polygon)
        {
            // The polygon's corner indices are first mapped onto its grid cell, so the cursor
            // buffer holds real vertex indices.
            Polygon workingPoly = PositionPolygon(polygon);

            PolygonCursorTriangles.Clear();

            foreach(Triangle t in workingPoly.triangles)
            {
                PolygonCursorTriangles.Add(t);
            }

            //update the polygonCursor
            PolygonCursorIndexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, PolygonCursorTriangles.Count * 3, BufferUsage.WriteOnly);
            PolygonCursorIndexBuffer.SetData(PolygonCursorTriangles.ToArray());
        }
        /// <summary>
        /// Creates a terrain of a width and a length of paramaters passed
        /// </summary>
        /// <param name="w"></param>
        /// <param name="l"></param>
        public void CreateTerrain(int w, int l)
        {
            // GenerateTerrain fills TerrainMap without allocating it, so TerrainMap must already
            // hold at least (w - 1) * (l - 1) cells.
            width = w;
            length = l;
            MapWidth = w - 1;
            MapLength = l - 1;

            // Heights come from whatever circles are present; after either Create method clears
            // them, every vertex gets the base height 1.
            GenerateTerrain();
        }
        /// <summary>
        /// Changes the Terrain Type at a poly position
        /// </summary>
        /// <param name="polygon"></param>
        public void ChangeMovementType(Polygon polygon, MovementType type)
        {
            Polygon workingPoly = PositionPolygon(polygon);

            int currentIdx = (workingPoly.z + workingPoly.x * Terrain.MapWidth);
            TerrainType foundTerType = null;
            if(foundTerType == null)
            return;

            bool rebuildTerrain = false;
            if (TerrainMap[currentIdx][0].TerrainType != foundTerType)
            {
                TerrainMap[currentIdx][0].TerrainType = foundTerType;
                rebuildTerrain = true;
            }

            if (TerrainMap[currentIdx][1].TerrainType != foundTerType)
            {
                TerrainMap[currentIdx][1].TerrainType = foundTerType;
                rebuildTerrain = true;
            }

            if (rebuildTerrain)
                RebuildTerrain();
        }

        /// <summary>
        /// Maps a corner index (0-3) of a grid cell at x,z
        /// to the index of that vertex in the vertex array.
        /// </summary>
        /// <param name="curIdx"></param>
        /// <param name="x"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        private int GetNewVertexIdx(int curIdx, int x, int z)
        {
            // Corners 0 to 3 are (x, z), (x, z+1), (x+1, z) and (x+1, z+1). Example: width 60,
            // cell (3, 2), corner 3 gives 4 + 3 * 60 = 184. Any other value maps to vertex 0.
            int vIdx = 0;
            switch (curIdx)
            {
                case 0:
                    vIdx = x + z * width;
                    break;
                case 1:
                    vIdx = x + (z + 1) * width;
                    break;
                case 2:
                    vIdx = x + 1 + z * width;
                    break;
                case 3:
                    vIdx = x + 1 + (z + 1) * width;
                    break;
            }

            return vIdx;
        }
        /// <summary>
        /// Returns a new polygon with the same x, y and z whose triangles hold real vertex indices
        /// for cell (x, z) instead of corner numbers 0 to 3; the triangles are rewritten in the new
        /// list and not in the input polygon's list.
        /// </summary>
        public Polygon PositionPolygon(Polygon polygon)
        {
            Polygon workingPoly = new Polygon();
            workingPoly.triangles = new List<Triangle>();
            foreach (Triangle t in polygon.triangles)
            {
                Triangle tempTriangle = t;
                workingPoly.triangles.Add(tempTriangle);
            }
            workingPoly.x = polygon.x;
            workingPoly.z = polygon.z;
            workingPoly.y = polygon.y;

            int i;
            for (i = 0; i < workingPoly.triangles.Count; i++)
            {
                Triangle workingTrig = workingPoly.triangles[i];
                workingTrig.v1 = GetNewVertexIdx(workingTrig.v1, workingPoly.x, workingPoly.z);
                workingTrig.v2 = GetNewVertexIdx(workingTrig.v2, workingPoly.x, workingPoly.z);
                workingTrig.v3 = GetNewVertexIdx(workingTrig.v3, workingPoly.x, workingPoly.z);

                workingPoly.triangles[i] = workingTrig;
            }

            return workingPoly;
        }
    }
}
