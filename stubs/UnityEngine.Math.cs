// Stand-in for the Unity engine's vector and rotation types: the engine's conventions (left-handed,
// Euler angles applied Z, then X, then Y, read back in 0..360), with System.Numerics doing the
// quaternion work.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        // Equal when closer than 1e-5, as the engine compares.
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
        }

        /// <summary>
        /// Unity's Vector3.Scale is public; here it is internal, so only this assembly can call it.
        /// </summary>
        internal static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        internal static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
        }

        internal Numerics.Vector3 ToNumerics()
        {
            return new Numerics.Vector3(x, y, z);
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// The rotation is held as a private System.Numerics quaternion, so the x, y, z and w
        /// fields that Unity's Quaternion exposes do not exist in this stub.
        /// </summary>
        private readonly Numerics.Quaternion value;

        private Quaternion(Numerics.Quaternion value)
        {
            this.value = value;
        }

        public static Quaternion identity { get { return new Quaternion(Numerics.Quaternion.Identity); } }

        /// <summary>Rotates z degrees about Z, then x about X, then y about Y.</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion(Axis(Numerics.Vector3.UnitY, euler.y) * Axis(Numerics.Vector3.UnitX, euler.x) * Axis(Numerics.Vector3.UnitZ, euler.z));
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 right = this * new Vector3(1f, 0f, 0f);
                Vector3 up = this * new Vector3(0f, 1f, 0f);
                Vector3 forward = this * new Vector3(0f, 0f, 1f);
                float x = (float)Math.Asin(Math.Clamp(-forward.y, -1f, 1f));
                if (Math.Abs(forward.y) > 0.99999f)
                {
                    // Looking straight up or down: Y and Z turn about the same axis, so Z is 0.
                    return new Vector3(Degrees(x), Degrees(Math.Atan2(-right.z, right.x)), 0f);
                }
                return new Vector3(Degrees(x), Degrees(Math.Atan2(forward.x, forward.z)), Degrees(Math.Atan2(right.y, up.y)));
            }
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(lhs.value * rhs.value);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Numerics.Vector3 rotated = Numerics.Vector3.Transform(point.ToNumerics(), rotation.value);
            return new Vector3(rotated.X, rotated.Y, rotated.Z);
        }

        internal Quaternion Inverse()
        {
            return new Quaternion(Numerics.Quaternion.Inverse(value));
        }

        private static Numerics.Quaternion Axis(Numerics.Vector3 axis, float degrees)
        {
            return Numerics.Quaternion.CreateFromAxisAngle(axis, degrees * (float)Math.PI / 180f);
        }

        private static float Degrees(double radians)
        {
            float degrees = (float)(radians * 180.0 / Math.PI) % 360f;
            return degrees < 0f ? degrees + 360f : degrees;
        }
    }
}
