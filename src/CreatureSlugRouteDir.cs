/*
 * The moves of a slug's route. Idle (0) also marks "no move excluded"; the six moves 1..6 are the
 * random draws, with each left move right after its right move; Idle2 and later may only be
 * followed by GoLeft or GoRight.
 */
public enum CreatureSlugRouteDir
{
    Idle = 0,
    Right = 1,
    Left = 2,
    JumpUpRight = 3,
    JumpUpLeft = 4,
    JumpDownRight = 5,
    JumpDownLeft = 6,
    Idle2 = 7,
    GoLeft = 8,
    GoRight = 9,
}
