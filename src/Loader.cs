/*
 * Switches scenes in steps spread over frame ends. It optionally destroys the
 * GUICameraParticleStars object, unloads oldLevel, frees unused assets, loads LevelToLoad and
 * frees assets again. The static fields must be set before this object's Start runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour 
{	
	public static string LevelToLoad = null;
    public static string oldLevel;
    public static bool DestroyGalaxy;

	IEnumerator Start () 
	{
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (DestroyGalaxy)
        {
            GameObject background = GameObject.Find("GUICameraParticleStars");
            if (background != null)
            {
                Destroy(background);
            }

            // Cleared so the destroy happens only for the switch that requested it.
            DestroyGalaxy = false;
        }

        SceneManager.UnloadScene(oldLevel);
        
        yield return new WaitForEndOfFrame(); 
        yield return new WaitForEndOfFrame();

        yield return Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame(); 
        yield return new WaitForEndOfFrame();

        SceneManager.LoadScene(LevelToLoad);

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame(); 
        
        yield return Resources.UnloadUnusedAssets();
	}
}
