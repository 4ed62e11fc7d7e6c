/*
 * The kinds of enemy, and of enemy weapon, that can hit or kill the hero. They choose the prefab
 * an enemy is spawned from, the score a kill gives and the achievement it counts towards.
 */
public enum EnemyTypes
{
    Zombie,
    Babka,
    Eye,
    Head,
    HeadGhost,
    Ghost,
    Slug,
    Sceleton,
    Boss1,
    Heart,
    JustWeapon,
}
