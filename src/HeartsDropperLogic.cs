/*
 * Respawns enemies that report their death back to this dropper. InitEnemySpawn turns the
 * inspector list into indexed spawn data and hands each enemy this dropper and its index.
 * OnEnemyDie uses that index to queue one timed respawn while its count lasts. Update advances the
 * timers, creates due enemies through the LevelController, and feeds the nearest remaining time to
 * the spawner's charge animation and sound. DisableDropper stops all of this and plays the death
 * effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IxradexFramework.Helpers;
using IxradexFramework.Maths;
using UnityEngine;

[Serializable]
public class HeartsDropperData
{
    /// <summary>
    /// Prefab to respawn, base delay in seconds, and how many respawns are allowed. The default of
    /// 1 allows one.
    /// </summary>
    public GameObject Enemy;
    public float Time;
    public int MaxCount = 1;
}

public class HeartsDropperEnemyData
{
    public EnemyTypes EnemyType;
    public float Time;
    public List<Vector3> Routes;
    public int MaxCount;

    public HeartsDropperEnemyData(EnemyTypes enemyType, float time, List<Vector3> routes, int maxCount)
    {
        EnemyType = enemyType;
        Time = time;
        Routes = routes;
        MaxCount = maxCount;
    }
}

/// <summary>
/// Time counts up from 0 by deltaTime, and the entry fires when it reaches TimeCount.
/// </summary>
public class HeartsDropperEnemyQueue
{
    public int EnemyIndex;
    public float Time;
    public float TimeCount;

    public HeartsDropperEnemyQueue(int enemyIndex, float timeCount)
    {
        EnemyIndex = enemyIndex;
        Time = 0f;
        TimeCount = timeCount;
    }
}

public class HeartsDropperLogic : MonoBehaviour
{
    [Space] public bool EnableLeft;
    public bool EnableRight;
    public bool EnableBottom;

    [Space] public List<HeartsDropperData> EnemiesForSpawn;

    public HeartsSpawnerLogic Spawner;
    public HeartsEyeLogic Eye;
    public GameObject EyeDie;
    public SpriteBloodDrop Blood1;
    public SpriteBloodDrop Blood2;

    [Space] public Renderer MaterialForLines;
    [Space] public AudioSource Audio;
    public AudioClip AudioSpawn;

    private LevelController _controller;

    public Animator Anim;
    private int _animParamDie;
    private int _animParamSpawn;

    private Dictionary<int, HeartsDropperEnemyData> _enemyDataForSpawn = new Dictionary<int, HeartsDropperEnemyData>(); //enemy index: enemy type, time, routes, max count

    private float _spawnTime;
    private bool _isAlive = true;
    private bool _canHeartDropperDoing = true;
    /// <summary>
    /// The last 3 seconds before a spawn play the charge animation and sound.
    /// </summary>
    private float _spawnTotalTime = 3f;
    /// <summary>
    /// 9999 means no spawn is near. Update lowers it to the smallest remaining time, and OnSpawn
    /// resets it.
    /// </summary>
    private float _minSpawnTime = 9999f;

    private readonly Dictionary<int, HeartsDropperEnemyQueue> _queueForSpawn =
        new Dictionary<int, HeartsDropperEnemyQueue>();

    /// <summary>
    /// Due keys are removed after the loop, since a Dictionary can't be changed while it is being
    /// enumerated.
    /// </summary>
    private readonly List<int> _queueForDelete = new List<int>();

    void Start()
    {
        _isAlive = true;

        LevelObjectHelper.SetLevelController(ref _controller);

        MaterialForLines.material.SetFloat("_EnableLeft", EnableLeft ? 1f : 0f);
        MaterialForLines.material.SetFloat("_EnableRight", EnableRight ? 1f : 0f);
        MaterialForLines.material.SetFloat("_EnableBottom", EnableBottom ? 1f : 0f);

        InitAnimations();

        Spawner.Init();
    }

    private void InitAnimations()
    {
        _animParamDie = Animator.StringToHash("Die");
        _animParamSpawn = Animator.StringToHash("Spawn");
    }

    private void AnimationIdle()
    {
        // Reads the bool first, so the Animator is only written when the state changes.
        if (!Anim.GetBool(_animParamSpawn)) return;
        Anim.SetBool(_animParamSpawn, false);
    }

    private void AnimationSpawn()
    {
        if (Anim.GetBool(_animParamSpawn)) return;
        Anim.SetBool(_animParamSpawn, true);
    }

    private void AnimationDie()
    {
        if (Anim.GetBool(_animParamDie)) return;
        Anim.SetBool(_animParamDie, true);
    }

    public void DisableDropper()
    {
        // With _isAlive false, Update and OnEnemyDie return at once, so the cleared data is never
        // looked up.
        this._isAlive = false;
        _enemyDataForSpawn.Clear();
        this.AnimationDie();

        Spawner.OnDie();

        Eye.OnDie();
        EyeDie.SetActive(true);

        this.Blood1.gameObject.SetActive(true);
        this.Blood2.gameObject.SetActive(true);

        var pos = this.transform.position;
        _controller.EffectBloodMeat(pos, new Vector3(0.5f, 1f, 0f), 0.5f, true);
        _controller.EffectBloodMeat(pos, new Vector3(0.7f, 0.8f, 0f), 0.5f, true);
        _controller.EffectBloodMeat(pos, new Vector3(-0.5f, 1f, 0f), 0.5f, true);
        _controller.EffectBloodMeat(pos, new Vector3(-0.7f, 0.8f, 0f), 0.5f, true);
    }

    private void SoundHeartDropperDoing()
    {
        // Allows at most one AudioSpawn per 0.2 s. ResetHeartDropperDoing reopens the gate.
        if (!_canHeartDropperDoing) return;

        _canHeartDropperDoing = false;
        Audio.PlayOneShot(AudioSpawn);

        StartCoroutine(ResetHeartDropperDoing());
    }

    private IEnumerator ResetHeartDropperDoing()
    {
        yield return new WaitForSeconds(0.2f);
        _canHeartDropperDoing = true;
    }

    private void SoundHeartDropperDoingStop()
    {
        Audio.Stop();
    }

    private void OnSpawn()
    {
        this._minSpawnTime = 9999f;
        this.AnimationIdle();

        if (_controller.HeroLogic.IsObjectNearBySound(this.gameObject))
        {
            this.SoundHeartDropperDoingStop();
            _controller.GetSoundController().SoundHeartDropperSpawned();
        }
    }

    private void UpdateSpawn()
    {
        // When no spawn is due within 3 s, only the spawner's own update runs.
        if (_minSpawnTime > _spawnTotalTime)
        {
            Spawner.SpawnUpdate();
            return;
        }

        this.AnimationSpawn();

        // The second argument grows from 0 to 3 as the nearest spawn approaches. With 1 s left it
        // is 2.
        var percent = MathHelpers.Percent(_spawnTotalTime, _spawnTotalTime - _minSpawnTime);

        Spawner.Doing(percent);

        Spawner.SpawnUpdate();

        if (_controller.HeroLogic.IsObjectNearBySound(this.gameObject))
        {
            this.SoundHeartDropperDoing();
        }
    }

    public void OnEnemyDie(int enemyIndex)
    {
        if (!_isAlive) return;

        // The Dictionary indexer throws for an index that InitEnemySpawn never assigned.
        var cur = _enemyDataForSpawn[enemyIndex];
        if (cur.MaxCount <= 0) return;
        cur.MaxCount--;

        var rateScale = 1f;
        // Fewer remaining respawns stretch the delay. With Time 4 and 2 left, the delay is drawn
        // from GetRandomNumber(8, 18).
        if (cur.MaxCount <= 2) rateScale = 2f;
        else if (cur.MaxCount <= 5) rateScale = 1.5f;


        // There is at most one pending timer per index. A death while one is pending still uses up
        // a respawn.
        if (!_queueForSpawn.ContainsKey(enemyIndex))
        {
            _queueForSpawn.Add(enemyIndex, new HeartsDropperEnemyQueue(enemyIndex, MathHelpers.GetRandomNumber(cur.Time * rateScale, (cur.Time + 5f) * rateScale)));
        }
    }

    public void InitEnemySpawn()
    {
        var index = 0; //0 not equals enemyIndex param

        foreach (var data in EnemiesForSpawn)
        {
            // Prefabs without IEnemy, or with no routes, are skipped and take no index.
            var ie = data.Enemy.GetComponent<IEnemy>();
            if (ie == null) continue;

            var routes = ie.GetRoutes();
            if (!routes.Any()) continue;

            _enemyDataForSpawn.Add(index, new HeartsDropperEnemyData(ie.GetEnemyType(), data.Time, routes, data.MaxCount));

            ie.SetHeartDropper(this, index);

            index++;
        }

        // The list is emptied, so a later call registers nothing new.
        EnemiesForSpawn.Clear();
    }

    void Update()
    {
        if (!_isAlive) return;

        if (_controller.IsGameNotUpdating())
        {
            return;
        }

        bool isSpawned = false;

        // All entries due this frame spawn together, and OnSpawn then runs once for them.
        foreach (var q in _queueForSpawn)
        {
            q.Value.Time += Time.deltaTime;

            if (q.Value.TimeCount - q.Value.Time < _minSpawnTime)
                _minSpawnTime = q.Value.TimeCount - q.Value.Time;

            if (q.Value.Time >= q.Value.TimeCount)
            {
                var data = _enemyDataForSpawn[q.Key];
                _controller.CreateEnemy(data.EnemyType, this.transform.position, data.Routes, this, q.Key);
                isSpawned = true;
                _queueForDelete.Add(q.Key);
            }
        }

        UpdateSpawn();

        Eye.UpdateEye(_controller.HeroLogic.transform.position);

        if (isSpawned)
        {
            this.OnSpawn();

            foreach (var key in _queueForDelete)
            {
                _queueForSpawn.Remove(key);
            }

            _queueForDelete.Clear();
        }
    }
}
