/*
 * The on-screen control buttons. A button passes its number to the hero when it is pressed and
 * when it is released.
 */
public enum MobilControlButtonActionType
{
    ACTION_UP = 0,
    ACTION_RIGHT = 1,
    ACTION_DOWN = 2,
    ACTION_LEFT = 3,
    ACTION_FIRE = 4,
    ACTION_JUMP = 5,
    ACTION_DO = 6,
}
