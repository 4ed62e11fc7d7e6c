/*
 * Region C of level 1 (x 400..720), as the scene file holds it and wires it: the throwing item with
 * its target, the machine, the timbler, the hero triggers, blood drops and flies, the hearts, the
 * saw traps and the boss arena's hooks, and the clip events of the hero's, machine's and boss's
 * Animators that these parts need.
 */
using System.Collections.Generic;
using LevelDatas;
using UnityEngine;

namespace Player
{
    public static class LevelContent
    {
        public static void Build(LevelController level)
        {
            GameObject content = Kit.Obj("LevelContent");
            HeroClipEvents(level.HeroLogic.Anim);
            Throwing(level, content);
            Machine(content);
            Timbler(content);
            HeartsDropperLogic[] droppers = Hearts(level);
            HeroTriggerZone(content, droppers);
            BloodAndFlies(content);
            TrapSawLogic[] saws = Saws(content);
            BossArena(level, content, saws);
        }

        /// <summary>The hero clips' events: the throw and the climb out of the machine.</summary>
        static void HeroClipEvents(Animator anim)
        {
            anim.AddEvent("ThrowDown", "OnThrowTakeObject", 0.25f);
            anim.AddEvent("ThrowDown", "OnThrowFlyObject", 0.5f);
            anim.AddEvent("ThrowDown", "OnThrowEnd", 0.7f);
            anim.AddEvent("ClimbFromMachine", "OnMachineEnd", 0.5f);
        }

        /// <summary>The barchar to throw at x 410 and the zombie ahead of it that it is meant for.</summary>
        static void Throwing(LevelController level, GameObject content)
        {
            ThrowingItemLogic item = Kit.Obj<ThrowingItemLogic>("ThrowingItem", content);
            item.transform.localPosition = new Vector3(410f, 0f, 0f);
            item.gameObject.layer = Layers.ThrowingItems;
            item.ItemObjectId = 1;
            Trigger(item.gameObject, new Vector3(0f, 0.4f, 0f), new Vector3(1.2f, 0.8f, 2f));
            Kit.Obj<MeshRenderer>("Mesh", item.gameObject);

            Enemies.Build(EnemyTypes.Zombie, level.EnemiesPlacer, new Vector3(425f, 0f, 0f), new Vector3(423f, 0f, 0f), new Vector3(427f, 0f, 0f));
        }

        /// <summary>The mounted gun at x 440: its seat, and the model whose Prepare clip lets it fire.</summary>
        static void Machine(GameObject content)
        {
            MachineLogic machine = Kit.Obj<MachineLogic>("Machine", content);
            machine.transform.localPosition = new Vector3(440f, 0f, 0f);
            machine.gameObject.layer = Layers.Machines;
            Trigger(machine.gameObject, new Vector3(0f, 0.75f, 0f), new Vector3(2f, 1.5f, 2f));
            machine.Placer = Kit.Obj("HeroPlace", machine.gameObject);

            GameObject model = Kit.Obj("Model", machine.gameObject);
            Kit.Obj<MeshRenderer>("Mesh", model);
            machine.Anim = model.AddComponent<Animator>();
            machine.Anim.AddEvent("Prepare", "OnCanFire", 0.6f);
            model.AddComponent<MachineEventsLogic>().MachineRef = machine;
        }

        /// <summary>The hook at x 470, y 3 that runs to x 490 and back, with its cogwheel and chain sound.</summary>
        static void Timbler(GameObject content)
        {
            GameObject hook = Kit.Obj("Timbler", content);
            hook.transform.localPosition = new Vector3(470f, 3f, 0f);
            hook.layer = Layers.Timbers;
            Trigger(hook, Vector3.zero, new Vector3(0.6f, 0.6f, 2f));

            TimblerMovable1Logic wheel = hook.AddComponent<TimblerMovable1Logic>();
            wheel.Cogwheel = Kit.Obj<MeshRenderer>("Cogwheel", hook).transform;
            wheel.Audio = hook.AddComponent<AudioSource>();
            wheel.Audio.clip = Clip("TimblerChain");

            TimblerLogic timbler = hook.AddComponent<TimblerLogic>();
            timbler.Speed = 3f;
            timbler.NeighborsForLogic = new List<TimblerLogic>();
            timbler.Routes.Add(new TimblerRoute(new Vector3(470f, 3f, 0f), 1.5f));
            timbler.Routes.Add(new TimblerRoute(new Vector3(490f, 3f, 0f), 1.5f) { MoveDirRD = true });
        }

