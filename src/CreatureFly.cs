/*
 * Moves a creature toward its pending position, clipping the move against the collider layer, with
 * no gravity. CreatureUpdate first sweeps horizontal linecasts at several heights, from the old
 * center to the new leading edge, and stops the creature against a hit. It then probes vertically
 * at two leg points to block rising into a ceiling or sinking into ground. It records per-frame
 * animation flags (IDLE, RUN, JUMP) and whether anything was hit, and finally commits x, y and the
 * unclipped z. Offsets and step sizes come from CreatureManColliderData.
 */
using U = UnityEngine;

public class CreatureFly : Creature
{
    public CreatureFly()
    {
        StepSize = CreatureManColliderData.StepSize;
        BottomOffset = CreatureManColliderData.BottomOffset;
        SpriteSizeVertMin = CreatureManColliderData.SpriteSizeVertMin;
    }

    private readonly int _layerPlatformMask = LevelDatas.LayerMasks.Colliders;
    private float StepSize, BottomOffset, SpriteSizeVertMin;
    private bool _frameCollided;
    private CreatureManFrame _framesFlags;
    private float _leftLegOffsetX;
    private float _rightLegOffsetX;
    private float _widthHalf;
    
    public virtual void InitCreatureFly(float x, float y, float width, float height)
    {
        InitCreature(x, y, width, height);
        _framesFlags = CreatureManFrame.IDLE;
        // Leg probes start at the body's edges; SetLegsOffsets can move them inward.
        _widthHalf = GetWidth() / 2f;
        _leftLegOffsetX = -_widthHalf;
        _rightLegOffsetX = _widthHalf;
    }
  
    protected void SetLegsOffsets(float legsOffset)
    {
        // An offset at or past half width is pulled in by StepSize, so with width 1 an offset of
        // 0.5 becomes 0.5 - StepSize.
        if (legsOffset >= _widthHalf)
        {
            legsOffset -= StepSize;
        }
        
        _leftLegOffsetX = -legsOffset;
        _rightLegOffsetX = legsOffset;
    }

    public CreatureManFrame GetFrameFlags()
    {
        return _framesFlags;
    }

    public bool GetFrameCollided()
    {
        return _frameCollided;
    }
    
    private bool HasEarthUnderLegs(float x, float y, float z)
    {
        float leftLegPointX = x + _leftLegOffsetX;
        float rightLegPointX = x + _rightLegOffsetX;
        // Each leg casts from mid-height down to exactly the feet, so ground must reach y. A hit
        // from either leg counts.
        float upVal = y + GetHeight() / 2;
        float bottomLimit = y;

        U.RaycastHit raycastHit;
        if (U.Physics.Linecast(new U.Vector3(leftLegPointX, upVal, z),
            new U.Vector3(leftLegPointX, bottomLimit, z), out raycastHit, _layerPlatformMask))
        {
            return true;
        }

        if (U.Physics.Linecast(new U.Vector3(rightLegPointX, upVal, z),
            new U.Vector3(rightLegPointX, bottomLimit, z), out raycastHit, _layerPlatformMask))
        {
            return true;
        }

        return false;
    }
    
    protected bool HasEarthUnderLegs()
    {
        // True only when both the committed and the pending positions stand on ground.
        return HasEarthUnderLegs(GetX(), GetY(), GetZ()) &&
               HasEarthUnderLegs(NextX, NextY, NextZ);
    }

