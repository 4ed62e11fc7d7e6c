/*
 * Stand-in for Unity's PropertyAttribute: the base of the attributes that change how a field
 * shows in the inspector. Nothing reads them here.
 */
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
