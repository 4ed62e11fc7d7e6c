/*
 * Moves the pupil toward the hero. UpdateEye shifts EyeLook 0.08 units from its start in the
 * hero's direction, with x negated, and OnDie hides the eye.
 */
using UnityEngine;

public class HeartsEyeLogic : MonoBehaviour
{
    public GameObject EyeLook;

    private Vector3 _localPos;
    private Vector3 _selfPos;     

    void Start()
    {
        this._localPos = EyeLook.transform.localPosition;
        this._selfPos = EyeLook.transform.position;
    }

    public void OnDie()
    {
        this.gameObject.SetActive(false);
    }

    public void UpdateEye(Vector3 heroPos)
    {
        Vector3 look = (heroPos - _selfPos).normalized* 0.08f;

        EyeLook.transform.localPosition = new Vector3(_localPos.x + -look.x, _localPos.y + look.y, _localPos.z);
    }
}
