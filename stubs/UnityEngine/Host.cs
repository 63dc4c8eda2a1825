// Stand-in for the Unity engine's player loop, scenes, input and services, with only the members
// the game's scripts and the start call. Host is the stand-in's own: the start registers its
// scene builders there, sets the input of each frame and runs the frames. Left out: real time
// (a frame is 1/60 s of game time), physics simulation, rendering, touch, the analytics service
// and a browser (events and addresses are printed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

  public static class Host {
    public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    public static bool quit;
    public static bool mouseDown, mouse, mouseUp;
    public static Vector3 mousePosition;
    public static KeyCode? keyDown;

    internal const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<Object> doomed = new List<Object>();
    internal static string pending;
    static long frames;
    static List<Routine> routines = new List<Routine>();

    class Routine {
      public MonoBehaviour owner;
      public IEnumerator steps;
      public double at;
    }

    internal static double time {
      get { return frames / 60.0; }
    }

    // One frame: a pending scene load, Awake and Start of new behaviours, Update, coroutines,
    // then what Destroy marked. The one-frame input is cleared after it.
    public static void frame() {
      frames++;
      if (pending != null) {
        string scene = pending;
        pending = null;
        foreach (var g in objects.Where(g => !g.root().kept).ToList()) {
          destroy(g);
        }
        scenes[scene]();
      }
      while (startNew()) {
      }
      foreach (var b in behaviours().Where(b => b.started).ToList()) {
        if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) {
          send(b, "Update", null);
        }
      }
      foreach (var r in routines.ToList()) {
        if (!r.owner.gameObject || !r.owner.gameObject.activeInHierarchy) {
          routines.Remove(r);
        } else if (time + 1e-9 >= r.at) {
          step(r);
        }
      }
      var marked = doomed.ToList();
      doomed.Clear();
      foreach (var o in marked) {
        destroy(o);
      }
      mouseDown = mouseUp = false;
      keyDown = null;
    }

    static bool startNew() {
      bool any = false;
      foreach (var b in behaviours().Where(b => !b.awoken && b.gameObject.activeInHierarchy).ToList()) {
        b.awoken = any = true;
        send(b, "Awake", null);
      }
      foreach (var b in behaviours().Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy).ToList()) {
        b.started = any = true;
        send(b, "Start", null);
      }
      return any;
    }

    static IEnumerable<MonoBehaviour> behaviours() {
      return objects.SelectMany(g => g.components).OfType<MonoBehaviour>();
    }

    internal static IEnumerable<T> active<T>() {
      return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>();
    }

    internal static void send(MonoBehaviour b, string message, object value) {
      MethodInfo m = b.GetType().GetMethod(message, MEMBERS);
      if (m != null) {
        try {
          m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
        } catch (TargetInvocationException e) {
          // As in Unity, an exception in a script is logged and the frame goes on.
          Debug.LogError(e.InnerException);
        }
      }
    }

    internal static void startCoroutine(MonoBehaviour owner, IEnumerator steps) {
      var r = new Routine { owner = owner, steps = steps };
      routines.Add(r);
      step(r);
    }

    static void step(Routine r) {
      if (!r.steps.MoveNext()) {
        routines.Remove(r);
      } else {
        r.at = time + (r.steps.Current is WaitForSeconds w ? w.seconds : 1 / 120.0);
      }
    }

    internal static void destroy(Object o) {
      if (!o || o is Transform) {
        return;
      }
      if (o is Component c) {
        c.gameObject.components.Remove(c);
        c.destroyed = true;
        if (c is MonoBehaviour mb && mb.awoken) {
          send(mb, "OnDestroy", null);
        }
        return;
      }
      var g = (GameObject) o;
      foreach (var child in g.transform.children.ToList()) {
        destroy(child.gameObject);
      }
      foreach (var k in g.components.ToList()) {
        destroy(k);
      }
      g.transform.destroyed = g.destroyed = true;
      g.transform.attach(null);
      objects.Remove(g);
    }

    // Takes the object and its children out of the scene, to be copied by Instantiate.
    public static GameObject prefab(GameObject g) {
      objects.Remove(g);
      foreach (var child in g.transform.children) {
        prefab(child.gameObject);
      }
      return g;
    }
  }

  public static class Input {
    public static Vector3 mousePosition {
      get { return Host.mousePosition; }
    }

    public static bool GetMouseButtonDown(int button) {
      return Host.mouseDown;
    }

    public static bool GetMouseButton(int button) {
      return Host.mouse;
    }

    public static bool GetMouseButtonUp(int button) {
      return Host.mouseUp;
    }

    public static bool GetKeyDown(KeyCode key) {
      return Host.keyDown == key;
    }
  }

  public enum KeyCode { Escape }

  public static class Time {
    public static float deltaTime = 1f / 60;
  }

  public class WaitForSeconds {
    public float seconds;

    public WaitForSeconds(float seconds) {
      this.seconds = seconds;
    }
  }

  public static class Application {
    public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "cube")).FullName;
    public static string dataPath = Directory.GetCurrentDirectory();
    public static bool isEditor;
    public static bool isPlaying = true;

    public static void Quit() {
      Host.quit = true;
    }

    public static void OpenURL(string url) {
      Console.WriteLine("open " + url);
    }
  }

  public static class Debug {
    public static void Log(object message) {
      Console.WriteLine(message);
    }

    public static void LogError(object message) {
      Console.WriteLine("Error: " + message);
    }

    // Nothing is drawn: there is no renderer.
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) {
    }
  }

  public static class Resources {
    // Every object of the scene, inactive ones too.
    public static T[] FindObjectsOfTypeAll<T>() where T : Object {
      return Host.objects.SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
    }
  }

  public class UnityException : Exception {
  }

  public class HideInInspector : Attribute {
  }
}

namespace UnityEngine.SceneManagement {
  public static class SceneManager {
    // Loaded at the start of the next frame by the builder the host registered under that name.
    public static void LoadScene(string sceneName) {
      Host.pending = sceneName;
    }
  }
}

namespace UnityEngine.Analytics {
  public static class Analytics {
    // Stand-in for the analytics service: the event is printed.
    public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
      Console.WriteLine("analytics " + customEventName + " " + string.Join(", ", eventData.Select(e => e.Key + "=" + e.Value)));
    }
  }
}

namespace UnityEngine.UI {
  public class Text : MonoBehaviour {
    public string text;
  }
}
