// A plain stand-in for the Unity engine, written from this project's callers: box colliders on
// live objects, rays and overlaps, and a camera that looks straight down on the board.
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;
    }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        public override Bounds bounds => new Bounds { center = transform.position, extents = size * 0.5f };
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        static Collider[] Colliders() => Object.FindObjectsOfType<Collider>();

        // the nearest collider that the ray enters within maxDistance; one holding the origin is not hit
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (Collider collider in Colliders())
            {
                Bounds box = collider.bounds;
                float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float low = box.center[axis] - box.extents[axis] - origin[axis];
                    float high = box.center[axis] + box.extents[axis] - origin[axis];
                    if (direction[axis] == 0)
                    {
                        if (low >= 0 || high <= 0)
                        {
                            leave = float.NegativeInfinity;
                        }
                        continue;
                    }
                    float a = low / direction[axis], b = high / direction[axis];
                    enter = System.Math.Max(enter, System.Math.Min(a, b));
                    leave = System.Math.Min(leave, System.Math.Max(a, b));
                }
                if (enter > 0 && enter <= leave && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);

        // every collider whose box overlaps the box around center
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            return Colliders().Where(collider =>
            {
                Bounds box = collider.bounds;
                return Enumerable.Range(0, 3).All(axis => System.Math.Abs(box.center[axis] - center[axis]) < box.extents[axis] + halfExtents[axis]);
            }).ToArray();
        }
    }

    public class Camera : Behaviour
    {
        // the live camera tagged "MainCamera"
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.tag == "MainCamera");

        // the screen is a top-down view: point (x, y) lies over world (x, z = y)
        internal static Ray Down(Vector3 point) => new Ray(new Vector3(point.x, 1000, point.y), -Vector3.up);

        public Ray ScreenPointToRay(Vector3 pos) => Down(pos);
    }
}
