/*
 * Two public methods that switch this object on and off.
 */
using UnityEngine;

public class SpriteAnimWithEvent : MonoBehaviour
{
    public void EventShow() {
        gameObject.SetActive(true);
    }

    public void EventHide() {
		gameObject.SetActive(false);
	}
}
