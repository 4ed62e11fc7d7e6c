/*
 * The prefabs that LevelController loads through Resources (all but the enemies, which Enemies
 * registers): meat, the floating score, the effects, Babka's knife and the hero's thrown barchar,
 * each with the components its users look up.
 */
using UnityEngine;

namespace Player
{
    public static class Prefabs
    {
        /// <summary>
        /// Register itself invokes none of the factories: each Resources path is paired with a
        /// delegate that builds that prefab.
        /// </summary>
        public static void Register()
        {
            // The lambda's name becomes both the object's name and the base of its sprite names,
            // e.g. "enMeat" gives the sprites "enMeat", "enMeatFall" and "enMeatStop".
            Resources.Add("Prefabs/Enemies/enMeatPref", () => Meat("enMeat"));
            Resources.Add("Prefabs/Enemies/enMeatGreenPref", () => Meat("enMeatGreen"));
            Resources.Add("Prefabs/Enemies/enMeatBrainPref", () => Brain("enMeatBrain"));
            Resources.Add("Prefabs/Enemies/enHeroMeatBrainPref", () => Brain("enHeroMeatBrain"));
            // The arm path is built by Brain as well, so it gets an EnMeatBrain component like the
            // two brain paths above it.
            Resources.Add("Prefabs/Enemies/enHeroMeatArmPref", () => Brain("enHeroMeatArm"));
            Resources.Add("Prefabs/Enemies/enMeatBonePref", () => Bone("enMeatBone"));
            // Method groups are passed from here on, since these prefabs take no name argument.
            Resources.Add("Prefabs/Items/itemScorePref", Score);
            Resources.Add("Prefabs/Effects/gunSleevePref", Sleeve);
            Resources.Add("Prefabs/Effects/heroFire2Pref", () => Kit.Obj("heroFire2"));
            Resources.Add("Prefabs/Effects/heroBulletBouncePref", () => Kit.Obj("heroBulletBounce"));
            Resources.Add("Prefabs/Effects/magicBuffPref", () => Kit.Obj("magicBuff"));
            Resources.Add("Prefabs/Effects/dustDirtyPref", () => Kit.Obj("dustDirty"));
            Resources.Add("Prefabs/Effects/bloodTearPref", Tear);
            Resources.Add("Prefabs/Effects/bloodMeatPref", Blood);
            Resources.Add("Prefabs/Effects/bubbleBlowPref", Bubble);
            Resources.Add("Prefabs/Effects/ghostBubblePref", Ghost);
            Resources.Add("Prefabs/Weapons/weaponKnifePref", Knife);
            Resources.Add("Prefabs/WeaponsHero/barCharThrowingPref", Barchar);
        }

        /// <summary>A piece on the EnemyMeat layer with a box, a body and a turning sprite child.</summary>
        static GameObject Piece(string name, out Rigidbody body, out SpriteRenderer sprite)
        {
            // Blood and the gun sleeve are built through Piece too, so they share the EnemyMeat
            // layer, the 0.3 box and the constrained body with the meat pieces.
            GameObject go = Kit.Obj(name);
            go.layer = LevelDatas.Layers.EnemyMeat;
            go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 1f);
            body = go.AddComponent<Rigidbody>();
            // Freezing z position keeps the piece in the game's plane, and freezing rotation keeps
            // the box upright so the sprite child never tilts as it falls.
            body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            // The sprite sits on a child named "Sprite", and the callers store that child as
            // MeshObject.
            sprite = Kit.Obj<SpriteRenderer>("Sprite", go);
            // A new Sprite named after the piece; the callers add the Fall and Stop sprites named
            // from the same base.
            sprite.sprite = new Sprite { name = name };
            return go;
        }

        static Object Meat(string name)
        {
            GameObject go = Piece(name, out Rigidbody body, out SpriteRenderer sprite);
            // Sprite and Renderer both receive the same SpriteRenderer from Piece, and MeshObject
            // is that renderer's child object, not the root.
            EnMeat meat = go.AddComponent<EnMeat>();
            (meat.Rigidbody, meat.Sprite, meat.Renderer, meat.MeshObject) = (body, sprite, sprite, sprite.gameObject);
            (meat.SpriteToFall, meat.SpriteToStop) = (new Sprite { name = name + "Fall" }, new Sprite { name = name + "Stop" });
            return go;
        }

