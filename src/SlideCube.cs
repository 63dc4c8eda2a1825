// Slide Cube

// normal cube is 2x2

using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Slides a line of cubes: a press on a cube selects it, dragging picks an axis and collects every
/// cube on that line, and release animates the row one cube width along it, wrapping the front cube
/// to the back. A tap on the drop-in starts the balls and blocks further selection.
/// </summary>
public class SlideCube : MonoBehaviour
{
  private bool dropped;
  private Engine engine;
  public GameObject glowingPrefab;

  GameObject mainHitObj;
  Vector3 mainHitPoint;
  /// <summary>
  /// Holds the world-space unit direction of the slide, copied from worldDelta.
  /// </summary>
  Vector3 localDelta;
  /// <summary>
  /// Cubes on the slide line, sorted farthest from the ray origin first, so the last entry is the
  /// front of the row.
  /// </summary>
  List<GameObject> objs = new List<GameObject>();
  Vector3 sumMoved;
  bool move;


  GameObject glowing;

  /// <summary>
  /// Highlights exist for at most this many cubes; any further cubes in objs show none.
  /// </summary>
  int POOL = 10;
  List<GameObject> glowingPool = new List<GameObject>();

  void Start()
  {
    engine = FindObjectOfType<Engine>();
    for (int i = 0; i < POOL; i++) {
      GameObject glowingPart = Instantiate(glowingPrefab);
      glowingPart.SetActive (false);
      glowingPool.Add (glowingPart);
    }
  }

  // move cube
  void Update()
  {
    // Input is ignored while a slide animates.
    if (move && objs.Count >= 2) {
      moveCubes ();
      return;
    }
    if (Input.GetMouseButtonDown(0))  // touch down
    {
      Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
      RaycastHit hit;

      // Casts the ray and get the first game object hit
      if (Physics.Raycast(r, out hit, 100, 1, QueryTriggerInteraction.Collide))
      {
        if (hit.collider.tag == "dropin") {  // drop balls
          Debug.Log("drop");
          dropped = true;
          if (engine.dropInListener != null) {
            engine.dropInListener(hit.collider.gameObject);
          }
          return;
        } else if (hit.collider.tag == "cube" && !dropped) {
          mainHitObj = hit.collider.gameObject;
          mainHitPoint = hit.point;
          if (glowing != null) {
            Destroy (glowing);
          }
          glowing = Instantiate(glowingPrefab, mainHitObj.transform);
        } else {
          return;
        }
      }
    }
    if (Input.GetMouseButton(0) && glowing != null) // touch move
    {
      Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
      RaycastHit hit;
      if (Physics.Raycast(r, out hit, 100, 1, QueryTriggerInteraction.Collide) && hit.collider.tag == "cube")
      {
        // Drag offset in the hit cube's local axes; anything under 0.5 units clears the line.
        Vector3 delta = hit.transform.InverseTransformDirection(hit.point - mainHitPoint);
        if (delta.magnitude < 0.5f) {
          objs.Clear();
        } else {
          // Keeps the dominant axis: (0.3, 1.2, -0.1) becomes (0, 1.2, 0), then (0, 1, 0) after
          // normalizing.
          delta = mainDirection(delta);
          delta.Normalize();
          Debug.Log(localDelta);
          Vector3 worldDelta = hit.transform.TransformDirection(delta);
          localDelta = worldDelta;
          // Starts 20 units ahead of the selected cube and casts back 100, so the ray crosses the
          // line through it on both sides.
          Vector3 rayOrigin = mainHitObj.transform.position + worldDelta * 20;
          Ray ray = new Ray(rayOrigin, worldDelta * -1);
          objs.Clear();

          // get all colliders along the ray
          RaycastHit[] hits = Physics.RaycastAll(ray, 100);
          foreach (RaycastHit h in hits)
          {
            if (h.collider.tag == "cube") {
              objs.Add (h.collider.gameObject);
            }
          }
          // A line needs at least two cubes to slide.
          if (objs.Count < 2) {
            objs.Clear();
          } else {
            objs.Sort(delegate(GameObject a, GameObject b)
              {
                return compare(a, b, rayOrigin);
              }
            );
          }
        }
        updateGlowing ();
      }
    }
    if (Input.GetMouseButtonUp(0))  // touch up
    {
      // Reports the move to Engine once per release, then starts the animation.
      if (objs.Count >= 2) {
        sumMoved = Vector3.zero;
        engine.moveListener(mainHitObj);
        move = true;
      } else {
        objs.Clear();
      }
      Destroy (glowing);
      glowing = null;
      mainHitObj = null;
    }
  }

  /// <summary>
  /// Attaches pool highlight i to objs[i] at zero local offset and rotation, and hides and detaches
  /// the rest.
  /// </summary>
  void updateGlowing()
  {
    for (int i = 0; i < POOL; i++) {
      bool active = i < objs.Count;
      if (active) {
        glowingPool [i].transform.parent = objs [i].transform;
        glowingPool [i].transform.localPosition = Vector3.zero;
        glowingPool [i].transform.localEulerAngles = Vector3.zero;
      } else {
        glowingPool [i].transform.parent = null;
      }
      glowingPool [i].SetActive (active);
    }
  }

  /// <summary>
  /// Returns v reduced to its largest-magnitude axis; ties fall through to z, so (1, 1, 0.5) gives
  /// (0, 0, 0.5).
  /// </summary>
  Vector3 mainDirection(Vector3 v)
  {
    float x = Mathf.Abs(v.x);
    float y = Mathf.Abs(v.y);
    float z = Mathf.Abs(v.z);
    if (x > y && x > z) {
      return new Vector3 (v.x, 0, 0);
    } else if (y > x && y > z) {
      return new Vector3 (0, v.y, 0);
    } else {
      return new Vector3 (0, 0, v.z);
    }
  }

  /// <summary>
  /// The negated comparison sorts by descending squared distance from rel.
  /// </summary>
  int compare(GameObject a, GameObject b, Vector3 rel)
  {
    Vector3 pa = a.transform.position - rel;
    Vector3 pb = b.transform.position - rel;
    float fa = pa.sqrMagnitude;
    float fb = pb.sqrMagnitude;
    return -fa.CompareTo(fb);
  }

  /// <summary>
  /// Moves the row 5 units a second; once sumMoved passes 2, one cube width, the front cube jumps
  /// back by sumMoved times the count and all snap to multiples of 2. Cubes at x 0, 2, 4 sliding +x
  /// reach about 2, 4, 6, and the front one returns to 0.
  /// </summary>
  void moveCubes()
  {
      if (objs != null && objs.Count >= 2)
      {
        Vector3 move = localDelta * Time.deltaTime * 5;
        bool done = false;
        sumMoved += move;
        if (sumMoved.magnitude > 2) {
          done = true;
        }
        for (int i = objs.Count - 1; i >= 0; i--)
        {
          GameObject obj = objs [i];
          obj.transform.position += move;
          if (done) {
            if (i == objs.Count - 1) {
              obj.transform.position -= sumMoved * objs.Count;
            }
            Vector3 pos = obj.transform.localPosition;
            obj.transform.localPosition = new Vector3 (Mathf.Round (pos.x/2) * 2, Mathf.Round (pos.y/2) * 2, Mathf.Round (pos.z/2) * 2);
          }
        }
        // Clears the line and highlights; this.move names the field that the local move hides.
        if (done) {
          objs.Clear();
          updateGlowing();
          this.move = false;
        }
      }
  }


}
