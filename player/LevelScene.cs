/*
 * Scene 4, level 1, as its scene file holds it: the level controller with everything it is wired
 * to (loading image, camera, sound, hero, boss, placers, navigation, panels), the floor, and region
 * B of the layout: wall, step, items with one secret, key and locked door, the door pairs to
 * regions A and C, the zombie and the exit door. LevelEnemies and LevelContent add the other
 * regions, BuilderTool the level-building tool.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class LevelScene
    {
        /// <summary>
        /// Assignment order matters here: every placer and the hero are set on level before
        /// BossBuilder.Build(level) runs, and LevelEnemies.Build reads level.EnemiesPlacer, so the
        /// region builders at the end must come after all the fields are filled.
        /// </summary>
        public static void Build()
        {
            LevelController level = Kit.Obj<LevelController>("LevelController");
            level.tag = "LevelController";
            GameObject canvas = Kit.Obj("Canvas");
            level.LoadingImg = Kit.Obj<LoadingImgUI>("LoadingImg", canvas);
            level.NavController = Kit.Obj<NavController>("NavController");
            level.CameraLogic = Camera(canvas);
            level.SoundController = Sound();

            level.EffectsPlacer = Kit.Obj("EffectsPlacer");
            level.HeroPlacer = Kit.Obj("HeroPlacer");
            level.HeroLogic = Hero(level.HeroPlacer);
            level.EnemiesPlacer = Kit.Obj("EnemiesPlacer");
            level.EnemyMeatPlacer = Kit.Obj("EnemyMeatPlacer");
            level.ItemsPlacer = Kit.Obj("ItemsPlacer");
            level.ScorePlacer = Kit.Obj("ScorePlacer");
            level.WeaponsPlacer = Kit.Obj("WeaponsPlacer");
            level.HeartsPlacer = Kit.Obj("HeartsPlacer");
            level.BossLogic = BossBuilder.Build(level);
            Panels(level, canvas);

            GameObject colliders = Kit.Obj("Colliders");
            // The floor is centred at x 350 with width 740, so it spans x -20 to 720, and with
            // height 2 around y -1 its top surface sits at y 0, where items, doors and the hero
            // stand.
            Box("Floor", colliders, new Vector3(350f, -1f, 0f), new Vector3(740f, 2f, 4f));
            // Width 1 around x -10.5 puts the wall between x -11 and -10, rising from y 0 to 10,
            // just left of DoorStart at -5.
            Box("Wall", colliders, new Vector3(-10.5f, 5f, 0f), new Vector3(1f, 10f, 4f));
            // The step spans x 8 to 10 and y 0 to 0.5, just before the first item at x 12.
            Box("Step", colliders, new Vector3(9f, 0.25f, 0f), new Vector3(2f, 0.5f, 4f));

            // Items are spaced 3 apart from x 12: Rubin 12, Sapfire 15, Gold 18, Candle 21, Chest
            // 24, Live 27, ShieldHat 30; only the Chest at index 4 is flagged secret.
            ItemTypes[] kinds = { ItemTypes.Rubin, ItemTypes.Sapfire, ItemTypes.Gold, ItemTypes.Candle, ItemTypes.Chest, ItemTypes.Live, ItemTypes.ShieldHat };
            for (int i = 0; i < kinds.Length; i++)
                Item(level.ItemsPlacer, kinds[i], 12f + 3f * i).IsSecret = kinds[i] == ItemTypes.Chest;
            // KeyIndex 1 matches the locked door's KeyIndex set two lines below.
            Item(level.ItemsPlacer, ItemTypes.Key, 32f).KeyIndex = 1;

            GameObject doors = Kit.Obj("Doors");
            DoorLogic locked = Door("DoorLocked", doors, 40f);
            locked.KeyIndex = 1;
            // Behind the locked door (just past it): collectable once the door has opened.
            Item(level.ItemsPlacer, ItemTypes.Gold, 41.2f).Door = locked;
            // DoorA and DoorB are linked both ways so the hero can travel between x 50 and x 150,
            // where region A begins, in either direction.
            DoorLogic doorA = Door("DoorA", doors, 50f);
            DoorLogic doorB = Door("DoorB", doors, 150f);
            doorA.DoorForMove = doorB;
            doorB.DoorForMove = doorA;
            // The exit door gets no DoorForMove partner; IsExit is its only setting.
            Door("DoorExit", doors, 90f).IsExit = true;
            // DoorStart at x -5 and DoorC at x 402, just past region A's end at 400, form the
            // second two-way pair.
            DoorLogic doorStart = Door("DoorStart", doors, -5f);
            DoorLogic doorC = Door("DoorC", doors, 402f);
            doorStart.DoorForMove = doorC;
            doorC.DoorForMove = doorStart;

            // The two extra points lie 5 units either side of the zombie's spawn at x 70.
            Enemies.Build(EnemyTypes.Zombie, level.EnemiesPlacer, new Vector3(70f, 0f, 0f), new Vector3(65f, 0f, 0f), new Vector3(75f, 0f, 0f));

            LevelEnemies.Build(level);
            LevelContent.Build(level);
            BuilderTool.Build(level);
        }

        /// <summary>Gives every AudioClip field left empty a blank clip named after the field.</summary>
        public static void Clips(Component owner)
        {
            // Only public instance fields whose type is exactly AudioClip are filled, so clip
            // arrays such as AudioYeahs are skipped, and fields already holding a clip are left
            // alone, which makes repeat calls harmless; a field named _shot gets a clip named
            // shot.
            foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType == typeof(AudioClip) && f.GetValue(owner) == null)
                    f.SetValue(owner, new AudioClip { name = f.Name.TrimStart('_') });
        }

        /// <summary>A renderer with the main material and the "far away" one the hero's scripts fade.</summary>
        static T TwoMaterials<T>(T renderer, string name) where T : Renderer
        {
            // The main material is slot 0 and the far one slot 1; for name Hero these are Hero and
            // HeroFaraway.
            renderer.materials = new[] { new Material((Shader)null) { name = name }, new Material((Shader)null) { name = name + "Faraway" } };
            return renderer;
        }

        static CameraLogic Camera(GameObject canvas)
        {
            CameraLogic camera = Kit.Obj<CameraLogic>("Camera");
            camera.ParalaxBack = Kit.Obj<ParalaxBack>("ParalaxBack");
            // The parallax background sits 4 up and 12 deep along z, behind the level plane at z
            // 0.
            camera.ParalaxBack.transform.localPosition = new Vector3(0f, 4f, 12f);
            camera.ParalaxBack.Renderer = camera.ParalaxBack.gameObject.AddComponent<MeshRenderer>();
            camera.ParalaxBack.RendererFar = Kit.Obj<MeshRenderer>("ParalaxFar", camera.ParalaxBack.gameObject);
            // The blur object is created hidden as a child of the camera; its renderer is kept as
            // MaterialForBlur.
            camera.Blur = Kit.Obj("Blur", camera.gameObject, false);
            camera.MaterialForBlur = camera.Blur.AddComponent<MeshRenderer>();
            camera.Edges = Kit.Obj<DieEdgesLogic>("DieEdges", canvas);
            camera.Edges.Img = camera.Edges.gameObject.AddComponent<RawImage>();
            // The death-edges overlay is opaque red and lives on the canvas, not under the camera.
            camera.Edges.Img.color = new Color(1f, 0f, 0f, 1f);
            return camera;
        }

        static SoundController Sound()
        {
            SoundController sound = Kit.Obj<SoundController>("SoundController");
            sound.tag = "SoundController";
            sound._audio = Kit.Obj<AudioSource>("Audio", sound.gameObject);
            sound._audioSmall = Kit.Obj<AudioSource>("AudioSmall", sound.gameObject);
            sound._MusicStingSource = Kit.Obj<AudioSource>("MusicSting", sound.gameObject);
            // Only the music sting source loops; the two effect sources keep their defaults.
            sound._MusicStingSource.loop = true;
            // Clips runs after the sources exist, and only touches AudioClip fields, so the
            // AudioSource fields are unaffected.
            Clips(sound);
            return sound;
        }

        static Hero Hero(GameObject placer)
        {
            GameObject go = Kit.Obj("Hero", placer);
            go.tag = "Hero";
            go.layer = LevelDatas.Layers.Hero;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // Centre 0.64 with height 1.28 puts the trigger between y 0 and 1.28, so the hero's
            // origin is at its feet.
            box.center = new Vector3(0f, 0.64f, 0f);
            box.size = new Vector3(0.9f, 1.28f, 1f);
            // Unity raises trigger events only when one of the bodies has a Rigidbody; making it
            // kinematic keeps physics from moving the hero.
            go.AddComponent<Rigidbody>().isKinematic = true;
            Hero hero = go.AddComponent<Hero>();
            hero.Audio = go.AddComponent<AudioSource>();
            Clips(hero);
            // The yeah clips are an array, which Clips skips, so they are created here.
            hero.AudioYeahs = new[] { new AudioClip { name = "Yeah1" }, new AudioClip { name = "Yeah2" } };

            hero.RotateObject = Kit.Obj("Rotate", go);
            // Turning 90 degrees about Y points the model along the level's x axis.
            hero.RotateObject.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            GameObject model = Kit.Obj("Model", hero.RotateObject);
            hero.Renderer = TwoMaterials(model.AddComponent<MeshRenderer>(), "Hero");
            hero.ShotgunInHandObject = Kit.Obj("ShotgunInHand", model);
            hero.RendererGun = TwoMaterials(hero.ShotgunInHandObject.AddComponent<MeshRenderer>(), "Shotgun");
            // The back-carried shotgun and the hat start hidden, while the shotgun in hand is
            // visible.
            hero.ShotgunInBackObject = Kit.Obj("ShotgunInBack", model, false);
            hero.HatObject = Kit.Obj("Hat", model, false);
            hero.HatRenderObject = Kit.Obj("HatRender", hero.HatObject);
            TwoMaterials(hero.HatRenderObject.AddComponent<MeshRenderer>(), "Hat");
            hero.ThrowItemPlace = Kit.Obj("ThrowItemPlace", model);
            hero.ThrowItemPlace.transform.localPosition = new Vector3(0f, 1f, 0f);

            // The hero's clips and the events they send to HeroEvents; the throw's OnThrowTakeObject,
            // OnThrowFlyObject, OnThrowEnd and the machine exit's OnMachineEnd are added by LevelContent.
            hero.Anim = model.AddComponent<Animator>();
            hero.Anim.layers = new List<string> { "Base Layer", "Layer to Up", "Layer to Down" };
            model.AddComponent<HeroEvents>().HeroRef = hero;
            hero.Anim.AddEvent("Running", "FootStep", 0.15f);
            hero.Anim.AddEvent("ReloadTr", "ReloadedEnd", 0.2f);
            // One AmmoTake event per shell, spaced 0.3 apart in the Reload clip: shell 1 at 0.3,
            // shell 2 at 0.6, and so on up to HeroMaxAmmo.
            for (int shell = 1; shell <= LevelBalance.HeroMaxAmmo; shell++)
                hero.Anim.AddEvent("Reload", "AmmoTake", 0.3f * shell);
            // The throw hides the shotgun almost at once and takes it back at 0.7, so the hand is
            // free in between.
            hero.Anim.AddEvent("ThrowDown", "ShotgunHide", 0.05f);
            hero.Anim.AddEvent("ThrowDown", "ShotgunTake", 0.7f);
            // Climbing into the machine hides the shotgun, and climbing out takes it back, so the
            // pair must stay matched.
            hero.Anim.AddEvent("ClimbToMachineTr", "ShotgunHide", 0.1f);
            hero.Anim.AddEvent("ClimbFromMachine", "ShotgunTake", 0.4f);

            // All three bubbles share the spot 1.8 above the hero, clear of the 1.28-high body
            // trigger.
            hero.SpriteAmmoReload = Bubble("SpriteAmmoReload", go);
            hero.SpriteAmmoEmpty = Bubble("SpriteAmmoEmpty", go);
            hero.SpriteDoorNeedKey = Bubble("SpriteDoorNeedKey", go);

            hero.TimblerHand = Kit.Obj<HeroTimblerHandLogic>("TimblerHand", go);
            hero.TimblerHand.Hero = hero;
            // The hand gets its own layer and sits at 1.3, just above the body trigger, with a 0.4
            // by 0.4 trigger of its own.
            hero.TimblerHand.gameObject.layer = LevelDatas.Layers.HeroTimbleHand;
            hero.TimblerHand.transform.localPosition = new Vector3(0f, 1.3f, 0f);
            BoxCollider hand = hero.TimblerHand.gameObject.AddComponent<BoxCollider>();
            hand.isTrigger = true;
            hand.size = new Vector3(0.4f, 0.4f, 1f);
            return hero;
        }

        /// <summary>A sign over the hero's head, hidden until shown; its clip hides it again.</summary>
        static SpriteAnimWithEvent Bubble(string name, GameObject hero)
        {
            SpriteAnimWithEvent bubble = Kit.Obj<SpriteAnimWithEvent>(name, hero, false);
            bubble.transform.localPosition = new Vector3(0f, 1.8f, 0f);
            bubble.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
            // The event is added with a null clip name, so it goes on the bubble's only clip.
            bubble.gameObject.AddComponent<Animator>().AddEvent(null, "EventHide", 1f);
            return bubble;
        }

        static void Panels(LevelController level, GameObject canvas)
        {
            level.PanelAction = Kit.Obj<PanelAction>("PanelAction", canvas);
            // The seven action buttons are only created as children; no field keeps them.
            foreach (string button in new[] { "Up", "Right", "Down", "Left", "Fire", "Jump", "Do" })
                Kit.Obj<Image>("Button" + button, level.PanelAction.gameObject);

            level.PanelAmmo = Kit.Obj<PanelAmmo>("PanelAmmo", canvas);
            GameObject ammo = level.PanelAmmo.gameObject;
            level.PanelAmmo.Button1 = Kit.Obj<Image>("Ammo1", ammo);
            level.PanelAmmo.Button2 = Kit.Obj<Image>("Ammo2", ammo);
            level.PanelAmmo.Button3 = Kit.Obj<Image>("Ammo3", ammo);
            level.PanelAmmo.Button4 = Kit.Obj<Image>("Ammo4", ammo);
            level.PanelAmmo.Button5 = Kit.Obj<Image>("Ammo5", ammo);
            level.PanelAmmo.Button6 = Kit.Obj<Image>("Ammo6", ammo);

            level.PanelItems = Kit.Obj<PanelItems>("PanelItems", canvas);
            level.PanelItems.HatImg = Kit.Obj<Image>("HatImg", level.PanelItems.gameObject).gameObject;
            level.PanelItems.LivesCountText = Kit.Label("LivesCount", "", level.PanelItems.gameObject);

            level.PanelFloaters = Kit.Obj<PanelFloaters>("PanelFloaters", canvas);
            level.PanelFloaters.SecretAnim = Kit.Obj<Animator>("SecretFloater", level.PanelFloaters.gameObject);

            // One substrate, hidden at start, is shared by the lose, pause and win panels.
            SubstrateUI substrate = Kit.Obj<SubstrateUI>("Substrate", canvas, false);
            substrate.Img = substrate.gameObject.AddComponent<RawImage>();
            substrate.Color = new Color(0f, 0f, 0f, 0.7f);

            level.PanelLose = Kit.Obj<PanelLose>("PanelLose", canvas, false);
            level.PanelLose.Substrate = substrate;
            (level.PanelLose.ButtonsForKeyboard, level.PanelLose.ButtonsForTouch) = Kit.Buttons(level.PanelLose.gameObject, "Continue", "Menu");

            level.PanelPause = Kit.Obj<PanelPause>("PanelPause", canvas, false);
            level.PanelPause.Substrate = substrate;
            (level.PanelPause.ButtonsForKeyboard, level.PanelPause.ButtonsForTouch) = Kit.Buttons(level.PanelPause.gameObject, "Resume", "Restart", "Menu");

            // The chained assignment stores the panel both on level and in win for the lines
            // below.
            PanelWin win = level.PanelWin = Kit.Obj<PanelWin>("PanelWin", canvas, false);
            win.Substrate = substrate;
            (win.ButtonsForKeyboard, win.ButtonsForTouch) = Kit.Buttons(win.gameObject, "Next");
            // Only the Times row starts visible; the others appear one after another as each row's
            // clip reaches ShowNext.
            win.LineTimes = Line("Times", win.gameObject, true);
            win.LineSecrets = Line("Secrets", win.gameObject, false);
            win.LineScores = Line("Scores", win.gameObject, false);
            win.LineTotalScores = Line("TotalScores", win.gameObject, false);
            // The chain runs Times, Secrets, Scores, TotalScores; TotalScores gets no
            // ActionFunction, so the chain ends with it.
            win.LineTimes.ActionFunction = win.LineSecrets.Show;
            win.LineSecrets.ActionFunction = win.LineScores.Show;
            win.LineScores.ActionFunction = win.LineTotalScores.Show;
        }

        /// <summary>
        /// A row of the win panel. Its clip plays as the row shows and ends with ShowNext, which
        /// shows the next row through ActionFunction.
        /// </summary>
        static PanelWinLine Line(string name, GameObject panel, bool active)
        {
            PanelWinLine line = Kit.Obj<PanelWinLine>("Line" + name, panel, active);
            line.TextValue = Kit.Label(name + "Value", "", line.gameObject);
            line.TextBonusValue = Kit.Label(name + "Bonus", "", line.gameObject);
            // The bonus label starts hidden, while the value label stays visible.
            line.TextBonusValue.gameObject.SetActive(false);
            line.gameObject.AddComponent<Animator>().AddEvent(null, "ShowNext", 0.5f);
            return line;
        }

        static void Box(string name, GameObject parent, Vector3 center, Vector3 size)
        {
            GameObject go = Kit.Obj(name, parent);
            go.layer = LevelDatas.Layers.Colliders;
            // The centre becomes the local position under parent, and size is the full extent, not
            // a half-extent.
            go.transform.localPosition = center;
            go.AddComponent<BoxCollider>().size = size;
        }

        static ItemLogic Item(GameObject placer, ItemTypes type, float x)
        {
            // The object is named after the type, so the two Gold items both end up named
            // ItemGold.
            GameObject go = Kit.Obj("Item" + type, placer);
            go.layer = LevelDatas.Layers.Items;
            go.transform.localPosition = new Vector3(x, 0f, 0f);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // Centre 0.3 with size 0.6 makes the pickup trigger span y 0 to 0.6 above the floor.
            box.center = new Vector3(0f, 0.3f, 0f);
            box.size = new Vector3(0.6f, 0.6f, 1f);
            go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = type.ToString() };
            go.AddComponent<Animator>();
            ItemLogic item = go.AddComponent<ItemLogic>();
            item.ItemType = type;
            return item;
        }

        /// <summary>A door whose clips end by telling it it is open, or that its animation ended.</summary>
        static DoorLogic Door(string name, GameObject parent, float x)
        {
            GameObject go = Kit.Obj(name, parent);
            go.layer = LevelDatas.Layers.Door;
            go.transform.localPosition = new Vector3(x, 0f, 0f);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0f, 1.2f, 0f);
            box.size = new Vector3(1.2f, 2.4f, 1f);
            DoorLogic door = go.AddComponent<DoorLogic>();
            // PosForHero gets no offset, so it sits at the door's own origin.
            door.PosForHero = Kit.Obj("PosForHero", go);
            door.Anim = go.AddComponent<Animator>();
            // In OpenTr, SetAsOpened fires at 0.5 and SetAsAnimClosed at 0.6, so the door counts
            // as open before the animation-ended event arrives.
            door.Anim.AddEvent("OpenTr", "SetAsOpened", 0.5f);
            door.Anim.AddEvent("OpenTr", "SetAsAnimClosed", 0.6f);
            // The closing clip sends only SetAsAnimClosed.
            door.Anim.AddEvent("ClosedTr", "SetAsAnimClosed", 0.5f);
            return door;
        }
    }
}
