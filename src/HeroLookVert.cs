/*
 * Where the hero aims vertically: straight ahead, up or down. The hero calls straight ahead IDLE
 * and the level controller's shot spread calls it MIDDLE: both name the same value.
 */
public enum HeroLookVert
{
    IDLE,
    MIDDLE = IDLE,
    UP,
    DOWN,
}
