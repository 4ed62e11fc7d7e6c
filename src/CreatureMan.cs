/*
 * Moves a walking creature one step toward a requested position without passing through level
 * colliders. Each CreatureUpdate reads the requested NextX/NextY and shortens the horizontal part
 * with a column of sideways line casts, so the body stops against a wall. It then keeps the
 * creature at its height when ground is found under its two leg points, or lets it drop by its
 * weight and lands it on the first floor below. The result goes to the position and back into
 * NextX/NextY, and the frame flags and collided flag are rebuilt on every call for callers to read
 * afterwards.
 */
using UnityEngine;

public class CreatureMan : Creature
{
    private float StepSize = CreatureManColliderData.StepSize;
    private float BottomOffset = CreatureManColliderData.BottomOffset;
    private float SpriteSizeVertMin = CreatureManColliderData.SpriteSizeVertMin;

    /// <summary>
    /// Downward speed in units per second, used when no ground is under the legs; at zero the
    /// creature hangs in place and FALL is never set.
    /// </summary>
    private float _weight;
    private bool _frameCollided;
    private CreatureManFrame _framesFlags;
    /// <summary>
    /// Horizontal distances from the centre where the ground rays are cast; they start at the body
    /// edges.
    /// </summary>
    private float _leftLegOffsetX;
    private float _rightLegOffsetX;
    private float _widthHalf;
    private readonly int _layerPlatformMask = LevelDatas.LayerMasks.Colliders;

    public virtual void InitCreatureMan (
        float x, 
        float y, 
        float width, 
        float height, 
        float weight
    ) {
        InitCreature(x, y, width, height);
        _weight = weight;
        _framesFlags = CreatureManFrame.IDLE;
        _frameCollided = false;
        _widthHalf = GetWidth()/2;
        _leftLegOffsetX = -_widthHalf;
        _rightLegOffsetX = _widthHalf;
    }

    /// <summary>
    /// Offsets at or beyond half the width are pulled in by StepSize, keeping the leg rays just
    /// inside the body edge, which the wall sweep places exactly on a wall surface; with width 1,
    /// an offset of 0.5 becomes 0.492.
    /// </summary>
    protected void SetLegsOffsets(float legsOffset) {
        if (legsOffset >= _widthHalf) {
            legsOffset -= StepSize;
        }
        _leftLegOffsetX = -legsOffset;
        _rightLegOffsetX = legsOffset;
    }

    public CreatureManFrame GetFrameFlags() {
        return _framesFlags;
    }

    public bool GetFrameCollided() {
        return _frameCollided;
    }

