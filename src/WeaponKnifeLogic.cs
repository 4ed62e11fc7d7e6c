/*
 * A thrown enemy knife. Init sets its speed and marks it as attacking, MoveDirection sets the
 * flight direction, and Update moves it along local x. Its first collision, or a call to OnHero,
 * stops the attack and triggers the fall animation. The knife then sinks and is destroyed 0.3
 * seconds later. The impact sound plays only when the hero is near, and the layer hit picks the
 * collider clip or the enemy clip.
 */
using UnityEngine;

public class WeaponKnifeLogic : MonoBehaviour, IWeapon
{
    public Animator Anim;
    public AudioSource AudioSource;
    public AudioClip AudioOnEnemy;
    public AudioClip AudioOnCollider;

    LevelController _controller;

    float _moveSpeed;
    Vector3 _dir;

    bool _falling;
    bool _onEarth;
    bool _isAttack = true;
    /// <summary>
    /// Starts true, but while _dir is still zero the knife does not move.
    /// </summary>
    bool _movable = true;

    int _animParamFallTr;

    bool _soundOnEndPlayed;

    public void Init(LevelController controller, float speedRate = 1f)
    {
        _controller = controller;
        _moveSpeed = 7f * speedRate;

        _isAttack = true;
        AnimationInit();
    }

    public Vector3 GetPosition()
    {
        return (this.gameObject.transform.position);
    }

    void AnimationInit()
    {
        // The trigger name is hashed once at Init, so AnimationFall can pass the id instead of a
        // string.
        _animParamFallTr = Animator.StringToHash("FallTr");
    }

    void AnimationFall()
    {
        Anim.SetTrigger(_animParamFallTr);
    }

    public void MoveDirection(Vector3 dir)
    {
        _movable = true;
        _dir = dir;
    }

    public EnemyTypes GetEnemyType() { return (EnemyTypes.Babka); }

    public bool IsAttack() { return (_isAttack); }

    public void OnHero()
    {
        OnFall();
    }

    //---------------------
    void OnCollisionEnter(Collision collision)
    {
        if (_onEarth) { return; }

        //Обработка коллайдера
        foreach (ContactPoint contact in collision.contacts)
        {
            if (!_soundOnEndPlayed)
            {
                _soundOnEndPlayed = true;
                if(_controller.HeroLogic.IsObjectNearBySound(this.gameObject))
                {
                    //В цель
                    if (contact.otherCollider.gameObject.layer == LevelDatas.Layers.Colliders)
                    {
                        AudioSource.PlayOneShot(AudioOnCollider);
                    }
                    else
                    {
                        AudioSource.PlayOneShot(AudioOnEnemy);
                    }
                }
            }
            OnFall();
            return;
        }
    }

    void OnFall()
    { 
        // Guards against a second fall, since both OnHero and a collision can reach here.
        if(_falling) { return; }

        _isAttack = false;
        _falling = true;
        _movable = false;
        AnimationFall();

        Destroy(this.gameObject, 0.3f);
    }

    //===============================================
    void Update()
    {
        if (_controller.IsGameNotUpdating()) { return; }
        if (_movable)
        {
            //Полет
            Vector3 pos = this.gameObject.transform.localPosition;
            // Only x changes. The step per frame is _dir.x times speed times deltaTime, e.g. 1 * 7
            // * 0.02 = 0.14 at 50 frames per second.
            pos.x += _dir.x * _moveSpeed * Time.deltaTime;
            this.gameObject.transform.localPosition = pos;
        }
        else if (_falling)
        {
            //Падение
            Vector3 localPos = this.gameObject.transform.localPosition;
            localPos.y -= 1.5f * Time.deltaTime;
            this.gameObject.transform.localPosition = localPos;
        }
    }
}
