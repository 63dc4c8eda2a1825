// Stand-in for the Unity engine's math, camera and physics types, with only the members the game's
// scripts and the start call. Left out: physics simulation (contacts come from the host), layers,
// triggers, colliders other than an axis-aligned box, and projection: a "screen point" is the world
// point under the pointer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine {

  public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static Vector3 zero {
      get { return new Vector3(0, 0, 0); }
    }

    public static Vector3 down {
      get { return new Vector3(0, -1, 0); }
    }

    public float sqrMagnitude {
      get { return x * x + y * y + z * z; }
    }

    public float magnitude {
      get { return MathF.Sqrt(sqrMagnitude); }
    }

    public void Normalize() {
      float m = magnitude;
      this = m > 1e-5f ? this / m : zero;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) {
      return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b) {
      return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static Vector3 operator -(Vector3 a) {
      return new Vector3(-a.x, -a.y, -a.z);
    }

    public static Vector3 operator *(Vector3 a, float d) {
      return new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static Vector3 operator /(Vector3 a, float d) {
      return new Vector3(a.x / d, a.y / d, a.z / d);
    }

    public override string ToString() {
      return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x + 0f, y + 0f, z + 0f);
    }
  }

  public static class Mathf {
    public static float Abs(float f) {
      return Math.Abs(f);
    }

    public static float Round(float f) {
      return MathF.Round(f);
    }
  }

  public static class Random {
    static System.Random random = new System.Random();

    public static float Range(float minInclusive, float maxInclusive) {
      // NextDouble never reaches 1, so this stub never returns maxInclusive, unlike Unity, whose
      // float Range can return the maximum.
      return minInclusive + (float) random.NextDouble() * (maxInclusive - minInclusive);
    }
  }

  public struct Color {
    /// <summary>
    /// Color has no components in this stub, so green is an empty default value rather than Unity's
    /// opaque green.
    /// </summary>
    public static Color green;
  }

  public struct Ray {
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) {
      this.origin = origin;
      direction.Normalize();
      this.direction = direction;
    }
  }

  public struct RaycastHit {
    public Collider collider;
    public Vector3 point;
    public float distance;

    public Transform transform {
      get { return collider.transform; }
    }
  }

  public enum QueryTriggerInteraction { Collide }

  public enum ForceMode { Impulse }

  public class Collider : Component {
  }

  public class BoxCollider : Collider {
    public Vector3 size = new Vector3(1, 1, 1);
  }

  public class Rigidbody : Component {
    public Vector3 velocity;

    // A body of mass 1: an impulse adds to its velocity.
    public void AddForce(Vector3 force, ForceMode mode) {
      velocity += force;
    }
  }

  public class Collision {
    public Rigidbody rigidbody;

    public Collision(Rigidbody rigidbody) {
      this.rigidbody = rigidbody;
    }
  }

  public class Camera : Behaviour {
    public static Camera main {
      get { return Host.active<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
    }

    // The ray from the camera through the world point under the pointer.
    public Ray ScreenPointToRay(Vector3 pos) {
      return new Ray(transform.position, pos - transform.position);
    }
  }

  public static class Physics {
    // The nearest hit.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) {
      RaycastHit[] hits = RaycastAll(ray, maxDistance);
      hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
      return hits.Length > 0;
    }

    // Every active box the ray meets within maxDistance.
    public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) {
      var hits = new List<RaycastHit>();
      foreach (var box in Host.active<BoxCollider>()) {
        Vector3 lo = box.transform.position - box.size / 2, hi = box.transform.position + box.size / 2;
        // Because near starts at 0, a ray that starts inside a box hits it at distance 0. Unity's
        // Raycast does not report a collider the ray starts inside.
        float near = 0, far = maxDistance;
        for (int i = 0; i < 3 && near <= far; i++) {
          float o = axis(ray.origin, i), d = axis(ray.direction, i);
          if (Math.Abs(d) < 1e-6f) {
            if (o < axis(lo, i) || o > axis(hi, i)) {
              far = -1;
            }
          } else {
            float t1 = (axis(lo, i) - o) / d, t2 = (axis(hi, i) - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
          }
        }
        if (near <= far) {
          hits.Add(new RaycastHit { collider = box, point = ray.origin + ray.direction * near, distance = near });
        }
      }
      return hits.ToArray();
    }

    static float axis(Vector3 v, int i) {
      return i == 0 ? v.x : i == 1 ? v.y : v.z;
    }
  }
}
