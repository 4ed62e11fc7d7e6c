/*
 * One waypoint of a TimblerLogic route: a local target position, a pause in seconds after arrival,
 * and MoveDirRD, which makes the reported move sign -1.
 */
using System;
using UnityEngine;

[Serializable]
public class TimblerRoute
{
    public Vector3 Position;

    public float Time;

    public bool MoveDirRD;

    public TimblerRoute()
    {
        
    }

    public TimblerRoute(Vector3 pos)
    {
        Position = pos;
    }

    public TimblerRoute(Vector3 pos, float time)
    {
        Position = pos;
        Time = time;
    }
}
