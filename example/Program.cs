// The start: plays the game on the Unity stand-in (stubs/UnityEngine) and does the host's part, no
// more. It builds the scenes "menu" and "cube" from the game's classes (blank objects stand in for
// the art), turns typed lines into pointer and key input, physics contacts and button clicks, runs
// the frames and prints the screen. With --editor it opens "cube" in the editor and takes the
// inspector's part instead.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Program owns no state of its own: the scenes, the input and the quit flag all live in Host, and
/// Program only sets them and then calls frames.
/// </summary>
public static class Program {

  public static void Main(string[] args) {
    register();
    bool editor = args.Length > 0 && args[0] == "--editor";
    if (editor) {
      Application.isEditor = true;
      Application.isPlaying = false;
      Application.dataPath = Path.GetFullPath(args.Length > 1 ? args[1] : "src");
      // The builder is called directly rather than through a frame, so no Awake, Start or Update
      // is ever sent in editor mode. The edit lines then call the engine's load and save methods
      // themselves.
      Host.scenes["cube"]();
    } else {
      // LoadScene only records the name. The first of the following frames destroys what is not
      // kept and runs the builder, and later frames run Awake, Start and Update.
      SceneManager.LoadScene("menu");
      frames(60);
    }
    screen();
    string line;
    // The loop ends at the end of input, or once Application.Quit has set Host.quit during a
    // frame.
    while (!Host.quit && (line = Console.ReadLine()) != null) {
      Console.WriteLine("> " + line);
      if (editor) {
        edit(line);
      } else {
        play(line);
      }
      screen();
    }
  }

  public static void register() {
    // These names are looked up in Host.scenes when a pending load runs, so they must be
    // registered before the first frame. The tests call this as well.
    Host.scenes["menu"] = menu;
    Host.scenes["cube"] = cube;
  }

  static void menu() {
    both();
    var levelMenu = make("menu").AddComponent<LevelMenu>();
    levelMenu.container = make("container", levelMenu.gameObject).transform;
    var button = make("button");
    var item = button.AddComponent<LevelMenuItem>();
    item.levelNr = make("levelNr", button).AddComponent<Text>();
    item.stars = stars(button);
    // Host.prefab takes the button and its children out of Host.objects, so the template is
    // neither updated nor printed, and only the copies made by Instantiate enter the scene.
    levelMenu.buttonPrefab = Host.prefab(button);
  }

  static void cube() {
    both();
    make("camera", null, "MainCamera").AddComponent<Camera>();
    var engine = make("board").AddComponent<Engine>();
    // The three templates are made in this order. Each has a 2 by 2 by 2 box centred on it, so a
    // pointer ray from the camera meets the cube under the pointer.
    engine.partPrefab = new[] { "curve", "straight", "empty" }.Select(name => {
      var part = make(name, null, "cube");
      part.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
      part.AddComponent<Cube>();
      return Host.prefab(part);
    }).ToArray();
    engine.cubes = make("cubes", engine.gameObject);
    engine.dropIn = make("dropin", engine.gameObject, "dropin");
    engine.dropIn.AddComponent<BoxCollider>();
    engine.ballPrefab = make("ball");
    // The Rigidbody is what the "hit" line looks for when it picks the ball in play.
    engine.ballPrefab.AddComponent<Rigidbody>();
    Host.prefab(engine.ballPrefab);
    var canvas = make("canvas");
    engine.statusRunning = make("statusRunning", canvas);
    engine.statusRunningText = engine.statusRunning.AddComponent<Text>();
    engine.statusCompleted = make("statusCompleted", canvas);
    engine.statusCompleted.AddComponent<LevelCompleted>().stars = stars(engine.statusCompleted);
    engine.statusCompleted.AddComponent<MenuAction>();
    make("goal").AddComponent<Goal>();
    make("respawn").AddComponent<Respawn>();
    var timer = make("timer").AddComponent<VisualTimer>();
    timer.timerLabel = make("timerLabel", canvas).AddComponent<Text>();
    timer.intro = make("intro", canvas);
    timer.intros = new[] { make("intro-level0", canvas) };
    // The level intro starts hidden, while "intro" stays active.
    timer.intros[0].SetActive(false);
    var slide = timer.gameObject.AddComponent<SlideCube>();
    // A disabled behaviour gets neither Start nor Update in Host.frame until something sets
    // enabled to true.
    slide.enabled = false;
    slide.glowingPrefab = Host.prefab(make("glowing"));
  }

  static void both() {
    make("ctx").AddComponent<Ctx>();
    make("exit").AddComponent<ExitApp>();
  }

  /// <summary>
  /// Setting the parent keeps the world position. Everything here is built at the origin, so the
  /// local position stays zero.
  /// </summary>
  static GameObject make(string name, GameObject parent = null, string tag = "Untagged") {
    var g = new GameObject(name);
    g.tag = tag;
    if (parent != null) {
      g.transform.parent = parent.transform;
    }
    return g;
  }

  static GameObject[] stars(GameObject parent) {
    return new[] { 1, 2, 3 }.Select(i => {
      var star = make("star" + i, parent);
      // All three stars start hidden, named star1 to star3.
      star.SetActive(false);
      return star;
    }).ToArray();
  }