        /// <summary>
        /// Same wiring as Meat, but with an EnMeatBrain component.
        /// </summary>
        static Object Brain(string name)
        {
            GameObject go = Piece(name, out Rigidbody body, out SpriteRenderer sprite);
            EnMeatBrain meat = go.AddComponent<EnMeatBrain>();
            (meat.Rigidbody, meat.Sprite, meat.Renderer, meat.MeshObject) = (body, sprite, sprite, sprite.gameObject);
            (meat.SpriteToFall, meat.SpriteToStop) = (new Sprite { name = name + "Fall" }, new Sprite { name = name + "Stop" });
            return go;
        }

        /// <summary>
        /// Same wiring as Meat, but with an EnMeatBone component.
        /// </summary>
        static Object Bone(string name)
        {
            GameObject go = Piece(name, out Rigidbody body, out SpriteRenderer sprite);
            EnMeatBone meat = go.AddComponent<EnMeatBone>();
            (meat.Rigidbody, meat.Sprite, meat.Renderer, meat.MeshObject) = (body, sprite, sprite, sprite.gameObject);
            (meat.SpriteToFall, meat.SpriteToStop) = (new Sprite { name = name + "Fall" }, new Sprite { name = name + "Stop" });
            return go;
        }

        /// <summary>Blood falls under gravity and fades once it meets a floor.</summary>
        static Object Blood()
        {
            // The object is named "bloodMeat" while its fall and stop sprites are "bloodFall" and
            // "bloodStop", so they do not follow the name plus "Fall" pattern of the meat pieces.
            GameObject go = Piece("bloodMeat", out Rigidbody body, out SpriteRenderer sprite);
            BloodMeat blood = go.AddComponent<BloodMeat>();
            (blood.Rigidbody, blood.Sprite, blood.Renderer, blood.MeshObject) = (body, sprite, sprite, sprite.gameObject);
            (blood.SpriteToFall, blood.SpriteToStop) = (new Sprite { name = "bloodFall" }, new Sprite { name = "bloodStop" });
            return go;
        }

        /// <summary>A shell casing falls under gravity, bounces off the floor and fades.</summary>
        static Object Sleeve()
        {
            // Like Blood, the casing gets fixed sprite names, "gunSleeveFall" and "gunSleeveStop",
            // rather than names built from a parameter.
            GameObject go = Piece("gunSleeve", out Rigidbody body, out SpriteRenderer sprite);
            SpriteGunSleeveDrop sleeve = go.AddComponent<SpriteGunSleeveDrop>();
            (sleeve.Rigidbody, sleeve.Sprite, sleeve.Renderer, sleeve.MeshObject) = (body, sprite, sprite, sprite.gameObject);
            (sleeve.SpriteToFall, sleeve.SpriteToStop) = (new Sprite { name = "gunSleeveFall" }, new Sprite { name = "gunSleeveStop" });
            return go;
        }

        static Object Score()
        {
            ItemScoreLogic score = Kit.Obj<ItemScoreLogic>("itemScore");
            // The renderer goes on the root object itself rather than on a child, and the
            // component keeps it in Sprite.
            score.Sprite = score.gameObject.AddComponent<SpriteRenderer>();
            // Seven sprites: one for a life, then six whose names run 100, 200, 400, 800, 1600 and
            // 3000 in the order of SpriteScore1 to SpriteScore6.
            score.SpriteScoreLive = new Sprite { name = "ScoreLive" };
            score.SpriteScore1 = new Sprite { name = "Score100" };
            score.SpriteScore2 = new Sprite { name = "Score200" };
            score.SpriteScore3 = new Sprite { name = "Score400" };
            score.SpriteScore4 = new Sprite { name = "Score800" };
            score.SpriteScore5 = new Sprite { name = "Score1600" };
            score.SpriteScore6 = new Sprite { name = "Score3000" };
            return score.gameObject;
        }

