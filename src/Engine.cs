// Engine

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Runs one level: builds its cubes from Ctx.instance.current, releases queued balls one per second
/// after the drop-in is tapped, counts moves and saved balls, and stores the best result once every
/// ball is home. load and save handle level files by the number in loadLevel.
/// </summary>
public class Engine : MonoBehaviour
{
  public GameObject ballPrefab;
  public GameObject cubes;

  /// <summary>
  /// Parent for new cubes, so createCube needs it set before it runs; initCubes replaces it with a
  /// fresh container.
  /// </summary>
  private GameObject cubesTemp;
  public GameObject dropIn;
  [HideInInspector]
  public Level level;
  public GameObject statusCompleted;
  public GameObject statusRunning;
  public Text statusRunningText;

  public GameObject[] partPrefab;
  /// <summary>
  /// Queued balls not yet released, while balls holds released ones still in play; both must be
  /// empty for the level to end.
  /// </summary>
  List<GameObject> ballQueue = new List<GameObject>();
  List<GameObject> balls = new List<GameObject>();
  public delegate void OnGameObject(GameObject g);
  public OnGameObject dropInListener;
  public OnGameObject goalReachedListener;
  public OnGameObject moveListener;
  public int loadLevel;
  /// <summary>
  /// False during SpawnBall's one-second pause and until the first SpawnBall finishes, so Update
  /// never starts overlapping releases.
  /// </summary>
  bool ready;
  float droppedTime;

  int cubesMoved;
  int ballsSaved;

  public void Start()
  {
    VisualTimer.time = 0;
    level = Ctx.instance.current;
    dropInListener += dropBalls;
    goalReachedListener += goalReached;
    moveListener += moved;
    statusCompleted.SetActive(false);
    cubes.SetActive(false);
    cubesTemp = cubes;
    destroyLoaded();
    initCubes("cubes");

    Analytics.CustomEvent(
      "level-started",
      new Dictionary<string, object>{
        {"level", level.id}
      }
    );
  }

  /// <summary>
  /// Builds a container named and tagged s under this object, with one cube per level item; s must
  /// be a tag the project defines, since Unity rejects unknown tags.
  /// </summary>
  void initCubes(string s)
  {
    GameObject temp = new GameObject (s);
    temp.transform.parent = gameObject.transform;
    temp.tag = s;
    cubesTemp = temp;
    foreach (LevelItem i in level.items)
    {
      GameObject c = createCube (i.type, i.position);
      c.transform.localEulerAngles = i.rotation;
    }
    temp.transform.localPosition = new Vector3 (0, 1, -2);
    dropIn.transform.localPosition = level.dropIn;
    Vector3 dropInNoY = level.dropIn;
    dropInNoY.y = 0;
    // Puts the drop-in above the origin: a drop-in at (4, 9, 2) moves this object to (-4, 0, -2),
    // and because 9 > 8 the farther camera position is chosen.
    gameObject.transform.localPosition = -dropInNoY;
    Camera.main.transform.localPosition = new Vector3 (7.3f, 4.3f, -6.7f);
    if (level.dropIn.y > 8) {
      Camera.main.transform.localPosition = new Vector3 (8.8f, 6.4f, -8.9f);
    }
    if (Ctx.instance != null) {
      if (Ctx.instance.currentLevel == 6 || Ctx.instance.currentLevel == 4) {
        Camera.main.transform.localPosition = new Vector3 (8f, 4.3f, -8f);
      }
    }
  }

  /// <summary>
  /// type indexes partPrefab directly. Level positions are in cube units and a cube is 2 wide, so
  /// (1, 0, 2) becomes local (2, 0, 4) and is named 102 plus the prefab name; save reads the type
  /// back from that name.
  /// </summary>
  public GameObject createCube(int type, Vector3 position)
  {
    GameObject prefab = partPrefab[type];
    GameObject clone = Instantiate(prefab, cubesTemp.transform);
    clone.name = ""+ position.x + position.y + position.z + " " + prefab.name;
    clone.transform.localPosition = position * 2;
    return clone;
  }

  void OnDestroy()
  {
    goalReachedListener -= goalReached;
    dropInListener -= dropBalls;
  }

  void moved(GameObject dummy)
  {
    cubesMoved++;
  }

  /// <summary>
  /// When no ball remains, unsubscribes so completion runs once, then merges the result into the
  /// player's record: balls keeps the highest value, time and moves the lowest, each separately, so
  /// one record may combine different runs.
  /// </summary>
  void goalReached(GameObject ball)
  {
    ballsSaved++;
    balls.Remove(ball);
    // The level ends only when every ball, spawned or still queued, has reached the goal.
    if (balls.Count == 0 && ballQueue.Count == 0)
    {
      goalReachedListener -= goalReached;
      statusRunning.SetActive(false);

      var levels = Ctx.instance.player.levels;
      if(! levels.ContainsKey(level.id)){
        levels.Add(level.id, new PlayerLevelData(level.id, VisualTimer.time, ballsSaved, cubesMoved));
      } else {
        PlayerLevelData pd = levels[level.id];
        if(pd.balls < ballsSaved){
          pd.balls = ballsSaved;
        }
        if(pd.time > VisualTimer.time){
          pd.time = VisualTimer.time;
        }
        if(pd.moves > cubesMoved){
          pd.moves = cubesMoved;
        }
      }

      Analytics.CustomEvent(
        "level-completed",
        new Dictionary<string, object>{
          {"level", level.id},
          {"time", VisualTimer.time},
          {"ballsSaved", ballsSaved},
          {"cubesMoved", cubesMoved}
        }
      );

      LevelCompleted lc = statusCompleted.GetComponentInChildren<LevelCompleted>();
      lc.init();
      statusCompleted.SetActive(true);
    }
  }


