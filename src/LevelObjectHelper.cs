/*
 * Fills a caller's reference to the level controller, the sound controller or the hero by finding
 * the object with the matching tag. The lookup runs only while the reference is still null, so
 * repeated calls reuse the first result.
 */
using UnityEngine;

public static class LevelObjectHelper  {

    /// <summary>
    /// Because the field is passed by ref, the caller's own field is set in place.
    /// </summary>
    public static void SetLevelController(ref LevelController levelControllerRef)
    {
        if (levelControllerRef == null)
        {
            GameObject contObj = GameObject.FindGameObjectWithTag("LevelController");
            levelControllerRef = contObj.GetComponent<LevelController>();
        }
    }

	public static void SetSoundController(ref SoundController soundControllerRef)
	{
		if (soundControllerRef == null)
		{
			GameObject contObj = GameObject.FindGameObjectWithTag("SoundController");
			soundControllerRef = contObj.GetComponent<SoundController>();
		}
	}

    public static void SetHero(ref Hero heroRef)
	{
		if (heroRef == null)
		{
			GameObject heroObj = GameObject.FindGameObjectWithTag("Hero");
            heroRef = heroObj.GetComponent<Hero>();
		}
	}

}
