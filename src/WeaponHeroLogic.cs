/*
 * Drives a thrown hero weapon. Init sets its speed and id, MoveDirection starts the flight, and
 * Update moves it along x while easing z toward zero and spinning it. Collisions count only after
 * SetAsCollided. The first collision plays the hit sound, damages a live boomable enemy on an
 * enemy layer and reports a kill to the controller. The weapon then falls and is destroyed 0.3
 * seconds later. Subclasses add behaviour through OnInit and OnFallAnimation.
 */
using UnityEngine;

public class WeaponHeroLogic : MonoBehaviour
{
    public GameObject TransformObject;
    public GameObject RotateObject;
    public AudioSource AudioSource;

    protected LevelController _controller;

    protected bool _onEarth;
    protected bool _movable;
    protected Vector3 _dir;
    protected int _weaponId;
    protected bool _falling;
    protected float _moveSpeed = REF_SPEED_MOVE;

    const float _speedOfRotation = 480f;//Скорость вращения
    const float REF_SPEED_MOVE = 1f; //Скорость полета
    const float _correctingPosSpeed = 1f; //Скорость выравнивания к центральной оси
    /// <summary>
    /// This is cleared once z reaches zero, after which z is no longer corrected.
    /// </summary>
    private bool _mustCheckPos = true;

    bool _isColleded; //Обработка законченного коллайдера
    bool _soundOnEndPlayed;

    public void Init(LevelController controller, int weaponId, float speedRate = REF_SPEED_MOVE) 
    {
        _controller = controller;
        _isColleded = false;
        _weaponId = weaponId;
        // Speed is seven units per second times the rate, so the default rate 1 gives 7 and a rate
        // of 0.5 gives 3.5.
        _moveSpeed = 7f * speedRate;
        OnInit();
    }
    protected virtual void OnInit() { }

    public void SetAsCollided() { _isColleded = true; }

    public void MoveDirection(Vector3 dir)
    {
        _movable = true;
        _dir = dir;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Until SetAsCollided is called, every collision is ignored and the weapon keeps flying.
        if (!_isColleded) { return; }

        if (_onEarth) { return; }

        //Обработка коллайдера
        foreach (ContactPoint contact in collision.contacts)
        {
            // The hit sound and the enemy damage run only for the first contact that reaches this
            // point; later contacts go straight to OnFall.
            if(!_soundOnEndPlayed)
            {
                _soundOnEndPlayed = true;
                AudioSource.Play();

                int collisionLayer = contact.otherCollider.gameObject.layer;
                if (collisionLayer == LevelDatas.Layers.Enemy || collisionLayer == LevelDatas.Layers.EnemyWithCollider)
                {
                    IEnemy enemy = contact.otherCollider.gameObject.GetComponent<IEnemy>();
                    if (enemy != null && enemy.IsAlive())
                    {
                        // A non-boomable enemy skips OnFall for this contact and moves on to the
                        // next one. With a single contact, the weapon does not fall here.
                        if (!enemy.IsBoomable()) { continue; }
                        enemy.HeroWeaponBoom(_weaponId);
                        // Alive is checked again after the hit, so only the blow that kills the
                        // enemy reports the kill and the item drop.
                        if (!enemy.IsAlive())
                        {
                            _controller.HeroKillEmeny(enemy.GetEnemyType(), enemy.PositionForScore());
                            _controller.HeroThrowItemOnEnemy(enemy.PositionForScore()); //В награду можно бросить бонус, аптечку,...
                        }
                    }
                }
            }
            OnFall();
            return;
        }
    }

    void OnFall()
    {
        if (_falling) { return; }
        _falling = true;
        _movable = false;
        OnFallAnimation();

        // The root is destroyed after 0.3 seconds, which gives the fall animation and the sinking
        // in Update that long to show.
        Destroy(TransformObject.gameObject, 0.3f);
    }

    protected virtual void OnFallAnimation() { }

    //========================
    void Update()
    {
        if (_controller.IsGameNotUpdating()) { return; }
        if (_movable)
        {
            //Вращение и полет
            Vector3 pos = TransformObject.transform.position;
            pos.x += _dir.x * _moveSpeed * Time.deltaTime;
            //Выравнивания по центральной оси к целям
            if (_mustCheckPos)
            {
                // Eases z toward zero at one unit per second and clamps when it crosses zero. For
                // example, z 0.3 reaches 0 after 0.3 seconds of flight.
                if (pos.z > 0f)
                {
                    pos.z = pos.z - _correctingPosSpeed * Time.deltaTime;
                    if (pos.z < 0f) { pos.z = 0f; _mustCheckPos = false; }
                }
                else if (pos.z < 0f)
                {
                    pos.z = pos.z + _correctingPosSpeed * Time.deltaTime;
                    if (pos.z > 0f) { pos.z = 0f; _mustCheckPos = false; }
                }
            }

            TransformObject.transform.position = pos;
            // The spin is about local x, its sign follows the flight direction, and it turns at
            // 480 degrees per second.
            RotateObject.transform.Rotate(new Vector3(1f * _dir.x, 0f, 0f) * (-_speedOfRotation * Time.deltaTime), Space.Self);
        }
        else if(_falling)
        {
            //Падение
            Vector3 localPos = TransformObject.transform.localPosition;
            // While falling, the weapon sinks in local space at 2.5 units per second.
            localPos.y -= 2.5f * Time.deltaTime;
            TransformObject.transform.localPosition = localPos;
        }
    }
}
