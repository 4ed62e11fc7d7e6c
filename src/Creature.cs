/*
 * Base MonoBehaviour that keeps a logical position (X, Y, Z) beside the transform, plus a pending
 * position (NextX, NextY, NextZ). Move methods only set the pending values relative to the logical
 * position. A subclass's CreatureUpdate decides what to commit, and the Set methods write the
 * field and the transform together. GetX and GetY read the transform, while GetZ reads the field.
 */
using U = UnityEngine;

/// <summary>
/// Базовый класс для всех существ из проекта:
/// герои, линчеры, частицы, бросающиеся предметы и монетки
/// </summary>
public class Creature : U.MonoBehaviour
{
    protected bool Alive;

    // Координаты, куда необходимо сместиться на следующее действие
    protected float NextX, NextY, NextZ;

    protected float X, Y, Z;

    //  Domain != transform.position!
    protected float Width, Height;

    protected bool Boomable, Dangerous;

    public virtual void InitCreature(float x, float y, float width, float height)
    {
        Alive = true;

        SetX(x);
        SetY(y);
        SetZ(0f);

        // Pending equals current, so an update with no move call keeps the creature still.
        NextX = x;
        NextY = y;
        NextZ = Z;

        Boomable = true;
        Dangerous = true;

        Width = width;
        Height = height;
    }

    public bool IsDestoyed()
    {
        // Uses Unity's overloaded equality, which reports a destroyed object as null.
        return this == null || gameObject == null;
    }

    public bool IsBoomable()
    {
        return Boomable;
    }

    public bool IsDangerous()
    {
        return Dangerous;
    }

    public bool IsAlive()
    {
        return Alive;
    }

    public float GetWidth()
    {
        return Width;
    }

    public float GetHeight()
    {
        return Height;
    }

    public virtual void MoveX(float x)
    {
        // Speed per second is scaled by frame time and measured from the committed X, so a second
        // call in one frame replaces the first: speed 3 at deltaTime 0.02 gives X + 0.06.
        NextX = X + x * U.Time.deltaTime;
    }


    public virtual void MoveY(float y)
    {
        NextY = Y + y * U.Time.deltaTime;
    }

    public virtual void MoveZ(float z)
    {
        NextZ = Z + z * U.Time.deltaTime;
    }

    public virtual void MoveRelativeX(float x)
    {
        // The offset is applied as given, not scaled by frame time.
        NextX = X + x;
    }
    
    public virtual void MoveRelativeY(float y)
    {
        NextY = Y + y;
    }

    public virtual void MoveRelativeZ(float z)
    {
        NextZ = Z + z;
    }

    public void SetX(float x)
    {
        X = x;
        gameObject.transform.position =
            new U.Vector3(x, gameObject.transform.position.y, gameObject.transform.position.z);
    }

    public void SetY(float y)
    {
        Y = y;
        gameObject.transform.position =
            new U.Vector3(gameObject.transform.position.x, y, gameObject.transform.position.z);
    }

    public void SetZ(float z)
    {
        Z = z;
        gameObject.transform.position =
            new U.Vector3(gameObject.transform.position.x, gameObject.transform.position.y, z);
    }
    
    public void SetXYZ(float x, float y, float z)
    {
        // Also clears any pending move by making next equal current.
        X = NextX = x;
        Y = NextY = y;
        Z = NextZ = z;
        gameObject.transform.position = new U.Vector3(x, y, z);
    }

    /// <summary>
    /// Синхронизация domain с transform
    /// </summary>
    public void SetFromMe()
    {
        gameObject.transform.position = new U.Vector3(X, Y, Z);
    }

    public float GetZ()
    {
        return Z;
    }

    public float GetX()
    {
        return gameObject.transform.position.x;
    }

    public float GetY()
    {
        return gameObject.transform.position.y;
    }

    public U.Vector3 PositionForScore()
    {
        // Treats the transform position as the bottom: adding Height gives the top here, and half
        // of it gives the middle in GetCenterPosition.
        U.Vector3 vScore = gameObject.transform.position;
        vScore.y += GetHeight();
        return vScore;
    }

    public U.Vector3 GetCenterPosition()
    {
        U.Vector3 pos = gameObject.transform.position;
        pos.y += GetHeight() / 2f;
        return pos;
    }

    public virtual void CreatureUpdate()
    {
    }
}
