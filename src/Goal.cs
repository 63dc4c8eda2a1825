/*
 * Deactivates each body that touches the goal and passes it to Engine's goal handler, which counts
 * it.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{

  Engine engine;

  void Start()
  {
    engine = FindObjectOfType<Engine>();
  }

  void OnCollisionEnter(Collision collision)
  {
    GameObject g = collision.rigidbody.gameObject;
    g.SetActive (false);
    engine.goalReachedListener(g);
  }
}
