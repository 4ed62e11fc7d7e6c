/*
 * What a walking creature did in the current frame. IDLE means nothing; the other states are
 * single bits that combine, set and cleared through FlagsHelper.
 */
using System;

[Flags]
public enum CreatureManFrame
{
    IDLE = 0,
    RUN = 1,
    JUMP = 2,
    FALL = 4,
    CLIMB = 8,
}
