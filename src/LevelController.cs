/*
 * Runs one Unity game level from loading to win or loss. Awake shows the loading image, and Start
 * loads the spawnable prefabs, sets the global layer collision matrix and calls InitDoing, which
 * wires the hero, camera, enemies and panels and clears the pause flag. While the level runs,
 * FixedUpdate adds to the play time and drives every tracked enemy, but only while both _onPause
 * and _gameIsEnd are false. Hero, enemy, item and door objects call the public methods to spawn
 * pieces and effects, report shots, pickups, death or exit. These calls update the per-level
 * counters and DrakeLife.UserState, which feed the win panel, saves, achievements and analytics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scene MonoBehaviour whose public fields are set in the inspector; Awake, InitPrefabs and
/// InitDoing use most of them without null checks, so each must be assigned before the scene
/// starts.
/// </summary>
public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Shown at once in Awake with JustShow and faded out with AnimHide at the end of InitDoing;
    /// GoToMenu, GoToNextLevel and RestartLevel show it again with AnimShow before changing scene.
    /// </summary>
    public LoadingImgUI LoadingImg;

    [Space]
    public CameraLogic CameraLogic;
    public SoundController SoundController;
    /// <summary>
    /// Parent for the muzzle flash, bullet bounce, blood tear, magic buff and dust effects; gun
    /// sleeves, blood meat and bubble blows go under EnemyMeatPlacer instead, and ghost bubbles
    /// under EnemiesPlacer.
    /// </summary>
    public GameObject EffectsPlacer;

    [Space]
    public Hero HeroLogic;
    /// <summary>
    /// HeroPlaceHome puts the hero back under this object after riding a machine.
    /// </summary>
    public GameObject HeroPlacer;

    /// <summary>
    /// Initialised and added to _enemies before any placed enemy, so it is always the first entry
    /// that FixedUpdate drives.
    /// </summary>
    public BossBaseLogic BossLogic;

    /// <summary>
    /// Its direct active children are scanned once at start for IEnemy components; CreateEnemy and
    /// EffectGhostBubble also parent new objects here.
    /// </summary>
    public GameObject EnemiesPlacer;
    /// <summary>
    /// Parent for meat pieces, blood meat, gun sleeves and bubble blows.
    /// </summary>
    public GameObject EnemyMeatPlacer;
    public GameObject ItemsPlacer;
    /// <summary>
    /// Parent for the floating score and life markers made by GenerateScores.
    /// </summary>
    public GameObject ScorePlacer;
    /// <summary>
    /// Parent for enemy knives and for hero weapon wrappers passed to GenerateSetHeroWeaponPlacer.
    /// </summary>
    public GameObject WeaponsPlacer;
    public GameObject HeartsPlacer;

    [Space]
    public NavController NavController;

    public PanelAction PanelAction;
    public PanelAmmo PanelAmmo;
    public PanelItems PanelItems;
    public PanelLose PanelLose;
    public PanelWin PanelWin;
    public PanelPause PanelPause;
    public PanelFloaters PanelFloaters;

    /// <summary>
    /// Null until InitDoing runs, so AnimOnPauseLogic, HeroFire and the other code that reads _hero
    /// can only run after initialisation.
    /// </summary>
    private Hero _hero;

    /// <summary>
    /// если все, конец игры
    /// </summary>
    private bool _gameIsEnd = false;

    /// <summary>
    /// если на паузе или шел конец игры
    /// </summary>
    private bool _onPause = true;

    /// <summary>
    /// если все проинициализировалось
    /// </summary>
    private bool _inited = false;

    /// <summary>
    /// всего выстрелов на уровне, для распознования меткости
    /// </summary>
    private int _accuracyLevelTotalFires = 0;

    /// <summary>
    /// всего точных выстрелов на уровне, для распознования меткости
    /// </summary>
    private int _accuracyLevelSucess = 0;

    /// <summary>
    /// всего промахов на уровне, для распознования меткости
    /// </summary>
    private int _accuracyLevelBad = 0;

    /// <summary>
    /// нельзя два раза делать
    /// </summary>
    private bool _inRestartDo = false;

    /// <summary>
    /// Set to true by the first ShowLosePanel call and never cleared here, so the lose panel is
    /// shown at most once per level load.
    /// </summary>
    private bool _isShowedLosePanel = false;

    /// <summary>
    /// Holds the boss, each active placed enemy and each enemy made by CreateEnemy; entries are
    /// never removed, so the update and animation loops skip destroyed ones with IsDestoyed.
    /// </summary>
    private readonly List<IEnemy> _enemies = new List<IEnemy>();
    
    /// <summary>
    /// All prefab fields are filled by InitPrefabs in Start from paths inside a Resources folder;
    /// Resources.Load gives null for a missing path, and only CreateEnemy checks for that before
    /// calling Instantiate.
    /// </summary>
    private GameObject _effectGunSleevePref;
    private GameObject _effectHeroFirePref;
    private GameObject _effectHeroBulletPref;
    private GameObject _effectBloodTearPref;
    private GameObject _effectBloodMeatPref;
    private GameObject _effectBubbleBlowPref;
    private GameObject _effectGhostBubblePref;
    private GameObject _effectMagicBuffPref;
    private GameObject _effectDustDirtyPref;
    
    private GameObject _scorePref;
    
    /// <summary>
    /// Gib prefabs used by the GenerateHeroMeat* and GenerateEnemyMeat* methods.
    /// </summary>
    private GameObject _enemyMeatPref;
    private GameObject _enemyMeatGreenPref;
    private GameObject _enemyMeatBrainPref;
    private GameObject _enemyMeatBonePref;
    private GameObject _enemyHeroMeatBrainPref;
    private GameObject _enemyHeroMeatArmPref;
    private GameObject _weaponKnifePref;

    /// <summary>
    /// Enemy prefabs chosen by the switch in CreateEnemy.
    /// </summary>
    private GameObject _enemyZombiePref;
    private GameObject _enemyBabkaPref;
    private GameObject _enemyEyePref;
    private GameObject _enemyHeadPref;
    private GameObject _enemyHeadGhostPref;
    private GameObject _enemySlugPref;
    private GameObject _enemySceletonPref;

    private GameObject _heroWeaponBarcharPref;

    /// <summary>
    /// Unity creates the component itself; all setup happens in Awake, Start and InitDoing, not
    /// here.
    /// </summary>
    public LevelController() { }

    private void Awake()
    {
        // Awake runs before Start on any object in the loaded scene, so DrakeLife is ready before
        // the other scene objects' Start methods run.
        DrakeLife.Init();
        // BackPressed is handed over as the back-button callback; it either reacts through a panel
        // or leaves to the menu.
        DrakeLife.ScreenInit(BackPressed);
        LoadingImg.JustShow();
    }

    private void Start()
    {
        // Prefabs load before InitDoing so every spawn method works from the first frame of play.
        InitPrefabs();

        // IgnoreLayerCollision changes the global physics layer matrix, and each call covers both
        // directions, so every pair is listed once; pairs not listed, such as Hero with Enemy,
        // keep colliding.
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Hero, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Enemy, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Enemy, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyMeat, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyMeat, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Items, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Items, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Items, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Items, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Door, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Door, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Door, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Door, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Stairs, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Stairs, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Stairs, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Stairs, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Stairs, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Stairs, LevelDatas.Layers.Stairs);
        // Timbers ignore the hero as well as the world colliders, so among the layers named here
        // they collide only with themselves not at all.
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Timbers, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Timbers, LevelDatas.Layers.Hero);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Timbers, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Timbers, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Timbers, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Timbers, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Timbers, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Timbers, LevelDatas.Layers.Timbers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTimbleHand, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTimbleHand, LevelDatas.Layers.Hero);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTimbleHand, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTimbleHand, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTimbleHand, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTimbleHand, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTimbleHand, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTimbleHand, LevelDatas.Layers.HeroTimbleHand);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTriggers, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTriggers, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTriggers, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTriggers, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTriggers, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTriggers, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTriggers, LevelDatas.Layers.Timbers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.HeroTriggers, LevelDatas.Layers.HeroTimbleHand);
        // Enemy weapons keep contact with Colliders, Hero and Enemy, which are not in their ignore
        // list.
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsEnemy, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsEnemy, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsEnemy, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsEnemy, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsEnemy, LevelDatas.Layers.Timbers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsEnemy, LevelDatas.Layers.HeroTimbleHand);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsEnemy, LevelDatas.Layers.HeroTriggers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsEnemy, LevelDatas.Layers.WeaponsEnemy);
        // Unlike Enemy, this layer keeps contact with Colliders, Hero and WeaponsEnemy.
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyWithCollider, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyWithCollider, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyWithCollider, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyWithCollider, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyWithCollider, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyWithCollider, LevelDatas.Layers.Timbers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyWithCollider, LevelDatas.Layers.HeroTimbleHand);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyWithCollider, LevelDatas.Layers.HeroTriggers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.EnemyWithCollider, LevelDatas.Layers.EnemyWithCollider);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, 9);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.Hero);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.Timbers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.HeroTimbleHand);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.HeroTriggers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.WeaponsEnemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.EnemyWithCollider);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Heart, LevelDatas.Layers.Heart);
        // IgonreColliders ignores every layer named in this method, itself included.
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, 9);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.Hero);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.Timbers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.HeroTimbleHand);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.HeroTriggers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.WeaponsEnemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.EnemyWithCollider);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.Heart);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.IgonreColliders, LevelDatas.Layers.IgonreColliders);
        // Of the layers named here, TriggerEnemy still meets only Enemy, because Enemy is the one
        // named layer missing from its list.
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, 9);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.Hero);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.Timbers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.HeroTimbleHand);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.HeroTriggers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.WeaponsEnemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.EnemyWithCollider);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.Heart);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.IgonreColliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.TriggerEnemy, LevelDatas.Layers.TriggerEnemy);
        // Thrown items ignore enemies and world colliders but still touch the Hero layer.
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.Timbers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.HeroTimbleHand);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.HeroTriggers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.WeaponsEnemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.EnemyWithCollider);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.Heart);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.IgonreColliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.TriggerEnemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.ThrowingItems, LevelDatas.Layers.ThrowingItems);
        // Hero weapons keep contact with Colliders, Enemy and EnemyWithCollider.
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.Hero);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.Timbers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.HeroTimbleHand);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.HeroTriggers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.WeaponsEnemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.Heart);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.IgonreColliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.TriggerEnemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.ThrowingItems);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.WeaponsHero, LevelDatas.Layers.WeaponsHero);
        // Machines keep contact with Hero and EnemyWithCollider, the two named layers left out of
        // this list and of the earlier calls.
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.Colliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.Enemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.EnemyMeat);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.Items);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.Door);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.Stairs);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.Timbers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.HeroTimbleHand);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.HeroTriggers);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.WeaponsEnemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.Heart);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.IgonreColliders);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.TriggerEnemy);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.ThrowingItems);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.WeaponsHero);
        Physics.IgnoreLayerCollision(LevelDatas.Layers.Machines, LevelDatas.Layers.Machines);

        // The collision matrix is complete before the hero and enemies are initialised.
        InitDoing();
    }

    /// <summary>
    /// Order matters here: the UserState clone is taken first so the exit paths can call
    /// RestoreFromClone on it, the hero is initialised before the camera asks for its target,
    /// panels are initialised before the ammo count is shown, and _inited is set last so
    /// OnApplicationPause does nothing during setup.
    /// </summary>
    private void InitDoing()
    {
        DrakeLife.UserState.CreateClone();
        DrakeLife.Achieves.SetCallback(HeroAchieve);
        _hero = HeroLogic;
        _hero.Init(this);
        // Clears any keys left from an earlier run of InitDoing; key ids are then collected only
        // through ItemCollectedOn.
        _heroKeys.Clear();
        CameraLogic.Init();
        CameraLogic.UpdateCameraPos(_hero.GetTargetToHero(), false);

        InitEnemiesAndOtherContents();
        PanelsInit();
        NavController.Init();

        // The ammo panel starts full, at LevelBalance.HeroMaxAmmo.
        HeroAmmoShow(LevelBalance.HeroMaxAmmo);

        OnScreenSizeChange();
        DrakeLife.OnScreenLoaded();
        LoadingImg.AnimHide();
        // Reset so that the first touch or left-mouse press during play fades the action buttons
        // once.
        _isFirstTouched = false;

        // LevelGo clears _onPause, which until now has been true and kept FixedUpdate idle.
        LevelGo();
        _inited = true;
    }

    private void OnLoadError(string msg)
    {
    }

    public CameraLogic GetCamera()
    {
        return CameraLogic;
    }

    /// <summary>
    /// Returns false when HeroLogic is unassigned or its object has been destroyed, because Unity's
    /// null check also matches destroyed objects.
    /// </summary>
    public bool IsObjectNearBySound(GameObject obj)
    {
        if (HeroLogic == null)
            return false;
        return HeroLogic.IsObjectNearBySound(obj);
    }

    /// <summary>
    /// The same check that FixedUpdate makes before doing any work.
    /// </summary>
    public bool IsGameNotUpdating()
    {
        return _gameIsEnd || _onPause;
    }

    public bool IsGameOnPause()
    {
        return _onPause;
    }

    public bool IsGameEnd()
    {
        return _gameIsEnd;
    }

    /// <summary>
    /// Unity sends this both when the app goes to the background (true) and when it returns
    /// (false); once the game is paused, the return call exits early, so the pause panel stays open
    /// until the player closes it.
    /// </summary>
    public void OnApplicationPause(bool pausing)
    {
        if (!_inited) return;
        if (_onPause || _gameIsEnd) return;

        DrakeLife.GameLife.OnApplicationPause(pausing);
        ShowPausePanel();
    }

    private void OnScreenSizeChange()
    {
        // Called once from InitDoing.
        IxradexFramework.Helpers.DisplayHelper.UpdateScreenSacle();
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Escape goes to the menu only when PanelReactionByEscape declines, which happens when the
    /// game has ended and none of the pause, lose or win panels is showing, for example during the
    /// 1.2 s before the lose panel appears.
    /// </summary>
    private void BackPressed()
    {
        if (PanelReactionByEscape())
            return;

        GoToMenu();
    }

    /// <summary>
    /// GoToMenu, GoToNextLevel and RestartLevel each show the loading image and call
    /// RestoreFromClone on the clone taken in InitDoing before leaving the scene.
    /// </summary>
    public void GoToMenu()
    {
        LoadingImg.AnimShow();
        DrakeLife.UserState.RestoreFromClone();
        DrakeLife.GoToMenu();
    }

    public void GoToNextLevel()
    {
        LoadingImg.AnimShow();
        DrakeLife.UserState.RestoreFromClone();
        DrakeLife.GoToStory();
    }

    /// <summary>
    /// _inRestartDo is never cleared in this class, so only the first restart request on this
    /// controller goes through.
    /// </summary>
    public void RestartLevel()
    {
        if (_inRestartDo) return;
        _inRestartDo = true;

        LoadingImg.AnimShow();
        DrakeLife.UserState.RestoreFromClone();
        DrakeLife.GoToLevel();
    }

    /// <summary>
    /// Placed enemies get Init with false, while CreateEnemy passes true for enemies spawned at run
    /// time.
    /// </summary>
    private void InitEnemiesAndOtherContents()
    {
        BossLogic.Init(this, false);
        _enemies.Add(BossLogic);

        // Iterating a Transform visits only its direct children; activeSelf checks the child's own
        // active flag.
        foreach (Transform t in EnemiesPlacer.transform)
        {
            if (!t.gameObject.activeSelf) continue;
            IEnemy en = t.GetComponent<IEnemy>();
            if (en == null) continue;

            en.Init(this, false);
            _enemies.Add(en);
        }

        // Every GameObject on the Items layer whose ItemLogic, on itself or a child, is marked
        // secret adds one to the level's secret total, which the win panel and achievements later
        // use.
        GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];

        foreach (GameObject obj in allObjects)
        {
            if (obj.layer != LevelDatas.Layers.Items) continue;
            ItemLogic item = obj.GetComponentInChildren<ItemLogic>();
            if (item == null || !item.IsSecret) continue;
            SecretInited();
        }
    }

    /// <summary>
    /// Paths are relative to a Resources folder and have no file extension.
    /// </summary>
    private void InitPrefabs()
    {
        _enemyZombiePref = Resources.Load("Prefabs/Enemies/enemyZombiePref", typeof(GameObject)) as GameObject;
        _enemyBabkaPref = Resources.Load("Prefabs/Enemies/enemyBabkaPref", typeof(GameObject)) as GameObject;
        _enemyEyePref = Resources.Load("Prefabs/Enemies/enemyEyePref", typeof(GameObject)) as GameObject;
        _enemyHeadPref = Resources.Load("Prefabs/Enemies/enemyHeadPref", typeof(GameObject)) as GameObject;
        _enemyHeadGhostPref = Resources.Load("Prefabs/Enemies/enemyHeadGhostPref", typeof(GameObject)) as GameObject;
        _enemySlugPref = Resources.Load("Prefabs/Enemies/enemySlugPref", typeof(GameObject)) as GameObject;
        _enemySceletonPref = Resources.Load("Prefabs/Enemies/enemySceletonPref", typeof(GameObject)) as GameObject;

        _enemyMeatPref = Resources.Load("Prefabs/Enemies/enMeatPref", typeof(GameObject)) as GameObject;
        _enemyMeatGreenPref = Resources.Load("Prefabs/Enemies/enMeatGreenPref", typeof(GameObject)) as GameObject;
        _enemyMeatBrainPref = Resources.Load("Prefabs/Enemies/enMeatBrainPref", typeof(GameObject)) as GameObject;
        _enemyMeatBonePref = Resources.Load("Prefabs/Enemies/enMeatBonePref", typeof(GameObject)) as GameObject;
        _enemyHeroMeatBrainPref = Resources.Load("Prefabs/Enemies/enHeroMeatBrainPref", typeof(GameObject)) as GameObject;
        _enemyHeroMeatArmPref = Resources.Load("Prefabs/Enemies/enHeroMeatArmPref", typeof(GameObject)) as GameObject;
        
        _scorePref = Resources.Load("Prefabs/Items/itemScorePref", typeof(GameObject)) as GameObject;
        
        _effectGunSleevePref = Resources.Load("Prefabs/Effects/gunSleevePref", typeof(GameObject)) as GameObject;
        _effectHeroFirePref = Resources.Load("Prefabs/Effects/heroFire2Pref", typeof(GameObject)) as GameObject;
        _effectHeroBulletPref = Resources.Load("Prefabs/Effects/heroBulletBouncePref", typeof(GameObject)) as GameObject;
        _effectBloodTearPref = Resources.Load("Prefabs/Effects/bloodTearPref", typeof(GameObject)) as GameObject;
        _effectBloodMeatPref = Resources.Load("Prefabs/Effects/bloodMeatPref", typeof(GameObject)) as GameObject;
        _effectBubbleBlowPref = Resources.Load("Prefabs/Effects/bubbleBlowPref", typeof(GameObject)) as GameObject;
        _effectGhostBubblePref = Resources.Load("Prefabs/Effects/ghostBubblePref", typeof(GameObject)) as GameObject;
        _effectMagicBuffPref = Resources.Load("Prefabs/Effects/magicBuffPref", typeof(GameObject)) as GameObject;
        _effectDustDirtyPref = Resources.Load("Prefabs/Effects/dustDirtyPref", typeof(GameObject)) as GameObject;

        _weaponKnifePref = Resources.Load("Prefabs/Weapons/weaponKnifePref", typeof(GameObject)) as GameObject;

        _heroWeaponBarcharPref = Resources.Load("Prefabs/WeaponsHero/barCharThrowingPref", typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// Enemy types with no case here, such as Heart, leave prefab null, so an error is logged and
    /// nothing is spawned.
    /// </summary>
    public void CreateEnemy(EnemyTypes enemyType, Vector3 pos, List<Vector3> routes, HeartsDropperLogic dropper, int enemyIndex)
    {

        GameObject prefab = null;
        switch (enemyType)
        {
            case EnemyTypes.Zombie: prefab = _enemyZombiePref; break;
            case EnemyTypes.Babka: prefab = _enemyBabkaPref; break;
            case EnemyTypes.Eye: prefab = _enemyEyePref; break;
            case EnemyTypes.Head: prefab = _enemyHeadPref; break;
            case EnemyTypes.HeadGhost: prefab = _enemyHeadGhostPref; break;
            case EnemyTypes.Slug: prefab = _enemySlugPref; break;
            case EnemyTypes.Sceleton: prefab = _enemySceletonPref; break;
        }
        
        if (prefab == null)
        {
            Debug.LogError("Не инициализирован префаб врага с типом '" + enemyType + "' в LevelController (функция CreateEnemy)");
            return;
        }

        // The object is created at the world origin, then reparented (keeping that world
        // position), then given localPosition, so pos ends up relative to EnemiesPlacer; every
        // spawn method below follows this pattern.
        GameObject tempEn = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemiesPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        // If the prefab has no IEnemy component the object stays in the scene but is not tracked
        // or updated by this controller.
        IEnemy en = tempEn.GetComponent<IEnemy>();
        if (en == null) return;

        // Init comes before SetRoutes and SetHeartDropper, and the enemy joins _enemies last,
        // which lets FixedUpdate drive it from the next fixed step.
        en.Init(this, true);
        en.SetRoutes(routes);
        en.SetHeartDropper(dropper, enemyIndex);
        _enemies.Add(en);
    }

    /// <summary>
    /// Each gib method spawns one piece under EnemyMeatPlacer, calls Init with this controller and
    /// the speed multiplier, then calls MoveDirection with dir.
    /// </summary>
    public void GenerateHeroMeat(Vector3 pos, Vector3 dir, float speedRate = 1f)
    {
        GameObject tempEn = Instantiate(_enemyMeatPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemyMeatPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        EnMeat en = tempEn.GetComponent<EnMeat>();
        en.Init(this, speedRate);
        en.MoveDirection(dir);
    }

    /// <summary>
    /// The hero arm piece is spawned at twice the normal scale.
    /// </summary>
    public void GenerateHeroMeatArm(Vector3 pos, Vector3 dir, float speedRate = 1f)
    {
        GameObject tempEn = Instantiate(_enemyHeroMeatArmPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemyMeatPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one * 2f;

        EnMeatBrain en = tempEn.GetComponent<EnMeatBrain>();
        en.Init(this, speedRate);
        en.MoveDirection(dir);
    }

    public void GenerateHeroMeatLeg(Vector3 pos, Vector3 dir, float speedRate = 1f)
    {
        GameObject tempEn = Instantiate(_enemyHeroMeatArmPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemyMeatPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one * 2f;

        EnMeatBrain en = tempEn.GetComponent<EnMeatBrain>();
        en.Init(this, speedRate);
        en.MoveDirection(dir);
    }

    public void GenerateHeroMeatBrain(Vector3 pos, Vector3 dir, float speedRate = 1f)
    {
        GameObject tempEn = Instantiate(_enemyHeroMeatBrainPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemyMeatPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        EnMeatBrain en = tempEn.GetComponent<EnMeatBrain>();
        en.Init(this, speedRate);
        en.MoveDirection(dir);
    }

    public void GenerateEnemyMeat(Vector3 pos, Vector3 dir, float speedRate = 1f)
    {
        GameObject tempEn = Instantiate(_enemyMeatPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemyMeatPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        EnMeat en = tempEn.GetComponent<EnMeat>();
        en.Init(this, speedRate);
        en.MoveDirection(dir);
    }

    public void GenerateEnemyMeatGreen(Vector3 pos, Vector3 dir, float speedRate = 1f)
    {
        GameObject tempEn = Instantiate(_enemyMeatGreenPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemyMeatPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        EnMeat en = tempEn.GetComponent<EnMeat>();
        en.Init(this, speedRate);
        en.MoveDirection(dir);
    }

    public void GenerateEnemyMeatBrain(Vector3 pos, Vector3 dir, float speedRate = 1f)
    {
        GameObject tempEn = Instantiate(_enemyMeatBrainPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemyMeatPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        EnMeatBrain en = tempEn.GetComponent<EnMeatBrain>();
        en.Init(this, speedRate);
        en.MoveDirection(dir);
    }

    /// <summary>
    /// Bone pieces use their own EnMeatBone component in place of EnMeat or EnMeatBrain.
    /// </summary>
    public void GenerateEnemyMeatBone(Vector3 pos, Vector3 dir, float speedRate = 1f)
    {
        GameObject tempEn = Instantiate(_enemyMeatBonePref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemyMeatPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        EnMeatBone en = tempEn.GetComponent<EnMeatBone>();
        en.Init(this, speedRate);
        en.MoveDirection(dir);
    }

    /// <summary>
    /// No timed Destroy is set here, unlike the particle effects; the sleeve object's own component
    /// decides how long it lives.
    /// </summary>
    public void EffectGunSleeveDrop(Vector3 pos, Vector3 dir)
    {
        GameObject temp = Instantiate(_effectGunSleevePref, Vector3.zero, Quaternion.identity);
        temp.transform.SetParent(EnemyMeatPlacer.transform);
        temp.transform.localPosition = pos;
        temp.transform.localScale = Vector3.one;

        SpriteGunSleeveDrop effect = temp.GetComponent<SpriteGunSleeveDrop>();
        effect.Init(this);
        effect.MoveDirection(dir);
    }

    /// <summary>
    /// Only the signs of the direction count: (1,0) gives -90°, (1,1) gives -45°, (-1,-1) gives
    /// 135°, and a purely vertical (0,±1) leaves x at zero, so the rotation stays 0°.
    /// </summary>
    private void EffectHeroFireParticles(Vector3 firePos, Vector2 directionNormal)
    {
        GameObject tempEn = Instantiate(_effectHeroFirePref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EffectsPlacer.transform);
        tempEn.transform.localPosition = firePos;
        tempEn.transform.localScale = Vector3.one;
        
        float rot = 0f;
        if (directionNormal.x > 0)
            rot = directionNormal.y > 0 ? -45f : directionNormal.y < 0 ? -135f : -90f;
        else if (directionNormal.x < 0)
            rot = directionNormal.y > 0 ? 45f : directionNormal.y < 0 ? 135f : 90f;

        tempEn.transform.localRotation = Quaternion.Euler(0f, 0f, rot);

        // Particle objects are destroyed after one second.
        Destroy(tempEn, 1f);
    }

    /// <summary>
    /// HeroFire passes the negated shot direction, so a shot to the right (1,0) becomes (-1,0) and
    /// the sparks turn to 90°.
    /// </summary>
    private void EffectHeroBulletBounceParticles(Vector3 collidePos, Vector2 directionNormal)
    {
        GameObject tempEn = Instantiate(_effectHeroBulletPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EffectsPlacer.transform);
        tempEn.transform.localPosition = collidePos;
        tempEn.transform.localScale = Vector3.one;

        float rot = 0f;
        if (directionNormal.x > 0)
            rot = directionNormal.y > 0 ? -45f : directionNormal.y < 0 ? -135f : -90f;
        else if (directionNormal.x < 0)
            rot = directionNormal.y > 0 ? 45f : directionNormal.y < 0 ? 135f : 90f;

        tempEn.transform.localRotation = Quaternion.Euler(0f, 0f, rot);

        Destroy(tempEn, 1f);
    }

    /// <summary>
    /// The blood tear is only placed and initialised here; no Destroy timer is set.
    /// </summary>
    public void EffectBloodTear(Vector3 pos, float distY, bool withSplash)
    {
        GameObject tempEn = Instantiate(_effectBloodTearPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EffectsPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        SpriteBloodTear en = tempEn.GetComponent<SpriteBloodTear>();
        en.Init(distY, withSplash);
    }

    public void EffectBloodMeat(Vector3 pos, Vector3 dir, float speedRate = 1f, bool isDisableAtFirstCollided = true)
    {
        GameObject tempEn = Instantiate(_effectBloodMeatPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemyMeatPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        BloodMeat en = tempEn.GetComponent<BloodMeat>();
        en.Init(this, speedRate, isDisableAtFirstCollided);
        en.MoveDirection(dir);
    }

    /// <summary>
    /// pos is a Vector2, so the bubble's local z becomes 0; scale applies to all three axes.
    /// </summary>
    public void EffectBubbleBlow(Color color, Vector2 pos, Vector2 dir, float speed = 1f, float scale = 1f, bool isColorAlphaDown = false)
    {
        GameObject tempEn = Instantiate(_effectBubbleBlowPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EnemyMeatPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one * scale;

        SpriteBubbleBlow en = tempEn.GetComponent<SpriteBubbleBlow>();
        en.Init(GetSoundController(), color, dir, speed, isColorAlphaDown);
    }

    /// <summary>
    /// Turned 180° about the Y axis and scaled to 15 times scale, under EnemiesPlacer rather than
    /// the effect placers.
    /// </summary>
    public void EffectGhostBubble(Color color, Vector2 pos, Vector2 dir, float speed = 1f, float scale = 1f)
    {
        GameObject tempEn = Instantiate(_effectGhostBubblePref, Vector3.zero, Quaternion.AngleAxis(180f, new Vector3(0, 1f, 0)));
        tempEn.transform.SetParent(EnemiesPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = new Vector3(15f, 15f, 15f) * scale;

        GhostBubble en = tempEn.GetComponent<GhostBubble>();
        en.Init(color, dir, speed);
    }

    public void EffectMagicBuff(Vector3 pos)
    {
        GameObject tempEn = Instantiate(_effectMagicBuffPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EffectsPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        // The magic buff effect lasts 12 seconds and the dust effect 3 seconds.
        Destroy(tempEn, 12f);
    }

    public void EffectDustDirty(Vector3 pos)
    {
        GameObject tempEn = Instantiate(_effectDustDirtyPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(EffectsPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        Destroy(tempEn, 3f);
    }

    /// <summary>
    /// When isLive is true the marker shows a life and scoreType is ignored; either marker is
    /// destroyed after two seconds.
    /// </summary>
    public void GenerateScores(bool isLive, ScoreTypes scoreType, Vector3 pos)
    {
        GameObject tempEn = Instantiate(_scorePref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(ScorePlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        ItemScoreLogic en = tempEn.GetComponent<ItemScoreLogic>();
        if (isLive)
            en.InitLive();
        else
            en.InitScore(scoreType);

        Destroy(tempEn, 2f);
    }

    public void GenerateWeaponKnife(Vector3 pos, Vector3 dir, float speedRate = 1f)
    {
        GameObject tempEn = Instantiate(_weaponKnifePref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(WeaponsPlacer.transform);
        tempEn.transform.localPosition = pos;
        tempEn.transform.localScale = Vector3.one;

        // Any direction with x at or below zero, straight up or down included, flips the knife
        // 180° about the Y axis to face left.
        if (dir.x <= 0) tempEn.transform.Rotate(new Vector3(0f, 1f, 0f), 180f);

        WeaponKnifeLogic en = tempEn.GetComponent<WeaponKnifeLogic>();
        en.Init(this, 1f);
        en.MoveDirection(dir);
    }

    /// <summary>
    /// SetParent keeps the wrapper's world position; only its place in the hierarchy changes.
    /// </summary>
    public void GenerateSetHeroWeaponPlacer(GameObject weaponWrapper)
    {
        weaponWrapper.transform.SetParent(WeaponsPlacer.transform);
    }

    /// <summary>
    /// The weapon sits exactly on parentObject's origin with no local rotation;
    /// GetComponentInChildren also searches the root object, and the weapon starts with one round.
    /// </summary>
    public WeaponHeroLogic GenerateHeroWeaponBarchar(GameObject parentObject)
    {
        GameObject tempEn = Instantiate(_heroWeaponBarcharPref, Vector3.zero, Quaternion.identity);
        tempEn.transform.SetParent(parentObject.transform);
        tempEn.transform.localPosition = Vector3.zero;
        tempEn.transform.localScale = Vector3.one;
        tempEn.transform.localRotation = Quaternion.identity;

        WeaponHeroLogic weapon = tempEn.GetComponentInChildren<WeaponHeroLogic>();
        int ammoCount = 1;
        weapon.Init(this, ammoCount, 1.3f);

        return weapon;
    }

    public SoundController GetSoundController()
    {
        return SoundController;
    }

    public void MusicOff()
    {
        SoundController.MusicOff();
    }

    private void MusicPlay()
    {
    }

    private void MusicPause()
    {
        SoundController.MusicPause();
    }

    private void MusicUnPause()
    {
        SoundController.MusicUnPause();
    }

    //////////////////////////
    // водит по панелям
    //////////////////////////

    private void PanelsInit()
    {
        // Only the win, lose and pause panels are given this controller; the other panels are
        // initialised without it.
        PanelAction.Init();
        PanelAmmo.Init();
        PanelItems.Init();
        PanelWin.Init(this);
        PanelLose.Init(this);
        PanelPause.Init(this);
        PanelFloaters.Init();
    }

    /// <summary>
    /// The checks run in order: while playing with no pause panel, Escape pauses; with the pause
    /// panel open, it resumes; on the lose panel it runs the panel's default reaction; on the win
    /// panel it goes to the next level.
    /// </summary>
    private bool PanelReactionByEscape()
    {
        if (!PanelPause.IsShowed() && !_gameIsEnd)
        {
            ShowPausePanel();
            return true;
        }
        if (PanelPause.IsShowed())
        {
            HidePausePanel();
            return true;
        }
        if (PanelLose.IsShowed())
        {
            PanelLose.OnDefaultReaction();
            return true;
        }
        if (PanelWin.IsShowed())
        {
            GoToNextLevel();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the pause panel is closed here; HidePausePanel also clears _onPause and restarts
    /// animations.
    /// </summary>
    private void PanelTryCloseAnyPanel()
    {
        if (PanelPause.IsShowed())
        {
            HidePausePanel();
        }
    }

    /// <summary>
    /// Does nothing when already paused or ended, so repeated calls from Escape and
    /// OnApplicationPause don't stack.
    /// </summary>
    public void ShowPausePanel()
    {
        if (_onPause || _gameIsEnd) return;

        GameOnPauseLogic();
        MusicPause();
        PanelPause.Show();
        NavController.Work = true;
    }

    /// <summary>
    /// Has no guard of its own; it clears _onPause whenever it is called.
    /// </summary>
    public void HidePausePanel()
    {
        PanelPause.Hide();
        GameOnUnPauseLogic();
        MusicUnPause();
        NavController.Work = false;
    }

    /// <summary>
    /// Reached only from the ResetHeroOnDie coroutine, after the game has already been marked
    /// ended.
    /// </summary>
    private void ShowLosePanel(EnemyTypes enemyType)
    {
        if(_isShowedLosePanel) return;

        _isShowedLosePanel = true;
        PanelTryCloseAnyPanel();
        MusicPause();
        PanelLose.Show(enemyType);
        NavController.Work = true;
    }

    /// <summary>
    /// GameOnEnd runs first so FixedUpdate and the Escape pause stop at once; the panel gets the
    /// secrets found, the secret total, the active play time and the level score.
    /// </summary>
    private void ShowWinPanel()
    {
        GameOnEnd();
        PanelTryCloseAnyPanel();
        MusicPause();
        GetSoundController().SoundHeroWin();
        PanelWin.Show(_secretsCollected, _secretCountOnLevel, _playingTimeTotal, _scoresCollectedOnLevel);
        NavController.Work = true;
    }

    //////////////////////////
    // ставит на паузу контролы в игре
    //////////////////////////

    public void LevelGo()
    {
        // A full forced collection runs while _onPause is still true, before any update or enemy
        // logic starts.
        System.GC.Collect();
        _onPause = false;
        MusicPlay();
    }

    /// <summary>
    /// _hero must already be set; destroyed enemies stay in _enemies and are skipped.
    /// </summary>
    private void AnimOnPauseLogic()
    {
        _hero.AnimationStop();
        foreach (IEnemy en in _enemies)
        {
            if(en.IsDestoyed()) continue;
            en.AnimationStop();
        }
    }

    private void AnimOnUnPauseLogic()
    {
        _hero.AnimationDoing();
        foreach (IEnemy en in _enemies)
        {
            if(en.IsDestoyed()) continue;
            en.AnimationDoing();
        }
    }

    private void GameOnPauseLogic()
    {
        // The flag is set before animations stop, so a FixedUpdate running after this skips at
        // once.
        _onPause = true;
        AnimOnPauseLogic();
    }

    private void GameOnUnPauseLogic()
    {
        _onPause = false;
        AnimOnUnPauseLogic();
    }

    private void GameOnEnd()
    {
        // Unlike pause, the end flag is never cleared in this class; animations are stopped the
        // same way.
        _gameIsEnd = true;
        AnimOnPauseLogic();
    }

    //////////////////////////
    // достижения
    //////////////////////////

    private int _secretCountOnLevel = 0;
    /// <summary>
    /// Raised by SecretCollected and compared with _secretCountOnLevel on the win panel and in
    /// achievements.
    /// </summary>
    private int _secretsCollected = 0;
    /// <summary>
    /// Sum of every score added through ItemAddScores during this level, shown on the win panel.
    /// </summary>
    private int _scoresCollectedOnLevel = 0;

    private void SecretInited()
    {
        // Called once for each secret item found by InitEnemiesAndOtherContents at start.
        _secretCountOnLevel++;
    }

    public void SecretCollected()
    {
        // Raises both the level count and the saved user total, then reports (total on level,
        // found so far) to achievements.
        _secretsCollected++;
        DrakeLife.UserState.SecretCollected++;
        GetSoundController().SoundEffectSecretCollected();
        PanelFloaters.ShowSecretCollected();
        DrakeLife.Achieves.ApiFoundSecret(_secretCountOnLevel, _secretsCollected);
    }

    /// <summary>
    /// Registered with DrakeLife.Achieves in InitDoing; it only logs the achievement type.
    /// </summary>
    private void HeroAchieve(DrakeAchieveLogic.AchieveType achieveType)
    {
        Debug.Log(achieveType);
    }

    //////////////////////////
    // герой для водствия
    //////////////////////////

    private Quaternion _heroMachinePlaceRotation = Quaternion.identity;
    /// <summary>
    /// Restores the local rotation saved by HeroPlaceToMachine, which is the identity if the hero
    /// never boarded a machine.
    /// </summary>
    public void HeroPlaceHome()
    {
        HeroLogic.transform.SetParent(HeroPlacer.transform);
        HeroLogic.transform.localScale = Vector3.one;
        HeroLogic.transform.localRotation = _heroMachinePlaceRotation;

        HeroLogic.SetFromMe();
    }

    /// <summary>
    /// The hero keeps its world position on reparenting, then only x snaps to the machine placer; a
    /// hero at (3,1,0) with the placer at x 5 ends at (5,1,0).
    /// </summary>
    public void HeroPlaceToMachine(MachineLogic machine)
    {
        _heroMachinePlaceRotation = HeroLogic.transform.localRotation;

        HeroLogic.transform.SetParent(machine.Placer.transform);

        Vector3 p = HeroLogic.transform.position;
        p.x = machine.Placer.transform.position.x;
        HeroLogic.SetXYZ(p.x, p.y, p.z);
    }

    //////////
    /// метки отображения меткости выстрелов героя
    /// 

    private void HeroAccuracySuccess()
    {
        // HeroFire calls exactly one of HeroAccuracySuccess or HeroAccuracyBad per shot, so total
        // fires always equals successes plus misses, both for the level and for the user totals.
        _accuracyLevelTotalFires++;
        _accuracyLevelSucess++;
        DrakeLife.UserState.AccuracyTotalFires++;
        DrakeLife.UserState.AccuracySuccess++;
    }

    private void HeroAccuracyBad()
    {
        _accuracyLevelTotalFires++;
        _accuracyLevelBad++;
        DrakeLife.UserState.AccuracyTotalFires++;
        DrakeLife.UserState.AccuracyBad++;
        DrakeLife.Achieves.ApiHeroAccuracyBad();
    }

    public void HeroAmmoShow(int ammoCount)
    {
        PanelAmmo.AmmoShow(ammoCount);
    }

    /// <summary>
    /// выстрел героя на основании луча данных от героя
    /// </summary>
    /// <param name="firePos">позиция выстрела героя</param>
    /// <param name="directionNormal">направление выстрела героя</param>
    /// <param name="range">дистанция для выстрела героя</param>
    /// <param name="lookDir">направление взгляда героя</param>
    /// <param name="isLookToLeft">направление взгляда влево</param>
    public void HeroFire(Vector3 firePos, Vector3 directionNormal, float range, HeroLookVert lookDir, bool isLookToLeft)
    {
        // The muzzle flash uses the original z; firePos is then flattened to z 0 so every ray lies
        // in the z 0 plane.
        EffectHeroFireParticles(firePos, directionNormal);

        firePos.z = 0f;

        HeroFireGenerateRays(firePos, directionNormal, range, lookDir, isLookToLeft);
        
        // The shell spawns 0.25 above the hero centre and 0.3 on the side the hero faces, then is
        // thrown up and back: direction (1,1,0) when looking left, (-1,1,0) when looking right.
        Vector3 gunSleevePos = HeroLogic.GetCenterPosition();
        gunSleevePos.y += 0.25f;
        gunSleevePos.x += HeroLogic.IsLookToLeft() ? -0.3f : 0.3f;
        EffectGunSleeveDrop(gunSleevePos, new Vector3(HeroLogic.IsLookToLeft() ? 1 : -1, 1f, 0f));

        int layerCollide =  LevelDatas.LayerMasks.Colliders;
        int layerEnemies =  LevelDatas.LayerMasks.EnemiesAll;
        int layerHearts =  LevelDatas.LayerMasks.Heart;
        // Linecast stops at the first collider, enemy or heart on these layers, so each ray
        // reports only its nearest hit.
        int layerMask = layerCollide | layerEnemies | layerHearts;
        bool needFireSoundZero = false;
        bool isBadFire = true; // если луча не пересек врага то плохой выстрел

        Vector3 collidePos = Vector3.zero;

        // Rays are tested in list order, and the first ray whose nearest hit is a live, damageable
        // enemy or a live heart mother scores the hit and ends the loop; a live enemy that can't
        // be damaged just blocks that ray, and a dead enemy falls through and is treated like a
        // wall.
        foreach (HeroFireRayData rayData in _heroFireRays)
        {
            RaycastHit hit;

            if (Physics.Linecast(rayData.Start, rayData.Target, out hit, layerMask))
            {
                if (hit.collider == null)
                    continue;

                IEnemy enemy = hit.transform.gameObject.GetComponent<IEnemy>();

                if (enemy != null && enemy.IsAlive())
                {
                    if (!enemy.IsBoomable())
                        continue;

                    enemy.HeroBoom();
                    // The kill is scored only when this hit drops the enemy from alive to dead.
                    if (!enemy.IsAlive()) HeroKillEmeny(enemy.GetEnemyType(), enemy.PositionForScore());
                    // A scored hit cancels any bounce set up by an earlier ray, so a hit never
                    // plays the ricochet.
                    needFireSoundZero = false;
                    HeroAccuracySuccess();
                    isBadFire = false;
                    break;
                }
                else
                {
                    HeartsMotherLogic heartMother = hit.transform.gameObject.GetComponent<HeartsMotherLogic>();

                    if (heartMother != null && heartMother.IsAlive())
                    {
                        heartMother.HeroBoom();
                        if (!heartMother.IsAlive()) HeroKillEmeny(EnemyTypes.Heart, heartMother.PositionForScore());
                        needFireSoundZero = false;
                        HeroAccuracySuccess();
                        isBadFire = false;
                        break;
                    }
                    else
                    {
                        PlatformBlock block = hit.transform.gameObject.GetComponent<PlatformBlock>();
                        bool isBlockTransparent = block != null && block.IsTransparent;
                        // Only main rays that hit a non-transparent block set up the ricochet, and
                        // only the first such hit point is kept.
                        if (rayData.IsMain && !needFireSoundZero && !isBlockTransparent)
                        {
                            needFireSoundZero = true;
                            collidePos = hit.point;
                        }
                    }
                }
            }
        }

        if (needFireSoundZero)
        {
            EffectHeroBulletBounceParticles(collidePos, -directionNormal.normalized);
            _hero.SoundFireZero();
        }

        // A shot in which no ray hit a live target counts as a miss, whether or not it struck a
        // wall.
        if (isBadFire) HeroAccuracyBad();
    }

    /// <summary>
    /// Also used for heart mothers with EnemyTypes.Heart; the score amount comes from the enemy
    /// type, and any life earned is awarded by ScoreCollectedByEnemyOn.
    /// </summary>
    public void HeroKillEmeny(EnemyTypes enemyType, Vector3 pos)
    {
        DrakeLife.UserState.EnemyTotalDied++;
        ScoreCollectedByEnemyOn(enemyType, pos);
        DrakeLife.Achieves.ApiHeroKillEmeny(enemyType);
    }

    /// <summary>
    /// герой прикинул брошеный блок на врага. получает очки
    /// </summary>
    /// <param name="pos">позиция в которой создавать очки</param>
    public void HeroThrowItemOnEnemy(Vector3 pos)
    {
        _hero.SoundYeah();
        // Scores as if a Babka were killed, 0.5 above pos, but doesn't raise the kill count or
        // report a kill achievement.
        ScoreCollectedByEnemyOn(EnemyTypes.Babka, pos + new Vector3(0f, 0.5f, 0f));
    }

    /// <summary>
    /// формирование лучей выстрела героя в зависимости от направления взгляда
    /// </summary>
    /// <param name="firePos">позиция выстрела героя</param>
    /// <param name="directionNormal">направление выстрела</param>
    /// <param name="range">дистанция действия луча</param>
    /// <param name="lookDir">направление взгляда героя по вертикали</param>
    /// <param name="isLookToLeft">смотрит ли герой влево</param>
    private void HeroFireGenerateRays(Vector3 firePos, Vector3 directionNormal, float range, HeroLookVert lookDir, bool isLookToLeft)
    {
        // Vertical spread, at the far end, of the two extra middle rays.
        float distY = 0.4f;
        // The list is rebuilt on every shot, and HeroFire reads it right after this call returns.
        _heroFireRays.Clear();

        // Each start is pulled back 0.5 against the facing direction, and 0.4 against the vertical
        // look, so a target right at the muzzle still lies on the rays.
        firePos.x += isLookToLeft ? 0.5f : -0.5f;
        firePos.y += lookDir == HeroLookVert.UP ? -0.4f : lookDir == HeroLookVert.DOWN ? 0.4f : 0f;

        // directionNormal is not normalised here, so its length scales the reach; start (0,0,0),
        // direction (1,0,0) and range 10 give target (10,0,0).
        Vector3 dir = directionNormal * range;
        Vector3 target = firePos + dir;

        _heroFireRays.Add(new HeroFireRayData(firePos, target, true));

        // Looking straight ahead gives three main rays; with target (10,0) the extra rays start
        // 0.2 below and above the centre and end at (10,-0.4) and (10,0.4). Any other look value
        // gives only the centre ray.
        if(lookDir == HeroLookVert.MIDDLE)
        {
            Vector3 firePos2 = firePos;
            firePos2.y -= 0.2f;
            Vector3 target2 = target;
            target2.y -= distY;
            _heroFireRays.Add(new HeroFireRayData(firePos2, target2, true));

            Vector3 firePos3 = firePos;
            firePos3.y += 0.2f;
            Vector3 target3 = target;
            target3.y += distY;
            _heroFireRays.Add(new HeroFireRayData(firePos3, target3, true));
        }
        else if (lookDir == HeroLookVert.UP)
        {
            Vector3 firePos2hor = firePos;
            firePos2hor.y -= 0.2f;
            Vector3 target2hor = target;
            target2hor.x += (0.3f * (isLookToLeft ? -1 : 1));
            target2hor.y -= 0.2f;
            _heroFireRays.Add(new HeroFireRayData(firePos2hor, target2hor, true));

            Vector3 firePos2horminus = firePos;
            firePos2horminus.y += 0.2f;
            Vector3 target2horminus = target;
            target2horminus.x += (0.3f * (isLookToLeft ? 1 : -1));
            target2horminus.y += 0.2f;
            _heroFireRays.Add(new HeroFireRayData(firePos2horminus, target2horminus, true));

            Vector3 firePos2hor2 = firePos;
            firePos2hor2.y -= 0.2f;
            Vector3 target2hor2 = target;
            target2hor2.x += (0.6f * (isLookToLeft ? -1 : 1));
            target2hor2.y -= 0.4f;
            _heroFireRays.Add(new HeroFireRayData(firePos2hor2, target2hor2, false));

            Vector3 firePos2horminus2 = firePos;
            firePos2horminus2.y += 0.2f;
            Vector3 target2horminus2 = target;
            target2horminus2.x += (0.6f * (isLookToLeft ? 1 : -1));
            target2horminus2.y += 0.4f;
            _heroFireRays.Add(new HeroFireRayData(firePos2horminus2, target2horminus2, false));

            Vector3 firePos2hor3 = firePos;
            firePos2hor3.y -= 0.3f;
            Vector3 target2hor3 = target;
            target2hor3.x += (0.9f * (isLookToLeft ? -1 : 1));
            target2hor3.y -= 0.6f;
            _heroFireRays.Add(new HeroFireRayData(firePos2hor3, target2hor3, false));

            Vector3 firePos2horminus3 = firePos;
            firePos2horminus3.y += 0.3f;
            Vector3 target2horminus3 = target;
            target2horminus3.x += (0.9f * (isLookToLeft ? 1 : -1));
            target2horminus3.y += 0.6f;
            _heroFireRays.Add(new HeroFireRayData(firePos2horminus3, target2horminus3, false));
        }
        else if (lookDir == HeroLookVert.DOWN)
        {
            Vector3 firePos2 = firePos;
            firePos2.y -= 0.2f;
            Vector3 target2 = target;
            target2.x += (0.3f * (isLookToLeft ? 1 : -1));
            target2.y -= 0.2f;

            _heroFireRays.Add(new HeroFireRayData(firePos2, target2, true));

            Vector3 firePos3 = firePos;
            firePos3.y += 0.2f;
            Vector3 target3 = target;
            target3.x += (0.3f * (isLookToLeft ? -1 : 1));
            target3.y += 0.2f;

            _heroFireRays.Add(new HeroFireRayData(firePos3, target3, true));

            Vector3 firePos2hor = firePos;
            firePos2hor.y -= 0.2f;
            Vector3 target2hor = target;
            target2hor.x += (0.6f * (isLookToLeft ? 1 : -1));
            target2hor.y -= 0.4f;

            _heroFireRays.Add(new HeroFireRayData(firePos2hor, target2hor, false));

            Vector3 firePos3hor = firePos;
            firePos3hor.y += 0.3f;
            Vector3 target3hor = target;
            target3hor.x += (0.6f * (isLookToLeft ? -1 : 1));
            target3hor.y += 0.4f;

            _heroFireRays.Add(new HeroFireRayData(firePos3hor, target3hor, false));

            Vector3 firePos2hor1 = firePos;
            firePos2hor1.y -= 0.2f;
            Vector3 target2hor1 = target;
            target2hor1.x += (0.9f * (isLookToLeft ? 1 : -1));
            target2hor1.y -= 0.6f;

            _heroFireRays.Add(new HeroFireRayData(firePos2hor1, target2hor1, false));

            Vector3 firePos3hor1 = firePos;
            firePos3hor1.y += 0.4f;
            Vector3 target3hor1 = target;
            target3hor1.x += (0.9f * (isLookToLeft ? -1 : 1));
            target3hor1.y += 0.6f;

            _heroFireRays.Add(new HeroFireRayData(firePos3hor1, target3hor1, false));

            Vector3 firePos2hor2 = firePos;
            firePos2hor2.y += 0.5f;
            Vector3 target2hor2 = target;
            target2hor2.x += (1.2f * (isLookToLeft ? -1 : 1));
            target2hor2.y += 0.8f;

            _heroFireRays.Add(new HeroFireRayData(firePos2hor2, target2hor2, false));
        }
    }
    /// <summary>
    /// обработка смерти героя
    /// </summary>
    /// <param name="enemyType">тип врага, убившего героя</param>
    public void HeroOnDie(EnemyTypes enemyType)
    {
        // The first death or exit sets _gameIsEnd, so any later death report is ignored.
        if (_gameIsEnd) return;

        _enemyTypeOnDie = enemyType;

        // The life is removed before SaveGame, so the loss is stored; ResetClone follows the save.
        DrakeLife.UserState.Lives --;

        GameOnEnd();
        DrakeLife.SaveGame();
        DrakeLife.UserState.ResetClone();
        CameraLogic.ShakeDo();
        GetSoundController().SoundHeroLose();

        // The lose panel appears 1.2 s later; the killer type is kept in _enemyTypeOnDie for the
        // coroutine.
        StartCoroutine(ResetHeroOnDie());
        DrakeAnalytics.ApiHeroDie(DrakeLife.UserState.CurrentLevelIndex, _playingTimeTotal, enemyType);
    }

    private IEnumerator ResetHeroOnDie()
    {
        // WaitForSeconds follows Time.timeScale, so a slowed time scale delays the panel further.
        yield return new WaitForSeconds(1.2f);
        ShowLosePanel(_enemyTypeOnDie);
    }

    /// <summary>
    /// обработка успешного завершения уровня
    /// </summary>
    public void HeroExitSuccess()
    {
        // Ignored once the game has ended, so only the first of death or exit counts.
        if (_gameIsEnd) return;

        // The level's secret total is added before the save, so it is stored along with the new
        // level index.
        DrakeLife.UserState.SecretCanCollectSoFar += _secretCountOnLevel;

        ShowWinPanel();
        // The index rises after the win panel is shown, so achievements and analytics report the
        // level just finished as index minus one: finishing level 4 stores 5 and reports 4.
        DrakeLife.UserState.CurrentLevelIndex ++;
        DrakeLife.UserState.InLevel = false;
        DrakeLife.SaveGame();
        DrakeLife.UserState.ResetClone();
        DrakeLife.Achieves.ApiLevelSuccess(DrakeLife.UserState.CurrentLevelIndex - 1, _playingTimeTotal);
        DrakeAnalytics.ApiLevelSuccess(DrakeLife.UserState.CurrentLevelIndex - 1);
    }

    //////////////////
    /// ключи
    /// 
    private readonly List<int> _heroKeys = new List<int>();

    /// <summary>
    /// Key ids come only from ItemCollectedOn, which adds each id at most once.
    /// </summary>
    public bool HasHeroKey(int keyIndex)
    {
        return _heroKeys.Contains(keyIndex);
    }

    public void HeroDoorMovedInExit(DoorLogic doorExit)
    {
        // Ends the level through HeroExitSuccess, which ignores repeat calls.
        HeroExitSuccess();
    }

    public void HeroDoorMovedIn(DoorLogic nextDoor)
    {
        Vector3 pos = nextDoor.DoorPositionForHero();
        // The hero jumps straight to the target door's spot, then plays the step out of the door.
        _hero.SetXYZ(pos.x, pos.y, pos.z);
        _hero.MoveOutDoor();
    }

    //////////
    // предметы
    //////////

    private void ItemAddLive(Vector3 pos)
    {
        // Adds one life with no HeroMaxLives check; the floating marker appears 0.7 above pos at z
        // -0.55.
        DrakeLife.UserState.Lives ++;
        PanelItems.UpdateLivesCount();
        GetSoundController().SoundLive();

        pos.y += 0.7f;
        pos.z = -0.55f;
        GenerateScores(true, ScoreTypes.Score1, pos);
    }

    private void ItemAddScores(Vector3 pos, ScoreTypes scoreType, ItemTypes itemType, bool withSound)
    {
        // The amount for the score type is added to the total score, to the progress-to-life
        // counter and to the level score.
        int scoreCount = LevelBalance.Items.GetScore(scoreType);
        DrakeLife.UserState.Scores += scoreCount;
        DrakeLife.UserState.ScoresForLive += scoreCount;
        _scoresCollectedOnLevel += scoreCount;

        if (withSound)
            GetSoundController().SoundItem(itemType);

        // Score markers always get the fixed depth -0.55.
        pos.z = -0.55f;
        GenerateScores(false, scoreType, pos);
    }

    public void ItemCollectedOn(ItemTypes itemType, int keyIndex, Vector3 pos)
    {
        // Keys give no score; a repeated key id only plays the sound again.
        if (itemType == ItemTypes.Key)
        {
            if (!_heroKeys.Contains(keyIndex))
                _heroKeys.Add(keyIndex);
            GetSoundController().SoundItem(itemType);
            return;
        }

        // A life pickup at HeroMaxLives or more doesn't add a life; it falls through and is scored
        // like any other item.
        if (itemType == ItemTypes.Live && DrakeLife.UserState.Lives < LevelBalance.HeroMaxLives)
        {
            ItemAddLive(pos);
            return;
        }

        // A hat picked up while one is already worn also falls through to scoring.
        if (itemType == ItemTypes.ShieldHat && !HeroLogic.HasHeroHat())
        {
            HeroLogic.OnTakeHat();
            PanelItems.HatCheck();
            GetSoundController().SoundItem(itemType);
            return;
        }

        ScoreTypes scoreType = LevelBalance.Items.GetItemScore(itemType);
        ItemAddScores(pos, scoreType, itemType, true);

        // Awards at most one life per pickup and keeps the rest: with a threshold of 1000, a
        // counter at 950 plus 100 becomes 50 and one life is added; scored life pickups skip this
        // check.
        if (itemType != ItemTypes.Live && DrakeLife.UserState.ScoresForLive >= LevelBalance.Items.ScoreForLive)
        {
            DrakeLife.UserState.ScoresForLive -= LevelBalance.Items.ScoreForLive;
            ItemAddLive(pos);
        }
    }

    private void ScoreCollectedByEnemyOn(EnemyTypes enemyType, Vector3 pos)
    {
        // Sound is off, so the item type passed along is never used by ItemAddScores.
        ScoreTypes scoreType = LevelBalance.Items.GetEnemyScore(enemyType);
        ItemAddScores(pos, scoreType, ItemTypes.Rubin, false);

        // Same conversion to a life as for items, one life per call at most.
        if (DrakeLife.UserState.ScoresForLive >= LevelBalance.Items.ScoreForLive)
        {
            DrakeLife.UserState.ScoresForLive -= LevelBalance.Items.ScoreForLive;
            ItemAddLive(pos);
        }
    }

    private bool _isFirstTouched = false;
    /// <summary>
    /// Called only from FixedUpdate, so it runs only while the game is not paused or ended; touch
    /// or a held left mouse button counts.
    /// </summary>
    private void FirstTouchUpdate()
    {
        if (_isFirstTouched) return;

        if (Input.touchCount > 0 || Input.GetMouseButton(0))
        {
            _isFirstTouched = true;
            PanelAction.TransparentButtons();
        }
    }

    /// <summary>
    /// Adds up only in unpaused, unfinished fixed steps, where Time.deltaTime equals the fixed
    /// timestep, so it measures active play in seconds; it goes to the win panel, achievements and
    /// analytics.
    /// </summary>
    private float _playingTimeTotal = 0f;

    /// <summary>
    /// данные от героя для луча выстрела по разным типам врагов
    /// </summary>
    private readonly List<HeroFireRayData> _heroFireRays = new List<HeroFireRayData>();

    /// <summary>
    /// нужно для вывода панели при смерти, тип врага который убил героя
    /// </summary>
    private EnemyTypes _enemyTypeOnDie = EnemyTypes.Babka;

    private void DebugDrawFireLines()
    {
        foreach (HeroFireRayData rayData in _heroFireRays)
        {
            // Main rays draw red and extra rays blue; Debug.DrawLine shows in the Scene view.
            Debug.DrawLine(rayData.Start, rayData.Target, rayData.IsMain ? Color.red : Color.blue);
        }
    }

    private void FixedUpdate()
    {
        // Nothing runs until LevelGo clears _onPause, and nothing runs after the game ends.
        if (_onPause || _gameIsEnd) return;

        _playingTimeTotal += Time.deltaTime;
        
        FirstTouchUpdate();

        // Each live enemy gets DoUpdate and then EndUpdate before the next enemy, in _enemies
        // order, with the boss first.
        foreach (IEnemy en in _enemies)
        {
            if (en.IsDestoyed()) continue;
            en.DoUpdate();
            en.EndUpdate();
        }
    }
}
