/*
 * The score sizes that kills and pickups award; each one also picks the sprite of the floating
 * score that is shown.
 */
public enum ScoreTypes
{
    Score1,
    Score2,
    Score3,
    Score4,
    Score5,
    Score6,
}
