// Plain stand-in for the Unity engine: vectors, rotations, colours and maths. Not Unity's code.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }

        /// <summary>
        /// A zero vector normalises to NaN components here, whereas Unity returns zero for any
        /// vector shorter than 1e-5.
        /// </summary>
        public Vector3 normalized { get { return From(N.Vector3.Normalize(To())); } }
        internal float magnitude { get { return To().Length(); } }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return From(N.Vector3.Lerp(a.To(), b.To(), Mathf.Clamp01(t)));
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            return toTarget.magnitude <= maxDistanceDelta ? target : current + toTarget.normalized * maxDistanceDelta;
        }

        internal static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return From(a.To() * b.To());
        }

        internal N.Vector3 To() { return new N.Vector3(x, y, z); }
        internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return From(a.To() + b.To()); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return From(a.To() - b.To()); }
        public static Vector3 operator -(Vector3 a) { return From(-a.To()); }
        public static Vector3 operator *(Vector3 a, float d) { return From(a.To() * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && this == v; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
    }

    /// <summary>
    /// A rotation; the work is handed on to System.Numerics.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        N.Quaternion To() { return new N.Quaternion(x, y, z, w); }
        static Quaternion From(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

        /// <summary>
        /// The rotation that turns forward (0, 0, 1) to the given direction, with up kept upwards.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            // A zero forward vector gives NaN here, whereas Unity returns the identity rotation.
            N.Vector3 z = N.Vector3.Normalize(forward.To());
            N.Vector3 up = Math.Abs(z.Y) > 0.9999f ? N.Vector3.UnitZ : N.Vector3.UnitY;
            N.Vector3 x = N.Vector3.Normalize(N.Vector3.Cross(up, z));
            N.Vector3 y = N.Vector3.Cross(z, x);
            N.Matrix4x4 m = new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1);
            return From(N.Quaternion.CreateFromRotationMatrix(m));
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            float r = MathF.PI / 180;
            return From(N.Quaternion.CreateFromYawPitchRoll(y * r, x * r, z * r));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return From(N.Quaternion.Inverse(q.To()));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return From(N.Quaternion.Slerp(a.To(), b.To(), Mathf.Clamp01(t)));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return From(a.To() * b.To()); }
        public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.From(N.Vector3.Transform(v.To(), q.To())); }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
        /// <summary>
        /// Channels are compared exactly here, whereas Unity's Color equality allows a tiny
        /// tolerance.
        /// </summary>
        public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object other) { return other is Color c && this == c; }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }

        public override string ToString() { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
    }

    public struct LayerMask
    {
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
        public static float Clamp01(float value) { return Math.Clamp(value, 0, 1); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        }
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed of 0 gives the same numbers on every run, whereas Unity seeds differently
        /// at each start.
        /// </summary>
        static System.Random random = new System.Random(0);

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>
        /// The maximum is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        /// <summary>
        /// The maximum is included.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)(random.Next() / (double)(int.MaxValue - 1)) * (max - min);
        }
    }
}