        /// <summary>
        /// x 500..545: a sound trigger, the action trigger that arms the heart droppers, a move trigger
        /// that slides a coffin lid open, the rain zone with its thunder, and a gate that a trigger
        /// past it slams shut.
        /// </summary>
        static void HeroTriggerZone(GameObject content, HeartsDropperLogic[] droppers)
        {
            SoundTriggerLogic howl = Kit.Obj<SoundTriggerLogic>("SoundTrigger", content);
            howl.transform.localPosition = new Vector3(500f, 0f, 0f);
            howl.SoundClip = Clip("WolfHowl");
            howl.PlayOnce = true;
            howl.TimeToRemove = 1f;
            Trigger(howl.gameObject, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 2f));

            ActionTriggerLogic arm = Kit.Obj<ActionTriggerLogic>("HeartsSpawnTrigger", content);
            arm.transform.localPosition = new Vector3(510f, 0f, 0f);
            arm.PlayOnce = true;
            foreach (HeartsDropperLogic dropper in droppers)
                arm.ActionFunction += dropper.InitEnemySpawn;
            Trigger(arm.gameObject, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 2f));

            GameObject coffin = Kit.Obj("Coffin", content);
            coffin.transform.localPosition = new Vector3(522f, 0f, 1.5f);
            Kit.Obj<MeshRenderer>("Body", coffin);
            GameObject lid = Kit.Obj("Lid", coffin);
            lid.transform.localPosition = new Vector3(0f, 0.6f, 0f);
            Kit.Obj<MeshRenderer>("Mesh", lid);
            AudioSource creak = lid.AddComponent<AudioSource>();
            creak.clip = Clip("CoffinCreak");

