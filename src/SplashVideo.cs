/*
 * Plays an optional full-screen splash movie, then loads the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashVideo : MonoBehaviour {

	public bool pelderixSplash;
	void Start () {
            if (pelderixSplash)
            {
                // CancelOnInput lets a touch end the movie early.
                Handheld.PlayFullScreenMovie("PELDERIX.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
            }
            SceneManager.LoadScene(1);
    }
}
