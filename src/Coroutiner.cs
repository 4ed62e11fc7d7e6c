/*
 * Runs a coroutine on a fresh host GameObject for each call; the host destroys itself when the
 * work ends.
 */
using UnityEngine;
using System.Collections;

public class Coroutiner
{
	public static Coroutine StartCoroutine(IEnumerator iterationResult)
	{
		var coroutinerGameObject = new GameObject("Coroutiner");
		var coroutinerInstance = coroutinerGameObject.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;

		return coroutinerInstance.ProcessWork(iterationResult);
	}
}
