/*
 * The seven enemy kinds as their prefabs hold them: the script with its fields, the body collider on
 * its layer, the animated model with the blink material, sounds, the route as the script takes it,
 * the clip events the script waits on, and the wake trigger of the ghost and the skeleton.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Builds one enemy of a given kind as a named object under a parent and passes it to the
    /// builder for that kind. Each builder adds the enemy script, a box body through Body, one or
    /// more animated models through Model, sounds through Sound, and then turns the route points
    /// into the script's route list. Slug and Sceleton do not take a route. RegisterPrefabs
    /// registers a factory for each of the seven kinds that calls Build with no parent, at the
    /// origin and with an empty route. HeadGhost and Sceleton also get a once-only hero trigger
    /// from WakeTrigger, which calls the enemy's HeroTouchTrigger.
    /// </summary>
    public static class Enemies
    {
        /// <summary>
        /// The route may be empty. A type that is not handled by the switch comes back as a bare
        /// named object with no components.
        /// </summary>
        public static GameObject Build(EnemyTypes type, GameObject parent, Vector3 position, params Vector3[] route)
        {
            GameObject go = Kit.Obj("Enemy" + type, parent);
            go.transform.localPosition = position;
            switch (type)
            {
                case EnemyTypes.Zombie: Zombie(go, route); break;
                case EnemyTypes.Babka: Babka(go, route); break;
                case EnemyTypes.Eye: Eye(go, route); break;
                case EnemyTypes.Head: Head(go, route); break;
                case EnemyTypes.HeadGhost: HeadGhost(go, route); break;
                case EnemyTypes.Slug: Slug(go); break;
                case EnemyTypes.Sceleton: Sceleton(go); break;
            }
            return go;
        }

        public static void RegisterPrefabs()
        {
            // In C# 5 and later, the foreach variable is fresh in each loop pass, so each lambda
            // builds its own kind. For example, the path "Prefabs/Enemies/enemyZombiePref" builds
            // a zombie. These prefabs are built with no route, so their Routes lists are empty.
            foreach (EnemyTypes type in new[] { EnemyTypes.Zombie, EnemyTypes.Babka, EnemyTypes.Eye, EnemyTypes.Head,
                EnemyTypes.HeadGhost, EnemyTypes.Slug, EnemyTypes.Sceleton })
                Resources.Add("Prefabs/Enemies/enemy" + type + "Pref", () => Build(type, null, Vector3.zero));
        }

        static void Zombie(GameObject go, Vector3[] route)
        {
            EnemyZombie zombie = go.AddComponent<EnemyZombie>();
            Body(go, LevelDatas.Layers.Enemy, new Vector3(0f, 0.9f, 0f), new Vector3(0.8f, 1.8f, 1f));
            GameObject model = Model(go, "zombie", new Vector3(0f, 0.9f, 0f));
            zombie.Anim = model.GetComponent<Animator>();
            zombie.MaterialForBlink = model.GetComponent<Renderer>();
            // Only the x of each point is kept. For example, the route (423,0,0), (427,0,0)
            // becomes ground routes at x 423 and x 427.
            zombie.Routes = route.Select(p => new CreatureZombieRoute(p.x)).ToList();
            zombie.PursuitHero = true;
        }

        static void Babka(GameObject go, Vector3[] route)
        {
            EnemyBabka babka = go.AddComponent<EnemyBabka>();
            Body(go, LevelDatas.Layers.Enemy, new Vector3(0f, 0.9f, 0f), new Vector3(0.8f, 1.8f, 1f));
            GameObject model = Model(go, "babka", new Vector3(0f, 0.9f, 0f));
            // Unity delivers animation events to components on the Animator's own object, so
            // EnAnimationEvents has to sit on the model and not on the root object.
            model.AddComponent<EnAnimationEvents>();
            babka.Anim = model.GetComponent<Animator>();
            // The throw clip lets the knife go near its end.
            babka.Anim.AddEvent("Fire", "OnFireEnd", 0.6f);
            babka.MaterialForBlink = model.GetComponent<Renderer>();
            babka.AudioKnifeDrop = Sound(go, "babkaKnifeDrop");
            babka.Routes = route.Select(p => new CreatureZombieRoute(p.x)).ToList();
        }

        static void Eye(GameObject go, Vector3[] route)
        {
            EnemyEye eye = go.AddComponent<EnemyEye>();
            Body(go, LevelDatas.Layers.EnemyWithCollider, new Vector3(0f, 0.2f, 0f), new Vector3(0.5f, 0.4f, 1f));
            // Held in the air while alive; Die frees it to fall until it hits something.
            eye.RigidbodyThis = go.AddComponent<Rigidbody>();
            eye.RigidbodyThis.constraints = RigidbodyConstraints.FreezeAll;
            // Rotation sits at y 0.2, the centre of the body box, so the model turns about the
            // middle of the collider. Decor, nested inside it, gives a second transform that can
            // be turned on its own.
            GameObject rotation = Kit.Obj("Rotation", go);
            rotation.transform.localPosition = new Vector3(0f, 0.2f, 0f);
            GameObject decor = Kit.Obj("Decor", rotation);
            GameObject model = Model(decor, "eye", Vector3.zero);
            eye.RotationTransform = rotation.transform;
            eye.RotationDecorTransform = decor.transform;
            eye.Anim = model.GetComponent<Animator>();
            eye.MaterialForBlink = model.GetComponent<Renderer>();
            eye.AudioDie = Sound(go, "eyeDie");
            eye.Routes = route.Select(p => new CreatureFlyRoute(p)).ToList();
            // The list starts empty rather than null.
            eye.NeighborsForLogic = new List<EnemyEye>();
        }

        static void Head(GameObject go, Vector3[] route)
        {
            EnemyHead head = go.AddComponent<EnemyHead>();
            // A unit box centred at y 0.5 puts its bottom at the enemy's origin.
            Body(go, LevelDatas.Layers.Enemy, new Vector3(0f, 0.5f, 0f), Vector3.one);
            GameObject rotation = Kit.Obj("Rotation", go);
            rotation.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            GameObject model = Model(rotation, "head", Vector3.zero);
            head.RotationTransform = rotation.transform;
            head.Anim = model.GetComponent<Animator>();
            head.MaterialForBlink = model.GetComponent<Renderer>();
            head.AudioPursuit = Sound(go, "headPursuit");
            head.Routes = route.Select(p => new CreatureFlyRoute(p)).ToList();
        }

        static void HeadGhost(GameObject go, Vector3[] route)
        {
            EnemyHeadGhost ghost = go.AddComponent<EnemyHeadGhost>();
            Body(go, LevelDatas.Layers.IgonreColliders, new Vector3(0f, 0.5f, 0f), Vector3.one);
            GameObject rotation = Kit.Obj("Rotation", go);
            rotation.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            ghost.RotationTransform = rotation.transform;
            // The ghost model and both hands hang under Rotation, so turning that transform turns
            // all of them together, while the collider on the root object stays still.
            ghost.GhostMaterial = Model(rotation, "ghost", Vector3.zero).GetComponent<Renderer>();
            ghost.HandBanch = Kit.Obj("Hands", rotation);
            ghost.Hand1 = Model(ghost.HandBanch, "ghostHand1", new Vector3(-0.6f, 0.3f, 0f));
            ghost.Hand2 = Model(ghost.HandBanch, "ghostHand2", new Vector3(0.6f, 0.3f, 0f));
            ghost.GhostHand1Material = ghost.Hand1.GetComponent<Renderer>();
            ghost.GhostHand2Material = ghost.Hand2.GetComponent<Renderer>();
            ghost.ColorIdle = new Color(0.6f, 0.8f, 1f, 1f);
            ghost.ColorAlert = Color.red;
            ghost.BubbleColor1 = new Color(0.7f, 0.9f, 1f, 1f);
            ghost.BubbleColorDie = Color.red;
            ghost.Audio = Sound(go, "ghost");
            // These two clips are kept as bare clips and are not given an AudioSource of their
            // own. Only Audio has a source on the enemy.
            ghost.AudioShowing = new AudioClip { name = "ghostShowing" };
            ghost.AudioDanger = new AudioClip { name = "ghostDanger" };
            ghost.Routes = route.Select(p => new CreatureFlyRoute(p)).ToList();
            // The ghost keeps the ActionTriggerLogic component, while the skeleton below keeps
            // only the trigger's GameObject.
            ghost.Trigger = WakeTrigger(go);
            ghost.Trigger.ActionFunction = ghost.HeroTouchTrigger;
        }

        static void Slug(GameObject go)
        {
            EnemySlug slug = go.AddComponent<EnemySlug>();
            Body(go, LevelDatas.Layers.Enemy, Vector3.zero, new Vector3(0.6f, 0.16f, 1f));
            // The model hangs under ToRotate, so turning ToRotate turns the model but not the
            // collider on the root object.
            slug.ToRotate = Kit.Obj("Rotate", go);
            slug.Anim = Model(slug.ToRotate, "slug", Vector3.zero).GetComponent<Animator>();
            slug.AudioJump = Sound(go, "slugJump");
        }

        static void Sceleton(GameObject go)
        {
            EnemySceleton sceleton = go.AddComponent<EnemySceleton>();
            Body(go, LevelDatas.Layers.IgonreColliders, new Vector3(0f, 0.9f, 0f), new Vector3(0.8f, 1.8f, 1f));
            GameObject model = Model(go, "sceleton", new Vector3(0f, 0.9f, 0f));
            sceleton.Anim = model.GetComponent<Animator>();
            sceleton.MaterialForBlink = model.GetComponent<Renderer>();
            sceleton.Audio = Sound(go, "sceletonShowing");
            sceleton.StartDir = CreatureSceletonDir.Right;
            ActionTriggerLogic trigger = WakeTrigger(go);
            trigger.ActionFunction = sceleton.HeroTouchTrigger;
            sceleton.Trigger = trigger.gameObject;
        }

        /// <summary>The enemy's own collider: solid, so the hero's trigger and thrown items both meet it.</summary>
        static void Body(GameObject go, int layer, Vector3 center, Vector3 size)
        {
            // The layer is set on the same object that gets the collider, so collisions use this
            // layer.
            go.layer = layer;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
        }

        /// <summary>The animated model: its Animator and the renderer whose material blinks.</summary>
        static GameObject Model(GameObject parent, string name, Vector3 position)
        {
            GameObject model = Kit.Obj("Model", parent);
            model.transform.localPosition = position;
            model.AddComponent<Animator>();
            MeshRenderer renderer = model.AddComponent<MeshRenderer>();
            // Each model gets a material of its own, named after the kind, for example "zombie".
            renderer.sharedMaterial = new Material((Shader)null) { name = name };
            return model;
        }

        static AudioSource Sound(GameObject go, string clip)
        {
            // Every call adds another AudioSource to the root object, and each source gets a new
            // clip named after the sound.
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = new AudioClip { name = clip };
            return source;
        }

        /// <summary>A hero trigger around the enemy that wakes it; the level moves and sizes it.</summary>
        static ActionTriggerLogic WakeTrigger(GameObject go)
        {
            ActionTriggerLogic trigger = Kit.Obj<ActionTriggerLogic>("Trigger", go);
            trigger.gameObject.layer = LevelDatas.Layers.HeroTriggers;
            // The box is centred on the trigger, so at y 1 it spans y -0.5 to 2.5 and x -3 to 3
            // around the enemy until the level resizes it.
            trigger.transform.localPosition = new Vector3(0f, 1f, 0f);
            // PlayOnce makes the trigger wake the enemy only the first time the hero enters it.
            trigger.PlayOnce = true;
            BoxCollider box = trigger.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(6f, 3f, 2f);
            return trigger;
        }
    }
}
