// Stand-in for the Unity engine's scene objects: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with only the members the game's scripts and the start call.
// Left out: rendering, layers, scale, a turned parent (a child's position is its parent's plus
// its local position), OnEnable/OnDisable and the other messages the scripts don't use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

  public class Object {
    public string name;
    internal bool destroyed;

    // False for null and for a destroyed object.
    public static implicit operator bool(Object o) {
      return o != null && !o.destroyed;
    }

    public static T Instantiate<T>(T original) where T : Object {
      return Instantiate(original, null);
    }

    // Copies the object with its children and components into the scene; the copy keeps its
    // local position under the parent. Fields that point inside the original point at the copies.
    public static T Instantiate<T>(T original, Transform parent) where T : Object {
      var copies = new Dictionary<Object, Object>();
      GameObject copy = copyTree(original as GameObject, copies);
      foreach (Component c in copies.Values.OfType<MonoBehaviour>()) {
        foreach (var f in c.GetType().GetFields(Host.MEMBERS)) {
          object v = f.GetValue(c);
          if (v is Object o && copies.ContainsKey(o)) {
            f.SetValue(c, copies[o]);
          } else if (v is Object[] a) {
            var b = (Object[]) a.Clone();
            for (int i = 0; i < b.Length; i++) {
              if (b[i] != null && copies.ContainsKey(b[i])) {
                b[i] = copies[b[i]];
              }
            }
            f.SetValue(c, b);
          }
        }
      }
      copy.transform.attach(parent);
      foreach (var g in copies.Values.OfType<GameObject>()) {
        Host.objects.Add(g);
      }
      return (T) (Object) copy;
    }

    static GameObject copyTree(GameObject g, Dictionary<Object, Object> copies) {
      var copy = new GameObject(g.name, false);
      copy.tag = g.tag;
      copy.active = g.active;
      copy.transform.localPosition = g.transform.localPosition;
      copy.transform.localEulerAngles = g.transform.localEulerAngles;
      copies[g] = copy;
      copies[g.transform] = copy.transform;
      foreach (var c in g.components.Skip(1)) {
        var k = (Component) c.MemberwiseClone();
        k.gameObject = copy;
        if (k is MonoBehaviour m) {
          m.awoken = m.started = false;
        }
        copy.components.Add(k);
        copies[c] = k;
      }
      foreach (var child in g.transform.children) {
        copyTree(child.gameObject, copies).transform.attach(copy.transform);
      }
      return copy;
    }

    // Removed at the end of the frame.
    public static void Destroy(Object obj) {
      Host.doomed.Add(obj);
    }

    public static void DestroyImmediate(Object obj) {
      Host.destroy(obj);
    }

    public static void DontDestroyOnLoad(Object target) {
      GameObject g = target as GameObject ?? (target as Component)?.gameObject;
      if (g != null) {
        g.root().kept = true;
      }
    }

    public static T FindObjectOfType<T>() where T : Object {
      return Host.active<T>().FirstOrDefault();
    }
  }

  public class GameObject : Object {
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new List<Component>();
    internal bool active = true;
    internal bool kept;

    public GameObject(string name) : this(name, true) {
    }

    internal GameObject(string name, bool inScene) {
      this.name = name;
      transform = AddComponent<Transform>();
      if (inScene) {
        Host.objects.Add(this);
      }
    }

    public bool activeInHierarchy {
      get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public void SetActive(bool value) {
      active = value;
    }

    public T AddComponent<T>() where T : Component, new() {
      var c = new T();
      c.gameObject = this;
      components.Add(c);
      return c;
    }

    public T GetComponent<T>() {
      return components.OfType<T>().FirstOrDefault();
    }

    // Looks at this object, then its children depth first, active or not.
    public T GetComponentInChildren<T>() {
      T found = GetComponent<T>();
      foreach (var child in transform.children) {
        if (found != null) {
          break;
        }
        found = child.gameObject.GetComponentInChildren<T>();
      }
      return found;
    }

    // Calls the method of that name on each behaviour of this object, whatever its access.
    public void SendMessage(string methodName, object value) {
      foreach (var b in components.OfType<MonoBehaviour>().ToList()) {
        Host.send(b, methodName, value);
      }
    }

    public static GameObject[] FindGameObjectsWithTag(string tag) {
      return Host.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    internal GameObject root() {
      return transform.parent == null ? this : transform.parent.gameObject.root();
    }
  }

  public class Component : Object {
    public GameObject gameObject;

    public Transform transform {
      get { return gameObject.transform; }
    }

    public string tag {
      get { return gameObject.tag; }
    }

    public T GetComponent<T>() {
      return gameObject.GetComponent<T>();
    }
  }

  public class Behaviour : Component {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour {
    internal bool awoken, started;

    // Runs the routine up to its first yield now, the rest in later frames.
    public void StartCoroutine(IEnumerator routine) {
      Host.startCoroutine(this, routine);
    }
  }

  public class Transform : Component {
    public Vector3 localPosition;
    public Vector3 localEulerAngles;
    Transform parentTransform;
    internal List<Transform> children = new List<Transform>();

    public Vector3 position {
      get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
      set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
    }

    // No parent in the game is turned, so the world angles are the local ones.
    public Vector3 eulerAngles {
      get { return localEulerAngles; }
    }

    // Keeps the world position, as Unity does.
    public Transform parent {
      get { return parentTransform; }
      set {
        Vector3 p = position;
        attach(value);
        position = p;
      }
    }

    public int childCount {
      get { return children.Count; }
    }

    public Transform GetChild(int index) {
      return children[index];
    }

    internal void attach(Transform p) {
      parentTransform?.children.Remove(this);
      parentTransform = p;
      p?.children.Add(this);
    }

    // Turned about z, then x, then y by the object's angles.
    public Vector3 TransformDirection(Vector3 direction) {
      Vector3 a = localEulerAngles;
      return turn(turn(turn(direction, a.z, 2), a.x, 0), a.y, 1);
    }

    public Vector3 InverseTransformDirection(Vector3 direction) {
      Vector3 a = localEulerAngles;
      return turn(turn(turn(direction, -a.y, 1), -a.x, 0), -a.z, 2);
    }

    static Vector3 turn(Vector3 v, float degrees, int axis) {
      float r = degrees * MathF.PI / 180;
      float c = MathF.Cos(r), s = MathF.Sin(r);
      if (axis == 0) {
        return new Vector3(v.x, v.y * c - v.z * s, v.y * s + v.z * c);
      } else if (axis == 1) {
        return new Vector3(v.x * c + v.z * s, v.y, -v.x * s + v.z * c);
      }
      return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }
  }
}
