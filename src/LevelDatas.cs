/*
 * Maps named game layers to fixed layer indices and builds bit masks from them for physics
 * queries. Each mask property shifts 1 left by the matching index from Layers, so the two classes
 * must stay in step. Every property returns a constant on each read and holds no state.
 */
namespace LevelDatas {

    /// <summary>
    /// Values run from 8 to 26, with 9 skipped. Each must stay within 0..31 so that the shift in
    /// LayerMasks fits one bit of an int mask.
    /// </summary>
    public static class Layers
    {
        public static int Colliders   { get { return 8;  } }
        public static int Hero        { get { return 10; } }

        public static int Enemy            { get { return 11; } }
        public static int EnemyMeat        { get { return 12; } }

        public static int Items             { get { return 13; } }
        public static int Door              { get { return 14; } }
        public static int Stairs            { get { return 15; } }
        public static int Timbers           { get { return 16; } }
        public static int HeroTimbleHand    { get { return 17; } }


        public static int HeroTriggers      { get { return 18; } }
        public static int WeaponsEnemy      { get { return 19; } }
        public static int EnemyWithCollider { get { return 20; } }

        public static int Heart             { get { return 21; } }
        public static int IgonreColliders   { get { return 22; } }
        public static int TriggerEnemy      { get { return 23; } }

        public static int ThrowingItems     { get { return 24; } }
        public static int WeaponsHero        { get { return 25; } }

        public static int Machines          { get { return 26; } }
    }

    /// <summary>
    /// Each mask sets one bit per layer. For example, Hero is 1 &lt;&lt; 10 = 1024.
    /// </summary>
    public static class LayerMasks
    {
        public static int Colliders { get { return 1 << LevelDatas.Layers.Colliders; } }
        public static int Hero      { get { return 1 << LevelDatas.Layers.Hero; } }

        public static int Enemies   { get { return 1 << LevelDatas.Layers.Enemy; } }
        public static int EnemiesWithCollider   { get { return 1 << LevelDatas.Layers.EnemyWithCollider; } }
        /// <summary>
        /// OR-ing the two single-layer masks gives one mask that hits both enemy layers: (1
        /// &lt;&lt; 11) | (1 &lt;&lt; 20) = 2048 + 1048576 = 1050624.
        /// </summary>
        public static int EnemiesAll        { get { return LevelDatas.LayerMasks.Enemies | LevelDatas.LayerMasks.EnemiesWithCollider; } }
        public static int Heart             { get { return 1 << LevelDatas.Layers.Heart; } }
    }

}
