/*
 * Hosts one coroutine. Awake keeps the host alive across scene loads, and DestroyWhenComplete
 * waits for the wrapped work to finish before destroying the host.
 */
using UnityEngine;
using System.Collections;

public class CoroutinerInstance : MonoBehaviour
{

    void Awake () {
        DontDestroyOnLoad (this);
    }

	public Coroutine ProcessWork(IEnumerator iterationResult)
	{
		return StartCoroutine(DestroyWhenComplete(iterationResult));
	}

	public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
	{
		yield return StartCoroutine(iterationResult);

		Destroy(gameObject);
	}	
}
