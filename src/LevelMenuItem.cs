/*
 * A level button: shows the one-based level number, lights stars from the player's record for that
 * level, and on click selects it in Ctx and opens the cube scene. LevelMenu sets level right after
 * instantiation, before Start runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// LevelMenuItem
public class LevelMenuItem : MonoBehaviour {

  public Text levelNr;
  public GameObject[] stars;
  public int level = -1;

  void Start(){
    levelNr.text = string.Empty + (level + 1);
    var levels = Ctx.instance.player.levels;
    if(levels.ContainsKey(level)){
      var pd = levels[level];
      stars[0].SetActive(pd.star1());
      stars[1].SetActive(pd.star2());
      stars[2].SetActive(pd.star3());
    }
  }

  public void OnClick(){
    Ctx.instance.loadLevel(level);
    SceneManager.LoadScene("cube");
  }
}
