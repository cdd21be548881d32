// Stands in for the Unity engine, which does not run here: the vector, rotation and colour types
// that the scripts use. The maths is real, through System.Numerics.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public static readonly Vector2 zero = new Vector2(0f, 0f);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
        public static readonly Vector3 up = new Vector3(0f, 1f, 0f);
        public static readonly Vector3 right = new Vector3(1f, 0f, 0f);
        public static readonly Vector3 forward = new Vector3(0f, 0f, 1f);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>
    /// Euler angles in degrees, applied as Unity does: z first, then x, then y.
    /// </summary>
    public struct Quaternion
    {
        System.Numerics.Quaternion value;
        public static readonly Quaternion identity = new Quaternion { value = System.Numerics.Quaternion.Identity };

        public static Quaternion Euler(float x, float y, float z)
        {
            const float rad = MathF.PI / 180f;
            return new Quaternion { value = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * rad, x * rad, z * rad) };
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            System.Numerics.Vector3 v = System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(axis.x, axis.y, axis.z));
            return new Quaternion { value = System.Numerics.Quaternion.CreateFromAxisAngle(v, angle * MathF.PI / 180f) };
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion { value = System.Numerics.Quaternion.Inverse(q.value) };
        }

        /// <summary>
        /// Each angle in [0, 360).
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                System.Numerics.Quaternion q = value;
                float x = MathF.Asin(Math.Clamp(2f * (q.W * q.X - q.Y * q.Z), -1f, 1f));
                float y = MathF.Atan2(2f * (q.X * q.Z + q.W * q.Y), 1f - 2f * (q.X * q.X + q.Y * q.Y));
                float z = MathF.Atan2(2f * (q.X * q.Y + q.W * q.Z), 1f - 2f * (q.X * q.X + q.Z * q.Z));
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        static float Degrees(float radians)
        {
            return (radians * 180f / MathF.PI + 360f) % 360f;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion { value = a.value * b.value };
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            System.Numerics.Vector3 r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), q.value);
            return new Vector3(r.X, r.Y, r.Z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static readonly Color black = new Color(0f, 0f, 0f, 1f);

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sqrt(float f) { return MathF.Sqrt(f); }
        /// <summary>
        /// Math.Clamp throws ArgumentException when min is greater than max; Unity's Mathf.Clamp
        /// does not throw in that case.
        /// </summary>
        public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
    }
}
