/*
 * The direction a skeleton starts walking in: a random one, left or right.
 */
public enum CreatureSceletonDir
{
    Random,
    Left,
    Right,
}
