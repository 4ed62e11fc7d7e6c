/*
 * Builds two boolean occupancy grids of platform blocks from their local positions and answers
 * whether a world point lies on a block. Blocks are first collected with AddCollider10 and
 * AddCollider05. CalculatePlatformColliders10 and CalculatePlatformColliders05 then turn each list
 * into a grid, shifted so the smallest coordinate lands at index 0. IsPositionByCollider checks
 * both grids. The 05 grid stores y in half-unit steps, so its row indices are twice the world row,
 * and any query made before the calculate step returns false.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain integer pair used as grid cell coordinates.
/// </summary>
public struct Vector2Int
{
	public Int32 x;
	public Int32 y;

	public Vector2Int(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
public class MapLevel_old
{
    // 0.5
    private Boolean[,] _colliders10;
    private Int32 _colliderMap10Width;
    private Int32 _colliderMap10Height;
    private Int32 _colliderMap10OffsetX;
    private Int32 _colliderMap10OffsetY;
    // 0.25
    private Boolean[,] _colliders05;
    private Int32 _colliderMap05Width;
    private Int32 _colliderMap05Height;
    private Int32 _colliderMap05OffsetX;
    private Int32 _colliderMap05OffsetY;

    /// <summary>
    /// Cells recorded by the Add methods. Duplicates are allowed and only set the same grid cell
    /// again.
    /// </summary>
    private List<Vector2Int> _blocks10 = new List<Vector2Int>();
    private List<Vector2Int> _blocks05 = new List<Vector2Int>();

    public MapLevel_old()
	{
	}

    // PlatformBlock 0.5
    #region Collider 0.5
    public void AddCollider10(GameObject colObj)
    {
        // Floor maps a position to its cell, so x = -0.3 gives -1, not 0.
        _blocks10.Add(new Vector2Int((int)Math.Floor(colObj.transform.localPosition.x), (int)Math.Floor(colObj.transform.localPosition.y)));
    }

    public void CalculatePlatformColliders10()
    {
        if (_blocks10 == null || !_blocks10.Any())
            return;

        var minX = _blocks10.Min(m => m.x);
        var minY = _blocks10.Min(m => m.y);

        // All three branches reduce to -min, which makes the lowest cell index 0. For example, min
        // 3 gives offset -3 and min -2 gives offset 2.
        _colliderMap10OffsetX = minX < 0 ? -minX : minX > 0 ? -minX : 0;
        _colliderMap10OffsetY = minY < 0 ? -minY : minY > 0 ? -minY : 0;

        var maxX = _blocks10.Max(m => m.x);
        var maxY = _blocks10.Max(m => m.y);

        // Width and height hold the highest index, not a count, which is why the array gets +1.
        // Blocks at x 3..7 give width 4 and 5 columns.
        _colliderMap10Width = maxX + _colliderMap10OffsetX;
        _colliderMap10Height = maxY + _colliderMap10OffsetY;

        _colliders10 = new Boolean[_colliderMap10Width + 1, _colliderMap10Height + 1];
        // The sort order does not change the result, since each listed cell is simply set true.
        foreach (var coll in _blocks10.OrderBy(o => o.x).ThenBy(b => b.y))
        {
            Int32 x = coll.x + _colliderMap10OffsetX;
            Int32 y = coll.y + _colliderMap10OffsetY;

            _colliders10[x, y] = true;
        }
    }

    private Boolean IsPositionByCollider10(Single wx, Single wy)
    {
        // Shifting x by half a unit before flooring picks the column the point sits over: wx 2.6
        // becomes 3.1, which is column 3 before the offset. For y, wy 4.2 becomes 3.7 and rounds
        // up to row 4.
        wx += 0.5f;
        wy -= 0.5f; // минус для того, чтобы дно коллайдера было на том же месте, что и верх платформы

        Int32 x = (Int32)Math.Floor(wx + _colliderMap10OffsetX);
        Int32 y = (Int32)Math.Ceiling(wy + _colliderMap10OffsetY);
        // Points outside the grid count as no block instead of throwing.
        if (x < 0 || y < 0 || x >= _colliderMap10Width + 1 || y >= _colliderMap10Height + 1) return false;
        if (_colliders10 == null) return false;

        return _colliders10[x, y];
    }

    // BlockLedder 0.25
    #endregion

    #region Collider 0.25
    public void AddCollider05(GameObject colObj)
    {
        // The row is twice the world floor, plus one when the fractional part is at least 0.5. For
        // example, y 3.7 gives 3*2+1 = 7 and y 3.2 gives 6.
        var bY = (int)Math.Floor(colObj.transform.localPosition.y);
        bY *= 2;

        var yt = (int)Math.Floor(colObj.transform.localPosition.y);
        if (colObj.transform.localPosition.y - yt >= 0.5f)
            bY++;

        _blocks05.Add(new Vector2Int((int)Math.Floor(colObj.transform.localPosition.x), bY));
    }

    public void CalculatePlatformColliders05()
    {
        if (_blocks05 == null || !_blocks05.Any())
            return;

        var minX = _blocks05.Min(m => m.x);
        var minY = _blocks05.Min(m => m.y);

        _colliderMap05OffsetX = minX < 0 ? -minX : minX > 0 ? -minX : 0;
        _colliderMap05OffsetY = minY < 0 ? -minY : minY > 0 ? -minY : 0;

        var maxX = _blocks05.Max(m => m.x);
        var maxY = _blocks05.Max(m => m.y);

        _colliderMap05Width = maxX + _colliderMap05OffsetX;
        _colliderMap05Height = maxY + _colliderMap05OffsetY;

        _colliders05 = new Boolean[_colliderMap05Width + 1, _colliderMap05Height + 1];
        foreach (var coll in _blocks05.OrderBy(o => o.x).ThenBy(b => b.y))
        {
            Int32 x = coll.x + _colliderMap05OffsetX;
            Int32 y = coll.y + _colliderMap05OffsetY;

            _colliders05[x, y] = true;
        }
    }

    private Boolean IsPositionByCollider05(Single wx, Single wy)
    {
        wx += 0.5f;
        wy -= 0.25f; // минус для того, чтобы дно коллайдера было на том же месте, что и верх платформы

        // Rebuilds the half-unit row from world y. For example, wy 3.5 drops to 3.25, its ceiling
        // 4 doubles to 8, and the offset is added; because the fraction 0.25 is below 0.5, one
        // more is subtracted.
        var yt = Math.Floor(wy);
        var x = (int)Math.Floor(wx + _colliderMap05OffsetX);

        var y = (int)Math.Ceiling(wy);
        y *= 2;
        y += _colliderMap05OffsetY;
        if (wy - yt < 0.5)
            y--;

        if (x < 0 || y < 0 || x >= _colliderMap05Width + 1 || y >= _colliderMap05Height + 1) return false;
        if (_colliders05 == null) return false;

        return _colliders05[x, y];
    }

    #endregion

    /// <summary>
    /// Returns true if either grid holds a block at the point. The 05 grid is checked only when the
    /// 10 grid misses.
    /// </summary>
    public Boolean IsPositionByCollider(Single wx, Single wy)
    {
        return IsPositionByCollider10(wx, wy) || IsPositionByCollider05(wx, wy);
    }

}
