/*
 * Picks the next random crawl instruction, a direction plus a duration in seconds. GetRandom
 * decides which directions are allowed from the previous route and the last vertical stop, and
 * GetRandomDir draws an integer direction and steps it off excluded values. Durations run from 2
 * up to 4 seconds for GoLeft and up to 6 for every other direction.
 */
using UnityEngine;
using IxradexFramework.Helpers;

public class CreatureSlugRoute {
    public CreatureSlugRouteDir Dir;
    public float Time;

    public CreatureSlugRoute(CreatureSlugRouteDir dir, float time = 0f) {
        Dir = dir;
        Time = time;
    }

    public static CreatureSlugRoute GetRandom(CreatureSlugRoute lastRoute, CreatureSlugFrameStops lastVertStop) {
        // After any direction at or beyond Idle2 in the enum order, only a horizontal move may
        // follow.
        if (lastRoute != null && lastRoute.Dir >= CreatureSlugRouteDir.Idle2) {
            CreatureSlugRouteDir dir = GetRandomDirOnlyFromHorizontal();
            return new CreatureSlugRoute(dir, MathHelpers.GetRandomNumber(2f, dir == CreatureSlugRouteDir.GoLeft ? 4f : 6f));
        }
        CreatureSlugRouteDir not1 = CreatureSlugRouteDir.Idle;
        CreatureSlugRouteDir not2 = CreatureSlugRouteDir.Idle;
        CreatureSlugRouteDir not3 = CreatureSlugRouteDir.Idle;
        // The previous direction is always excluded; with no previous route the Idle marker means
        // no exclusion.
        not1 = lastRoute == null ? CreatureSlugRouteDir.Idle : lastRoute.Dir;
        // After stopping at a ceiling the upward jumps are excluded, after a floor the downward
        // ones.
        if (lastVertStop == CreatureSlugFrameStops.Up) {
            not2 = CreatureSlugRouteDir.JumpUpRight;
            not3 = CreatureSlugRouteDir.JumpUpLeft;
        }
        if (lastVertStop == CreatureSlugFrameStops.Down) {
            not2 = CreatureSlugRouteDir.JumpDownRight;
            not3 = CreatureSlugRouteDir.JumpDownLeft;
        }
        CreatureSlugRouteDir currDir = GetRandomDir(not1, not2, not3);
        return new CreatureSlugRoute(currDir, MathHelpers.GetRandomNumber(2f, currDir == CreatureSlugRouteDir.GoLeft ? 4f : 6f));
    }

    public static CreatureSlugRouteDir GetRandomDir(
        CreatureSlugRouteDir not1 = CreatureSlugRouteDir.Idle, 
        CreatureSlugRouteDir not2 = CreatureSlugRouteDir.Idle, 
        CreatureSlugRouteDir not3 = CreatureSlugRouteDir.Idle
    ) {
        // When not1 is the Idle marker the draw starts at 1 instead of 0.
        bool not1Missing = not1 == CreatureSlugRouteDir.Idle;
        int dir = MathHelpers.Random(not1Missing ? 1 : 0, 6);
        if (not1 != default(CreatureSlugRouteDir)) {
            // A drawn excluded value moves up by one, or, when that would exceed 6, is redrawn
            // with an upper bound of 2.
            if (dir == (int) not1) {
                dir = dir + 1 > 6 ? MathHelpers.Random(not1Missing ? 1 : 0, 2) : dir + 1;
            }
        }
        if (not2 != default(CreatureSlugRouteDir)) {
            if (dir == (int) not2) {
                dir = dir + 1 > 6 ? MathHelpers.Random(not1Missing ? 1 : 0, 2) : dir + 1;
            }
        }
        if (not3 != default(CreatureSlugRouteDir)) {
            if (dir == (int) not3) {
                dir = dir + 1 > 6 ? MathHelpers.Random(not1Missing ? 1 : 0, 2) : dir + 1;
            }
        }
        return (CreatureSlugRouteDir) dir;
    }

    public static CreatureSlugRouteDir GetRandomDirOnlyFromHorizontal() {
        int dir = MathHelpers.Random((int) CreatureSlugRouteDir.GoLeft, (int) CreatureSlugRouteDir.GoRight+1);
        return (CreatureSlugRouteDir) dir;
    }
}
