/*
 * The kinds of item the hero can pick up. Each has its own sound; the numbers follow the order of
 * the item sounds.
 */
public enum ItemTypes
{
    Rubin,
    Sapfire,
    Gold,
    Candle,
    Chest,
    Live,
    Key,
    ShieldHat,
}
