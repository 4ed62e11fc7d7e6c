/*
 * Stand-in for Unity's ExecuteInEditMode: marks a script to run in the editor too. No effect here.
 */
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
