/*
 * Where the hero aims vertically: straight ahead (IDLE), up or down. MIDDLE asks the level
 * controller for a horizontal shot spread over three rays.
 */
public enum HeroLookVert
{
    IDLE,
    MIDDLE,
    UP,
    DOWN,
}
