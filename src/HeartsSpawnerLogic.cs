/*
 * Spins a sphere and scales this object by a percent that Doing sets and SpawnUpdate clamps to
 * 0–100 and then decays.
 */
using UnityEngine;

public class HeartsSpawnerLogic : MonoBehaviour
{
    public GameObject ShpereToRotating;
    private float _percent;
    public void Init()
    {
        gameObject.SetActive(true);
    }

    public void OnDie()
    {
        gameObject.SetActive(false);
    }

    public void Doing(float percent)
    {
        _percent = percent;
    }

    public void SpawnUpdate()
    {
        ShpereToRotating.transform.Rotate(Vector3.forward, 40 * Time.deltaTime);
        _percent = _percent > 100 ? 100 : _percent < 0 ? 0 : _percent;
        gameObject.transform.localScale = Vector3.one * (_percent / 100);
        // The decay is 300 per second, so 100 shrinks to zero in about a third of a second unless
        // Doing refreshes it.
        _percent -= Time.deltaTime * 300;
    }
}
