/*
 * The level's boss as the level scene holds it: Boss1Logic at x = 690 (its own object is BossObj,
 * hidden and idle from its Start until the intro enables it), its model with the animator, sword
 * and shield, the blood point, the route points of the arena and the skeleton crowd. LevelContent
 * wires the intro and gives it Saw1 and Saw2, the trap saws that its death stops.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static class BossBuilder
    {
        public static Boss1Logic Build(LevelController level)
        {
            GameObject arena = Kit.Obj("BossArena");
            Boss1Logic boss = Kit.Obj<Boss1Logic>("Boss1", arena);
            GameObject go = boss.gameObject;
            go.layer = LevelDatas.Layers.Enemy;
            go.transform.localPosition = new Vector3(690f, 0f, 0f);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 1.5f, 0f);
            box.size = new Vector3(1.6f, 3f, 2f);
            go.AddComponent<Rigidbody>().isKinematic = true;
            boss.BossObj = go;
            boss.TransformObj = go.transform;
            boss.TransformForBlood = Kit.Obj("BloodPoint", go).transform;
            boss.TransformForBlood.localPosition = new Vector3(0f, 2.2f, 0f);
            LevelScene.Clips(boss);

            GameObject model = Kit.Obj("Model", go);
            boss.MaterialForBlink = model.AddComponent<MeshRenderer>();
            boss.Anim = model.AddComponent<Animator>();
            boss.Anim.layers = new List<string> { "Base Layer", "Roar Layer" };
            model.AddComponent<Boss1AnimEventsLogic>().BossLogicObject = boss;
            // The running clip's first step; the intro ("Stand"), death and crowd clip events are
            // added by LevelContent with the intro's triggers.
            boss.Anim.AddEvent("Running", "OnStep", 0.2f);
            boss.SwordBehind = Kit.Obj("SwordBehind", model);
            boss.SwordInHand = Kit.Obj("SwordInHand", model, false);
            boss.ShieldBehind = Kit.Obj("ShieldBehind", model);
            boss.ShieldInHand = Kit.Obj("ShieldInHand", model, false);

            // Route points in the arena (the boss walks in x and z): 0 is its place.
            boss.Route1 = new List<Vector3>
            {
                new Vector3(690f, 0f, 0f), new Vector3(650f, 0f, 0f), new Vector3(660f, 0f, 0f), new Vector3(700f, 0f, 0f),
                new Vector3(712f, 0f, 0f), new Vector3(648f, 0f, 1f), new Vector3(690f, 0f, 1f), new Vector3(655f, 0f, 1f),
                new Vector3(705f, 0f, 1f), new Vector3(665f, 0f, 0.5f), new Vector3(675f, 0f, 0.5f), new Vector3(685f, 0f, 0.5f),
                new Vector3(698f, 0f, 0.5f),
            };

            boss.SceletonsPlace = Kit.Obj("SceletonsPlace", arena, false);
            for (int i = 0; i < 4; i++)
                Sceleton(boss.SceletonsPlace, i);
            return boss;
        }

        /// <summary>One of the crowd behind the arena, with its sound sources.</summary>
        static void Sceleton(GameObject place, int index)
        {
            EnAnimationOffset crowd = Kit.Obj<EnAnimationOffset>("Sceleton" + (index + 1), place);
            crowd.transform.localPosition = new Vector3(655f + 15f * index, 0f, 3f);
            crowd.IsRandom = index % 2 == 0;
            crowd.JustOffset = 0.25f * index;
            crowd.AudioHlop1 = crowd.gameObject.AddComponent<AudioSource>();
            crowd.AudioHlop2 = crowd.gameObject.AddComponent<AudioSource>();
            crowd.AudioHlop3 = crowd.gameObject.AddComponent<AudioSource>();
            crowd.gameObject.AddComponent<Animator>();
        }
    }
}
