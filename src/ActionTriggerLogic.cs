/*
 * On hero touch it invokes ActionFunction. With PlayOnce only the first touch acts, and the object
 * is destroyed TimeToRemove seconds later.
 */
using UnityEngine;

public class ActionTriggerLogic : HeroTriggers
{
    public InspectorEvent ActionFunction;
    public bool PlayOnce;
    public float TimeToRemove = 5;

    bool _isPlayed;

    public override void HeroTouch()
    {
        if (_isPlayed && PlayOnce)
            return;
        
        _isPlayed = true;

		if (ActionFunction != null)
			ActionFunction.Invoke();

        if (PlayOnce)
            Destroy(gameObject, TimeToRemove);
    }
}
