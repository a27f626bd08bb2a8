// Stand-in for the Unity engine, which can't run here: no renderer, GL only keeps the lines drawn.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color cyan { get { return new Color(0, 1, 1); } }
        public static Color magenta { get { return new Color(1, 0, 1); } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it can't
        /// find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>
        /// Always true and draws nothing, with the pass ignored.
        /// </summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }

    /// <summary>
    /// Each pair of vertices between Begin(LINES) and End is kept as a line with the colour then
    /// set, in Lines, for a caller to read and clear.
    /// </summary>
    public static class GL
    {
        public const int LINES = 1;

        public static readonly List<(Vector3 from, Vector3 to, Color color)> Lines = new List<(Vector3, Vector3, Color)>();

        static bool drawing;
        static Color color;
        static Vector3? lineStart;

        public static void PushMatrix() { }
        public static void PopMatrix() { }

        public static void Begin(int mode)
        {
            drawing = mode == LINES;
            lineStart = null;
        }

        public static void End()
        {
            drawing = false;
        }

        public static void Color(Color c)
        {
            color = c;
        }

        public static void Vertex(Vector3 v)
        {
            if (!drawing)
            {
                return;
            }
            if (lineStart == null)
            {
                lineStart = v;
            }
            else
            {
                Lines.Add((lineStart.Value, v, color));
                lineStart = null;
            }
        }
    }
}
