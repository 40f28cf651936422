// Stands in for MGCB's EffectImporter/EffectProcessor: their compiler (mgfxc) needs Windows.
// Effects are written instead as .glfx files holding GLSL 1.20, and compiled here into
// MonoGame's MGFX byte format (OpenGL profile) for an Effect .xnb. A .glfx file is lines of
//   @param <float|bool|vector2|vector3|vector4|matrix|texture> <name> [initial values...]
//   @vertex <name>      then the GLSL of a vertex shader, up to the next @ line
//   @fragment <name>    then the GLSL of a fragment shader
//   @technique <name> <vertex shader> <fragment shader>   (one pass, named P0)
// Lines outside a shader and not starting with @ are comments. In the GLSL, parameters are
// used by name: textures become sampler2D uniforms, the others read from one vec4 array.
// Vertex attributes are declared as "attribute <type> <VertexElementUsage><index>;",
// e.g. "attribute vec3 Normal0;" or "attribute vec4 TextureCoordinate1;".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics;

namespace ContentPipeline
{
    [ContentImporter(".glfx", DisplayName = "GLSL Effect Importer", DefaultProcessor = "GlslEffectProcessor")]
    public class GlfxImporter : ContentImporter<EffectContent>
    {
        public override EffectContent Import(string filename, ContentImporterContext context) =>
            new EffectContent { EffectCode = File.ReadAllText(filename), Identity = new ContentIdentity(filename) };
    }

    [ContentProcessor(DisplayName = "GLSL Effect Processor")]
    public class GlslEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        const string Buffer = "fx_c";

        class Param { public string Name, Kind; public float[] Values; public int Slot; }
        class Shader { public string Name; public bool Vertex; public StringBuilder Code = new StringBuilder(); }

        /// <summary>
        /// The context argument is never read, so the output is the OpenGL profile whatever the
        /// build's target platform, whereas MonoGame's EffectProcessor compiles for the profile of
        /// the target platform, DirectX included.
        /// </summary>
        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            var parms = new List<Param>();
            var shaders = new List<Shader>();
            var techniques = new List<string[]>();
            Shader current = null;
            int slots = 0;

