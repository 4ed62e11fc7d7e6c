/*
 * A lazy singleton. The first Instance read runs init, which creates the host GameObject and swaps
 * current to final, so later reads return the stored instance. Awake keeps the instance across
 * scene loads.
 */
using UnityEngine;

public class FBStateManager : MonoBehaviour
{	
    private delegate FBStateManager InstanceStep();

    private static InstanceStep init = delegate
    {
        GameObject gameObject = new GameObject("FBStateManager");
        instance = gameObject.AddComponent<FBStateManager>();
        current = final;
        return instance;
    };

    private static InstanceStep final = delegate
    {
        return instance;
    };

    /// <summary>
    /// This must stay below init, because static initialisers run in textual order and current
    /// would otherwise be null.
    /// </summary>
    private static InstanceStep current = init;

    private static FBStateManager instance;

    public static string ErrorText;
	public static string Username;
	public static Texture  UserTexture;

	public static FBStateManager Instance
	{
		get
		{
			return current();
		}
	}

	void Awake() 
	{
		DontDestroyOnLoad(this);
	}

	public static void CallErrorClear()
	{
	}
	public static void CallUIRedraw()
    {
	}
}
