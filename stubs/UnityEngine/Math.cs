// Stand-in for the Unity engine, not Unity itself: vectors, rotations carried as euler angles,
// colours and rectangles.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Max(0, Math.Min(1, t));

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", x, y, z);
    }

    /// <summary>
    /// Carries euler angles; Lerp and Angle work on the rotation they stand for, turned about z,
    /// then x, then y, as in Unity.
    /// </summary>
    public struct Quaternion
    {
        /// <summary>
        /// Unity's Quaternion stores x, y, z and w. This one keeps the euler angles it was made
        /// from, unwrapped, so Euler(370, 0, 0).eulerAngles reads back 370 where Unity would give
        /// 10.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };

        /// <summary>The angle in degrees between two rotations.</summary>
        public static float Angle(Quaternion a, Quaternion b) => (float)(Math.Acos(Math.Min(1, Math.Abs(Dot(a.Parts(), b.Parts())))) * 360 / Math.PI);

        /// <summary>Blends the two rotations' quaternions along the shorter way, then normalizes.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            double[] p = a.Parts(), q = b.Parts(), r = new double[4];
            double s = Math.Max(0, Math.Min(1, t)) * (Dot(p, q) < 0 ? -1 : 1), length = 0;
            for (int i = 0; i < 4; i++)
            {
                r[i] = p[i] * (1 - Math.Abs(s)) + q[i] * s;
                length += r[i] * r[i];
            }
            double x = r[0], y = r[1], z = r[2], w = r[3], toDegrees = 180 / Math.PI;
            return Euler(new Vector3(
                (float)(Math.Asin(Math.Max(-1, Math.Min(1, 2 * (w * x - y * z) / length))) * toDegrees),
                (float)(Math.Atan2(2 * (x * z + w * y), length - 2 * (x * x + y * y)) * toDegrees),
                (float)(Math.Atan2(2 * (x * y + w * z), length - 2 * (x * x + z * z)) * toDegrees)));
        }

        /// <summary>Each angle brought within 0 to 360.</summary>
        internal static Vector3 Wrap(Vector3 e) => new Vector3(((e.x % 360) + 360) % 360, ((e.y % 360) + 360) % 360, ((e.z % 360) + 360) % 360);

        private static double Dot(double[] p, double[] q) => p[0] * q[0] + p[1] * q[1] + p[2] * q[2] + p[3] * q[3];

        /// <summary>x, y, z, w of the rotation about z, then x, then y.</summary>
        private double[] Parts()
        {
            double r = Math.PI / 360;
            double sx = Math.Sin(eulerAngles.x * r), cx = Math.Cos(eulerAngles.x * r), sy = Math.Sin(eulerAngles.y * r);
            double cy = Math.Cos(eulerAngles.y * r), sz = Math.Sin(eulerAngles.z * r), cz = Math.Cos(eulerAngles.z * r);
            return new[] { cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0}, y:{1}, width:{2}, height:{3})", x, y, width, height);
    }
}
