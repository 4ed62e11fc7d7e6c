/*
 * Holds the two ends of a shot ray and whether it is the main one.
 */
using UnityEngine;

public class HeroFireRayData {
    public Vector3 Start;
    public Vector3 Target;
    public bool IsMain;

    public HeroFireRayData(Vector3 start, Vector3 target, bool isMain = true) {
        Start = start;
        Target = target;
        IsMain = isMain;
    }
}
