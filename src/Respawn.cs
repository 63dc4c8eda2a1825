/*
 * Stops any rigidbody that hits this object and moves it to (0, 7, 0).
 */
using UnityEngine;

public class Respawn : MonoBehaviour
{
  void OnCollisionEnter(Collision collision)
  {
    collision.rigidbody.velocity = Vector3.zero;
    Transform t = collision.rigidbody.gameObject.transform;
    t.position = new Vector3 (0, 7, 0);
  }

}
