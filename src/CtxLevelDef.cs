/*
 * Builds the fixed list of ten levels that Ctx.init uses outside the editor instead of reading
 * per-level binary files. Each Level gets an id, maxTime, minBalls, maxMoves, a dropIn vector and
 * an array of LevelItems, each with a position, a rotation vector and an integer type. The ids run
 * 0 to 9 and equal each level's index in the returned list, which PlayerLevelData's star checks
 * rely on. Item type values 0, 1 and 2 equal the values of Ctx.CURVE, Ctx.STRAIGHT and Ctx.EMPTY,
 * and every position is a whole-number grid cell. The constructor calls have the same shape as the
 * text Ctx.saveLevels writes.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Holds no state; each loadLevels call builds fresh Level and LevelItem objects, so a caller
/// changing the result does not affect later calls.
/// </summary>
public class CtxLevelDef {
  public static List<Level> loadLevels() {
    List<Level> levels = new List<Level>();
    // Level 0: maxTime 10, minBalls 1, maxMoves 3, the same targets as levels 1 to 6. It has two
    // items stacked at y 0 and 1, a type 0 under a type 1, with the dropIn at (0, 8, -2).
    levels.Add(new Level(0, 10, 1, 3, new Vector3(0.0f, 8.0f, -2.0f), new LevelItem[] {
        new LevelItem(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
    }));
    // Level 1: four items filling a 2 by 2 square in the x = 0 plane (y and z from 0 to 1), three
    // of type 0 and one of type 1.
    levels.Add(new Level(1, 10, 1, 3, new Vector3(0.0f, 8.0f, 0.0f), new LevelItem[] {
        new LevelItem(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 0.0f, 1.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 1.0f), new Vector3(0.0f, 90.0f, 180.0f), 0),
    }));
    // Level 2: nine items filling every cell of a 3 by 3 square at x = 0, with three each of types
    // 0, 1 and 2.
    levels.Add(new Level(2, 10, 1, 3, new Vector3(0.0f, 8.0f, 0.0f), new LevelItem[] {
        new LevelItem(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 1.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 2.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 0.0f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 2.0f, 1.0f), new Vector3(0.0f, 90.0f, 180.0f), 0),
        new LevelItem(new Vector3(0.0f, 0.0f, 2.0f), new Vector3(0.0f, 0.0f, 90.0f), 2),
        new LevelItem(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 2.0f, 2.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
    }));
    // Level 3: the same 3 by 3 layout as level 2 but with no type 2 items: six of type 0 and three
    // of type 1.
    levels.Add(new Level(3, 10, 1, 3, new Vector3(0.0f, 8.0f, 0.0f), new LevelItem[] {
        new LevelItem(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(0.0f, 90.0f, 180.0f), 0),
        new LevelItem(new Vector3(0.0f, 2.0f, 0.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 0.0f, 1.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 1.0f, 1.0f), new Vector3(0.0f, 270.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 2.0f, 1.0f), new Vector3(0.0f, 90.0f, 180.0f), 0),
        new LevelItem(new Vector3(0.0f, 0.0f, 2.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 1.0f, 2.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 2.0f, 2.0f), new Vector3(0.0f, 90.0f, 270.0f), 0),
    }));
    // Level 4: eight items filling a 2 by 2 by 2 block (x, y and z each 0 or 1), six of type 0 and
    // two of type 1. Its first item's rotation is all zeros, unlike the (0, 90, 0) that opens
    // levels 0 to 3.
    levels.Add(new Level(4, 10, 1, 3, new Vector3(0.0f, 8.0f, 0.0f), new LevelItem[] {
        new LevelItem(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 0.0f, 1.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 1.0f), new Vector3(0.0f, 90.0f, 180.0f), 0),
        new LevelItem(new Vector3(1.0f, 0.0f, 0.0f), new Vector3(270.0f, 0.0f, 0.0f), 0),
        new LevelItem(new Vector3(1.0f, 1.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(1.0f, 0.0f, 1.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(1.0f, 1.0f, 1.0f), new Vector3(0.0f, 0.0f, 180.0f), 0),
    }));
    // Level 5: twelve items filling a grid four high (y 0 to 3) by three deep (z 0 to 2) at x = 0,
    // with five of type 0, three of type 1 and four of type 2. Its dropIn (0, 10.5, -2) is the
    // only one with a fractional coordinate.
    levels.Add(new Level(5, 10, 1, 3, new Vector3(0.0f, 10.5f, -2.0f), new LevelItem[] {
        new LevelItem(new Vector3(0.0f, 2.0f, 0.0f), new Vector3(0.0f, 90.0f, 90.0f), 0),
        new LevelItem(new Vector3(0.0f, 3.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 1.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(0.0f, 90.0f, 180.0f), 0),
        new LevelItem(new Vector3(0.0f, 2.0f, 1.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 0.0f, 1.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 3.0f, 2.0f), new Vector3(0.0f, 90.0f, 270.0f), 0),
        new LevelItem(new Vector3(0.0f, 3.0f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 2.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 1.0f, 1.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 0.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
    }));
    // Level 6: eighteen items filling a 2 by 3 by 3 block (x 0 to 1, y and z 0 to 2), thirteen of
    // type 0 and five of type 1, the largest completely filled block of any level.
    levels.Add(new Level(6, 10, 1, 3, new Vector3(0.0f, 8.0f, 0.0f), new LevelItem[] {
        new LevelItem(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 2.0f, 0.0f), new Vector3(0.0f, 180.0f, 180.0f), 0),
        new LevelItem(new Vector3(0.0f, 0.0f, 1.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 1.0f, 1.0f), new Vector3(0.0f, 270.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 2.0f, 1.0f), new Vector3(0.0f, 0.0f, 180.0f), 0),
        new LevelItem(new Vector3(0.0f, 0.0f, 2.0f), new Vector3(270.0f, 270.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 2.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 2.0f, 2.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(1.0f, 0.0f, 0.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(1.0f, 1.0f, 0.0f), new Vector3(0.0f, 90.0f, 180.0f), 0),
        new LevelItem(new Vector3(1.0f, 2.0f, 0.0f), new Vector3(270.0f, 180.0f, 0.0f), 0),
        new LevelItem(new Vector3(1.0f, 0.0f, 1.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(1.0f, 1.0f, 1.0f), new Vector3(0.0f, 270.0f, 0.0f), 0),
        new LevelItem(new Vector3(1.0f, 2.0f, 1.0f), new Vector3(270.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(1.0f, 0.0f, 2.0f), new Vector3(270.0f, 270.0f, 0.0f), 0),
        new LevelItem(new Vector3(1.0f, 1.0f, 2.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(1.0f, 2.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 0),
    }));
    // Level 7: looser targets than the earlier levels, maxTime 20 and maxMoves 8. Twelve items
    // fill a 4 by 3 grid at x = 0; all four type 2 items make up the z = 2 column, beside seven of
    // type 0 and one of type 1.
    levels.Add(new Level(7, 20, 1, 8, new Vector3(0.0f, 10.0f, 2.0f), new LevelItem[] {
        new LevelItem(new Vector3(0.0f, 2.0f, 1.0f), new Vector3(0.0f, 0.0f, 180.0f), 1),
        new LevelItem(new Vector3(0.0f, 0.0f, 1.0f), new Vector3(0.0f, 270.0f, 90.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 1.0f), new Vector3(0.0f, 270.0f, 180.0f), 0),
        new LevelItem(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 90.0f, 90.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(0.0f, 270.0f, 270.0f), 0),
        new LevelItem(new Vector3(0.0f, 2.0f, 0.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 3.0f, 0.0f), new Vector3(0.0f, 270.0f, 270.0f), 0),
        new LevelItem(new Vector3(0.0f, 3.0f, 1.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 3.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 0.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 1.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 2.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
    }));
    // Level 8: the tightest move target, maxMoves 2. Eight items sit in a 3 by 3 grid at x = 0
    // with cell (0, 2, 0) left free: four of type 0, three of type 1 and one of type 2.
    levels.Add(new Level(8, 10, 1, 2, new Vector3(0.0f, 8.0f, 2.0f), new LevelItem[] {
        new LevelItem(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 180.0f), 1),
        new LevelItem(new Vector3(0.0f, 0.0f, 1.0f), new Vector3(0.0f, 270.0f, 90.0f), 0),
        new LevelItem(new Vector3(0.0f, 0.0f, 2.0f), new Vector3(0.0f, 270.0f, 180.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 1.0f), new Vector3(0.0f, 90.0f, 90.0f), 0),
        new LevelItem(new Vector3(0.0f, 1.0f, 2.0f), new Vector3(0.0f, 90.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 2.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 2.0f, 1.0f), new Vector3(0.0f, 0.0f, 270.0f), 1),
        new LevelItem(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
    }));
    // Level 9: maxTime 12, maxMoves 4 and twenty items. A full 4 by 3 grid at x = 0 is joined by
    // the z = 2 wall extended to x = 1 and x = 2, an L shape seen from above. Twelve items are
    // type 2, five type 0 and three type 1.
    levels.Add(new Level(9, 12, 1, 4, new Vector3(0.0f, 10.0f, 2.0f), new LevelItem[] {
        new LevelItem(new Vector3(0.0f, 3.0f, 1.0f), new Vector3(0.0f, 0.0f, 180.0f), 1),
        new LevelItem(new Vector3(0.0f, 0.0f, 2.0f), new Vector3(0.0f, 270.0f, 90.0f), 0),
        new LevelItem(new Vector3(0.0f, 0.0f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(1.0f, 1.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 2.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 1.0f, 2.0f), new Vector3(0.0f, 180.0f, 180.0f), 0),
        new LevelItem(new Vector3(0.0f, 3.0f, 0.0f), new Vector3(0.0f, 180.0f, 270.0f), 1),
        new LevelItem(new Vector3(1.0f, 0.0f, 2.0f), new Vector3(0.0f, 180.0f, 0.0f), 0),
        new LevelItem(new Vector3(1.0f, 2.0f, 2.0f), new Vector3(0.0f, 0.0f, 180.0f), 0),
        new LevelItem(new Vector3(2.0f, 2.0f, 2.0f), new Vector3(270.0f, 0.0f, 0.0f), 1),
        new LevelItem(new Vector3(0.0f, 3.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 0),
        new LevelItem(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 1.0f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 2.0f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(1.0f, 3.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(2.0f, 0.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(2.0f, 1.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(0.0f, 2.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
        new LevelItem(new Vector3(2.0f, 3.0f, 2.0f), new Vector3(0.0f, 0.0f, 0.0f), 2),
    }));
    // With ten entries, Ctx.nextLevel's modulo takes index 9 back to 0.
    return levels;
  }
}
