using UnityEngine;

public class HeartsSpawnerLogic : MonoBehaviour
{
    public GameObject ShpereToRotating;
    private float _perses;
    public void Init()
    {
        gameObject.SetActive(true);
    }

    public void OnDie()
    {
        gameObject.SetActive(false);
    }

    public void Doing(float pers)
    {
        _perses = pers;
    }

    public void SpawnUpdate()
    {
        ShpereToRotating.transform.Rotate(Vector3.forward, 40 * Time.deltaTime);
        _perses = _perses > 100 ? 100 : _perses < 0 ? 0 : _perses;
        gameObject.transform.localScale = Vector3.one * (_perses / 100);
        _perses -= Time.deltaTime * 300;
    }
}
