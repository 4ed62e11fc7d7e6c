/*
 * A parameterless action that a scene assigns to a trigger or panel, called when it fires.
 */
public delegate void InspectorEvent();
