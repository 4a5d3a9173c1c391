/*
 * Runs the startup sequence as one coroutine: the intro video and its fade, a fade in and out of
 * the logo image while the resource bundle loads, then profile loading beside a held-back main
 * menu load. The menu only appears after the profile task finishes and ProjectInitializer.Init has
 * run.
 */
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartProject : MonoBehaviour
{
	[SerializeField] private float logoTime = 6;
	
	[SerializeField] private VideoPlayer rallezaLogoPlayer;
	[SerializeField] private Image welsatixLogo;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(1);
		yield return RallezaLogo();
		yield return null;
		// Set here so the screen does not sleep while loading continues.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Draw Welsatix Logo
        yield return Do(logoTime / 3, (t) =>
		{
			welsatixLogo.color = new Color(1, 1, 1, t);
		});

        ResourceRequest task = Resources.LoadAsync<AllLoadedResources>("AllLoadedResources");

        while (!task.isDone)
        {
            yield return null;

        }
        // The shared instance is set before profile loading and ProjectInitializer.Init, which run
        // later in this coroutine.
        AllLoadedResources.Instance = (AllLoadedResources)task.asset;

        yield return Do(logoTime / 3, (t) =>
		{
			welsatixLogo.color = new Color(1, 1, 1, 1 - t);
		});

		// Load Scenes
		System.Threading.Tasks.Task ProfileManageTask = ProfileManager.FirstLoad();
		yield return null;

		AsyncOperation loader = SceneManager.LoadSceneAsync("MainMenu");
		// Holding activation lets the scene load in the background while profiles finish.
		loader.allowSceneActivation = false;

        while (!ProfileManageTask.IsCompleted)
        {
            yield return null;

        }
        ProjectInitializer.Init();

		// Smooth Scene Transition
		yield return null;

        loader.allowSceneActivation = true;
	}

	private IEnumerator RallezaLogo()
	{
		rallezaLogoPlayer.enabled = true;
		// Counts down the video length in unscaled time, so a changed time scale does not shorten
		// or stretch the wait.
		for (float t = (float)rallezaLogoPlayer.length; t >= 0; t -= Time.unscaledDeltaTime)
		{
			yield return null;
		}

		yield return Do(logoTime / 3, (t) =>
		{
			rallezaLogoPlayer.targetCameraAlpha = 1 - t;
		});
		rallezaLogoPlayer.enabled = false;
	}

	private IEnumerator WelsatixLogo()
	{
		yield return new WaitForSeconds(logoTime / 3);
	}
	
	/// <summary>
	/// Calls action with t rising by deltaTime/time each frame; with time 2 and 50 ms frames t goes
	/// 0, 0.025, 0.05 and so on, and the final action(1) makes sure the end state is reached even
	/// when t overshoots.
	/// </summary>
	private IEnumerator Do(float time, UnityAction<float> action)
	{
		float t = 0;
		while (t < 1)
		{			
			action(t);
			yield return null;
			t += Time.deltaTime / time;
		}
		action(1);
	}
}
