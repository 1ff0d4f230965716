// Stands in for Unity's math and input types: Vector3, Vector2, Quaternion, Color, Mathf, Random, Time, Input, KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        // Returns exactly target once it is within maxDistanceDelta.
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0f ? target : current + d * (maxDistanceDelta / m);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        // As in Unity, every run is seeded anew.
        internal static void Reset() { s_Rng = new System.Random(); }
        // The upper bound is exclusive.
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
    }

    /// <summary>
    /// Here deltaTime stays at whatever value is set, while in Unity it is the measured length of
    /// the last frame and changes from frame to frame.
    /// </summary>
    public static class Time
    {
        // A fixed step; the host may change it (EngineHost.DeltaTime).
        public static float deltaTime { get; internal set; } = 1f / 30f;
    }

    public enum KeyCode { Escape }

    /// <summary>
    /// Key state comes only from the host's Press calls and never from a keyboard. A key pressed
    /// before NewFrame reads as down for that whole frame and is cleared at the next NewFrame.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();

        // True during the frame that follows the host's key press.
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        internal static void Press(KeyCode key) { s_Pressed.Add(key); }

        internal static void NewFrame()
        {
            s_Down = s_Pressed;
            s_Pressed = new HashSet<KeyCode>();
        }

        internal static void Reset() { s_Pressed.Clear(); s_Down.Clear(); }
    }
}
