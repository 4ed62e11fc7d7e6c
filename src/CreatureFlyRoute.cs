/*
 * Serializable holder of a single Vector3 position, built empty or from a vector.
 */
using System;
using U = UnityEngine;

[Serializable]
public class CreatureFlyRoute
{
    public U.Vector3 Position;

    public CreatureFlyRoute()
    {
    }

    public CreatureFlyRoute(U.Vector3 pos)
    {
        Position = pos;
    }
}