            ActionTriggerMoveLogic move = Kit.Obj<ActionTriggerMoveLogic>("MoveTrigger", content);
            move.transform.localPosition = new Vector3(520f, 0f, 0f);
            move.Obj = lid;
            move.Position = new Vector3(523.5f, 0.3f, 1.5f);
            move.Rotation = new Vector3(0f, 0f, -30f);
            move.ActionFunction = creak.Play;
            Trigger(move.gameObject, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 2f));

            RainThunderLogic rain = Kit.Obj<RainThunderLogic>("RainThunder", content);
            rain.transform.localPosition = new Vector3(530f, 0f, 0f);
            rain.TimeFirstDelay = 1f;
            rain.TimeReloadDelay = 2f;
            rain.Audio = rain.gameObject.AddComponent<AudioSource>();
            rain.Audio.clip = Clip("Thunder");
            rain.BackgroundAnim = Kit.Obj<Animator>("ThunderSky", rain.gameObject);
            rain.BackgroundAnim.transform.localPosition = new Vector3(0f, 6f, 10f);
            Trigger(rain.gameObject, new Vector3(0f, 2f, 0f), new Vector3(8f, 4f, 2f));

            DoorAutocloseLogic gate = Kit.Obj<DoorAutocloseLogic>("GateAutoclose", content);
            gate.transform.localPosition = new Vector3(540f, 0f, 1f);
            gate.SoundClip = Clip("GateSlam");
            gate.Anim = gate.gameObject.AddComponent<Animator>();
            Kit.Obj<MeshRenderer>("Mesh", gate.gameObject);

            ActionTriggerLogic slam = Kit.Obj<ActionTriggerLogic>("GateTrigger", content);
            slam.transform.localPosition = new Vector3(544f, 0f, 0f);
            slam.PlayOnce = true;
            slam.ActionFunction = gate.HeroTouch;
            Trigger(slam.gameObject, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 2f));
        }

        /// <summary>Two dripping blood sprites over x 548 and 556, and a bunch of flies at x 552.</summary>
        static void BloodAndFlies(GameObject content)
        {
            BloodDrop(content, "BloodDrop1", new Vector3(548f, 4.5f, 0.5f), 0f);
            BloodDrop(content, "BloodDrop2", new Vector3(556f, 4.5f, 0.5f), 2f);

            LiveFlyBunchLogic bunch = Kit.Obj<LiveFlyBunchLogic>("LiveFlies", content);
            bunch.transform.localPosition = new Vector3(552f, 0.7f, 0f);
            bunch.DistToHero = 1.5f;
            Fly(bunch, new Vector3(-0.3f, 0.2f, 0f), new Vector3(-0.6f, 1.4f, 0f));
            Fly(bunch, new Vector3(0.3f, -0.1f, 0f), new Vector3(0.6f, 1.5f, 0f));
            Fly(bunch, new Vector3(0f, 0.4f, 0f), new Vector3(0f, 1.8f, 0f));
        }

        static void Fly(LiveFlyBunchLogic bunch, Vector3 place, Vector3 dodge)
        {
            LiveFlyLogic fly = Kit.Obj<LiveFlyLogic>("Fly", bunch.gameObject);
            fly.transform.localPosition = place;
            fly.PriorDir = dodge;
            Kit.Obj<SpriteRenderer>("Sprite", fly.gameObject).sprite = new Sprite { name = "Fly" };
        }

        /// <summary>A dripping blood sprite whose drops splash on the floor below; reloadMax above 0 makes its wait random.</summary>
        static SpriteBloodDrop BloodDrop(GameObject parent, string name, Vector3 localPosition, float reloadMax, bool active = true)
        {
            GameObject go = Kit.Obj(name, parent, active);
            go.transform.localPosition = localPosition;
            go.AddComponent<SpriteRenderer>();
            SpriteBloodDrop drop = go.AddComponent<SpriteBloodDrop>();
            drop.TimeReload = 1f;
            drop.TimeReloadMax = reloadMax;
            drop.sprites = new Sprite[8];
            for (int i = 0; i < drop.sprites.Length; i++)
                drop.sprites[i] = new Sprite { name = "BloodDrop" + i };
            return drop;
        }

        /// <summary>
        /// The hearts at x 570 in the HeartsPlacer: the mother hanging at y 4.5, two droppers over the
        /// zombies they guard at x 574 and 578, and those two zombies as the droppers' templates.
        /// </summary>
        static HeartsDropperLogic[] Hearts(LevelController level)
        {
            GameObject hearts = Kit.Obj("Hearts", level.HeartsPlacer);
            hearts.transform.localPosition = new Vector3(570f, 0f, 0f);

            HeartsMotherLogic mother = Kit.Obj<HeartsMotherLogic>("HeartMother", hearts);
            mother.transform.localPosition = new Vector3(0f, 4.5f, 0f);
            mother.gameObject.layer = Layers.Heart;
            BoxCollider body = mother.gameObject.AddComponent<BoxCollider>();
            body.size = new Vector3(1.5f, 1.5f, 1f);
            mother.EnableLeft = true;
            mother.EnableRight = true;
            mother.MaterialForLines = Kit.Obj<MeshRenderer>("Lines", mother.gameObject);
            mother.BlockLeft = Kit.Obj("BlockLeft", mother.gameObject);
            mother.BlockRight = Kit.Obj("BlockRight", mother.gameObject);
            mother.BlockBottom = Kit.Obj("BlockBottom", mother.gameObject);
            mother.Blood1 = BloodDrop(mother.gameObject, "Blood1", new Vector3(-0.4f, -0.7f, 0f), 2f, false);
            mother.Blood2 = BloodDrop(mother.gameObject, "Blood2", new Vector3(0f, -0.8f, 0f), 2f, false);
            mother.Blood3 = BloodDrop(mother.gameObject, "Blood3", new Vector3(0.4f, -0.7f, 0f), 2f, false);
            GameObject model = Kit.Obj("Model", mother.gameObject);
            mother.Anim = model.AddComponent<Animator>();
            mother.MaterialForBlink = model.AddComponent<MeshRenderer>();
            model.AddComponent<HeartsBeatLogic>();

            GameObject zombie1 = Enemies.Build(EnemyTypes.Zombie, level.EnemiesPlacer, new Vector3(574f, 0f, 0f), new Vector3(572f, 0f, 0f), new Vector3(576f, 0f, 0f));
            GameObject zombie2 = Enemies.Build(EnemyTypes.Zombie, level.EnemiesPlacer, new Vector3(578f, 0f, 0f), new Vector3(576f, 0f, 0f), new Vector3(580f, 0f, 0f));
            return new[]
            {
                Dropper(hearts, "HeartDropper1", new Vector3(4f, 3.5f, 0f), zombie1),
                Dropper(hearts, "HeartDropper2", new Vector3(8f, 3.5f, 0f), zombie2),
            };
        }

        static HeartsDropperLogic Dropper(GameObject hearts, string name, Vector3 localPosition, GameObject template)
        {
            HeartsDropperLogic dropper = Kit.Obj<HeartsDropperLogic>(name, hearts);
            dropper.transform.localPosition = localPosition;
            dropper.EnableLeft = true;
            dropper.EnableBottom = true;
            dropper.EnemiesForSpawn = new List<HeartsDropperData> { new HeartsDropperData { Enemy = template, Time = 1f, MaxCount = 8 } };

            dropper.Spawner = Kit.Obj<HeartsSpawnerLogic>("Spawner", dropper.gameObject);
            dropper.Spawner.ShpereToRotating = Kit.Obj("Sphere", dropper.Spawner.gameObject);
            dropper.Eye = Kit.Obj<HeartsEyeLogic>("Eye", dropper.gameObject);
            dropper.Eye.EyeLook = Kit.Obj("EyeLook", dropper.Eye.gameObject);
            dropper.Eye.EyeLook.transform.localPosition = new Vector3(0f, 0f, -0.2f);
            dropper.EyeDie = Kit.Obj("EyeDie", dropper.gameObject, false);
            dropper.Blood1 = BloodDrop(dropper.gameObject, "Blood1", new Vector3(-0.2f, -0.5f, 0f), 2f, false);
            dropper.Blood2 = BloodDrop(dropper.gameObject, "Blood2", new Vector3(0.2f, -0.5f, 0f), 2f, false);
            dropper.MaterialForLines = Kit.Obj<MeshRenderer>("Lines", dropper.gameObject);
            dropper.Audio = dropper.gameObject.AddComponent<AudioSource>();
            dropper.AudioSpawn = Clip("HeartSpawn");
            GameObject model = Kit.Obj("Model", dropper.gameObject);
            dropper.Anim = model.AddComponent<Animator>();
            model.AddComponent<MeshRenderer>();
            model.AddComponent<HeartsBeatLogic>();
            return dropper;
        }

        /// <summary>
        /// Two saws at x 608 and 614 that an action trigger at x 603 sets going: each one starts the
        /// other when it is back at the bottom. The blade hangs in a model scaled 100 times, as the
        /// trap's small wrap steps (0.01 a second) assume; its trigger box is on WeaponsEnemy.
        /// </summary>
        static TrapSawLogic[] Saws(GameObject content)
        {
            TrapSawLogic saw1 = Saw(content, "TrapSaw1", 608f);
            TrapSawLogic saw2 = Saw(content, "TrapSaw2", 614f);
            saw1.NeighborsRunOnBottom.Add(saw2);
            saw2.NeighborsRunOnBottom.Add(saw1);

            ActionTriggerLogic start = Kit.Obj<ActionTriggerLogic>("SawTrigger", content);
            start.transform.localPosition = new Vector3(603f, 0f, 0f);
            start.PlayOnce = true;
            start.ActionFunction = saw1.Activate;
            Trigger(start.gameObject, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 2f));
            return new[] { saw1, saw2 };
        }

        static TrapSawLogic Saw(GameObject content, string name, float x)
        {
            TrapSawLogic saw = Kit.Obj<TrapSawLogic>(name, content);
            saw.transform.localPosition = new Vector3(x, 0f, 0f);
            saw.RotateSpeed = 13f;
            saw.NeighborsRunPause = 0.5f;
            saw.NeighborsRunOnBottom = new List<TrapSawLogic>();
            saw.Audio = saw.gameObject.AddComponent<AudioSource>();
            saw.Audio.clip = Clip("SawRun");

            GameObject model = Kit.Obj("Model", saw.gameObject);
            model.transform.localScale = Vector3.one * 100f;
            saw.SawWrap = Kit.Obj("SawWrap", model);
            saw.SawWrap.transform.localPosition = new Vector3(0f, -0.015f, 0f);
            saw.SawObj = Kit.Obj("Saw", saw.SawWrap);
            saw.SawObj.transform.localPosition = new Vector3(0f, 0.004f, 0f);
            saw.SawObj.layer = Layers.WeaponsEnemy;
            Trigger(saw.SawObj, Vector3.zero, new Vector3(0.012f, 0.012f, 0.02f));
            Kit.Obj<MeshRenderer>("Blade", saw.SawObj);
            return saw;
        }

        /// <summary>
        /// The boss arena's hooks: a trigger at x 642 shows the boss and its crowd, one at x 650 starts
        /// its intro; the route triggers it paces between (at x 681 it turns to route 3, at x 706 to
        /// route 1, and the one at x 686 between them arms the next turn); the clip events of its
        /// intro, death and crowd; the saws it stops when it dies.
        /// </summary>
        static void BossArena(LevelController level, GameObject content, TrapSawLogic[] saws)
        {
            Boss1Logic boss = (Boss1Logic)level.BossLogic;
            boss.Saw1 = saws[0];
            boss.Saw2 = saws[1];

            ActionTriggerLogic enable = Kit.Obj<ActionTriggerLogic>("BossEnableTrigger", content);
            enable.transform.localPosition = new Vector3(642f, 0f, 0f);
            enable.PlayOnce = true;
            enable.ActionFunction = boss.OnBossEnable;
            Trigger(enable.gameObject, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 2f));

            ActionTriggerLogic fight = Kit.Obj<ActionTriggerLogic>("BossFightTrigger", content);
            fight.transform.localPosition = new Vector3(650f, 0f, 0f);
            fight.PlayOnce = true;
            fight.ActionFunction = boss.OnBossToFight;
            Trigger(fight.gameObject, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 2f));

            RouteTrigger(content, 686f, -1);
            RouteTrigger(content, 681f, 3);
            RouteTrigger(content, 706f, 1);

            Animator anim = boss.Anim;
            anim.AddEvent("Stand", "OnNeckCrack", 0.3f);
            anim.AddEvent("Stand", "OnScratch", 0.6f);
            anim.AddEvent("Stand", "OnTakeSword", 0.9f);
            anim.AddEvent("Stand", "OnTakeShield", 1.2f);
            anim.AddEvent("Stand", "OnRoar", 1.5f);
            anim.AddEvent("Stand", "OnStep", 1.8f);
            anim.AddEvent("Stand", "OnDanceEnd", 2f);
            anim.AddEvent("Die", "OnDieEnd", 1.5f);

            foreach (Transform child in boss.SceletonsPlace.transform)
            {
                Animator crowd = child.GetComponent<Animator>();
                if (crowd == null)
                    continue;
                crowd.AddEvent("Stand", "OnEventDo", 0.3f, 1);
                crowd.AddEvent("Hura1", "OnEventDo", 0.2f, 2);
                crowd.AddEvent("Hura2", "OnEventDo", 0.4f, 3);
                crowd.AddEvent("Sad", "OnEventDo", 0.3f, 1);
            }
        }

        /// <summary>A trigger on the boss's path; a negative param arms the next one, which sends it on that route.</summary>
        static void RouteTrigger(GameObject content, float x, int param)
        {
            ActionTriggerEnemyLogic trigger = Kit.Obj<ActionTriggerEnemyLogic>("BossRoute" + (param < 0 ? "Arm" : param.ToString()), content);
            trigger.transform.localPosition = new Vector3(x, 0f, 0.5f);
            trigger.TriggerParam = param;
            Trigger(trigger.gameObject, new Vector3(0f, 1.5f, 0f), new Vector3(1f, 3f, 3f));
        }

        static void Trigger(GameObject go, Vector3 center, Vector3 size)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = true;
        }

        static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }
    }
}