  /// <summary>
  /// Unsubscribes so later taps add no balls, queues level.balls inactive balls at the drop-in with
  /// up to 0.1 units of random horizontal offset, and releases the first; Update releases the rest.
  /// </summary>
  private void dropBalls (GameObject g) {
    dropInListener -= dropBalls;

    for (int i = 0; i < level.balls; i++)
    {
      GameObject ball = Instantiate(ballPrefab, gameObject.transform);
      ball.SetActive(false);
      ballQueue.Add(ball);
      ball.transform.position = g.transform.position + new Vector3 (Random.Range (-0.1f, 0.1f), 0, Random.Range (-0.1f, 0.1f));
    }
    StartCoroutine(SpawnBall());
    // droppedTime is recorded here and not read.
    droppedTime = VisualTimer.time;
  }

  void Update()
  {
    statusRunningText.text = "Level: " + (level.id + 1) + "\nBalls: " + ballsSaved + " / " + level.minBalls + "\nTime: " + Mathf.Round(VisualTimer.time) + " / " + level.maxTime + "\nMoves: " + cubesMoved + " / " + level.maxMoves;
    if (ballQueue.Count > 0 && ready)
    {
      StartCoroutine(SpawnBall());
    }
  }

  /// <summary>
  /// Clears ready before its first yield, so Update starts no second release in the same frame;
  /// each release waits one second before ready returns.
  /// </summary>
  IEnumerator SpawnBall()
  {
    ready = false;
    if (ballQueue.Count > 0)
    {
      ballQueue[0].SetActive(true);
      ballQueue[0].GetComponent<Rigidbody>().AddForce (Vector3.down * 10, ForceMode.Impulse);
      balls.Add(ballQueue[0]);
      ballQueue.RemoveAt(0);
      yield return new WaitForSeconds(1);
    }
    ready = true;
  }

  /// <summary>
  /// Rebuilds level loadLevel from file under a container tagged loaded, hiding the current cubes
  /// and removing earlier loaded containers; a missing file only logs and changes nothing.
  /// </summary>
  public void load()
  {
    Level l = Ctx.loadFromFile(loadLevel);
    if (l == null) {
      Debug.LogError (loadLevel + " fehlt");
      return;
    }
    if (cubesTemp == null) {
      cubesTemp = cubes;
    }
    cubesTemp.SetActive(false);
    cubesTemp = null;
    destroyLoaded();
    level = l;
    initCubes("loaded");
  }

  void destroyLoaded()
  {
    // Resources.FindObjectsOfTypeAll also finds inactive objects, which a search by tag would
    // skip.
    Transform[] transforms = Resources.FindObjectsOfTypeAll<Transform>();
    foreach (Transform t in transforms)
    {
      if (t.gameObject && t.tag == "loaded")
      {
        if (!Application.isPlaying) {
          DestroyImmediate(t.gameObject);
        } else {
          Destroy(t.gameObject);
        }
      }
    }
  }

  /// <summary>
  /// Saves the active objects tagged cube as level loadLevel, halving positions back to cube units
  /// as the reverse of createCube; the type comes from the name, curve checked before straight,
  /// otherwise empty.
  /// </summary>
  public void save(int time, int balls, int moves)
  {
    Debug.Log ("save " + loadLevel);
    if (!Application.isPlaying) {
      // Outside play mode no Awake has run, so a Ctx is made and woken before Ctx.instance is
      // read.
      new Ctx ().Awake ();
    }
    Ctx ctx = Ctx.instance;
    Vector3 dropIn = this.dropIn.transform.localPosition;
    Level l = new Level (loadLevel, time, balls, moves, dropIn, new LevelItem[0]);
    l.items = new List<LevelItem> ();
    GameObject[] goAr = GameObject.FindGameObjectsWithTag ("cube");
    foreach (GameObject i in goAr)
    {
      if (i.tag == "cube")
      {
        Vector3 pos = i.transform.localPosition;
        Vector3 rot = i.transform.eulerAngles;
        int type = Ctx.EMPTY;
        if (i.name.IndexOf("curve") >= 0) {
          type = Ctx.CURVE;
        } else if (i.name.IndexOf("straight") >= 0) {
          type = Ctx.STRAIGHT;
        }
        l.items.Add (new LevelItem(pos / 2, rot, type));
        Debug.Log (i.name + " new LevelItem(new Vector3(" + pos.x + ", " + pos.y + ", " + pos.z + "), new Vector3(" + rot.x + ", " + rot.y + ", " + rot.z + "), " + type + "),");
      }
    }
    Ctx.saveToFile (l);
    Ctx.instance.saveLevels ();
  }
}
