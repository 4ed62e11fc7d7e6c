/*
 * Holds a single inspector-set flag, IsTransparent, on a platform block object.
 */
using UnityEngine;
using System;

public class PlatformBlock : MonoBehaviour {

    public Boolean IsTransparent;

}
