/*
 * Waits 3 seconds, runs the scene's ScreenFader until FadingInDone, then loads the scene at build
 * index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoveToGameScene : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(LoadGameScene());
	}

    private IEnumerator LoadGameScene()
    {
        yield return new WaitForSeconds(3);
        ScreenFader Sf = FindObjectOfType<ScreenFader>();
            Sf.StartFadeIn();
            while (!Sf.FadingInDone)
            {
                yield return null;
            }


        SceneManager.LoadScene(1);
    }
}
