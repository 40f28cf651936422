// Stands in for MGCB's own model importers (FBX/X/OBJ through Assimp): their native Assimp
// library needs glibc 2.38, which these machines lack. This reads a plain Wavefront .obj
// (v, vt, vn and f lines; other lines are skipped) into one mesh with a white BasicMaterial,
// for the standard ModelProcessor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;

namespace ContentPipeline
{
    [ContentImporter(".obj", DisplayName = "OBJ Importer (plain)", DefaultProcessor = "ModelProcessor")]
    public class ObjImporter : ContentImporter<NodeContent>
    {
        public override NodeContent Import(string filename, ContentImporterContext context)
        {
            var id = new ContentIdentity(filename);
            var positions = new List<Vector3>();
            var uvs = new List<Vector2>();
            var normals = new List<Vector3>();
            var faces = new List<int[][]>(); // per face, per corner: position, uv, normal (0-based, -1 = none)

            foreach (string raw in File.ReadAllLines(filename))
            {
                string[] t = raw.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0) continue;
                switch (t[0])
                {
                    case "v": positions.Add(new Vector3(F(t[1]), F(t[2]), F(t[3]))); break;
                    case "vt": uvs.Add(new Vector2(F(t[1]), 1 - F(t[2]))); break;
                    case "vn": normals.Add(new Vector3(F(t[1]), F(t[2]), F(t[3]))); break;
                    case "f":
                        var face = new int[t.Length - 1][];
                        for (int i = 1; i < t.Length; i++)
                        {
                            string[] p = t[i].Split('/');
                            face[i - 1] = new[] {
                                Index(p, 0, positions.Count), Index(p, 1, uvs.Count), Index(p, 2, normals.Count) };
                        }
                        faces.Add(face);
                        break;
                }
            }
            if (faces.Count == 0)
                throw new InvalidContentException("The .obj file has no faces.", id);

            bool hasUv = uvs.Count > 0 && faces.TrueForAll(f => Array.TrueForAll(f, c => c[1] >= 0));
            bool hasNormal = normals.Count > 0 && faces.TrueForAll(f => Array.TrueForAll(f, c => c[2] >= 0));

            string name = Path.GetFileNameWithoutExtension(filename);
            MeshBuilder builder = MeshBuilder.StartMesh(name);
            foreach (Vector3 p in positions)
                builder.CreatePosition(p);
            builder.SetMaterial(new BasicMaterialContent { DiffuseColor = Vector3.One, Identity = id });
            int uvChannel = hasUv ? builder.CreateVertexChannel<Vector2>(VertexChannelNames.TextureCoordinate(0)) : -1;
            int normalChannel = hasNormal ? builder.CreateVertexChannel<Vector3>(VertexChannelNames.Normal(0)) : -1;

            foreach (int[][] face in faces)
            {
                // A fan of triangles; corners go in reverse because .obj faces are counter-clockwise
                // and XNA's front faces are clockwise.
                for (int i = 1; i + 1 < face.Length; i++)
                {
                    foreach (int[] c in new[] { face[0], face[i + 1], face[i] })
                    {
                        if (hasUv) builder.SetVertexChannelData(uvChannel, uvs[c[1]]);
                        if (hasNormal) builder.SetVertexChannelData(normalChannel, normals[c[2]]);
                        builder.AddTriangleVertex(c[0]);
                    }
                }
            }

            MeshContent mesh = builder.FinishMesh();
            mesh.Identity = id;
            if (!hasNormal)
                MeshHelper.CalculateNormals(mesh, true);

            var root = new NodeContent { Name = name + "Root", Identity = id };
            root.Children.Add(mesh);
            return root;
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // .obj indices are 1-based; negative ones count back from the end of the list so far.
        static int Index(string[] parts, int i, int count)
        {
            if (i >= parts.Length || parts[i].Length == 0) return -1;
            int n = int.Parse(parts[i], CultureInfo.InvariantCulture);
            return n < 0 ? count + n : n - 1;
        }
    }
}