            foreach (string line in input.EffectCode.Replace("\r", "").Split('\n'))
            {
                if (!line.StartsWith("@"))
                {
                    current?.Code.AppendLine(line);
                    continue;
                }
                current = null;
                string[] t = line.Substring(1).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t[0] == "param" && t.Length >= 3)
                {
                    var p = new Param { Name = t[2], Kind = t[1], Slot = slots };
                    int size = Size(p.Kind);
                    if (size < 0) throw Error(input, "Unknown parameter type: " + line);
                    p.Values = new float[size];
                    for (int i = 3; i < t.Length && i - 3 < size; i++)
                        p.Values[i - 3] = float.Parse(t[i], CultureInfo.InvariantCulture);
                    if (p.Kind != "texture") slots += (size + 3) / 4;
                    parms.Add(p);
                }
                else if ((t[0] == "vertex" || t[0] == "fragment") && t.Length == 2)
                    shaders.Add(current = new Shader { Name = t[1], Vertex = t[0] == "vertex" });
                else if (t[0] == "technique" && t.Length == 4)
                    techniques.Add(t);
                else
                    throw Error(input, "Cannot read line: " + line);
            }
            if (techniques.Count == 0) throw Error(input, "No @technique.");

            var body = new MemoryStream();
            var w = new BinaryWriter(body);

            var values = parms.Where(p => p.Kind != "texture").ToList();
            w.Write(values.Count > 0 ? 1 : 0);
            if (values.Count > 0)
            {
                w.Write(Buffer);
                w.Write((short)(slots * 16));
                w.Write(values.Count);
                foreach (Param p in values)
                {
                    w.Write(parms.IndexOf(p));
                    w.Write((ushort)(p.Slot * 16));
                }
            }

            w.Write(shaders.Count);
            foreach (Shader s in shaders)
            {
                string code = s.Code.ToString();
                var used = parms.Where(p => Regex.IsMatch(code, @"\b" + p.Name + @"\b")).ToList();
                var samplers = used.Where(p => p.Kind == "texture").ToList();
                bool usesBuffer = used.Any(p => p.Kind != "texture");

                var glsl = new StringBuilder("#version 120\n");
                if (usesBuffer)
                {
                    glsl.Append("uniform vec4 " + Buffer + "[" + slots + "];\n");
                    foreach (Param p in values)
                        glsl.Append("#define " + p.Name + " " + Read(p) + "\n");
                }
                foreach (Param p in samplers)
                    glsl.Append("uniform sampler2D " + p.Name + ";\n");
                if (s.Vertex)
                {
                    // MonoGame sets posFixup to turn the result into OpenGL's screen space.
                    glsl.Append("uniform vec4 posFixup;\n");
                    glsl.Append(new Regex(@"\bvoid\s+main\s*\(").Replace(code, "void fx_main(", 1));
                    glsl.Append("void main() { fx_main(); gl_Position.y = gl_Position.y * posFixup.y;" +
                        " gl_Position.xy += posFixup.zw * gl_Position.ww; gl_Position.z = gl_Position.z * 2.0 - gl_Position.w; }\n");
                }
                else
                    glsl.Append(code);

                w.Write(s.Vertex);
                byte[] text = Encoding.UTF8.GetBytes(glsl.ToString());
                w.Write(text.Length);
                w.Write(text);

                w.Write((byte)samplers.Count);
                for (int i = 0; i < samplers.Count; i++)
                {
                    w.Write((byte)0);          // 2D
                    w.Write((byte)i);          // texture slot
                    w.Write((byte)i);          // sampler slot
                    w.Write(false);            // no sampler state of its own
                    w.Write(samplers[i].Name);
                    w.Write((byte)parms.IndexOf(samplers[i]));
                }
                w.Write((byte)(usesBuffer ? 1 : 0));
                if (usesBuffer) w.Write((byte)0);

                var attributes = s.Vertex
                    ? Regex.Matches(code, @"\battribute\s+\w+\s+([A-Za-z]+)(\d+)\s*;").Cast<Match>().ToList()
                    : new List<Match>();
                w.Write((byte)attributes.Count);
                foreach (Match a in attributes)
                {
                    if (!Enum.TryParse(a.Groups[1].Value, out VertexElementUsage usage))
                        throw Error(input, "Attribute not named after a VertexElementUsage: " + a.Value);
                    w.Write(a.Groups[1].Value + a.Groups[2].Value);
                    w.Write((byte)usage);
                    w.Write(byte.Parse(a.Groups[2].Value));
                    w.Write((short)0);
                }
            }

            w.Write(parms.Count);
            foreach (Param p in parms)
            {
                int n = p.Values.Length;
                w.Write((byte)(p.Kind == "texture" ? EffectParameterClass.Object : p.Kind == "matrix" ? EffectParameterClass.Matrix
                    : n > 1 ? EffectParameterClass.Vector : EffectParameterClass.Scalar));
                w.Write((byte)(p.Kind == "texture" ? EffectParameterType.Texture2D
                    : p.Kind == "bool" ? EffectParameterType.Bool : EffectParameterType.Single));
                w.Write(p.Name);
                w.Write("");                   // semantic
                w.Write(0);                    // annotations
                w.Write((byte)(p.Kind == "matrix" ? 4 : n > 0 ? 1 : 0));
                w.Write((byte)(p.Kind == "matrix" ? 4 : n));
                // A .glfx parameter can't be an array or a struct, unlike an HLSL effect
                // parameter, so the element and member counts written here are always zero.
                w.Write(0);                    // elements
                w.Write(0);                    // struct members
                foreach (float v in p.Values) w.Write(v);
            }

            w.Write(techniques.Count);
            foreach (string[] t in techniques)
            {
                w.Write(t[1]);
                w.Write(0);                    // annotations
                w.Write(1);                    // passes
                w.Write("P0");
                w.Write(0);                    // annotations
                w.Write(ShaderIndex(input, shaders, t[2], true));
                w.Write(ShaderIndex(input, shaders, t[3], false));
                w.Write(false); w.Write(false); w.Write(false); // no blend, depth or rasterizer state
            }
            w.Write(Encoding.ASCII.GetBytes("MGFX"));
            w.Flush();

            byte[] rest = body.ToArray();
            uint key = 2166136261;                 // FNV-1a of everything after the key
            foreach (byte b in rest) key = (key ^ b) * 16777619;

            var result = new MemoryStream();
            var h = new BinaryWriter(result);
            h.Write(Encoding.ASCII.GetBytes("MGFX"));
            h.Write((byte)10);                      // format version
            h.Write((byte)0);                       // OpenGL profile
            h.Write((int)key);
            h.Write(rest);
            h.Flush();
            return new CompiledEffectContent(result.ToArray());
        }

        /// <summary>
        /// Only these kinds are accepted: an int parameter or a cube or 3D texture, which
        /// MonoGame's HLSL effects allow, gives -1 and so an error.
        /// </summary>
        static int Size(string kind) => kind switch
        {
            "float" or "bool" => 1, "vector2" => 2, "vector3" => 3, "vector4" => 4,
            "matrix" => 16, "texture" => 0, _ => -1
        };

        // How GLSL reads a parameter out of the vec4 array (matrices arrive transposed, so
        // "v * m" multiplies as XNA does).
        static string Read(Param p)
        {
            string c = Buffer + "[" + p.Slot + "]";
            return p.Kind switch
            {
                "matrix" => $"mat4({c}, {Buffer}[{p.Slot + 1}], {Buffer}[{p.Slot + 2}], {Buffer}[{p.Slot + 3}])",
                "bool" => $"({c}.x != 0.0)",
                "float" => c + ".x",
                "vector2" => c + ".xy",
                "vector3" => c + ".xyz",
                _ => c
            };
        }

        static int ShaderIndex(EffectContent input, List<Shader> shaders, string name, bool vertex)
        {
            int i = shaders.FindIndex(s => s.Name == name && s.Vertex == vertex);
            if (i < 0) throw Error(input, "No " + (vertex ? "@vertex " : "@fragment ") + name);
            return i;
        }

        static InvalidContentException Error(EffectContent input, string message) =>
            new InvalidContentException(message, input.Identity);
    }
}
