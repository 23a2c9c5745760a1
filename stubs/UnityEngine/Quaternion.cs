// Stand-in of Unity's Quaternion, with Unity's Euler order (z, then x, then y).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            double h = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }
        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public Vector3 eulerAngles
        {
            get
            {
                // Rotation matrix entries of R = Ry * Rx * Rz.
                double r12 = 2 * (y * z - x * w), r10 = 2 * (x * y + z * w), r11 = 1 - 2 * (x * x + z * z);
                double r02 = 2 * (x * z + y * w), r22 = 1 - 2 * (x * x + y * y);
                double r20 = 2 * (x * z - y * w), r00 = 1 - 2 * (y * y + z * z);
                double ex = Math.Asin(Math.Max(-1, Math.Min(1, -r12))), ey, ez;
                if (Math.Abs(r12) < 0.99999) { ey = Math.Atan2(r02, r22); ez = Math.Atan2(r10, r11); }
                else { ey = Math.Atan2(-r20, r00); ez = 0; }
                return new Vector3(Deg(ex), Deg(ey), Deg(ez));
            }
            set { this = Euler(value); }
        }

        static float Deg(double rad)
        {
            // Angles are rounded to four decimals, and any value above 359.9995 becomes 0, so
            // 359.9996 reads as 0. Unity returns the unrounded float angle in the range 0 to 360.
            double d = rad * 180.0 / Math.PI % 360.0;
            if (d < 0) d += 360.0;
            if (d > 359.9995) d = 0;
            return (float)(Math.Round(d, 4) + 0.0);   // no -0
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
            float cx = q.y * v.z - q.z * v.y, cy = q.z * v.x - q.x * v.z, cz = q.x * v.y - q.y * v.x;
            float dx = q.y * cz - q.z * cy, dy = q.z * cx - q.x * cz, dz = q.x * cy - q.y * cx;
            return new Vector3(v.x + 2 * (q.w * cx + dx), v.y + 2 * (q.w * cy + dy), v.z + 2 * (q.w * cz + dz));
        }

        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
    }
}
