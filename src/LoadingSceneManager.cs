/*
 * Turns off vSync, targets 60 fps and keeps the screen awake. It then waits two seconds and loads
 * the "Game" scene asynchronously.
 */
using UnityEngine;
using System.Collections;

public class LoadingSceneManager : MonoBehaviour {
	private IEnumerator Start () {

		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = -1;

		yield return new WaitForSeconds (2f);

		var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Game");
		while (!async.isDone) {
			yield return null;
		}

	}

}
