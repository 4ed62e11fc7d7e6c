/*
 * The sides on which a slug's movement was stopped in the current frame. None means free; the
 * sides are single bits that combine.
 */
using System;

[Flags]
public enum CreatureSlugFrameStops
{
    None = 0,
    Left = 1,
    Right = 2,
    Up = 4,
    Down = 8,
}
