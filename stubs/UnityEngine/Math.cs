// A plain stand-in for the Unity engine, written from this project's callers: vectors, angles,
// colours and the small enums that the scripts use.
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

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this / magnitude : this;

        // the coordinate by axis: 0 x, 1 y, 2 z
        public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

        public void Normalize()
        {
            this = normalized;
        }

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static Vector3 operator /(Vector3 a, float k) => new Vector3(a.x / k, a.y / k, a.z / k);

        public override string ToString() => "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")";
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static float Distance(Vector2 a, Vector2 b) => new Vector3(a.x - b.x, a.y - b.y, 0).magnitude;
    }

    // holds the Euler angles that it was made from
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        /// <summary>
        /// Unity turns these angles into a rotation and reads them back within 0 to 360; this stub
        /// returns them as given, so -90 stays -90.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Floor(float f) => (float)System.Math.Floor(f);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color magenta => new Color(1, 0, 1, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public enum Space
    {
        World,
        Self
    }

    public enum KeyCode
    {
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }
}
