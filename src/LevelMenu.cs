/*
 * Creates one button per level in Ctx, giving each its zero-based index, which the button uses for
 * display and loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// LevelMenu
public class LevelMenu : MonoBehaviour
{


  public GameObject buttonPrefab;
  public Transform container;

  void Start ()
  {
    for (int i = 0; i < Ctx.instance.levels.Count; i++) {
      GameObject go = Instantiate(buttonPrefab, container);
      LevelMenuItem lmi = go.GetComponent<LevelMenuItem>();
      lmi.level = i;
    }
  }
}
