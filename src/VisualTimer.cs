/*
 * Shows the intro named for the current level, or the default one if none matches; the first mouse
 * press or StartTimer hides it, enables SlideCube on this object and adds frame time to the static
 * time, which Engine resets in Start and reads for status and records.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 
using UnityEngine.UI; 

// Timer
public class VisualTimer : MonoBehaviour
{
  public Text timerLabel;
  public GameObject intro;
  public GameObject[] intros;
  public static float time = 0;
  bool started = false;

  void Start()
  {
    try {
      var name = "intro-level" + Ctx.instance.currentLevel;
      Debug.Log(name);
      foreach (GameObject g in intros) {
        if (g.name == name) {
          intro.SetActive(false);
          intro = g;
          break;
        }
      }
    } catch (UnityException) {
    }
    intro.SetActive (true);
    timerLabel.text = string.Empty;
  }


  void Update() {
    
    if (Input.GetMouseButtonDown(0)) {
      started = true;
    }
    if (started && intro != null) {
      intro.SetActive (false);
      intro = null;

    }
    if (started) {
      gameObject.GetComponent<SlideCube> ().enabled = true;
    }
    if (!started || !enabled) { 
      return;
    }
    time += Time.deltaTime;

    timerLabel.text = string.Format("{0:0} secs", time);
  }

  public void StartTimer() {
    started = true;
  }
}