        static Object Tear()
        {
            SpriteBloodTear tear = Kit.Obj<SpriteBloodTear>("bloodTear");
            tear.gameObject.AddComponent<SpriteRenderer>();
            tear.SpriteFly = new Sprite { name = "bloodTearFly" };
            // Three boom frames in order, kept apart from the single flying sprite.
            tear.SpritesBoom = new[] { new Sprite { name = "bloodTearBoom1" }, new Sprite { name = "bloodTearBoom2" }, new Sprite { name = "bloodTearBoom3" } };
            return tear.gameObject;
        }

        static Object Bubble()
        {
            SpriteBubbleBlow bubble = Kit.Obj<SpriteBubbleBlow>("bubbleBlow");
            bubble.gameObject.AddComponent<SpriteRenderer>();
            // Four frames in order, bubble1 to bubble4.
            bubble.sprites = new[] { new Sprite { name = "bubble1" }, new Sprite { name = "bubble2" }, new Sprite { name = "bubble3" }, new Sprite { name = "bubble4" } };
            return bubble.gameObject;
        }

        static Object Ghost()
        {
            GhostBubble bubble = Kit.Obj<GhostBubble>("ghostBubble");
            // The ghost bubble draws through a MeshRenderer, stored as RenderMaterial, not through
            // a SpriteRenderer like the other effects.
            bubble.RenderMaterial = bubble.gameObject.AddComponent<MeshRenderer>();
            return bubble.gameObject;
        }

        /// <summary>Babka's knife: an enemy weapon that flies by its script and falls on its first collision.</summary>
        static Object Knife()
        {
            WeaponKnifeLogic knife = Kit.Obj<WeaponKnifeLogic>("weaponKnife");
            // The knife goes on the enemy weapon layer, whereas Barchar puts the hero's thrown
            // weapon on WeaponsHero.
            knife.gameObject.layer = LevelDatas.Layers.WeaponsEnemy;
            knife.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.2f, 1f);
            // Kinematic, so gravity and collisions never move the knife; only its script does,
            // while its collider still takes part in contacts.
            knife.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            knife.Anim = knife.gameObject.AddComponent<Animator>();
            knife.AudioSource = knife.gameObject.AddComponent<AudioSource>();
            // Called last, once Anim and AudioSource are set on the knife.
            LevelScene.Clips(knife);
            return knife.gameObject;
        }

        /// <summary>The thrown barchar: it spins while flying and breaks into two pieces on impact.</summary>
        static Object Barchar()
        {
            WeaponHeroBarcharLogic weapon = Kit.Obj<WeaponHeroBarcharLogic>("barCharThrowing");
            GameObject go = weapon.gameObject;
            go.layer = LevelDatas.Layers.WeaponsHero;
            go.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 1f);
            // Kinematic like the knife, so only its script moves the root.
            go.AddComponent<Rigidbody>().isKinematic = true;
            // TransformObject is the root itself, while the visible mesh sits on a separate child.
            weapon.TransformObject = go;
            weapon.AudioSource = go.AddComponent<AudioSource>();
            weapon.AudioSource.clip = new AudioClip { name = "barcharHit" };
            // The mesh lives on the "Rotate" child, so rotating that child leaves the root and its
            // box collider untouched.
            weapon.RotateObject = Kit.Obj("Rotate", go);
            weapon.MainMesh = weapon.RotateObject.AddComponent<MeshRenderer>();
            // The crack bodies get their own "Cracks" parent, apart from the Rotate child; only
            // this parent is created with the extra false argument.
            weapon.CracksObject = Kit.Obj("Cracks", go, false);
            // Each crack piece is its own child with its own Rigidbody, Crack1 and Crack2, so the
            // two can move independently.
            weapon.Rigid1 = Kit.Obj<Rigidbody>("Crack1", weapon.CracksObject);
            weapon.Rigid2 = Kit.Obj<Rigidbody>("Crack2", weapon.CracksObject);
            return go;
        }
    }
}
