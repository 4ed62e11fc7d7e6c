/*
 * A slug enemy that crawls along floors and ceilings and jumps diagonally between them. It starts
 * mid-jump, moving straight up, and each collision reported by the creature physics decides its
 * next state. Hitting a ceiling or floor sticks it there, flips the model to match and picks a
 * random next route; hitting a wall either stops a crawl or turns a jump into straight vertical
 * flight. While on a surface it crawls or idles for a timed route and turns back before ledges
 * found by a short probe. After at least three seconds without a jump it checks whether the hero
 * is on a clear diagonal line within ten units, and jumps at them. DoUpdate and EndUpdate must
 * both run each frame, since EndUpdate clears the once-per-frame guards.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySlug : CreatureSlug, IEnemy
{
    private LevelController _controller;

    /// <summary>
    /// Lives left; each HeroBoom removes one, and HeroWeaponBoom kills outright.
    /// </summary>
    private int Health = LevelBalance.Enemies.SlugLives;
    private readonly float _jumpSpeed = LevelBalance.Enemies.SlugJumpSpeed;
    private readonly float _moveSpeed = LevelBalance.Enemies.SlugMoveSpeed;

    public Animator Anim;
    public GameObject ToRotate;
    public AudioSource AudioJump;

    private Hero _hero;

    private int _animParamIdle;
    private int _animParamRunRight;
    private int _animParamRunLeft;
    private int _animParamJump;

    private int _heartDropperIndex = -1;
    private HeartsDropperLogic _heartDropper;

    /// <summary>
    /// Rotation that DoRotateDo eases ToRotate toward; RotateStraightUp and RotateStraightDown set
    /// it and also snap to it at once.
    /// </summary>
    private Quaternion _toRot = Quaternion.AngleAxis(0, new Vector3(0f, 0f, 1f));
    private float _rotateSpeed = 0.3f;

    // route - base
    private bool _inJump = true;
    private readonly int _layerPlatformMask = LevelDatas.LayerMasks.Colliders;
    /// <summary>
    /// Surface the slug last landed on, Up for a ceiling or Down for a floor; it sets the ledge
    /// probe direction, the run animation and the random route choice.
    /// </summary>
    private CreatureSlugFrameStops _currentUpDownPos;
    /// <summary>
    /// Multiplied by the current speed each frame; starting as up while _inJump is true makes a new
    /// slug rise until it hits something.
    /// </summary>
    private Vector2 _moveDir = Vector2.up;
    private CreatureSlugRoute _currentRoute;
    /// <summary>
    /// Limits RouteLogicDo to one run per frame; EndUpdate clears it.
    /// </summary>
    private bool _isRouteLogicDidInFrame;
    // pursuit
    private float _pursuitTimePause;
    private float _pursuitDistance = 10f;
    private float _pursuitTimePauseTotal = 3f;
    /// <summary>
    /// Limits RouteCollided to one run per frame; EndUpdate clears it.
    /// </summary>
    private bool _isRouteCollidedCheckedInFrame;

    public void Init(LevelController controller, bool fromGenerator)
    {
        this._controller = controller;
        this._hero = this._controller.HeroLogic;

        Alive = true;

        float width = 0.6f;
        // A thin body of 0.6 by 0.08 units.
        float height = 0.08f;

        InitCreatureSlug(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, width, height);

        SetLegsOffsets(width / 2);

        InitAnimations();
        // Starts in the jump animation to match the initial upward jump state.
        AnimationJump();
    }

    public EnemyTypes GetEnemyType()
    {
        return EnemyTypes.Slug;
    }

    public void OnHeroTouch()
    {

    }

    public void OnHeroTouchDamaged()
    {

    }

    public void AnimationDoing()
    {
        Anim.enabled = true;
    }

    public void AnimationStop()
    {
        Anim.enabled = false;
    }

    private void InitAnimations()
    {
        this._animParamIdle = Animator.StringToHash("Idle");
        this._animParamRunRight = Animator.StringToHash("RunRight");
        this._animParamRunLeft = Animator.StringToHash("RunLeft");
        this._animParamJump = Animator.StringToHash("Jump");
    }

    private void AnimationIdle()
    {
        // Each Animation method returns if its own bool is already set, and otherwise clears the
        // other three, so after any of them runs only its own bool is left true.
        if (Anim.GetBool(_animParamIdle)) return;

        Anim.SetBool(_animParamRunRight, false);
        Anim.SetBool(_animParamRunLeft, false);
        Anim.SetBool(_animParamJump, false);
        Anim.SetBool(_animParamIdle, true);
    }

    private void AnimationRunRight()
    {
        if (Anim.GetBool(_animParamRunRight)) return;

        Anim.SetBool(_animParamIdle, false);
        Anim.SetBool(_animParamJump, false);
        Anim.SetBool(_animParamRunLeft, false);
        Anim.SetBool(_animParamRunRight, true);
    }

    private void AnimationRunLeft()
    {
        if (Anim.GetBool(_animParamRunLeft)) return;

        Anim.SetBool(_animParamIdle, false);
        Anim.SetBool(_animParamJump, false);
        Anim.SetBool(_animParamRunRight, false);
        Anim.SetBool(_animParamRunLeft, true);
    }

    private void AnimationJump()
    {
        if (Anim.GetBool(_animParamJump)) return;

        Anim.SetBool(_animParamIdle, false);
        Anim.SetBool(_animParamRunRight, false);
        Anim.SetBool(_animParamRunLeft, false);
        Anim.SetBool(_animParamJump, true);
    }

    public void SetHeartDropper(HeartsDropperLogic dropper, int index)
    {
        this._heartDropper = dropper;
        this._heartDropperIndex = index;
    }

    private void TalkToHeartDropperOnDie()
    {
        if (this._heartDropper != null)
        {
            this._heartDropper.OnEnemyDie(this._heartDropperIndex);
        }
    }

    public List<Vector3> GetRoutes()
    {
        return null;
    }

    public void SetRoutes(List<Vector3> routes)
    {

    }

    private void Die()
    {
        Alive = false;

        Vector3 sourcePos = this.transform.position;

        // Two green pieces fly away from the hero at plus and minus 10 degrees around the
        // hero-to-slug direction.
        Vector3 dir = (this.transform.position - this._controller.HeroLogic.transform.position).normalized;

        this._controller.GenerateEnemyMeatGreen(sourcePos, Quaternion.AngleAxis(10, Vector3.back) * dir, 1f);
        this._controller.GenerateEnemyMeatGreen(sourcePos, Quaternion.AngleAxis(-10, Vector3.back) * dir, 1f);

        TalkToHeartDropperOnDie();

        Destroy(this.gameObject);
    }

    public void HeroBoom()
    {
        if (!Alive) return;

        Health--;

        if (Health <= 0)
        {
            OnDie();
        }
    }

    private void OnDie()
    {
        Health = 0;

        Die();
    }

    public void HeroWeaponBoom(int weaponId)
    {
        OnDie();
    }

    private void RotateStraightUp()
    {
        this._toRot = Quaternion.AngleAxis(0, new Vector3(0f, 0f, 1f));

        // Snaps the model upright at once for floor contact and sets the eased target, so
        // DoRotateDo keeps it there.
        this.ToRotate.transform.eulerAngles = new Vector3(this._toRot.eulerAngles.x, this._toRot.eulerAngles.y, this._toRot.eulerAngles.z);
    }

    private void RotateStraightDown()
    {
        this._toRot = Quaternion.AngleAxis(180, new Vector3(0f, 0f, 1f));

        // Upside down, turned 180 degrees about z, for a ceiling.
        this.ToRotate.transform.eulerAngles = new Vector3(this._toRot.eulerAngles.x, this._toRot.eulerAngles.y, this._toRot.eulerAngles.z);
    }

    private void RotateSetByFly()
    {
        // A zero direction would give no meaningful rotation, so the target is kept; otherwise the
        // model's up axis turns toward travel, and (1, 1) tilts it halfway between up and right.
        if (this._moveDir == Vector2.zero) return;

        this._toRot = Quaternion.FromToRotation(Vector3.up, this._moveDir);
    }

    private void DoRotateDo()
    {
        Quaternion fromRot = this.ToRotate.transform.rotation;

        // Covers 30% of the remaining angle per call, so turns ease out over several frames.
        Quaternion toRot = Quaternion.Slerp(fromRot, this._toRot, this._rotateSpeed);

        this.ToRotate.transform.eulerAngles = new Vector3(toRot.eulerAngles.x, toRot.eulerAngles.y, toRot.eulerAngles.z);
    }

    private void RouteLogicDo()
    {
        if (this._isRouteLogicDidInFrame) return;

        this._isRouteLogicDidInFrame = true;

        // Pursuit checks and route timers run only while on a surface.
        if (!this._inJump)
        {
            RouteCheckHero();

            // Checked again because RouteCheckHero may have just started a jump.
            if (!this._inJump && this._currentRoute != null)
            {
                if (this._currentRoute.Dir == CreatureSlugRouteDir.Idle || this._currentRoute.Dir == CreatureSlugRouteDir.Right || this._currentRoute.Dir == CreatureSlugRouteDir.Left)
                {
                    // Crawl and idle routes last for their Time in seconds; when it runs out, a
                    // new random route is picked.
                    this._currentRoute.Time -= Time.deltaTime;

                    if (this._currentRoute.Time <= 0)
                    {
                        RouteAlgo(CreatureSlugFrameStops.None);
                    }
                }
            }
        }

        if (this._currentRoute != null && !this._inJump)
        {
            if (this._currentRoute.Dir == CreatureSlugRouteDir.Right || this._currentRoute.Dir == CreatureSlugRouteDir.Left)
            {
                // Ledge probe: from a point one body width ahead, a 0.3 line runs into the
                // surface, up for a ceiling and down for a floor; no hit means no surface ahead,
                // so a new route is picked before the slug crawls off.
                Vector3 startPos = transform.position;

                startPos.x += this.GetWidth() * (this._currentRoute.Dir == CreatureSlugRouteDir.Right ? 1 : -1);

                Vector3 endPos = startPos;

                endPos.y += 0.3f * (this._currentUpDownPos == CreatureSlugFrameStops.Up ? 1 : -1);

                RaycastHit ray_hit;

                bool rayCast = Physics.Linecast(startPos, endPos, out ray_hit, this._layerPlatformMask);

                if (!rayCast)
                {
                    RouteAlgo(CreatureSlugFrameStops.None);
                }
            }
        }

        // Jumps use the jump speed and crawls the move speed; a diagonal such as (1, -1) moves
        // right and down by the jump speed on each axis.
        float speed = this._inJump ? this._jumpSpeed : this._moveSpeed;

        MoveY(this._moveDir.y * speed); // vertical
        MoveX(this._moveDir.x * speed); // horizontal
    }

    private void RouteCheckHero()
    {
        // The clamp below keeps the timer at the total after a check that launches nothing, so
        // checks then run every frame until a jump resets it to zero.
        this._pursuitTimePause += Time.deltaTime;
                
        if (this._pursuitTimePause < this._pursuitTimePauseTotal) return;        

        this._pursuitTimePause = this._pursuitTimePause > this._pursuitTimePauseTotal ? this._pursuitTimePauseTotal : this._pursuitTimePause;

        Vector3 startPos = base.gameObject.transform.position;

        Vector3 heroPos = this._controller.HeroLogic.transform.position;

        // Aims 0.3 above the hero's pivot.
        heroPos.y += 0.3f;

        // pursuit distance
        if (IxradexFramework.Maths.VectorHelpers.Vector3DistanceWithoutZ(startPos, heroPos) <= this._pursuitDistance)
        {
            int collidersMask = LevelDatas.LayerMasks.Colliders;

            RaycastHit ray_hit;

            // Any collider between slug and hero blocks the jump.
            bool rayCast = Physics.Linecast(startPos, heroPos, out ray_hit, collidersMask);

            if (rayCast && ray_hit.collider != null) return;

            Vector2 vector = heroPos - startPos;

            // Signed angle in degrees from the right axis, counterclockwise positive, with z
            // dropped; only 10-degree windows around the four diagonals launch a jump. A hero 3
            // right and 3 up gives 45 and JumpUpRight, while 3 right and 2 up gives about 34 and
            // nothing.
            float angle = Vector2.SignedAngle(Vector2.right, vector);

            if (angle >= 40 && angle <= 50)
            {
                this._currentRoute = new CreatureSlugRoute(CreatureSlugRouteDir.JumpUpRight);
                RouteDoingByDir();
                this._pursuitTimePause = 0f;
                return;
            }

            if (angle >= -140 && angle <= -130)
            {
                this._currentRoute = new CreatureSlugRoute(CreatureSlugRouteDir.JumpDownLeft);
                RouteDoingByDir();
                this._pursuitTimePause = 0f;
                return;
            }

            if (angle >= 130 && angle <= 140)
            {
                this._currentRoute = new CreatureSlugRoute(CreatureSlugRouteDir.JumpUpLeft);
                RouteDoingByDir();
                this._pursuitTimePause = 0f;
                return;
            }

            if (angle >= -50 && angle <= -40)
            {
                this._currentRoute = new CreatureSlugRoute(CreatureSlugRouteDir.JumpDownRight);
                RouteDoingByDir();
                this._pursuitTimePause = 0f;
                return;
            }
        }
    }

    private void RouteAlgo(CreatureSlugFrameStops stops)
    {
        if (this._inJump) return;

        // GetRandom receives the previous route and the current surface to choose the next one;
        // during a jump nothing is chosen.
        this._currentRoute = CreatureSlugRoute.GetRandom(this._currentRoute, this._currentUpDownPos);

        RouteDoingByDir();
    }

    private void RouteDoingByDir()
    {
        if (this._currentRoute == null) return;

        if (this._currentRoute.Dir == CreatureSlugRouteDir.Idle)
        {
            RouteIdle();
            return;
        }

        if (this._currentRoute.Dir == CreatureSlugRouteDir.Right)
        {
            RouteMoveRight();
            return;
        }

        if (this._currentRoute.Dir == CreatureSlugRouteDir.Left)
        {
            RouteMoveLeft();
            return;
        }

        if (this._currentRoute.Dir == CreatureSlugRouteDir.JumpUpRight)
        {
            RouteJumpUpRight();
			// The jump sound plays only when the hero reports the slug within hearing range.
			if (this._controller.HeroLogic.IsObjectNearBySound(gameObject)) AudioJump.Play();
            return;
        }

        if (this._currentRoute.Dir == CreatureSlugRouteDir.JumpUpLeft)
        {
            RouteJumpUpLeft();
            if (this._controller.HeroLogic.IsObjectNearBySound(gameObject)) AudioJump.Play();
            return;
        }

        if (this._currentRoute.Dir == CreatureSlugRouteDir.JumpDownRight)
        {
            RouteJumpDownRight();
            if (this._controller.HeroLogic.IsObjectNearBySound(gameObject)) AudioJump.Play();
            return;
        }

        if (this._currentRoute.Dir == CreatureSlugRouteDir.JumpDownLeft)
        {
            RouteJumpDownLeft();
            if (this._controller.HeroLogic.IsObjectNearBySound(gameObject)) AudioJump.Play();
            return;
        }
    }

    private void RouteIdle()
    {
        AnimationIdle();

        // Idle stops all movement but keeps the slug on its surface.
        this._moveDir = Vector2.zero;

        this._inJump = false;
    }

    private void RouteJumpDownRight()
    {
        AnimationJump();

        // Equal parts on both axes give a 45-degree path, matching the diagonal windows
        // RouteCheckHero uses.
        this._moveDir = new Vector2(1f, -1f);

        RotateSetByFly();
        
        this._inJump = true;
    }

    private void RouteJumpUpRight()
    {
        AnimationJump();

        this._moveDir = new Vector2(1f, 1f);

        RotateSetByFly();

        this._inJump = true;
    }

    private void RouteJumpDownLeft()
    {
        AnimationJump();

        this._moveDir = new Vector2(-1f, -1f);

        RotateSetByFly();

        this._inJump = true;
    }

    private void RouteJumpUpLeft()
    {
        AnimationJump();

        this._moveDir = new Vector2(-1f, 1f);

        RotateSetByFly();

        this._inJump = true;
    }

    private void RouteMoveRight() // horizontal
    {
        // The model is flipped 180 degrees on a ceiling, so a rightward crawl uses RunRight there
        // and RunLeft on a floor; RouteMoveLeft mirrors this.
        if (this._currentUpDownPos == CreatureSlugFrameStops.Up)
        {
            AnimationRunRight();
        }
        else
        {
            AnimationRunLeft();
        }

        this._moveDir = new Vector2(1f, 0f);

        this._inJump = false;
    }

    private void RouteMoveLeft() // horizontal
    {
        if (this._currentUpDownPos == CreatureSlugFrameStops.Up)
        {
            AnimationRunLeft();
        }
        else
        {
            AnimationRunRight();
        }        

        this._moveDir = new Vector2(-1f, 0f);

        this._inJump = false;
    }

    private void RouteCollided(CreatureSlugFrameStops stops)
    {
        if (this._isRouteCollidedCheckedInFrame) return;

        this._isRouteCollidedCheckedInFrame = true;

        // The ceiling is tested before the floor, so if both flags are set the slug settles on the
        // ceiling.
        if (FlagsHelper.IsSet(stops, CreatureSlugFrameStops.Up))
        {
            this._currentUpDownPos = CreatureSlugFrameStops.Up;
            this._inJump = false;
            this._moveDir = Vector2.zero;

            RotateStraightDown();

            AnimationIdle();

            RouteAlgo(stops);
            return;
        }

        if (FlagsHelper.IsSet(stops, CreatureSlugFrameStops.Down))
        {
            this._currentUpDownPos = CreatureSlugFrameStops.Down;
            this._inJump = false;
            this._moveDir = Vector2.zero;

            RotateStraightUp();

            AnimationIdle();

            RouteAlgo(stops);
            return;
        }

        if (FlagsHelper.IsSet(stops, CreatureSlugFrameStops.Right) || FlagsHelper.IsSet(stops, CreatureSlugFrameStops.Left))
        {
            // A wall hit mid-jump removes only the horizontal part, so the slug keeps flying
            // straight up or down and points that way; RouteAlgo returns at once here because
            // _inJump is still true.
            if (this._inJump)
            {
                this._moveDir.x = 0f;

                RotateSetByFly();
                
                RouteAlgo(stops);
            }
            else
            {
                // A wall hit during a crawl stops the slug and picks a new route.
                this._moveDir = Vector2.zero;

                AnimationIdle();

                RouteAlgo(stops);
            }
        }
    }

    public void EndUpdate()
    {
        // Must run after each frame's DoUpdate; otherwise the guards stay set and route logic and
        // collision handling would not run again.
        this._isRouteLogicDidInFrame = false;
        this._isRouteCollidedCheckedInFrame = false;
    }

    public void DoUpdate()
    {
        if (!this._hero.IsEnemyNearToLogic(gameObject)) return;

        // A dead slug does nothing further.
        if (!Alive) return;

        DoRotateDo();

        // After the game ends the slug still turns toward its target rotation but no longer moves.
        if (this._controller.IsGameEnd()) return;

        RouteLogicDo();

        CreatureUpdate();

        // The flags come from the CreatureUpdate call just above, so landing and wall handling
        // reflect this frame's movement.
        if (GetFrameCollided())
        {
            RouteCollided(GetFrameFlags());
        }
    }
}
