/*
 * Lights the three stars from the current level's stored record, if one exists, then saves the
 * player's data; Engine calls init after updating that record.
 */
using UnityEngine;

// LevelCompleted
public class LevelCompleted : MonoBehaviour
{

  public GameObject[] stars;

  public void init()
  {

    var levels = Ctx.instance.player.levels;
    if(levels.ContainsKey(Ctx.instance.currentLevel)){
      var pd = levels[Ctx.instance.currentLevel];
      stars[0].SetActive(pd.star1());
      stars[1].SetActive(pd.star2());
      stars[2].SetActive(pd.star3());
    }
    Ctx.instance.saveUser();
  }

  void Update () {
  }

}
