using U = UnityEngine;

/// <summary>
/// Создание, представляет из себя XZ неподвижное привидение на уровне
/// Нужно для красоты уровня.
/// </summary>
public class CreatureGhost : Creature
{
    public virtual void InitCreatureGhost(float x, float y, float width, float height)
    {
        InitCreature(x, y, width, height);
    }

    public CreatureManFrame GetFrameFlags()
    {
        return CreatureManFrame.IDLE;
    }

    public bool GetFrameCollided()
    {
        return false;
    }

    public override void CreatureUpdate()
    {
        float newX = NextX;
        float newY = NextY;

        SetX(newX);
        SetY(newY);
        NextX = newX;
        NextY = newY;
    }
}
