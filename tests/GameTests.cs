using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Play and the editor, run through the start's scenes and lines on the stand-in's frames.
public class GameTests : IDisposable {
  /// <summary>
  /// xUnit makes a new instance for each test, so each test gets a new empty folder for its saved
  /// progress.
  /// </summary>
  string dir = Directory.CreateTempSubdirectory().FullName;
  StringWriter output = new StringWriter();
  /// <summary>
  /// This keeps the real console so that Dispose can restore it after the output has been captured.
  /// </summary>
  TextWriter console = Console.Out;

  public GameTests() {
    // This removes objects left by an earlier test and drops its context, so the next menu load
    // starts without one.
    clear();
    // quit is reset because escapeQuits sets it, and frames would otherwise run nothing. mouse is
    // reset because it is not cleared by a frame.
    Host.quit = Host.mouse = false;
    Application.persistentDataPath = dir;
    Application.isEditor = false;
    Application.isPlaying = true;
    Program.register();
    Console.SetOut(output);
  }

  public void Dispose() {
    Console.SetOut(console);
    Directory.Delete(dir, true);
  }

  static void play(params string[] lines) {
    foreach (var line in lines) {
      Program.play(line);
    }
  }

  static void clear() {
    // FindObjectsOfTypeAll returns a snapshot. A child already destroyed with its parent is
    // skipped, because Host.destroy returns early on a destroyed object.
    foreach (var g in Resources.FindObjectsOfTypeAll<GameObject>()) {
      UnityEngine.Object.DestroyImmediate(g);
    }
    Ctx.instance = null;
  }

  // A new run of the start: the menu scene.
  static void start() {
    clear();
    SceneManager.LoadScene("menu");
    // One second of frames: the first builds the menu, and the rest run Awake, Start and Update.
    Program.frames(60);
  }

  static void level(int n) {
    start();
    // The tap away from the drop-in dismisses the level's intro and starts its timer, as
    // firstTapHidesIntroAndStartsTimer shows.
    play("click " + n, "tap 9 9 9");
  }

  static GameObject find(string name) {
    return Program.find(name);
  }

  static Vector3 at(string name) {
    return find(name).transform.position;
  }

  static string status() {
    return find("statusRunning").GetComponent<Text>().text;
  }

