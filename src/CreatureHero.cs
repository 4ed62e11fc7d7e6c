/*
 * Platformer body that turns pending moves into collision-checked motion with jumping, gravity and
 * step climbing, all cast in the z = 0 plane. Jump stores a height that CreatureHeroUpdate spends
 * over several frames at a slowing speed. Each update first clips horizontal movement against
 * walls and may start a climb over a low one. It then applies the jump and blocks ceilings or
 * ground on vertical moves. When y is unchanged, it applies gravity at weight units per second. It
 * exposes per-frame animation flags, a collided flag and a landed flag; the FALL flag from the
 * previous update decides whether a landing is reported.
 */
using U = UnityEngine;

public class CreatureHero : Creature
{
    public CreatureHero()
    {
        StepSize = CreatureManColliderData.StepSize;
        BottomOffset = CreatureManColliderData.BottomOffset;
        SpriteSizeVertMin = CreatureManColliderData.SpriteSizeVertMin;
    }
    
    private readonly int _layerPlatformMask = LevelDatas.LayerMasks.Colliders;
    private U.Vector3 _rayStartPoint = U.Vector3.zero;
    private U.Vector3 _rayEndPoint = U.Vector3.zero;

    /// <summary>
    /// _jumpHeight is the height still to rise. _jumpSpeedDif is the fraction of jump speed already
    /// lost; it grows by _jumpSpeedDifStep per second up to 0.9.
    /// </summary>
    private float _jumpHeight, _jumpSpeedDif, _jumpSpeedDifStep, _weight;
    private bool _frameCollided, _frameFalledOnGround;
    private CreatureManFrame _framesFlags;
    private U.RaycastHit _raycastHit;
    private float _jumpSpeed, _leftLegOffsetX, _rightLegOffsetX, _climbSpeed, _climbHeight, _widthHalf;
    private float StepSize, BottomOffset, SpriteSizeVertMin;

    public virtual void InitCreatureHero(float x, float y, float width, float height,
        float weight, float jumpSpeed, float climbSpeed)
    {
        InitCreature(x, y, width, height);

        _weight = weight;
        _framesFlags = CreatureManFrame.IDLE;
        _frameCollided = false;
        _jumpHeight = 0f;
        _jumpSpeed = jumpSpeed;
        _jumpSpeedDif = 0f;
        _jumpSpeedDifStep = 2f;
        _climbSpeed = climbSpeed;
        // A wall counts as climbable when its hit lies within two thirds of the body height above
        // the bottom limit; height 1.5 gives 1.0.
        _climbHeight = GetHeight() / 1.5f;
        _widthHalf = GetWidth()/2;
        _leftLegOffsetX = -_widthHalf;
        _rightLegOffsetX = _widthHalf;
    }