    private bool HasEarthUnderLegs (float x, float y) {
        float leftLegX = x + _leftLegOffsetX;
        float rightLegX = x + _rightLegOffsetX;
        // The ray starts half a height above the feet and ends StepSize below them, so ground
        // slightly above the feet also counts as support.
        float aboveY = y + GetHeight()/2;
        float belowY = y - StepSize;
        RaycastHit hit;
        if (Physics.Linecast(new Vector3(leftLegX, aboveY, 0), new Vector3(leftLegX, belowY, 0), out hit, _layerPlatformMask)) {
            return true;
        }
        if (Physics.Linecast(new Vector3(rightLegX, aboveY, 0), new Vector3(rightLegX, belowY, 0), out hit, _layerPlatformMask)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Support is required both at the current position and at the requested one.
    /// </summary>
    protected bool HasEarthUnderLegs() {
        return HasEarthUnderLegs(GetX(), GetY()) && HasEarthUnderLegs(NextX, NextY);
    }

    /// <summary>
    /// Draws red lines at plus and minus the full width and white lines at half width, from the
    /// feet to the top.
    /// </summary>
    private void DrawDebug() {
        Vector3 pos = transform.position;
        Debug.DrawLine(pos + new Vector3(-GetWidth(), 0), pos + new Vector3(GetWidth(), 0), Color.red); 
        Debug.DrawLine(pos + new Vector3(-GetWidth(), GetHeight()), pos + new Vector3(GetWidth(), GetHeight()), Color.red); 
        Debug.DrawLine(pos + new Vector3(-GetWidth(), GetHeight()), pos + new Vector3(-GetWidth(), 0), Color.red); 
        Debug.DrawLine(pos + new Vector3(-GetWidth()/2, GetHeight()), pos + new Vector3(-GetWidth()/2, 0), Color.white); 
        Debug.DrawLine(pos + new Vector3(GetWidth(), GetHeight()), pos + new Vector3(GetWidth(), 0), Color.red); 
        Debug.DrawLine(pos + new Vector3(GetWidth()/2, GetHeight()), pos + new Vector3(GetWidth()/2, 0), Color.white); 
    }

    public override void CreatureUpdate() {

        float x = GetX();
        float y = GetY();

        float nextX = NextX;
        float nextY = NextY;
        // Flags and collision state describe only this call.
        _framesFlags = CreatureManFrame.IDLE;
        _frameCollided = false;
        // Rays run from the current centre to the far body edge at the target, from head height
        // down to BottomOffset above the feet, SpriteSizeVertMin apart; with height 1 and nextY 0
        // they run at about 1, 0.9 … 0.1, then 0.01, the last one snapped to the bottom so the
        // lowest band is always tested.
        if (nextX < x) {
            float topY = nextY + GetHeight();        
            float bottomY = nextY + BottomOffset;        
            float startX = x;        
            float endX = nextX - _widthHalf;
            bool collided = false;
            while (topY >= bottomY) {
                RaycastHit hit;
                if (Physics.Linecast(new Vector3(startX, topY, 0), new Vector3(endX, topY, 0), out hit, _layerPlatformMask)) {
                    // The first hit puts the left body edge on the wall, overriding the requested
                    // x.
                    nextX = hit.point.x + _widthHalf;
                    collided = true;
                    _framesFlags = CreatureManFrame.IDLE;
                    _frameCollided = true;
                    break;
                } else {
                    // RUN survives only if every ray misses; any hit switches back to IDLE.
                    _framesFlags = CreatureManFrame.RUN;
                    if (topY - SpriteSizeVertMin < bottomY && topY > bottomY) {
                        topY = bottomY;
                    } else {
                        topY = topY - SpriteSizeVertMin;
                    }
                }
            }
        } else if (nextX > x) {
            float topY = nextY + GetHeight();        
            float bottomY = nextY + BottomOffset;        
            float endX = nextX + _widthHalf;
            float startX = x;        
            bool collided = false;
            while (topY >= bottomY) {
                RaycastHit hit;
                if (Physics.Linecast(new Vector3(startX, topY, 0), new Vector3(endX, topY, 0), out hit, _layerPlatformMask)) {
                    // The first hit puts the right body edge on the wall.
                    nextX = hit.point.x - _widthHalf;
                    collided = true;
                    _framesFlags = CreatureManFrame.IDLE;
                    _frameCollided = true;
                    break;
                } else {
                    _framesFlags = CreatureManFrame.RUN;
                    if (topY - SpriteSizeVertMin < bottomY && topY > bottomY) {
                        topY = bottomY;
                    } else {
                        topY = topY - SpriteSizeVertMin;
                    }
                }
            }
        }

        float leftLegX = nextX + _leftLegOffsetX;
        float rightLegX = nextX + _rightLegOffsetX;

        // On ground the vertical request is dropped and y stays as it is, so this method never
        // raises the creature.
        if (HasEarthUnderLegs(nextX, nextY)) {
            nextY = y;
            FlagsHelper.Unset(ref _framesFlags, CreatureManFrame.FALL);
        } else {
            // Free fall of weight times frame time, for example weight 2 at 0.02 s per frame drops
            // 0.04.
            nextY = nextY - _weight * Time.deltaTime;
            if (_weight > 0) {
                FlagsHelper.Set(ref _framesFlags, CreatureManFrame.FALL);
                float aboveY = y + GetHeight()/2;
                float belowY = nextY;
                RaycastHit hitInfo;
                // Each leg casts from half a height above the old feet to the new feet, so the
                // drop cannot skip a floor; with y 2, height 1 and nextY 1.96, a floor at 1.98 is
                // hit at distance 0.52 and nextY becomes 2.5 − 0.52 = 1.98.
                if (
                    Physics.Linecast(new Vector3(leftLegX, aboveY, 0), new Vector3(leftLegX, belowY, 0), out hitInfo, _layerPlatformMask) ||
                    Physics.Linecast(new Vector3(rightLegX, aboveY, 0), new Vector3(rightLegX, belowY, 0), out hitInfo, _layerPlatformMask)
                ) {
                    nextY = aboveY - hitInfo.distance;
                    FlagsHelper.Unset(ref _framesFlags, CreatureManFrame.FALL);               
                }
            }
        }

        // Both the position and the request get the resolved values, so unless NextX/NextY change
        // before the next call, that call sees no horizontal movement.
        SetX(nextX);
        SetY(nextY);
        NextX = nextX;
        NextY = nextY;
    }
}