  static bool[] stars(GameObject g) {
    // Only children named star are counted, so the order is star1 to star3, as stars() in Program
    // made them.
    return Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).gameObject)
      .Where(c => c.name.StartsWith("star")).Select(c => c.activeInHierarchy).ToArray();
  }

  static Rigidbody[] balls() {
    return Resources.FindObjectsOfTypeAll<Rigidbody>().Where(r => r.gameObject.activeInHierarchy).ToArray();
  }

  static void near(Vector3 expected, Vector3 actual) {
    // Positions are compared within a distance of 0.01, which covers float error from sums of
    // parent and local positions.
    Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
  }

  [Fact]
  public void startReadsProgressOrFreshOnBrokenFile() {
    start();
    Assert.Equal(10, Ctx.instance.levels.Count);
    Assert.Empty(Ctx.instance.player.levels);
    Ctx.instance.player.levels[4] = new PlayerLevelData(4, 7.5f, 1, 2);
    Ctx.instance.saveUser();
    // Saving leaves no tmp.cfg behind in the data folder.
    Assert.False(File.Exists(dir + "/tmp.cfg"));
    start();
    Assert.Equal(7.5f, Ctx.instance.player.levels[4].time);
    Assert.Equal(2, Ctx.instance.player.levels[4].moves);
    // An unreadable progress file gives empty progress instead of an error.
    File.WriteAllText(dir + "/user-v1.cfg", "broken");
    start();
    Assert.Empty(Ctx.instance.player.levels);
  }

  [Fact]
  public void menuNumbersButtonsWithSavedStars() {
    start();
    Ctx.instance.player.levels[0] = new PlayerLevelData(0, 11, 1, 3);
    Ctx.instance.saveUser();
    start();
    var items = Resources.FindObjectsOfTypeAll<LevelMenuItem>().Where(i => i.gameObject.activeInHierarchy).ToArray();
    Assert.Equal(Enumerable.Range(1, 10).Select(i => "" + i), items.Select(i => i.levelNr.text));
    Assert.All(items, i => Assert.Equal("container", i.transform.parent.gameObject.name));
    // A record of time 11, one ball and three moves lights the first and third stars but not the
    // second.
    Assert.Equal(new[] { true, false, true }, stars(items[0].gameObject));
    Assert.Equal(new[] { false, false, false }, stars(items[1].gameObject));
  }

  [Fact]
  public void pickedLevelIsCurrentAndItsBoardOpens() {
    start();
    Ctx ctx = Ctx.instance;
    play("click 3");
    // The context made for the menu outlives the scene change: it is the same instance, and it is
    // the only one.
    Assert.Same(ctx, Ctx.instance);
    Assert.Single(Resources.FindObjectsOfTypeAll<Ctx>());
    // Button "3" is the level at index 2.
    Assert.Equal(2, ctx.currentLevel);
    Assert.Same(ctx.levels[2], UnityEngine.Object.FindObjectOfType<Engine>().level);
    Assert.Equal(9, find("cubes").transform.childCount);
  }

  [Fact]
  public void boardBuiltFromLevelItems() {
    start();
    play("click 1");
    near(new Vector3(0, 0, 2), at("board"));
    near(new Vector3(0, 8, 0), at("dropin"));
    near(new Vector3(0, 1, 0), at("000 curve"));
    near(new Vector3(0, 3, 0), at("010 straight"));
    near(new Vector3(270, 0, 0), find("010 straight").transform.localEulerAngles);
    near(new Vector3(7.3f, 4.3f, -6.7f), at("camera"));
    // The status shows the level number from 1, while levels[0] is the first level, and "level=0"
    // is what analytics prints for it.
    Assert.Equal("Level: 1\nBalls: 0 / 1\nTime: 0 / 10\nMoves: 0 / 3", status());
    Assert.Contains("analytics level-started level=0", output.ToString());
  }

  [Fact]
  public void firstTapHidesIntroAndStartsTimer() {
    start();
    play("click 2");
    Assert.NotNull(find("intro"));
    start();
    play("click 1");
    // Level index 0 shows its own intro instead of the general one.
    Assert.Null(find("intro"));
    Assert.NotNull(find("intro-level0"));
    Assert.False(find("timer").GetComponent<SlideCube>().enabled);
    play("wait 2");
    // The timer label stays empty through two seconds of waiting, until the first tap.
    Assert.Equal("", find("timerLabel").GetComponent<Text>().text);
    play("tap 9 9 9");
    Assert.Null(find("intro-level0"));
    Assert.True(find("timer").GetComponent<SlideCube>().enabled);
    Assert.Equal("1 secs", find("timerLabel").GetComponent<Text>().text);
  }

  [Fact]
  public void dragSlidesTheRowOneCube() {
    level(1);
    // A drag from the cube at height 1 to height 3 moves it up by one cube, 2 units, and the cube
    // above takes its place.
    play("drag 0 1 0 0 3 0");
    near(new Vector3(0, 3, 0), at("000 curve"));
    near(new Vector3(0, 1, 0), at("010 straight"));
    Assert.EndsWith("Moves: 1 / 3", status());
  }

  [Fact]
  public void dropSpawnsTheBallOnce() {
    level(1);
    play("tap 0 8 0");
    var ball = Assert.Single(balls());
    // A tap on the drop-in spawns one ball close to the drop-in, falling at 10 units per second.
    near(new Vector3(0, -10, 0), ball.velocity);
    Assert.True((ball.transform.position - at("dropin")).magnitude < 0.15f);
    // While a ball is in play, another tap spawns nothing and a drag moves nothing and counts no
    // move.
    play("tap 0 8 0", "drag 0 1 0 0 3 0");
    Assert.Single(balls());
    near(new Vector3(0, 1, 0), at("000 curve"));
    Assert.EndsWith("Moves: 0 / 3", status());
  }

  [Fact]
  public void respawnStopsTheBallAndPutsItBack() {
    level(1);
    play("tap 0 8 0", "hit respawn");
    var ball = Assert.Single(balls());
    // Respawn puts the ball one unit below the drop-in at (0, 8, 0), with no velocity.
    near(new Vector3(0, 7, 0), ball.transform.position);
    near(Vector3.zero, ball.velocity);
  }

  [Fact]
  public void goalCompletesLevelAndSavesProgress() {
    level(1);
    play("tap 0 8 0", "hit goal");
    Assert.Empty(balls());
    Assert.Null(find("statusRunning"));
    Assert.Equal(new[] { true, true, true }, stars(find("statusCompleted")));
    var record = Ctx.instance.player.levels[0];
    Assert.Equal(1, record.balls);
    Assert.Equal(0, record.moves);
    Assert.Contains("analytics level-completed level=0", output.ToString());
    start();
    // After a new start, the menu's first button shows the three stars just earned.
    Assert.Equal(new[] { true, true, true }, stars(find("container").transform.GetChild(0).gameObject));
  }

  [Fact]
  public void nextRetryMenuShare() {
    level(1);
    play("tap 0 8 0", "hit goal", "click share", "click retry");
    Assert.Contains("open https://www.facebook.com/sharer.php?u=games.example/cube.html", output.ToString());
    Assert.Equal(0, Ctx.instance.currentLevel);
    // A retry resets the shared timer to 0 and shows the level's intro again.
    Assert.Equal(0, VisualTimer.time);
    Assert.NotNull(find("intro-level0"));
    play("tap 9 9 9", "tap 0 8 0", "hit goal", "click next");
    Assert.Equal(1, Ctx.instance.currentLevel);
    // The second level's board holds four cubes.
    Assert.Equal(4, find("cubes").transform.childCount);
    play("tap 9 9 9", "tap 0 8 0", "hit goal", "click menu");
    Assert.NotNull(find("container"));
    // The last level's next is the first level.
    play("click 10", "tap 9 9 9", "tap 0 10 0", "hit goal", "click next");
    Assert.Equal(0, Ctx.instance.currentLevel);
    Assert.NotNull(find("intro-level0"));
  }

  [Fact]
  public void escapeQuits() {
    start();
    play("key escape");
    Assert.True(Host.quit);
  }

  [Fact]
  public void editorLoadsMovesAndSavesLevels() {
    // CreateDirectory returns the level folder, so Parent.Parent is the assets folder that holds
    // Resources.
    string assets = Directory.CreateDirectory(dir + "/assets/Resources/level").Parent.Parent.FullName;
    // Four levels up from the test's build output is taken to be the project folder next to src.
    string src = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src"));
    foreach (var f in Directory.GetFiles(src + "/Resources/level")) {
      File.Copy(f, assets + "/Resources/level/" + Path.GetFileName(f));
    }
    File.Copy(src + "/CtxLevelDef.cs", assets + "/CtxLevelDef.cs");
    Application.isEditor = true;
    Application.isPlaying = false;
    Application.dataPath = assets;
    Host.scenes["cube"]();
    Program.edit("load 2");
    Program.edit("load 11");
    Assert.Contains("11 fehlt", output.ToString());
    // The failed load of level 11 leaves the previous level's four cubes under "loaded".
    Assert.Equal(4, find("loaded").transform.childCount);
    Program.edit("move 000 curve 0 0 6");
    Program.edit("save 11 20 1 5");
    Program.edit("load 11");
    // On reload, the moved cube's name differs from "000 curve" and its local position is the one
    // that was set.
    near(new Vector3(0, 0, 6), find("003 curve").transform.localPosition);
    Assert.Equal(20, Ctx.loadFromFile(11).maxTime);
    string def = File.ReadAllText(assets + "/CtxLevelDef.cs");
    Assert.Contains("levels.Add(new Level(9, 12, 1, 4, new Vector3(0f, 10f, 2f), new LevelItem[] {", def);
    // A culture with a decimal comma still writes C# numbers.
    var comma = (CultureInfo) CultureInfo.InvariantCulture.Clone();
    // A current culture that writes "0,5" must not leak into the generated C# source.
    comma.NumberFormat.NumberDecimalSeparator = ",";
    var culture = CultureInfo.CurrentCulture;
    CultureInfo.CurrentCulture = comma;
    try {
      Program.edit("move 003 curve 0 0 1");
      Program.edit("save 1 10 1 3");
      // The second save runs with no context, so the save path without Ctx.instance is also
      // written under the comma culture.
      Ctx.instance = null;
      Program.edit("save 1 10 1 3");
    } finally {
      CultureInfo.CurrentCulture = culture;
    }
    Assert.Contains("new LevelItem(new Vector3(0f, 0f, 0.5f), ", File.ReadAllText(assets + "/CtxLevelDef.cs"));
  }

  [Fact]
  public void levelFilesHoldTheLevelsOfCtxLevelDef() {
    Application.dataPath = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src"));
    var defs = CtxLevelDef.loadLevels();
    for (int i = 0; i < 10; i++) {
      Level file = Ctx.loadFromFile(i + 1), def = defs[i];
      // Each of the ten level files must match the level built in CtxLevelDef, field by field and
      // item by item.
      Assert.Equal((def.id, def.maxTime, def.minBalls, def.maxMoves, def.balls, def.dropIn.ToString()),
        (file.id, file.maxTime, file.minBalls, file.maxMoves, file.balls, file.dropIn.ToString()));
      Assert.Equal(def.items.Select(t => t.position + " " + t.rotation + " " + t.type), file.items.Select(t => t.position + " " + t.rotation + " " + t.type));
    }
  }

  [Fact]
  public void starsHoldUpToTheirBounds() {
    start();
    Level l = Ctx.instance.levels[7];
    // The bounds are inclusive: exactly maxTime, minBalls and maxMoves earn all three stars, and
    // 0.01 s more, one ball fewer and one move more lose each.
    Assert.Equal(new[] { true, true, true }, record(new PlayerLevelData(7, l.maxTime, l.minBalls, l.maxMoves)));
    Assert.Equal(new[] { false, false, false }, record(new PlayerLevelData(7, l.maxTime + 0.01f, l.minBalls - 1, l.maxMoves + 1)));
  }

  static bool[] record(PlayerLevelData d) {
    return new[] { d.star1(), d.star2(), d.star3() };
  }

  [Fact]
  public void recordKeepsTheBestOfEach() {
    start();
    Ctx.instance.player.levels[0] = new PlayerLevelData(0, 0.5f, 0, 5);
    play("click 1", "tap 9 9 9", "drag 0 1 0 0 3 0", "tap 0 8 0", "hit goal");
    var record = Ctx.instance.player.levels[0];
    // The stored time 0.5 beats the played time, while the played one ball beats 0 and the played
    // one move beats 5, so each field keeps its own best.
    Assert.Equal((0.5f, 1, 1), (record.time, record.balls, record.moves));
    Assert.Equal(new[] { true, true, true }, stars(find("statusCompleted")));
  }

  [Fact]
  public void twoBallsSpawnASecondApartAndBothMustBeIn() {
    level(1);
    Ctx.instance.current.balls = 2;
    Host.mousePosition = at("dropin");
    Host.mouseDown = true;
    // mouseDown lasts one frame, because Host.frame clears it. 50 frames is under the one second
    // between the two balls.
    Program.frames(50);
    Assert.Single(balls());
    // The first ball in before the second has left the queue.
    play("hit goal");
    // With one of two balls in, the level keeps running.
    Assert.NotNull(find("statusRunning"));
    Assert.Single(balls());
    play("hit goal");
    Assert.NotNull(find("statusCompleted"));
    Assert.Equal(2, Ctx.instance.player.levels[0].balls);
  }

  [Fact]
  public void shortDragAndOneCubeRowDoNothing() {
    level(1);
    // A drag of 0.3 units is too short to move anything.
    play("drag 0 1 0 0 1.3 0");
    near(new Vector3(0, 1, 0), at("000 curve"));
    level(4);
    // On level 4, a sideways drag over a row of one cube moves nothing and counts no move.
    play("drag 0.8 5 -3 -0.8 5 -3");
    near(new Vector3(0, 5, -2), at("020 straight"));
    Assert.EndsWith("Moves: 0 / 3", status());
  }

  [Fact]
  public void threeCubeRowWrapsItsLeadingCube() {
    level(4);
    // The frames are run by hand here so that the markers can be checked while the pointer is
    // still held.
    Host.mousePosition = new Vector3(0, 1, -3);
    Host.mouseDown = Host.mouse = true;
    Host.frame();
    Host.mousePosition = new Vector3(0, 5, -3);
    Host.frame();
    // The pressed cube's marker and one on each cube of the row.
    Assert.Equal(4, Resources.FindObjectsOfTypeAll<GameObject>().Count(g => g.name == "glowing" && g.activeInHierarchy));
    Host.mouse = false;
    Host.mouseUp = true;
    Program.frames(60);
    // Dragging up a three-cube row moves each cube up by 2, and the top cube wraps around to the
    // bottom place.
    near(new Vector3(0, 3, -2), at("000 curve"));
    near(new Vector3(0, 5, -2), at("010 curve"));
    near(new Vector3(0, 1, -2), at("020 straight"));
    Assert.DoesNotContain(Resources.FindObjectsOfTypeAll<GameObject>(), g => g.name == "glowing" && g.activeInHierarchy);
  }
}
