/*
 * Holds only data: an ItemObjectId and the IsFrontPosition flag; it has no behaviour of its own.
 */
using System;
using LevelDatas;
using UnityEngine;
using Object = UnityEngine.Object;

public class ThrowingItemLogic : MonoBehaviour
{
    public int ItemObjectId;

    //Front вывод от себя (вперед)
    public bool IsFrontPosition;
}
