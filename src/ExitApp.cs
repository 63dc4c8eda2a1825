/*
 * Quits the application in any frame where Escape is pressed.
 */
using UnityEngine;

// ExitApp
public class ExitApp : MonoBehaviour {

  void Update () {
    if (Input.GetKeyDown (KeyCode.Escape)) {
      Application.Quit();
    }
  }

}
