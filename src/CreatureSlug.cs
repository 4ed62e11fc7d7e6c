/*
 * Moves a crawling creature toward its requested position with no gravity, stopping at walls,
 * floors and ceilings. Horizontal motion is swept with a column of sideways rays as for the
 * walker, but covering a full height above and below the centre. Vertical motion is tested by
 * casting from the two leg points along the travel. Each call rebuilds the stop flags, recording
 * Left or Right from the wall sweep and adding Up or Down from the vertical cast, and then writes
 * the resolved position back into NextX/NextY.
 */
using UnityEngine;

public class CreatureSlug : Creature
{
    private float StepSize = CreatureSlugColliderData.StepSize;
    private float BottomOffset = CreatureSlugColliderData.BottomOffset;
    private float SpriteSizeVertMin = CreatureSlugColliderData.SpriteSizeVertMin;

    private bool _frameCollided;
    private CreatureSlugFrameStops _framesFlags;
    private float _leftLegOffsetX;
    private float _rightLegOffsetX;
    private float _widthHalf;
    private readonly int _layerPlatformMask = LevelDatas.LayerMasks.Colliders;

    public virtual void InitCreatureSlug (
        float x, 
        float y, 
        float width, 
        float height
    ) {
        InitCreature(x, y, width, height);
        _framesFlags = CreatureSlugFrameStops.None;
        _widthHalf = GetWidth()/2;
        _leftLegOffsetX = -_widthHalf;
        _rightLegOffsetX = _widthHalf;
    }

    /// <summary>
    /// Offsets at or beyond half the width are pulled in by StepSize so the vertical rays stay just
    /// inside the body edge that the wall sweep puts against walls.
    /// </summary>
    protected void SetLegsOffsets(float legsOffset) {
        if (legsOffset >= _widthHalf) {
            legsOffset -= StepSize;
        }
        _leftLegOffsetX = -legsOffset;
        _rightLegOffsetX = legsOffset;
    }

    public CreatureSlugFrameStops GetFrameFlags() {
        return _framesFlags;
    }

    public bool GetFrameCollided() {
        return _frameCollided;
    }

    public override void CreatureUpdate() {

        float x = GetX();
        float y = GetY();

        float nextX = NextX;
        float nextY = NextY;
        // Only contacts found in this call are reported.
        _framesFlags = CreatureSlugFrameStops.None;
        _frameCollided = false;
        // Rays span StepSize inside nextY plus and minus the height, so the body reaches a full
        // height on each side of y; with height 0.5 and nextY 0 they run at 0.499, 0.399 … −0.401,
        // then −0.499 after snapping.
        if (nextX < x) {
            float topY = nextY + GetHeight() - StepSize;        
            float bottomY = nextY - GetHeight() + StepSize;        
            float startX = x;        
            float endX = nextX - _widthHalf;
            bool collided = false;
            while (topY >= bottomY) {
                RaycastHit hit;
                if (Physics.Linecast(new Vector3(startX, topY, 0), new Vector3(endX, topY, 0), out hit, _layerPlatformMask)) {
                    nextX = hit.point.x + _widthHalf;
                    collided = true;
                    // The left edge is put on the wall and the stop is recorded as Left.
                    _framesFlags = CreatureSlugFrameStops.Left;
                    _frameCollided = true;
                    break;
                } else {
                    if (topY - SpriteSizeVertMin < bottomY && topY > bottomY) {
                        topY = bottomY;
                    } else {
                        topY = topY - SpriteSizeVertMin;
                    }
                }
            }
        } else if (nextX > x) {
            float topY = nextY + GetHeight() - StepSize;        
            float bottomY = nextY - GetHeight() + StepSize;        
            float endX = nextX + _widthHalf;
            float startX = x;        
            bool collided = false;
            while (topY >= bottomY) {
                RaycastHit hit;
                if (Physics.Linecast(new Vector3(startX, topY, 0), new Vector3(endX, topY, 0), out hit, _layerPlatformMask)) {
                    nextX = hit.point.x - _widthHalf;
                    collided = true;
                    // The right edge is put on the wall and the stop is recorded as Right.
                    _framesFlags = CreatureSlugFrameStops.Right;
                    _frameCollided = true;
                    break;
                } else {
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

        // Each leg casts from the current top, y plus height, to just past the target top; with y
        // 0, height 0.5, nextY 0.1 and a ceiling at 0.55 the hit distance is 0.05 and nextY
        // becomes 0.5 − 0.001 − 0.5 + 0.05 = 0.049.
        if (nextY > y) {
            float topY = nextY + GetHeight() + StepSize;
            float bottomY = y + GetHeight();
            RaycastHit hitInfo, rightHit;
            if (
                Physics.Linecast(new Vector3(leftLegX, bottomY, 0), new Vector3(leftLegX, topY, 0), out hitInfo, _layerPlatformMask) |
                Physics.Linecast(new Vector3(rightLegX, bottomY, 0), new Vector3(rightLegX, topY, 0), out rightHit, _layerPlatformMask) 
            ) {
                // Both legs cast from the same height, so the nearer hit is the one that stops it.
                if (hitInfo.collider == null || rightHit.collider != null && rightHit.distance < hitInfo.distance) hitInfo = rightHit;
                nextY = bottomY - StepSize - GetHeight() + hitInfo.distance;
                // The result is never below the starting y, so a ceiling already touching cannot
                // push the creature down.
                nextY = nextY < y ? y : nextY;
                _frameCollided = true;
                FlagsHelper.Set(ref _framesFlags, CreatureSlugFrameStops.Up);
            }
        } else if (nextY < y) {
            float topY = y - GetHeight();
            float bottomY = nextY - GetHeight() - StepSize;
            RaycastHit hitInfo, rightHit;
            if (
                Physics.Linecast(new Vector3(leftLegX, topY, 0), new Vector3(leftLegX, bottomY, 0), out hitInfo, _layerPlatformMask) |
                Physics.Linecast(new Vector3(rightLegX, topY, 0), new Vector3(rightLegX, bottomY, 0), out rightHit, _layerPlatformMask)
            ) {
                if (hitInfo.collider == null || rightHit.collider != null && rightHit.distance < hitInfo.distance) hitInfo = rightHit;
                nextY = topY + StepSize + GetHeight() - hitInfo.distance;
                nextY = nextY > y ? y : nextY;
                _frameCollided = true;
                FlagsHelper.Set(ref _framesFlags, CreatureSlugFrameStops.Down);
            }
        }

        SetX(nextX);
        SetY(nextY);
        NextX = nextX;
        NextY = nextY;
    }
}
