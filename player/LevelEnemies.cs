/*
 * Region A of the level (x 150..400): the Babka, the Eye, the Head, the HeadGhost and the Sceleton
 * with their wake triggers, and the Slug, each under the level's EnemiesPlacer at its place; plus
 * the slug's ceiling and the skeleton's raised platform, whose edges it turns at.
 */
using UnityEngine;

namespace Player
{
    public static class LevelEnemies
    {
        public static void Build(LevelController level)
        {
            GameObject enemies = level.EnemiesPlacer;
            GameObject region = Kit.Obj("RegionA");

            Enemies.Build(EnemyTypes.Babka, enemies, new Vector3(180f, 0f, 0f), new Vector3(172f, 0f, 0f), new Vector3(188f, 0f, 0f));

            Enemies.Build(EnemyTypes.Eye, enemies, new Vector3(220f, 4f, 0f),
                new Vector3(220f, 4f, 0f), new Vector3(226f, 3f, 0f), new Vector3(220f, 2.2f, 0f), new Vector3(214f, 3f, 0f));

            Enemies.Build(EnemyTypes.Head, enemies, new Vector3(260f, 0.6f, 0f), new Vector3(253f, 0.6f, 0f), new Vector3(267f, 0.6f, 0f));

            GameObject ghost = Enemies.Build(EnemyTypes.HeadGhost, enemies, new Vector3(300f, 2f, 0f));
            ghost.GetComponent<EnemyHeadGhost>().Trigger.transform.localPosition = new Vector3(-8f, -1f, 0f);

            Block("SlugCeiling", region, new Vector3(340f, 3.25f, 0f), new Vector3(12f, 0.5f, 4f));
            Enemies.Build(EnemyTypes.Slug, enemies, new Vector3(340f, 0.1f, 0f));

            Block("SceletonPlatform", region, new Vector3(380f, 0.25f, 0f), new Vector3(12f, 0.5f, 4f));
            GameObject sceleton = Enemies.Build(EnemyTypes.Sceleton, enemies, new Vector3(380f, 0.5f, 0f));
            sceleton.GetComponent<EnemySceleton>().Trigger.transform.localPosition = new Vector3(-10f, 0.5f, 0f);
        }

        /// <summary>A piece of level geometry on the Colliders layer.</summary>
        static void Block(string name, GameObject parent, Vector3 center, Vector3 size)
        {
            GameObject block = Kit.Obj(name, parent);
            block.layer = LevelDatas.Layers.Colliders;
            block.transform.localPosition = center;
            block.AddComponent<BoxCollider>().size = size;
        }
    }
}