    protected void SetLegsOffsets(float legsOffset)
    {
        // An offset at or past half width is pulled in by StepSize to keep the leg probes inside
        // the body.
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

    public bool GetFrameFalledOnGround()
    {
        return _frameFalledOnGround;
    }

    public bool Jump(float jumpHeight, bool mustEarthUnder = true)
    {
        // By default a jump needs ground under the current position. On success it replaces any
        // remaining jump height rather than adding to it. Returns whether the jump was accepted.
        if(mustEarthUnder && !HasEarthUnderLegs(GetX(), GetY()))
        {
            return false;
        }
        _jumpHeight = jumpHeight;
        return true;
    }

    protected void JumpBreak()
    {
        _jumpHeight = 0f;
        _jumpSpeedDif = 0f;
    }

    private bool HasEarthUnderLegs(float x, float y)
    {
        float leftLegPointX = x + _leftLegOffsetX;
        float rightLegPointX = x + _rightLegOffsetX;
        float upVal = y + GetHeight() / 2;
        // Unlike the casts in CreatureFly, these reach StepSize below the feet, so ground slightly
        // under the hero still counts.
        float bottomLimit = y - StepSize;

        U.RaycastHit raycastHit;
        if (U.Physics.Linecast(new U.Vector3(leftLegPointX, upVal, 0f),
            new U.Vector3(leftLegPointX, bottomLimit, 0f), out raycastHit, _layerPlatformMask))
        {
            return true;
        }

        if (U.Physics.Linecast(new U.Vector3(rightLegPointX, upVal, 0f),
            new U.Vector3(rightLegPointX, bottomLimit, 0f), out raycastHit, _layerPlatformMask))
        {
            return true;
        }

        return false;
    }
    
    protected bool HasEarthUnderLegs()
    {
        // Both the committed and the pending positions must be grounded.
        return HasEarthUnderLegs(GetX(), GetY()) && HasEarthUnderLegs(NextX, NextY);
    }

    private void DrawPointCollider()
    {
        U.Debug.DrawLine(_raycastHit.point, _raycastHit.point + new U.Vector3(1, 1, 0), U.Color.magenta);
        U.Debug.DrawLine(_raycastHit.point, _raycastHit.point + new U.Vector3(-1, 1, 0), U.Color.magenta);
        U.Debug.DrawLine(_raycastHit.point, _raycastHit.point + new U.Vector3(1, -1, 0), U.Color.magenta);
        U.Debug.DrawLine(_raycastHit.point, _raycastHit.point + new U.Vector3(-1, -1, 0), U.Color.magenta);

        U.Debug.DrawLine(_rayStartPoint, _rayEndPoint, U.Color.magenta);
    }

    public void CreatureHeroUpdate(bool checkFall = true)
    {
        float oldX = GetX();
        float oldY = GetY();
        float newX = NextX;
        float newY = NextY;

        // Read before the flags are reset: it records whether the previous update was falling, and
        // is used later to report a landing.
        bool fall = FlagsHelper.IsSet(_framesFlags, CreatureManFrame.FALL);

        _framesFlags = CreatureManFrame.IDLE;
        _frameCollided = false;
        _frameFalledOnGround = false;

        // Если бежим влево
        if (newX < oldX)
        {
            // Отсчет луча от верхней части до низа данного монстра
            // Так как x = старый и с учетом центра монстра вычисляем границы для x
            float currentNextUpVal = newY + GetHeight();
            // Same layered sweep as CreatureFly: rays go from the old center to the new leading
            // edge, top to bottom. After a hit, currentNextUpVal holds the height of the ray that
            // hit.
            float currentNextDownVal = newY + BottomOffset;
            float linecastOldX = oldX;
            float linecastNextX = newX - _widthHalf;
            bool collided = false;

            while (currentNextUpVal >= currentNextDownVal)
            {
                U.RaycastHit raycastHit;
                if( U.Physics.Linecast(new U.Vector3(linecastOldX, currentNextUpVal, 0f),
                     new U.Vector3(linecastNextX, currentNextUpVal, 0f), out raycastHit, _layerPlatformMask))
                {
                    newX = raycastHit.point.x + _widthHalf;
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

            if (collided) // is this wall?
            {
                // Distance from the highest hit ray down to the bottom limit, roughly how far the
                // wall reaches above the feet. With height 1.5 (climb limit 1.0), BottomOffset 0.1
                // and a first hit at newY + 0.9, it is 0.8, so a climb is tried.
                float distBetweenPeakAndBot = currentNextUpVal - currentNextDownVal;
                if (distBetweenPeakAndBot <= _climbHeight) // it can be climbed !
                {
                    // is there any obsticales ?
                    float correctBackPointY = newY + GetHeight() + GetHeight() / 2f;
                    U.RaycastHit upHit;
                    // Casts a ray at one and a half body heights above newY, from the old x to a
                    // full width past the clipped center. If it is clear, the hero rises at
                    // climbSpeed per second while x stays clipped at the wall, and any jump is
                    // cancelled.
                    if (!U.Physics.Linecast(new U.Vector3(linecastOldX, correctBackPointY, 0f), new U.Vector3(newX - GetWidth(), correctBackPointY, 0f), out upHit, _layerPlatformMask))
                    {
                        newY += _climbSpeed * U.Time.deltaTime;
                        _framesFlags = CreatureManFrame.CLIMB;
                        // no jump while we try shit like that
                        _jumpHeight = 0f;
                        _jumpSpeedDif = 0f;
                    }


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
                if ( U.Physics.Linecast(new U.Vector3(linecastOldX, currentNextUpVal, 0f),
                     new U.Vector3(linecastNextX, currentNextUpVal, 0f), out raycastHit, _layerPlatformMask))
                {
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

            if ( collided) // is this wall?
            {
                float distBetweenPeakAndBot = currentNextUpVal - currentNextDownVal;
                if (distBetweenPeakAndBot <= _climbHeight) // it can be climbed !
                {
                    // is there any obsticales ?
                    float correctBackPointY = newY + GetHeight() + GetHeight() / 2f;
                    U.RaycastHit upHit;
                    // Mirror of the left climb check, toward the right.
                    if (!U.Physics.Linecast(new U.Vector3(oldX, correctBackPointY, 0f), new U.Vector3(newX + GetWidth(), correctBackPointY, 0f), out upHit, _layerPlatformMask))
                    {
                        newY += _climbSpeed * U.Time.deltaTime;
                        _framesFlags = CreatureManFrame.CLIMB;
                        // no jump while we try shit like that
                        _jumpHeight = 0f;
                        _jumpSpeedDif = 0f;
                    }
                }
            }
        }

        float leftLegTraceX = newX + _leftLegOffsetX;
        float rightLegTraceX = newX + _rightLegOffsetX;

        // Jump Move
        // JUMP
        float jumpDif = _jumpSpeed * U.Time.deltaTime;
        // Each frame rises jumpSpeed * deltaTime reduced by the lost fraction, with the last step
        // clamped to what remains. With jumpSpeed 10 and deltaTime 0.02 the steps are 0.2, then
        // 0.192 (loss 0.04), then about 0.184. The loss caps at 0.9, so a step never falls below
        // 10% of full speed.
        if (_jumpHeight > 0f)
        {
            jumpDif *= (1f - _jumpSpeedDif);
            float currentJumpDif = (_jumpHeight - jumpDif) < 0f ? _jumpHeight : jumpDif;
            _jumpSpeedDif += _jumpSpeedDifStep * U.Time.deltaTime;
            _jumpSpeedDif = _jumpSpeedDif > 0.9f ? 0.9f : _jumpSpeedDif;
            _jumpHeight -= currentJumpDif;
            newY += currentJumpDif;
            NextY = newY;
            if (_jumpHeight <= 0f)
            {
                _jumpHeight = 0f;
                _jumpSpeedDif = 0f;
            }
        }

        // Если бежим вверх по линии
        if (newY > oldY)
        {
            // Ceiling probe from the old top to StepSize above the new top, at both legs.
            float currentNextUpVal = newY + GetHeight() + StepSize;
            float oldUpVal = oldY + GetHeight();

            U.RaycastHit raycastHitLegSide;
            if (U.Physics.Linecast(
                    new U.Vector3(leftLegTraceX, oldUpVal, 0f),
                    new U.Vector3(leftLegTraceX, currentNextUpVal, 0f),
                    out raycastHitLegSide,
                    _layerPlatformMask)
                || U.Physics.Linecast(
                    new U.Vector3(rightLegTraceX, oldUpVal, 0f),
                    new U.Vector3(rightLegTraceX, currentNextUpVal, 0f),
                    out raycastHitLegSide,
                    _layerPlatformMask))
            {
                // As in CreatureFly this clamps to oldY, so a ceiling hit cancels the rise and
                // also ends the jump.
                newY = oldUpVal - StepSize - GetHeight();
                newY = newY < oldY ? oldY : newY;
                _jumpHeight = 0f;
                _jumpSpeedDif = 0f;
                _frameCollided = true;
            }

            // A climb keeps its CLIMB flag instead of JUMP.
            if (!FlagsHelper.IsSet(_framesFlags, CreatureManFrame.CLIMB))
            {
                FlagsHelper.Set(ref _framesFlags, CreatureManFrame.JUMP);
            }
        }
        else if (newY < oldY)
        {
            // Reached only when the pending y was already below oldY; gravity is handled in the
            // unchanged-y branch.
            float linecastTop = oldY;
            float linecastBottom = newY - StepSize;

            U.RaycastHit raycastHitLegSide;
            if (U.Physics.Linecast(
                    new U.Vector3(leftLegTraceX, linecastTop, 0f),
                    new U.Vector3(leftLegTraceX, linecastBottom, 0f),
                    out raycastHitLegSide,
                    _layerPlatformMask)
                || U.Physics.Linecast(
                    new U.Vector3(rightLegTraceX, linecastTop, 0f),
                    new U.Vector3(rightLegTraceX, linecastBottom, 0f),
                    out raycastHitLegSide,
                    _layerPlatformMask))
            {
                // A hit keeps the hero at oldY and reports a landing; FALL is still set below
                // unless climbing.
                newY = linecastTop + StepSize;
                newY = newY > oldY ? oldY : newY;
                _jumpHeight = 0f;
                _jumpSpeedDif = 0f;
                _frameCollided = true;
                _frameFalledOnGround = true;
            }

            if (!FlagsHelper.IsSet(_framesFlags, CreatureManFrame.CLIMB))
            {
                FlagsHelper.Set(ref _framesFlags, CreatureManFrame.FALL);
            }
        }
        else if (checkFall)
        {
            // The probe starts StepSize higher, so its lower end sits exactly at the feet.
            if (HasEarthUnderLegs(newX, newY + StepSize))
            {
                newY = oldY;
                _frameCollided = true;
                FlagsHelper.Unset(ref _framesFlags, CreatureManFrame.FALL);
            }
            else
            {
                // Gravity falls at a constant weight units per second with no acceleration: weight
                // 9 at deltaTime 0.02 drops 0.18.
                newY -= _weight * U.Time.deltaTime;

                // Only a positive weight sets FALL and snaps to ground; a zero or negative weight
                // skips the ground cast.
                if (_weight > 0f)
                {
                    if (!FlagsHelper.IsSet(_framesFlags, CreatureManFrame.CLIMB))
                    {
                        FlagsHelper.Set(ref _framesFlags, CreatureManFrame.FALL);
                    }

                    _frameFalledOnGround = false;

                    // падение до самого низа

                    float linecastTop = oldY + GetHeight() / 2;
                    // Casts from mid-height down to the new feet, so a drop longer than the gap
                    // lands on the surface instead of passing through it.
                    float linecastBottom = newY;

                    U.RaycastHit raycastHitLegSide;
                    if (U.Physics.Linecast(new U.Vector3(leftLegTraceX, linecastTop, 0f),
                            new U.Vector3(leftLegTraceX, linecastBottom, 0f),
                            out raycastHitLegSide,
                            _layerPlatformMask)
                        || U.Physics.Linecast(new U.Vector3(rightLegTraceX, linecastTop, 0f),
                            new U.Vector3(rightLegTraceX, linecastBottom, 0f),
                            out raycastHitLegSide,
                            _layerPlatformMask))
                    {
                        // Top minus hit distance is the hit point's y, so the feet snap onto the
                        // ground. A landing is reported only if the previous update was already
                        // falling.
                        newY = linecastTop - raycastHitLegSide.distance;
                        _frameCollided = true;

                        if (fall)
                        {
                            _frameFalledOnGround = true;
                        }

                        FlagsHelper.Unset(ref _framesFlags, CreatureManFrame.FALL);
                    }
                }
            }
        }
        
        // Commit; z is never changed by this update.
        SetX(newX);
        SetY(newY);
        NextX = newX;
        NextY = newY;
    }
}
