/*
 * Keeps one persistent context object holding the player's saved progress, the list of levels and
 * the index of the selected level. On first Awake, init reads PlayerData from a binary file under
 * the persistent data path. It then fills the level list from numbered binary files in the editor,
 * or from CtxLevelDef.loadLevels elsewhere. saveUser writes progress back, and saveToFile and
 * saveLevels write levels out as binary files or as generated C# source. Every binary read and
 * write uses one BinaryFormatter setup with a Vector3 surrogate.
 */
using System.IO;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public class Ctx : MonoBehaviour
{
  public static Ctx instance;

	public PlayerData player;
  public List<Level> levels = new List<Level>();
  public Level current;
  public int currentLevel;
  public static int CURVE;
  public static int STRAIGHT = 1;
  public static int EMPTY = 2;

  /// <summary>
  /// The first instance keeps itself and survives scene loads; any later copy destroys its own
  /// GameObject, so init runs once.
  /// </summary>
  public void Awake ()
  {
    if (instance == null)
    {
      instance = this;
      init();
      DontDestroyOnLoad(this);
    }
    else if (instance != this && gameObject != null)
    {
      Destroy(gameObject);
    }
  }
    
  public void init () {
    // Starts empty, so a config that is absent or fails to read, whose exception is only logged,
    // leaves no progress instead of stopping init.
    player = new PlayerData();
    
    // read cfg
    cfgFile = Application.persistentDataPath + "/user-v1.cfg";
    var bf = createBinaryFormatter();
    try {
      FileStream file = File.Open (cfgFile, FileMode.Open);
      try {
        player = bf.Deserialize (file) as PlayerData;
      } finally {
        file.Close();
      }
    }  catch (Exception e) {
      Debug.Log(e);
    }
    
    if (Application.isEditor) {
        // A file that does not exist makes loadFromFile return null, and that null is still added
        // to the list.
        for (var i = 1; i <= 10; ++i) {
            levels.Add(loadFromFile(i));
        }
    } else {
        levels = CtxLevelDef.loadLevels();
    }
    
    // An empty level list makes this index throw.
    current = levels[currentLevel];
  }


  public static Level loadFromFile(int i) {
    Debug.Log("load " + i);
    var bf = createBinaryFormatter();
    string path = Application.dataPath + "/Resources/level/" + i + ".lvl";
    if (!File.Exists(path)) {
        return null;
    }
    FileStream file = File.Open(path, FileMode.Open);
    try {
        Level result = bf.Deserialize(file) as Level;
        // File i gets id i - 1, so 1.lvl becomes id 0 and ids line up with list indexes.
        result.id = i - 1;
        return result;
    } finally {
        file.Close();
    }
  }
  
  public void nextLevel () {
    // Assigns the wrapped index and reads with it in one step: with 10 levels and currentLevel 9,
    // (9 + 1) % 10 = 0 selects the first level again.
    current = levels[currentLevel = (currentLevel + 1) % levels.Count];
  }

  public void loadLevel (int level) {
    // No range check: an index outside the list makes the List indexer throw after currentLevel
    // has already been set.
    current = levels[currentLevel = level];
  }


  public static void saveToFile(Level l) {
    Debug.Log("save " + Application.dataPath);
    var bf = createBinaryFormatter();
    Debug.Log(Application.persistentDataPath);
    FileStream file = File.Open(Application.dataPath + "/Resources/level/" + l.id + ".lvl", FileMode.Create);
    try {
      bf.Serialize (file, l);
    } finally {
      file.Close();
    }
  }

  public void saveLevels() {
    Debug.Log("save " + Application.dataPath + "/CtxLevelDef.cs");
    Debug.Log(Application.persistentDataPath);
    // FileMode.Truncate needs the file to exist and empties it before the new source is written.
    FileStream file = File.Open(Application.dataPath + "/CtxLevelDef.cs", FileMode.Truncate);
    var writer = new StreamWriter(file);
    try
    {
        writer.WriteLine("using UnityEngine;");
        writer.WriteLine("using System.Collections;");
        writer.WriteLine("using System.Collections.Generic;");
        writer.WriteLine("public class CtxLevelDef {");
        writer.WriteLine("  public static List<Level> loadLevels() {");
        writer.WriteLine("    List<Level> levels = new List<Level>();");
        foreach (var level in levels)
        {
            // Arguments follow the Level constructor order: id, maxTime, minBalls, maxMoves,
            // dropIn, items.
            writer.WriteLine("    levels.Add(new Level(" + level.id + ", " + level.maxTime + ", " + level.minBalls + ", " + level.maxMoves + ", " + writeVector(level.dropIn) + ", new LevelItem[] {");
            foreach (var item in level.items)
            {
                writer.WriteLine("        new LevelItem(" + writeVector(item.position) + ", " + writeVector(item.rotation) + ", " + item.type + "),");
            }
            writer.WriteLine("    }));");
        }
        writer.WriteLine("    return levels;");
        writer.WriteLine("  }");
        writer.WriteLine("}");
        file.Flush();
    }
    finally
    {
        writer.Close();
        file.Close();
    }
  }
  
  /// <summary>
  /// Rounds to three decimals and uses the invariant culture, so the source always has a dot:
  /// (0.12345, 8, -2) becomes new Vector3(0.123f, 8f, -2f).
  /// </summary>
  private string writeVector(Vector3 v) {
      return string.Format(CultureInfo.InvariantCulture, "new Vector3({0}f, {1}f, {2}f)", Math.Round(v.x, 3), Math.Round(v.y, 3), Math.Round(v.z, 3));
  }
  
  
  /// <summary>
  /// Set by init; saveUser replaces this file, so init must run before saving.
  /// </summary>
  private string cfgFile;
  private string oldCfgFile;
  
  /// <summary>
  /// Serializes to tmp.cfg first; if that throws, control leaves before the delete, so the previous
  /// config stays in place.
  /// </summary>
  public void saveUser () {
    Debug.Log("save " + Application.persistentDataPath);
    var bf = createBinaryFormatter();
  
    var tmpFile = Application.persistentDataPath + "/tmp.cfg";
    FileStream file = File.Open(tmpFile, FileMode.Create);
    try {
      bf.Serialize (file, player);
    } finally {
      file.Close();
    }
    
    if (File.Exists(tmpFile)) {
        if (File.Exists(cfgFile)) {
            File.Delete(cfgFile);
        }
        File.Move(tmpFile, cfgFile);
    }
  }
  
  /// <summary>
  /// Reading back needs the same surrogate setup that writing used.
  /// </summary>
  static private BinaryFormatter createBinaryFormatter() {
    BinaryFormatter bf = new BinaryFormatter();
    SurrogateSelector surrogateSelector = new SurrogateSelector();
    Vector3SerializationSurrogate v3ss = new Vector3SerializationSurrogate();
    surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), v3ss);
    bf.SurrogateSelector = surrogateSelector;
    return bf;
  }
}