    private void DrawDebug()
    {
        // The debug outline spans one full width on each side of the center in red, with the true
        // half-width edges drawn in white.
        U.Vector3 creatureCenter = gameObject.transform.position;
        // bottom
        U.Debug.DrawLine(creatureCenter + new U.Vector3(-GetWidth(), 0f, 0f),
            creatureCenter + new U.Vector3(GetWidth(), 0f, 0f), U.Color.red);
        // top
        U.Debug.DrawLine(creatureCenter + new U.Vector3(-GetWidth(), GetHeight(), 0f),
            creatureCenter + new U.Vector3(GetWidth(), GetHeight(), 0f), U.Color.red);
        // left
        U.Debug.DrawLine(creatureCenter + new U.Vector3(-GetWidth(), GetHeight(), 0f),
            creatureCenter + new U.Vector3(-GetWidth(), 0f, 0f), U.Color.red);
        // center
        U.Debug.DrawLine(creatureCenter + new U.Vector3(-GetWidth() / 2f, GetHeight(), 0f),
            creatureCenter + new U.Vector3(-GetWidth() / 2f, 0f, 0f), U.Color.white);
        // right
        U.Debug.DrawLine(creatureCenter + new U.Vector3(GetWidth(), GetHeight(), 0f),
            creatureCenter + new U.Vector3(GetWidth(), 0f, 0f), U.Color.red);
        // center
        U.Debug.DrawLine(creatureCenter + new U.Vector3(GetWidth() / 2f, GetHeight(), 0f),
            creatureCenter + new U.Vector3(GetWidth() / 2f, 0f, 0f), U.Color.white);
    }

