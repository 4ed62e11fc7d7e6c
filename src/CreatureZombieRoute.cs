/*
 * Serializable holder for one route point's x position.
 */
using System;

[Serializable]
public class CreatureZombieRoute
{
    public float PositionX;
    public CreatureZombieRoute() {}
    public CreatureZombieRoute(float x) {
        PositionX = x;
    }
}