[Serializable]
public class PlayerData {
  public Dictionary<int, PlayerLevelData> levels = new Dictionary<int, PlayerLevelData>();
}

[Serializable]
public class PlayerLevelData {
  public int id;
  public int balls;
  public float time;
  public int moves;
  
  public PlayerLevelData(int id, float time, int ballsSaved, int cubesMoved) {
    this.id = id;
    this.time = time;
    this.balls = ballsSaved;
    this.moves = cubesMoved;
  }
  
  /// <summary>
  /// Each star checks this result against the level at index id in Ctx.instance.levels: star1 needs
  /// balls &gt;= minBalls, star2 time &lt;= maxTime, star3 moves &lt;= maxMoves. For level 7
  /// (maxTime 20, maxMoves 8), time 18.5 and 9 moves give star2 but not star3.
  /// </summary>
  public bool star1 () {
    return Ctx.instance.levels[id].minBalls <= balls;
  }
  
  public bool star2 () {
    return Ctx.instance.levels[id].maxTime >= time;
  }
  
  public bool star3 () {
    return Ctx.instance.levels[id].maxMoves >= moves;
  }
}



[Serializable]
public class Level {
  /// <summary>
  /// The constructor overwrites every default except balls; BinaryFormatter restores stored fields
  /// without running the constructor.
  /// </summary>
  public int balls = 1;
  public int maxMoves = 10;
  public int maxTime = 30;
  public int minBalls = 1;

  public List<LevelItem> items;
  public Vector3 dropIn;

  public int id;

  public Level (int id, int targetTime, int targetBalls, int targetClicks, Vector3 dropIn, LevelItem[] items) {
    this.id = id;
    this.dropIn = dropIn;

    this.items = new List<LevelItem>(items);
    this.maxTime = targetTime;
    this.minBalls = targetBalls;
    this.maxMoves = targetClicks;
  }
}


[Serializable]
public class LevelItem {
  public Vector3 position;
  public Vector3 rotation;
  public int type;

  public LevelItem (Vector3 position, Vector3 rotation, int type) {
    this.position = position;
    this.type = type;
    this.rotation = rotation;
  }
}