    public override void CreatureUpdate()
    {
        float oldX = GetX();
        float oldY = GetY();
        float newX = NextX;
        float newY = NextY;
        float newZ = NextZ;

        // Flags are rebuilt on each update; they stay IDLE when there is no horizontal move.
        _framesFlags = CreatureManFrame.IDLE;
        _frameCollided = false;

        // Если бежим влево
        if (newX < oldX)
        {
            // Отсчет луча от верхней части до низа данного монстра
            // Так как x = старый и с учетом центра монстра вычисляем границы для x
            float currentNextUpVal = newY + GetHeight();
            // Rays run at heights from the top of the body down to BottomOffset above the feet,
            // stepping by SpriteSizeVertMin. The last step is clamped to the bottom so the bottom
            // is always tested. With height 1, BottomOffset 0.1 and step 0.4, the rays sit at 1.0,
            // 0.6, 0.2 and 0.1 above newY.
            float currentNextDownVal = newY + BottomOffset;
            float linecastOldX = oldX;
            // Casting from the old center to the new left edge finds walls crossed during a fast
            // step.
            float linecastNextX = newX - _widthHalf;
            bool collided = false;

            while (currentNextUpVal >= currentNextDownVal)
            {
                U.RaycastHit raycastHit;
                if (U.Physics.Linecast(new U.Vector3(linecastOldX, currentNextUpVal, newZ),
                    new U.Vector3(linecastNextX, currentNextUpVal, newZ), out raycastHit, _layerPlatformMask))
                {
                    // Places the left edge on the hit point and marks the frame IDLE and collided.
                    // The first ray from the top that hits wins.
                    newX = raycastHit.point.x + _widthHalf;
                    collided = true;
                    _framesFlags = CreatureManFrame.IDLE;
                    _frameCollided = true;
                    break;
                }

                // RUN is set after each clear ray, so a fully clear sweep ends as RUN.
                _framesFlags = CreatureManFrame.RUN;

                // чтобы чекнуть почти до самого низа
                if (currentNextUpVal - SpriteSizeVertMin < currentNextDownVal && currentNextUpVal > currentNextDownVal)
                {
                    currentNextUpVal = currentNextDownVal;
                }
                else
                {
                    currentNextUpVal -= SpriteSizeVertMin;
                }
            }
        }
        else if (newX > oldX)
        {
            // Отсчет луча от верхней части до низа данного монстра
            float currentNextUpVal = newY + GetHeight();
            float currentNextDownVal = newY + BottomOffset;
            float linecastNextX = newX + _widthHalf;
            float linecastOldX = oldX;
            bool collided = false;

            while (currentNextUpVal >= currentNextDownVal)
            {
                U.RaycastHit raycastHit;

                if (U.Physics.Linecast(new U.Vector3(linecastOldX, currentNextUpVal, newZ),
                    new U.Vector3(linecastNextX, currentNextUpVal, newZ), out raycastHit, _layerPlatformMask))
                {
                    // Mirror of the left case: the ray goes to the new right edge, and a hit puts
                    // the right edge on the hit point.
                    newX = raycastHit.point.x - _widthHalf;
                    collided = true;
                    _framesFlags = CreatureManFrame.IDLE;
                    _frameCollided = true;
                    break;
                }

                _framesFlags = CreatureManFrame.RUN;

                // чтобы чекнуть почти до самого низа
                if (currentNextUpVal - SpriteSizeVertMin < currentNextDownVal && currentNextUpVal > currentNextDownVal)
                {
                    currentNextUpVal = currentNextDownVal;
                }
                else
                {
                    currentNextUpVal -= SpriteSizeVertMin;
                }
            }
        }

        // Leg points use the x already clipped by the horizontal pass.
        float leftLegTraceX = newX + _leftLegOffsetX;
        float rightLegTraceX = newX + _rightLegOffsetX;

        // Если бежим вверх по линии
        if (newY > oldY)
        {
            // The ray goes from the old top to StepSize above the new top.
            float currentNextUpVal = newY + GetHeight() + StepSize;
            float oldUpVal = oldY + GetHeight();

            U.RaycastHit raycastHitLegSide;
            if (U.Physics.Linecast(new U.Vector3(leftLegTraceX, oldUpVal, newZ),
                new U.Vector3(leftLegTraceX, currentNextUpVal, newZ), out raycastHitLegSide, _layerPlatformMask) ||
                U.Physics.Linecast(new U.Vector3(rightLegTraceX, oldUpVal, newZ),
                    new U.Vector3(rightLegTraceX, currentNextUpVal, newZ), out raycastHitLegSide, _layerPlatformMask))
            {
                // For a positive StepSize this value is always below oldY, so the clamp leaves the
                // creature at oldY. Rising is cancelled, not shortened.
                newY = oldUpVal - StepSize - GetHeight();
                newY = newY < oldY ? oldY : newY;
                _frameCollided = true;
            }

            // JUMP is added for any upward move, blocked or not.
            FlagsHelper.Set(ref _framesFlags, CreatureManFrame.JUMP);
        }
        else if (newY < oldY)
        {
            // Standing on ground at both positions cancels the descent and drops RUN.
            if (HasEarthUnderLegs())
            {
                newY = oldY;
                _frameCollided = true;
                FlagsHelper.Unset(ref _framesFlags, CreatureManFrame.RUN);
            }
            else
            {
                float linecastTop = oldY;
                // Casts from the old feet to StepSize below the new feet.
                float linecastBottom = newY - StepSize;

                U.RaycastHit raycastHitLegSide;
                if (U.Physics.Linecast(new U.Vector3(leftLegTraceX, linecastTop, newZ),
                    new U.Vector3(leftLegTraceX, linecastBottom, newZ), out raycastHitLegSide, _layerPlatformMask) ||
                    U.Physics.Linecast(new U.Vector3(rightLegTraceX, linecastTop, newZ),
                        new U.Vector3(rightLegTraceX, linecastBottom, newZ), out raycastHitLegSide, _layerPlatformMask))
                {
                    // Same clamp pattern: oldY + StepSize exceeds oldY, so a hit keeps the
                    // creature at oldY rather than snapping it to the hit point.
                    newY = linecastTop + StepSize;
                    newY = newY > oldY ? oldY : newY;
                    _frameCollided = true;
                }

                FlagsHelper.Set(ref _framesFlags, CreatureManFrame.JUMP);
            }
        }

        // The commit writes the transform and makes pending equal the result. Z is taken from the
        // pending value without any collision check.
        SetX(newX);
        SetY(newY);
        NextX = newX;
        NextY = newY;
        SetZ(newZ);
    }
}
