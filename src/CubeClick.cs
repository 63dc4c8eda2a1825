/*
 * Lets the player press one cube, drag onto another and, on release, slide the line of cubes in
 * that direction. Dragging over a second cube shows the normal highlight if its local offset is
 * under 2.01, or the red one named "invalid" otherwise. On a valid release, the cubes along the
 * ray from the first cube are collected and sorted by distance, and the engine's moveListener is
 * called. Update then hands each frame to moveCubes until the slide ends. A press on a "dropin"
 * collider calls the engine's dropInListener instead and blocks later cube picks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CubeClick : MonoBehaviour
{
  /// <summary>
  /// Set by the first drop-in click; nothing in this class clears it, so cube presses are ignored
  /// after that.
  /// </summary>
  private bool dropped = false;
  private Engine engine;
  public GameObject glowingPrefab, glowingRedPrefab;
  private GameObject glowing, mainHitObj, glowing2, secondHitObj;
  private Vector3 delta, localDelta, sumMoved;

  // Use this for initialization
  void Start ()
  {
    engine = FindObjectOfType<Engine>();
  }
  
  
  // Update is called once per frame
  void Update ()
  {
    // While a slide runs, all mouse input is ignored.
    if (objs != null && objs.Count >= 2) {
        moveCubes();
        return;
    }
    if (Input.GetMouseButtonDown(0) && glowing == null) {
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      RaycastHit hit;
      // Mask 1 limits the ray to layer 0; QueryTriggerInteraction.Collide also reports trigger
      // colliders.
      int layerMask = 1;
      if (Physics.Raycast(ray, out hit, 100.0f, layerMask, QueryTriggerInteraction.Collide)) {
        if (hit.collider.tag == "dropin") {
          Debug.Log("drop");
          dropped = true;
          if (engine.dropInListener != null) {
            engine.dropInListener(hit.collider.gameObject);
          }
          return;
        } else if (hit.collider.tag != "cube" || dropped) {
          return;
        }
        mainHitObj = hit.collider.gameObject;
        glowing = Instantiate(glowingPrefab, mainHitObj.transform);
      }
    }
    if (Input.GetMouseButton(0) && glowing != null) {
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      RaycastHit hit;
      int layerMask = 1;
      if (Physics.Raycast(ray, out hit, 100.0f, layerMask, QueryTriggerInteraction.Collide)
          && hit.collider.tag == "cube") {
        
        // Acts only when the cube under the pointer changes; moving back onto the first cube
        // clears the second choice.
        if (hit.collider.gameObject != secondHitObj) {
          if (hit.collider.gameObject != mainHitObj) {
            secondHitObj = hit.collider.gameObject;
            if (glowing2 != null) {
              Destroy(glowing2);
            }
            localDelta = secondHitObj.transform.localPosition - mainHitObj.transform.localPosition;
            Debug.Log("delta: " + localDelta.magnitude + " " + secondHitObj.transform.localPosition + " - " + mainHitObj.transform.localPosition);
            if (localDelta.magnitude < 2.01) {
              glowing2 = Instantiate(glowingPrefab, hit.transform);
              delta = secondHitObj.transform.position - mainHitObj.transform.position;
            } else {
              delta = Vector3.zero;
              glowing2 = Instantiate(glowingRedPrefab, hit.transform);
              glowing2.name = "invalid";
            }
          } else {
            if (glowing2) {
              Destroy(glowing2);
            }
            glowing2 = null;
            secondHitObj = null;
          }
        }
      }
    }
    if (Input.GetMouseButtonUp(0)) {
      if (secondHitObj && glowing2.name != "invalid") {
        // A ray starting inside the first cube's collider does not report that collider, so the
        // cube is added by hand. RaycastAll returns hits in no set order, hence the sort by
        // distance from the first cube.
        var ray = new Ray(mainHitObj.transform.position, delta);
        Debug.DrawRay(ray.origin, ray.direction * -2, Color.green, 5);
        objs = new List<GameObject>();
        objs.Add(mainHitObj);
        var hits = Physics.RaycastAll(ray, 100.0f);
        foreach (var hit in hits) {
          if (hit.collider.tag == "cube") {
            objs.Add(hit.collider.gameObject);
            Debug.Log("hit: " + hit.collider.gameObject.name);
          }
        }
        objs.Sort(delegate(GameObject a, GameObject b) {
            return compare(a, b, mainHitObj);
        });
        // A list holding only the first cube means nothing lay along the ray, so no slide starts,
        // though moveListener is still called.
        if (objs.Count < 2) {
          objs = null;
        }
        sumMoved = Vector3.zero;
        engine.moveListener(mainHitObj);
      }
      Destroy(glowing);
      glowing = null;
      if (glowing2) {
        Destroy(glowing2);
      }
      glowing2 = null;
      secondHitObj = null;
    }
  }
  
  private int compare(GameObject a, GameObject b, GameObject mainHitObj) {
    return (a.transform.position - mainHitObj.transform.position).magnitude.CompareTo((b.transform.position - mainHitObj.transform.position).magnitude);
  }

  private List<GameObject> objs;

  
  private void moveCubes() {
    if (objs != null && objs.Count >= 2) {
      // Speed scales with localDelta: for an offset of length 1 at 0.02 s per frame each step is
      // 0.04, so the total passes 2 after about 51 frames.
      var translation = localDelta * Time.deltaTime * 2f;
      var _break = false;
      sumMoved += translation;
      if (sumMoved.magnitude > 2.0f) {
        _break = true;
      }
      // Runs from the farthest cube back. On the last frame the farthest cube is pulled back by
      // sumMoved times the count: with 3 cubes and sumMoved 2.04 its net shift is 2.04 - 6.12 =
      // -4.08. Every position is then rounded to whole units.
      for (var i = objs.Count - 1; i >= 0; --i) {
        var a = objs[i];
        a.transform.localPosition += translation;
        if (_break) {
          if (i == objs.Count - 1) {
            a.transform.localPosition -= sumMoved * objs.Count;
          }
          var p = a.transform.localPosition;
          a.transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
        }
      }
      if (_break) {
        objs = null;
      }
    }
  }
}