  // tap X Y Z | drag X Y Z X2 Y2 Z2 | click NAME | hit NAME | key escape | wait SECONDS
  public static void play(string line) {
    // RemoveEmptyEntries makes repeated spaces harmless. An empty line gives a null command and
    // prints the usage.
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (w.FirstOrDefault()) {
      case "tap":
      case "drag":
        Host.mousePosition = point(w, 1);
        // Host.frame clears mouseDown and mouseUp after the frame, so the press and the release
        // each last exactly one frame, while mouse stays held through the move of a drag.
        Host.mouseDown = Host.mouse = true;
        Host.frame();
        if (w[0] == "drag") {
          Host.mousePosition = point(w, 4);
          Host.frame();
        }
        Host.mouse = false;
        Host.mouseUp = true;
        Host.frame();
        break;
      case "click":
        click(w[1]);
        break;
      case "hit":
        // The ball is the first active Rigidbody, because the ball prefab is the only object given
        // one.
        var ball = Resources.FindObjectsOfTypeAll<Rigidbody>().FirstOrDefault(r => r.gameObject.activeInHierarchy);
        var target = find(w[1]);
        if (ball == null || target == null) {
          Console.WriteLine("no ball in play or no " + w[1]);
        } else {
          // The contact is not simulated: every behaviour on the target gets OnCollisionEnter at
          // once, with a Collision that carries the ball.
          target.SendMessage("OnCollisionEnter", new Collision(ball));
        }
        break;
      case "key":
        // Parsing ignores case, so "escape" gives KeyCode.Escape. The key counts for the next
        // frame only.
        Host.keyDown = Enum.Parse<KeyCode>(w[1], true);
        break;
      case "wait":
        // A frame is 1/60 s and the product is truncated: "wait 2" runs 120 frames, "wait 0.01"
        // runs none. The return skips the extra second the other commands get.
        frames((int) (float.Parse(w[1], CultureInfo.InvariantCulture) * 60));
        return;
      default:
        Console.WriteLine("lines: tap X Y Z | drag X Y Z X2 Y2 Z2 | click NAME | hit NAME | key escape | wait SECONDS");
        return;
    }
    frames(60);
  }

  // A level's number in the menu; next, retry, menu, share on the completed panel.
  static void click(string name) {
    // A button is matched by its shown number, so "click 3" picks the button whose text is "3". A
    // level button wins over any panel action of the same name.
    var item = Resources.FindObjectsOfTypeAll<LevelMenuItem>().FirstOrDefault(i => i.gameObject.activeInHierarchy && i.levelNr.text == name);
    var action = UnityEngine.Object.FindObjectOfType<MenuAction>();
    if (item != null) {
      item.OnClick();
    } else if (action != null && name == "next") {
      action.OnNextLevel();
    } else if (action != null && name == "retry") {
      action.OnRetry();
    } else if (action != null && name == "menu") {
      action.OnMenu();
    } else if (action != null && name == "share") {
      action.OpenFacebook();
    } else {
      Console.WriteLine("no button " + name);
    }
  }

  // load N | move NAME X Y Z | save N TIME BALLS MOVES
  public static void edit(string line) {
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var engine = UnityEngine.Object.FindObjectOfType<Engine>();
    if (w.FirstOrDefault() == "load") {
      engine.loadLevel = int.Parse(w[1]);
      engine.load();
    } else if (w.FirstOrDefault() == "move") {
      // A name may contain spaces. For "move 000 curve 0 0 6" the words between the command and
      // the last three are joined back to "000 curve", and the point is read from index 3.
      find(string.Join(" ", w[1..^3])).transform.localPosition = point(w, w.Length - 3);
    } else if (w.FirstOrDefault() == "save") {
      engine.loadLevel = int.Parse(w[1]);
      engine.save(int.Parse(w[2]), int.Parse(w[3]), int.Parse(w[4]));
    } else {
      Console.WriteLine("lines: load N | move NAME X Y Z | save N TIME BALLS MOVES");
    }
  }

  public static void frames(int n) {
    // This stops early once a frame has set quit.
    for (int i = 0; i < n && !Host.quit; i++) {
      Host.frame();
    }
  }

  public static GameObject find(string name) {
    // Gives the first active object of that name, or null when none is active.
    return Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
  }

  static Vector3 point(string[] w, int i) {
    // The invariant culture means "1.5" parses the same whatever the current culture is.
    float[] p = w.Skip(i).Take(3).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    return new Vector3(p[0], p[1], p[2]);
  }

  // The active objects with their world positions and texts.
  static void screen() {
    Console.WriteLine("-- screen");
    // Only roots are walked here, and each one recurses into its children.
    foreach (var g in Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.transform.parent == null)) {
      screen(g.transform, "");
    }
  }

  static void screen(Transform t, string indent) {
    // An inactive object hides its whole subtree, whatever its children's own flags are.
    if (!t.gameObject.activeInHierarchy) {
      return;
    }
    var text = t.GetComponent<Text>();
    // Newlines in a text are shown as " | " so that each object stays on one output line.
    Console.WriteLine(indent + t.gameObject.name + " " + t.position + (text != null ? " \"" + text.text?.Replace("\n", " | ") + "\"" : ""));
    for (int i = 0; i < t.childCount; i++) {
      screen(t.GetChild(i), indent + "  ");
    }
  }
}
